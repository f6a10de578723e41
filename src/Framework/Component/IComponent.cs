namespace TrackIt.Framework.Component
{
	/// <summary>
	/// A component of the system.
	/// </summary>
	public interface IComponent
	{
	}
}
