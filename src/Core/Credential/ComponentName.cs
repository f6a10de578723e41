/*
 * Holds a component's name as a serializable value, fixed at construction.
 */
using System;

namespace TrackIt.Core.Credential
{
    /// <summary>
    /// Name of a system component.
    /// </summary>
    [Serializable()]
    public sealed class ComponentName
    {
        public ComponentName(String name)
        {
            _name = name;
        }

        /// <summary>
        /// Assigned only in the constructor; nothing here changes it later.
        /// </summary>
        private String _name;

        public String Name
        {
            get { return _name; }
        }
    }
}
