using System;

namespace TrackIt.Utility.CodeGeneration
{
	/// <summary>
	/// Marks a component for the code generator: the name of the component.
	/// </summary>
	public sealed class ComponentNameAttribute : Attribute
	{
		#region Private Data
		private readonly string _name;
		#endregion

		/// <summary>
		/// Creates the attribute.
		/// </summary>
		/// <param name="name">The name of the component.</param>
		public ComponentNameAttribute(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Gets the name of the component.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}
	}
}
