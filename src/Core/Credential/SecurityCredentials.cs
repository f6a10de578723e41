using System;

namespace TrackIt.Core.Credential
{
	/// <summary>
	/// What security issues on authentication: a ticket, and the principal that it stands for.
	/// </summary>
	[Serializable]
	public sealed class SecurityCredentials
	{
		#region Private Data
		private readonly string _ticket;
		private readonly string _principalName;
		#endregion

		/// <summary>
		/// Creates the credentials.
		/// </summary>
		/// <param name="ticket">The ticket that security issued.</param>
		/// <param name="principalName">The name of the principal.</param>
		public SecurityCredentials(string ticket, string principalName)
		{
			_ticket = ticket;
			_principalName = principalName;
		}

		/// <summary>
		/// Gets the ticket that security issued.
		/// </summary>
		public string Ticket
		{
			get { return _ticket; }
		}

		/// <summary>
		/// Gets the name of the principal that the credentials stand for.
		/// </summary>
		public string PrincipalName
		{
			get { return _principalName; }
		}
	}
}
