using System;
using TrackIt.Core.BOM;
using TrackIt.Core.Configuration;
using TrackIt.Core.Credential;
using TrackIt.Core.Localization;
using TrackIt.Utility.Common;

namespace TrackIt.Core.Security {
  /// <summary>
  /// Represents a functional operation which can be grouped in a security domain and named. Operations form
  /// the basis of the security model and allow for system-level functions to be secured.
  /// </summary>
  /// <remarks>
  /// Operations must have a unique name and are then grouped by security domains and application. For example, an operation
  /// called "TestOperation" may be added to an existing domain, "MyDomain" in the application called "MyApplication".
  /// </remarks>
  public class SecurableOperation : Securable {


    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public SecurableOperation() {
    }

    //NOTE: These parameters are mostly optional in the proper usage of this class. The Name is required when adding
    //an operation to a ComponentSecurableOperations object. None of the other parameters are required. If you need
    //to override the name of the application, you should use the other constructors included.

    /// <summary>
    /// Construct a new securable operation with a localized name and a defined default permission.
    /// </summary>
    /// <remarks>
    /// The localized name and default permission are not required in order to add this operation to a
    /// ComponentSecurableOperations object. This information is primarily useful for displaying the security
    /// rights in a user interface, defaulting the operation's value, and so on.
    /// </remarks>
    /// <param name="domain">The security domain that the operation will be grouped with.</param>
    /// <param name="name">The name of the operation.</param>
    /// <param name="localizedName">The localized name (displayable text) of the operation.</param>
    /// <param name="defaultPermission">The default permission for this operation.</param>
    /// <seealso cref="SecurableOperation"/>
    public SecurableOperation(
      string domain,
      string name,
      string localizedName,
      SecurableOperationPermission defaultPermission
      )
      : this(domain, name, localizedName) {
      // Without a permission argument, DefaultPermission stays at the enum's default value.
      _defaultPermission = defaultPermission;
    }

    /// <summary>
    /// Construct a new securable operation with a localized name, and a defined default permission. The localized name and
    /// the default permission are not required in order to add this operation to a ComponentSecurableOperations object. This
    /// information is primarily useful for displaying the security rights in a user interface, defaulting the operation's
    /// value, and so on.
    /// </summary>
    /// <param name="domain">The security domain that the operation will be grouped with.</param>
    /// <param name="name">The name of the operation.</param>
    /// <param name="localizedNameMetadataId">The metadata id of the localized name (displayable text) of the operation.</param>
    /// <param name="defaultPermission">The default permission for this operation.</param>
    /// <seealso cref="SecurableOperation"/>
    public SecurableOperation(
        string domain,
        string name,
        int localizedNameMetadataId,
        SecurableOperationPermission defaultPermission
        )
        : this(domain, name, localizedNameMetadataId) {
        _defaultPermission = defaultPermission;
    }


    /// <summary>
    /// Construct a new securable operation with a localized name. The localized name is not required in order to
    /// add this operation to a ComponentSecurableOperations object. For this reason, the localized name is
    /// primarily useful for displaying the security rights in a user interface, and so on.
    /// </summary>
    /// <param name="domain">The security domain that the operation will be grouped with.</param>
    /// <param name="name">The name of the operation.</param>
    /// <param name="localizedNameMetadataId">The metadata id of the localized name (displayable text) of the operation.</param>
    /// <seealso cref="SecurableOperation"/>
    public SecurableOperation(
        string domain,
        string name,
        int localizedNameMetadataId
        )
        : this(domain, name) {
        // Uses the property setter, so a cached localized name is cleared.
        this.LocalizedNameMetadataId = localizedNameMetadataId;
    }

    /// <summary>
    /// Construct a new securable operation with a localized name. The localized name is not required in order to
    /// add this operation to a ComponentSecurableOperations object. For this reason, the localized name is
    /// primarily useful for displaying the security rights in a user interface, and so on.
    /// </summary>
    /// <param name="domain">The security domain that the operation will be grouped with.</param>
    /// <param name="name">The name of the operation.</param>
    /// <param name="localizedName">The localized name (displayable text) of the operation.</param>
    /// <seealso cref="SecurableOperation"/>
    public SecurableOperation(
        string domain,
        string name,
        string localizedName
        )
        : this(domain, name) {
      // Uses the property setter, which resets the metadata ID to -1.
      this.LocalizedName = localizedName;
    }

    /// <summary>
    /// Every public constructor chains here. A null or empty domain becomes "Global". Name is not
    /// checked and may be null, which later makes Equals and GetHashCode throw.
    /// </summary>
    private SecurableOperation(
      string domain,
      string name
    ) {
      if (String.IsNullOrEmpty(domain)) {
        this.Domain = _globalModuleName;
      }
      else {
        this.Domain = domain;
      }

      this.Name = name;
    }


    /// <summary>
    /// Construct a new securable operation with a localized name, application and custom application name. The localized name
    /// is not required in order to add this operation to a ComponentSecurableOperations object. For this reason, the localized
    /// name is
    /// primarily useful for displaying the security rights in a user interface, and so on.
    /// </summary>
    /// <param name="appName">The application that the operation will be grouped with.</param>
    /// <param name="domain">The security domain that the operation will be grouped with.</param>
    /// <param name="name">The name of the operation.</param>
    /// <param name="localizedName">The localized name (displayable text) of the operation.</param>
    /// <seealso cref="SecurableOperation"/>
    public SecurableOperation(
        string appName,
        string domain,
        string name,
        string localizedName
        )
        : this(domain, name, localizedName) {
      // Set after chaining, replacing the "Track-It!" default. A null appName makes Equals and
      // GetHashCode throw.
      this.Application = appName;
    }

    #endregion

    #region Methods (Public)

    public override string ToString()
    {
      return base.ToString() + " " + String.Format("Default Permission: \"{0}\"", _defaultPermission);
    }

    public override bool Equals(Object obj)
    {
      // If the passed-in object is null then we're done thinking about this.
      if (obj == null)
      {
        return false;
      }

      // An AddOnTheFlySecurableOperation passes this cast, so it equals a plain operation with the
      // same application, domain and name.
      var securableOperation = obj as SecurableOperation;

      // If the passed-in object can't be cast to a SecurableOperation then we're also done thinking about this.
      if (securableOperation == null)
      {
        return false;
      }

      //Now we can compare the two. Just pass it off to the comparison method.
      return this.OperationsAreTheSame(this, securableOperation);
    }

    public bool Equals(SecurableOperation compareObj) {
      if (compareObj == null) {
        return false;
      }

      // Now we can compare the two. Just pass it off to the comparison method.
      return this.OperationsAreTheSame(this, compareObj);
    }

    public override int GetHashCode()
    {
      // Lower-cases as OperationsAreTheSame does, keeping equal objects on equal hashes. XOR makes
      // domain "A"/name "B" and domain "B"/name "A" collide, though they are unequal.
      var hash = (Application.ToLower().GetHashCode()) ^ (Domain.ToLower().GetHashCode()) ^
              (Name.ToLower().GetHashCode()); //combine the HashCode of all the properties
      return hash;
    }


    #endregion

    #region Methods (Private)

    /// <summary>
    /// DefaultPermission and the localized name play no part in equality.
    /// </summary>
    private bool OperationsAreTheSame(SecurableOperation a, SecurableOperation b)
    {
      //Compare each of the objects.
      return (
              a.Application.ToLower() == b.Application.ToLower()
              ) &&
              (
              a.Domain.ToLower() == b.Domain.ToLower()
              ) &&
              (
              a.Name.ToLower() == b.Name.ToLower()
              )
              ;
    }

    #endregion

    #region Fields (Private)

    private const string _globalModuleName = "Global";

    /// <summary>
    /// There is no setter. Only the constructors taking a permission assign it.
    /// </summary>
    private SecurableOperationPermission _defaultPermission;

    #endregion

    #region Properties (Public)

    /// <summary>
    /// Get the default permission for the operation.
    /// </summary>
    public SecurableOperationPermission DefaultPermission {
      get { return _defaultPermission; }
    }

    #endregion
  }

  /// <summary>
  /// Represents securable operations that are added to the system on the fly.
  /// </summary>
  public class AddOnTheFlySecurableOperation : SecurableOperation {
    /// <summary>
    /// Adds no state. It differs from SecurableOperation by type alone, and equality treats the two
    /// alike.
    /// </summary>
    public AddOnTheFlySecurableOperation()
      : base() {

    }


    public AddOnTheFlySecurableOperation(
        string domain,
        string name,
        string localizedName,
        SecurableOperationPermission defaultPermission)
      : base(domain, name, localizedName, defaultPermission) {
    }

    public AddOnTheFlySecurableOperation(
        string domain,
        string name,
        string localizedName
        )
      : base(domain, name, localizedName) {
    }

    public AddOnTheFlySecurableOperation(
       string appName,
        string domain,
        string name,
        string localizedName
        )
      : base(appName, domain, name, localizedName) {
    }

  }

}
