using System.Collections.Generic;
using TrackIt.Core.BOM;
using TrackIt.Core.Configuration;
using TrackIt.Core.Credential;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Core.Security {
  public class SecurableDataPermissionDictionary :
    Dictionary<SecurableData, SecurableDataPermission> {

    #region Methods (Public)

    /// <summary>
    /// Neither operand is changed. On a shared key the right operand wins: {X: View} + {X: Modify}
    /// gives {X: Modify}.
    /// </summary>
    public static SecurableDataPermissionDictionary operator +(
      SecurableDataPermissionDictionary permissionDictionary1,
      SecurableDataPermissionDictionary permissionDictionary2)

    {
      var sum = new SecurableDataPermissionDictionary();

      foreach (var data in permissionDictionary1) {
        // this will automatically overwrite duplicate key with incoming rights
        sum[data.Key] = data.Value;
      }

      foreach (var data in permissionDictionary2) {
        // this will automatically overwrite duplicate key with incoming rights if the key exists in both
        sum[data.Key] = data.Value;
      }

      return sum;
    }

    /// <summary>
    /// Appends the permissions in the argument into this dictionary. Any objects already found will be overwritten.
    /// </summary>
    /// <param name="permissionsToAppend"></param>
    public void Append(SecurableDataPermissionDictionary permissionsToAppend) {

      var dupes = new SecurableDataPermissionDictionary();

      foreach (KeyValuePair<SecurableData, SecurableDataPermission> secureData in permissionsToAppend) {

        //if this key already exists
        if (ContainsKey(secureData.Key)) {
          //must record this duplicate key as an exception
          dupes.Add(secureData.Key, secureData.Value);
        }

        else {
          //else just add the item
          this[secureData.Key] = secureData.Value;
        }
      }

      foreach (KeyValuePair<SecurableData, SecurableDataPermission> duplicate in dupes) {
        //all duplicates become override
        this[duplicate.Key] = duplicate.Value;
      }

    }

    /// <summary>
    /// This hides Dictionary.Add rather than overriding it. Calls through a Dictionary or
    /// IDictionary reference still throw on a duplicate. Here the first value is kept.
    /// </summary>
    public void Add(SecurableData securableData, SecurableDataPermission dataPermission)
    {
      if (ContainsKey(securableData))
      {
        Log.Error("Duplicate Securable Data ignored: ", securableData.ToString());
        return;
      }

      base.Add(securableData, dataPermission);
    }
    #endregion

  }
}
