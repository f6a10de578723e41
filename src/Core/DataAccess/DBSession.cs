using System;
using Npgsql;

namespace TrackIt.Core.DataAccess
{
	/// <summary>
	/// A session with the database: an open connection made from a <see cref="ConnectionInformation"/>.
	/// </summary>
	public class DBSession : IDisposable
	{
		#region Private Data
		private readonly NpgsqlConnection _connection;
		#endregion

		/// <summary>
		/// Opens a connection to the database.
		/// </summary>
		/// <param name="connectionInformation">The server, database, user name and password.</param>
		public DBSession(ConnectionInformation connectionInformation)
		{
			var builder = new NpgsqlConnectionStringBuilder
			{
				Host = connectionInformation.Server,
				Database = connectionInformation.Database,
				Username = connectionInformation.UserName,
				Password = connectionInformation.Password
			};

			_connection = new NpgsqlConnection(builder.ConnectionString);
			_connection.Open();
		}

		/// <summary>
		/// Gets the open connection.
		/// </summary>
		public NpgsqlConnection Connection
		{
			get { return _connection; }
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public void Dispose()
		{
			_connection.Dispose();
		}
	}
}
