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
			using (Security SecurityOb = SecurityFactory.GetInstance())
			{
				SecurityOb.AddRole(dbSession, credentials, role);
			}
		}

		/// <summary>
		/// Gets registered securable operations.
		/// </summary>
		/// <returns>Returns the securable operation collection.</returns>
		public static SecurableOperationCollection GetRegisteredSecurableOperations()
		{
			using (Security SecurityOb = SecurityFactory.GetInstance())
			{
				return SecurityOb.GetRegisteredSecurableOperations();
			}
		}

		/// <summary>
		/// Gets the appropriate Security Role for a policy.
		/// </summary>
		/// <param name="policy">Policy.</param>
		/// <returns>Role.</returns>		
		public static SecurityRole GetRoleForPolicy(Policy policy)
		{
			using (Security SecurityOb = SecurityFactory.GetInstance())
			{
				return SecurityOb.GetRoleForPolicy(policy);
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
			using (Security SecurityOb = SecurityFactory.GetInstance())
			{
				SecurityOb.DeleteRole(dbSession, credentials, role);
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
			using (Security SecurityOb = SecurityFactory.GetInstance())
			{
				SecurityOb.UpdateRole(dbSession, credentials, role);
			}
		}
	}
}
