using System.Collections.Generic;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Core.Security
{
	/// <summary>
	/// Dictionary of security roles keyed by role name.
	/// </summary>
	public class SecurityRoleDictionary : Dictionary<string, SecurityRole>
	{
		/// <summary>
		/// This hides the base Add. A duplicate name is logged and the first role is kept, instead
		/// of throwing. Calls made through a Dictionary reference, or through the indexer, bypass
		/// this check.
		/// </summary>
		public void Add(string securityRoleName, SecurityRole securityRole)
		{
			if (ContainsKey(securityRoleName))
			{
				Log.Error("Duplicate Security Role ignored: ", securityRoleName);
				return;
				}

		    base.Add(securityRoleName, securityRole);
			}
	}
}
