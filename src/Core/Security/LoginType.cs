/*
 * Classifies a login as end user, technician or system, with impersonation variants and Unknown.
 */
namespace TrackIt.Core.Security
{
    /// <summary>
	/// LoginType classification.
	/// </summary>
	public enum LoginType
    {
        EndUser,
        EndUserImpersonation,
        System,
        Technician,
        TechnicianImpersonation,
        Unknown
    }
}
