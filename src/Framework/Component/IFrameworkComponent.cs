namespace TrackIt.Framework.Component
{
	/// <summary>
	/// A component that the framework creates, initializes and releases.
	/// </summary>
	public interface IFrameworkComponent
	{
	}
}
