using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TrackIt.Core.BOM.Administration
{
	/// <summary>
	/// A collection of technicians.
	/// </summary>
	public class TechnicianCollection : Collection<Technician>
	{
		/// <summary>
		/// Creates an empty collection.
		/// </summary>
		public TechnicianCollection()
		{
		}

		/// <summary>
		/// Creates a collection of the technicians in the list.
		/// </summary>
		public TechnicianCollection(IList<Technician> technicians)
			: base(technicians)
		{
		}
	}
}
