using System.Net;

namespace TrackIt.Utility.Common
{
	/// <summary>
	/// Facts of the system that the process runs on.
	/// </summary>
	public static class SystemUtility
	{
		/// <summary>
		/// Returns the host name of this computer.
		/// </summary>
		public static string GetHostName()
		{
			return Dns.GetHostName();
		}
	}
}
