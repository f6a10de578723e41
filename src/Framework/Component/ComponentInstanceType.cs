namespace TrackIt.Framework.Component
{
	/// <summary>
	/// The kinds of instance of a component. The factories build the class name of the instance
	/// from the first member: Security + Interceptor.
	/// </summary>
	public enum ComponentInstanceType
	{
		Interceptor = 0,
		Latest
	}
}
