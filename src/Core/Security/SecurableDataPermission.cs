using System;

namespace TrackIt.Core.Security
{
	/// <summary>
	/// Permissions that can be granted on securable data.
	/// </summary>
	[Flags]
	public enum SecurableDataPermission
	{
		/// <summary>
		/// The values are powers of two so they can be combined. For example, View | Modify is 3,
		/// and adding Delete makes 7.
		/// </summary>
		None = 0,
		View = 1,
		Modify = 2,
		Delete = 4,
		Add = 8
	};
}
