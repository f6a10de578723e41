using System.Collections.Generic;
using TrackIt.Core.BOM;
using TrackIt.Core.Configuration;
using TrackIt.Core.Credential;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Core.Security {
  /// <summary>
  /// Keys compare by application, domain and name, ignoring case. Two operations with different
  /// default permissions share one key.
  /// </summary>
  public class SecurableOperationPermissionDictionary :
    Dictionary<SecurableOperation, SecurableOperationPermission> {

    #region Methods (Public)

    /// <summary>
    /// Neither operand is changed. On a shared key the right operand's permission wins: {X: Allow}
    /// + {X: Deny} gives {X: Deny}.
    /// </summary>
    public static SecurableOperationPermissionDictionary operator +(
      SecurableOperationPermissionDictionary permissionDictionary1,
      SecurableOperationPermissionDictionary permissionDictionary2)
    {
      var sum = new SecurableOperationPermissionDictionary();

      foreach (var data in permissionDictionary1)
      {
        // this will automatically overwrite duplicate key with incoming rights
        sum[data.Key] = data.Value;
      }

      foreach (var data in permissionDictionary2)
      {
        // this will automatically overwrite duplicate key with incoming rights if the key exists in both
        sum[data.Key] = data.Value;
      }

      return sum;
    }

    /// <summary>
    /// Appends the permissions in the argument into this dictionary. Any objects already found will be overwritten.
    /// </summary>
    /// <param name="permissionsToAppend"></param>
    public void Append(SecurableOperationPermissionDictionary permissionsToAppend)
    {

      var dupes = new SecurableOperationPermissionDictionary();

      foreach (KeyValuePair<SecurableOperation, SecurableOperationPermission> secureOp in permissionsToAppend)
      {

        //if this key already exists
        if (ContainsKey(secureOp.Key))
        {
          //must record this duplicate key as an exception
          dupes.Add(secureOp.Key, secureOp.Value);
        }

        else
        {
          //else just add the item
          this[secureOp.Key] = secureOp.Value;
        }
      }

      foreach (KeyValuePair<SecurableOperation, SecurableOperationPermission> duplicate in dupes)
      {
        //all duplicates become override
        this[duplicate.Key] = duplicate.Value;
      }

    }

    /// <summary>
    /// This hides Dictionary.Add rather than overriding it. A call through a Dictionary or
    /// IDictionary reference still throws on a duplicate. Here the first permission is kept.
    /// </summary>
    public void Add(SecurableOperation securableOperation, SecurableOperationPermission operationPermission)
    {
      if (ContainsKey(securableOperation))
      {
        Log.Error("Duplicate Securable Operation ignored: ", securableOperation.ToString());
        return;
      }

      base.Add(securableOperation, operationPermission);
    }
    #endregion
  }
}
