/*
 * Carries a test service's name, prefixed with "Test-", with operation and data permission
 * dictionaries that start empty and are filled through the getters.
 */
using System;
using TrackIt.Core.Security;

namespace TrackIt.Core.Credential
{
    /// <summary>
    /// Name and permissions of a test service.
    /// </summary>
    [Serializable()]
    public sealed class TestName
    {
        /// <summary>
        /// Chains to the parameterless constructor for the dictionaries; that constructor alone
        /// leaves Name null.
        /// </summary>
        public TestName(String name) : this()
        {
            // Example: new TestName("Orders") gives Name "Test-Orders"; a null name gives "Test-".
            _name = "Test-" + name;
        }

        public TestName()
        {
            _opPermissions = new SecurableOperationPermissionDictionary();
            _dataPermissions = new SecurableDataPermissionDictionary();
        }

        private String _name;

        public String Name
        {
            get { return _name; }
        }

        private SecurableOperationPermissionDictionary _opPermissions;
        public SecurableOperationPermissionDictionary OperationPermissions
        {
            get { return _opPermissions; }
        }

        private SecurableDataPermissionDictionary _dataPermissions;
        public SecurableDataPermissionDictionary DataPermissions
        {
            get { return _dataPermissions; }
        }
    }
}
