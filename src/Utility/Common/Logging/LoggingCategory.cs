namespace TrackIt.Utility.Common.Logging
{
	/// <summary>
	/// The category that log entries are written under.
	/// </summary>
	public class LoggingCategory
	{
		#region Private Data
		private readonly string _name;
		#endregion

		/// <summary>
		/// Creates the category.
		/// </summary>
		/// <param name="name">The name of the category.</param>
		public LoggingCategory(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Returns the name of the category.
		/// </summary>
		public override string ToString()
		{
			return _name;
		}
	}
}
