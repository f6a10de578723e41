/*
 * Read-only view over a list of SecurableOperation that adds lookup by operation name. The indexer
 * and Contains both go through the same linear search, and ToString prints one line per operation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Collections;
using TrackIt.Utility.Common;

namespace TrackIt.Core.Security {
  public class SecurableOperationCollection : ReadOnlyCollection<SecurableOperation> {
    #region Constructors

    public SecurableOperationCollection()
      : base(new List<SecurableOperation>()) {
    }

    public SecurableOperationCollection(IList<SecurableOperation> operations)
      : base(operations) {
    }

    #endregion

    #region Indexers (Public)

    public SecurableOperation this[string key]
    {
      get
      {
        SecurableOperation result = FindSecurableOperation(key);

        if (result == null)
        {
          // A missing name throws rather than returning null, so call Contains first when the name
          // may be absent.
          throw new KeyNotFoundException("No SecurableOperation found for key: " + key);
        }

        return result;
      }
    }

    #endregion

    #region Methods (Public)

    public bool Contains(string key) {
      SecurableOperation result = FindSecurableOperation(key);

      if (result == null) {
        return (false);
      }

      return (true);
    }

    #endregion

    #region Methods (Private)

    /// <summary>
    /// Matches key against Name with case-sensitive string equality and returns the first hit,
    /// whereas SecurableOperation.Equals ignores case. A null or empty key returns null without
    /// searching.
    /// </summary>
    private SecurableOperation FindSecurableOperation(string key)
    {
      if (ValueUtility.IsNotEmptyOrNullString(key))
      {
        foreach (SecurableOperation currOp in this)
        {
          if (key.Equals(currOp.Name))
          {
            return currOp;
          }
        }
      }

      return (null);
    }
    #endregion

    #region Methods (Public)

    public override string ToString()
    {

      var output = new StringBuilder();

      foreach (SecurableOperation secureOp in this)
      {
        output.AppendLine(secureOp.ToString());
      }

      return output.ToString();
    }
    #endregion

    #region Hide Unnecessary Members

    /// <summary>
    /// Not supported for instances of this class.
    /// </summary>
    public void Clear() {
      // Always throws, so calling Clear on this type never empties the list it wraps.
      throw new NotSupportedException("The collection is read-only.");
    }

    #endregion
  }
}
