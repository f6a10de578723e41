namespace TrackIt.Core.BOM.Administration
{
	/// <summary>
	/// A security policy, known by its name.
	/// </summary>
	public class Policy
	{
		#region Private Data
		private readonly string _name;
		#endregion

		/// <summary>
		/// Creates the policy.
		/// </summary>
		/// <param name="name">The name of the policy.</param>
		public Policy(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Gets the name of the policy.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}
	}
}
