namespace TrackIt.Core.DataAccess
{
	/// <summary>
	/// What a database connection is made from: the server, the database, the user name and the password.
	/// </summary>
	public class ConnectionInformation
	{
		/// <summary>
		/// Creates the connection information.
		/// </summary>
		public ConnectionInformation(string server, string database, string userName, string password)
		{
			Server = server;
			Database = database;
			UserName = userName;
			Password = password;
		}

		/// <summary>
		/// Gets or sets the database server.
		/// </summary>
		public string Server { get; set; }

		/// <summary>
		/// Gets or sets the database.
		/// </summary>
		public string Database { get; set; }

		/// <summary>
		/// Gets or sets the database user name.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the password of the database user.
		/// </summary>
		public string Password { get; set; }
	}
}
