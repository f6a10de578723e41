/*
 * Collects the securable operations that one component declares, rejects duplicates as they are
 * added, and exposes them through a read-only view of the same list. Subclasses build operations
 * with the static CreateOperation and CreateAddOnTheFlyOperation helpers. Those helpers only
 * construct the operations, so each one must still be passed to AddOperation to be registered. A
 * localizer is resolved once and shared by every instance through the static Localizer property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TrackIt.Core.Localization;

namespace TrackIt.Core.Security {
  public class ComponentSecurableOperations {

    #region Constructors

    public ComponentSecurableOperations() {
    }

    #endregion

    #region Fields (Private)

    /// <summary>
    /// AddOperation fills this list, and the Operations view wraps it rather than copying it, so
    /// operations added after the first read of Operations still show through.
    /// </summary>
    private IList<SecurableOperation> _operations = new List<SecurableOperation>();

    private SecurableOperationCollection _operationsCollection;

    private static ILocalizer _localizer;

    #endregion

    #region Properties (Public)

    public SecurableOperationCollection Operations {
      get {
        // Create a read-only list that contains all our operations from this module component.
        if (_operationsCollection == null) {
          _operationsCollection = new SecurableOperationCollection(_operations);
        }

        return _operationsCollection;
      }
    }

    /// <summary>
    /// The field is static and filled on first use, so the default localizer is fetched once and
    /// then reused by all instances and subclasses.
    /// </summary>
    protected static ILocalizer Localizer {
      get {
        if (_localizer == null) {
          _localizer = Localization.Localization.GetDefaultLocalizer();
        }

        return _localizer;
      }
    }

    #endregion

    #region Methods (Public)

    public void AddOperation(SecurableOperation operation) {
      // Contains compares with SecurableOperation.Equals, which ignores case across Application,
      // Domain and Name. So "Global"/"Edit" and "global"/"EDIT" in the same application count as
      // the same operation, and adding the second one throws.
      if (_operations.Contains(operation)) {
        throw new ApplicationException(
          String.Format("All operation Name properties must be unique in a module. Please correct the operation: {0}", operation));
      }

      this._operations.Add(operation);
    }

    #endregion

    #region Methods (Protected)

    protected static SecurableOperation CreateOperation(
      string securityDomain,
      string operationName,
      string localizedOperationName,
      SecurableOperationPermission defaultPermission) {
      var operation = new SecurableOperation(
        securityDomain,
        operationName,
        localizedOperationName,
        defaultPermission);

      return operation;
    }

    protected static SecurableOperation CreateOperation(
      string securityDomain,
      string operationName,
      int localizedOperationNameMetadataId,
      SecurableOperationPermission defaultPermission) {
      var operation = new SecurableOperation(
        securityDomain,
        operationName,
        localizedOperationNameMetadataId,
        defaultPermission);

      return operation;
    }

    protected static AddOnTheFlySecurableOperation CreateAddOnTheFlyOperation(
      string securityDomain,
      string operationName,
      string localizedOperationName,
      SecurableOperationPermission defaultPermission) {
      var operation = new AddOnTheFlySecurableOperation(
        securityDomain,
        operationName,
        localizedOperationName,
        defaultPermission);

      return operation;
    }
    #endregion

  }
}
