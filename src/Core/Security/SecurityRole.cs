using TrackIt.Core.BOM.Administration;
using TrackIt.Core.Credential;
using System.Collections.Generic;
using TrackIt.Core.DataAccess;

namespace TrackIt.Core.Security
{
	/// <summary>
	/// A security role with its technicians and its operation and data permissions.
	/// </summary>
	public class SecurityRole
	{
		/// <summary>
		/// -1 is the id given by every constructor overload that takes no id argument.
		/// </summary>
		private int _id = -1;
		private string _name = string.Empty;
		private string _description = string.Empty;
		private bool _isPublic = false;
		
		/// <summary>
		/// These defaults stay in place when the constructor receives null for the matching
		/// argument. As a result, the collections are never null right after construction.
		/// </summary>
		private TechnicianCollection _technicians = new TechnicianCollection();
		private SecurableOperationPermissionDictionary _operationPermissions = new SecurableOperationPermissionDictionary();
		private SecurableDataPermissionDictionary _dataPermissions = new SecurableDataPermissionDictionary();

		#region Create new object

		/////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Creates a role with no assigned technicians
		/// </summary>
		/// <param name="name">The name of the role.</param>
        /// <param name="description">The description of the role.</param>
        /// <param name="isPublic">Is the role public.</param>
        /// <param name="operations">The operations that this role has permissions for.</param>
        /// <param name="data">The data that this role has permissions for.</param>
		/////////////////////////////////////////////////////////////////////////////////
        public SecurityRole(string name, string description, bool isPublic, SecurableOperationPermissionDictionary operations, SecurableDataPermissionDictionary data) : this(name, description, isPublic, operations, data, -1)
        {
        }

        /////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Creates a role with no assigned technicians
		/// </summary>
		/// <param name="name">The name of the role.</param>
        /// <param name="description">The description of the role.</param>
        /// <param name="isPublic">Is the role public.</param>
        /// <param name="operations">The operations that this role has permissions for.</param>
        /// <param name="data">The data that this role has permissions for.</param>
        /// <param name="id">The unique identifier of the role.</param>
		/////////////////////////////////////////////////////////////////////////////////
        public SecurityRole(string name, string description, bool isPublic, SecurableOperationPermissionDictionary operations, SecurableDataPermissionDictionary data, int id)
            : this(name, description, isPublic, new TechnicianCollection(), operations, data, id)
        {

        }

        /////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Creates a role with assigned technicians.
		/// </summary>
		/// <param name="name">The name of the role.</param>
        /// <param name="description">The description of the role.</param>
        /// <param name="isPublic">Is the role public.</param>
        /// <param name="technicians">The technicians that this role applies to.</param>
		/// <param name="operations">The operations that this role has permissions for.</param>
		/// <param name="data">The data that this role has permissions for.</param>
		/////////////////////////////////////////////////////////////////////////////////
        public SecurityRole(string name, string description, bool isPublic, IEnumerable<Technician> technicians, SecurableOperationPermissionDictionary operations,
			SecurableDataPermissionDictionary data) : this(name, description, isPublic, technicians, operations, data, -1)
		{
        }

        /////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Creates a role with assigned technicians.
		/// </summary>
		/// <param name="name">The name of the role.</param>
        /// <param name="description">The description of the role.</param>
        /// <param name="isPublic">Is the role public.</param>
        /// <param name="technicians">The technicians that this role applies to.</param>
		/// <param name="operations">The operations that this role has permissions for.</param>
		/// <param name="data">The data that this role has permissions for.</param>
        /// <param name="id">The unique identifier of the role.</param>
		/////////////////////////////////////////////////////////////////////////////////
        public SecurityRole(string name, string description, bool isPublic, IEnumerable<Technician> technicians, SecurableOperationPermissionDictionary operations,
			SecurableDataPermissionDictionary data, int id)
		{
		    // The id is stored as given, and no range is checked.
		    _id = id;
			_name = name;
			_description = description;
		    _isPublic = isPublic;
		    
			// A non-null dictionary is stored by reference, not copied. Later changes the caller
			// makes to it show up in this role, and the reverse is also true.
			if (operations != null)
			{
				_operationPermissions = operations;
				}

			if (data != null)
			{
				_dataPermissions = data;
				}
			// With null technicians, the empty default collection is kept.
			if (technicians != null)
			{
			    // The sequence is copied into a new list and enumerated once here. Later changes
			    // to the caller's sequence do not reach the role.
			    _technicians = new TechnicianCollection(new List<Technician>(technicians));
				}
			}

		#endregion

		#region Getters / Setters

		/// <summary>
		/// Gets the id of this security role.
		/// </summary>
		public int Id
		{
			get { return _id; }
			// The setter lets the id be assigned after construction, for example a role built with
			// the default -1.
			set { _id = value; }
		}


		/// <summary>
		/// Gets the name of this security role.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}


		/// <summary>
		/// Gets the description of this security role.
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}


		/// <summary>
		/// Gets the collection of technicians to which this role will be applied.
		/// </summary>
		public TechnicianCollection Technicians
		{
			// Returns the live collection, so callers who change it change the role directly.
			get { return _technicians; }
		}


		/// <summary>
		/// Gets the collection of operations and permissions for the role.
		/// </summary>
		public SecurableOperationPermissionDictionary OperationsPermissions
		{
			// Returns the dictionary the role holds, which may be the same instance that was
			// passed to the constructor.
			get { return _operationPermissions; }
		}


		/// <summary>
		/// Gets the collection of data and permissions for the role.
		/// </summary>
		public SecurableDataPermissionDictionary DataPermissions
		{
			get { return _dataPermissions; }
		}
		

		/// <summary>
		/// Returns whether or not this role is public.
		/// </summary>
		public bool IsPublic
		{
			get { return _isPublic; }
			set { _isPublic = value; }
		}

		#endregion

		/// <summary>
		/// Returns whether the role has permission to the given operation
		/// </summary>
		/// <param name="operation"></param>
		/// <returns></returns>
		public SecurableOperationPermission GetPermissions(SecurableOperation operation)
		{
			// This reads the stored level for the operation. Whether an entry exists at all is a
			// separate question, answered by HasPermission.
			return _operationPermissions[operation];
		}

		/// <summary>
		/// Returns whether the role has permission to a given piece of data
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public SecurableDataPermission GetPermissions(SecurableData data)
		{
			return _dataPermissions[data];
		}

		/// <summary>
		/// Detemines if the role has any permission references to the given operation
		/// </summary>
		/// <param name="operation"></param>
		/// <returns></returns>
		public bool HasPermission(SecurableOperation operation)
		{
			// This is true for any entry, including one whose stored permission is None.
			return _operationPermissions.ContainsKey(operation);
		}

		/// <summary>
		/// Detemines if the role has any permission references to the given data
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool HasPermission(SecurableData data)
		{
			// This is true for any entry, including one whose stored permission is None.
			return _dataPermissions.ContainsKey(data);
		}
	}
}
