namespace TrackIt.Core.BOM.Administration
{
	/// <summary>
	/// A technician: the id and name of a technician's login.
	/// </summary>
	public class Technician
	{
		#region Private Data
		private readonly int _id;
		private readonly string _loginName;
		#endregion

		/// <summary>
		/// Creates the technician.
		/// </summary>
		/// <param name="id">The id of the technician's login.</param>
		/// <param name="loginName">The login name of the technician.</param>
		public Technician(int id, string loginName)
		{
			_id = id;
			_loginName = loginName;
		}

		/// <summary>
		/// Gets the id of the technician's login.
		/// </summary>
		public int Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Gets the login name of the technician.
		/// </summary>
		public string LoginName
		{
			get { return _loginName; }
		}
	}
}
