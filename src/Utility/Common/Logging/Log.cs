using System;
using System.Diagnostics;

namespace TrackIt.Utility.Common.Logging
{
	/// <summary>
	/// Writes log entries to <see cref="Trace"/>.
	/// </summary>
	public static class Log
	{
		/// <summary>
		/// Writes an error: the message followed by its detail.
		/// </summary>
		public static void Error(string message, string detail)
		{
			Trace.TraceError(message + detail);
		}

		/// <summary>
		/// Writes an exception as an error of the category.
		/// </summary>
		public static void Error(LoggingCategory category, Exception exception)
		{
			Trace.TraceError("{0}: {1}", category, exception);
		}

		/// <summary>
		/// Writes a warning of the category.
		/// </summary>
		public static void Warn(LoggingCategory category, string message)
		{
			Trace.TraceWarning("{0}: {1}", category, message);
		}

		/// <summary>
		/// Writes the entry into a traced section of the category, and returns its running stopwatch.
		/// </summary>
		public static Stopwatch TraceIn(LoggingCategory category)
		{
			Trace.WriteLine("In", category.ToString());
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			return stopwatch;
		}

		/// <summary>
		/// Writes the way out of a traced section of the category, with the time spent in it.
		/// </summary>
		public static void TraceOut(LoggingCategory category, Stopwatch stopwatch)
		{
			stopwatch.Stop();
			Trace.WriteLine("Out after " + stopwatch.ElapsedMilliseconds + " ms", category.ToString());
		}
	}
}
