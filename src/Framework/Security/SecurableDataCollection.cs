/*
 * Read-only wrapper over a list of SecurableData. Its ToString writes each item's own ToString on
 * a separate line and gives an empty string for an empty list.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;

namespace TrackIt.Core.Security {
    public class SecurableDataCollection : ReadOnlyCollection<SecurableData> {

      #region Constructors

      public SecurableDataCollection(IList<SecurableData> data)
        : base(data) {
      }
      
      #endregion

      #region Methods (Public)

      public override string ToString()
      {

          var output = new StringBuilder();

          foreach (SecurableData secureDatum in this)
          {
              output.AppendLine(secureDatum.ToString());
          }

          return output.ToString();
        }
      #endregion

    }
}
