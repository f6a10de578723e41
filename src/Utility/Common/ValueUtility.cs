namespace TrackIt.Utility.Common
{
	/// <summary>
	/// Checks of values.
	/// </summary>
	public static class ValueUtility
	{
		/// <summary>
		/// Returns true where the string is null or empty.
		/// </summary>
		public static bool IsEmptyOrNullString(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// Returns true where the string is neither null nor empty.
		/// </summary>
		public static bool IsNotEmptyOrNullString(string value)
		{
			return !IsEmptyOrNullString(value);
		}
	}
}
