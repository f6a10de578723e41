using System;

namespace TrackIt.Utility.CodeGeneration
{
	/// <summary>
	/// Marks a component for the code generator: the type of the component's method.
	/// </summary>
	public sealed class ComponentMethodTypeAttribute : Attribute
	{
		#region Private Data
		private readonly string _methodType;
		#endregion

		/// <summary>
		/// Creates the attribute.
		/// </summary>
		/// <param name="methodType">The type of the component's method.</param>
		public ComponentMethodTypeAttribute(string methodType)
		{
			_methodType = methodType;
		}

		/// <summary>
		/// Gets the type of the component's method.
		/// </summary>
		public string MethodType
		{
			get { return _methodType; }
		}
	}
}
