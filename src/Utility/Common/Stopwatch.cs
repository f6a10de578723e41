namespace TrackIt.Utility.Common
{
	/// <summary>
	/// Measures the time between a trace in and its trace out.
	/// </summary>
	public class Stopwatch : System.Diagnostics.Stopwatch
	{
	}
}
