namespace TrackIt.Core.Security
{
	using TrackIt.Core.BOM.Administration;
	using TrackIt.Core.Credential;
	using TrackIt.Core.DataAccess;

	/// <summary>
	/// Provides miscellaneous legacy interface to security needed for administrative operations.
	/// </summary>
	public static class AdministratorSecurity
	{
		/// <summary>
		///  Adds the specified security role.
		/// </summary>
		/// <param name="dbSession">Database session.</param>
		/// <param name="credentials">Security credentials.</param>
		/// <param name="role">SecurityRole.</param>
		public static void AddRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role)
		{
			// Each call gets a new, initialized Security instance from the factory and disposes it
			// when the using block ends.
			using (Security security = SecurityFactory.GetInstance())
			{
				security.AddRole(dbSession, credentials, role);
			}
		}

		/// <summary>
		/// Gets registered securable operations.
		/// </summary>
		/// <returns>Returns the securable operation collection.</returns>
		public static SecurableOperationCollection GetRegisteredSecurableOperations()
		{
			// The returned collection is used after the instance that produced it has been
			// disposed.
			using (Security security = SecurityFactory.GetInstance())
			{
				return security.GetRegisteredSecurableOperations();
			}
		}

		/// <summary>
		/// Gets the appropriate Security Role for a policy.
		/// </summary>
		/// <param name="policy">Policy.</param>
		/// <returns>Role.</returns>		
		public static SecurityRole GetRoleForPolicy(Policy policy)
		{
			// The returned role is used after the instance that produced it has been disposed.
			using (Security security = SecurityFactory.GetInstance())
			{
				return security.GetRoleForPolicy(policy);
			}
		}

		/// <summary>
		/// Deletes the specified security role.
		/// </summary>
		/// <param name="dbSession">Database session.</param>
		/// <param name="credentials">Security credentials.</param>
		/// <param name="role">SecurityRole.</param>
		public static void DeleteRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role)
		{
			// A separate instance per call, so no state carries over from an earlier AddRole or
			// UpdateRole here.
			using (Security security = SecurityFactory.GetInstance())
			{
				security.DeleteRole(dbSession, credentials, role);
			}
		}

		/// <summary>
		///  Updates the specified security role.
		/// </summary>
		/// <param name="dbSession">Database session.</param>
		/// <param name="credentials">Security credentials.</param>
		/// <param name="role">SecurityRole.</param>
		public static void UpdateRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role)
		{
			// Same lifetime as DeleteRole: a new instance for one call, disposed right after.
			using (Security security = SecurityFactory.GetInstance())
			{
				security.UpdateRole(dbSession, credentials, role);
			}
		}
	}
}
