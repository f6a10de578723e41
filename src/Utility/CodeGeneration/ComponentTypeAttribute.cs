using System;

namespace TrackIt.Utility.CodeGeneration
{
	/// <summary>
	/// Marks a component for the code generator: the type of the component.
	/// </summary>
	public sealed class ComponentTypeAttribute : Attribute
	{
		#region Private Data
		private readonly string _type;
		#endregion

		/// <summary>
		/// Creates the attribute.
		/// </summary>
		/// <param name="type">The type of the component.</param>
		public ComponentTypeAttribute(string type)
		{
			_type = type;
		}

		/// <summary>
		/// Gets the type of the component.
		/// </summary>
		public string Type
		{
			get { return _type; }
		}
	}
}
