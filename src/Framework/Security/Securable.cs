using System;
using TrackIt.Core.BOM;
using TrackIt.Core.Configuration;
using TrackIt.Core.Credential;
using TrackIt.Core.Localization;
using TrackIt.Utility.Common;

namespace TrackIt.Core.Security {
  /// <summary>
  /// Represents the properties of an object that can be secured by the Track-It! security model.
  /// </summary>
  /// <seealso cref="SecurableOperation"/>
  /// <seealso cref="SecurableData"/>
  public abstract class Securable
  {

    #region Constructors

    /// <summary>
    /// Protected constructor when the use-case is not known to the instantiator.
    /// </summary>
    protected Securable()
    { }
    #endregion

    #region Fields (Private)

    /// <summary>
    /// Marks "no metadata ID". A real ID of -1 is therefore treated as unset.
    /// </summary>
    private const int DefaultMetadataId = -1;

    /// <summary>
    /// Static fields are initialised before any instance exists, so referring to _defaultAppName
    /// declared below is sound.
    /// </summary>
    private string _application = _defaultAppName;
    private string _domain;
    private string _name;

    private int _localizedNameMetadataId = DefaultMetadataId;
    private string _localizedName;

    private static readonly string _defaultAppName = "Track-It!";

    #endregion

    #region Properties (Public)

    /// <summary>
    /// Get the application that this securable resides in. Securables can exist in separate applications
    /// with the same name without being treated as equal.
    /// </summary>
    public virtual string Application
    {
        get { return _application; }
        protected set { _application = value; }
    }

    /// <summary>
    /// Get the domain of the operation. Domains enforce logical grouping of operations within an
    /// application.
    /// </summary>
    public virtual string Domain
    {
      get { return _domain; }
      protected set { _domain = value; }
    }

    /// <summary>
    /// Get the name of the operation. Operation names must be unique within a domain and application
    /// to uniquely identify the operation.
    /// </summary>
    public virtual string Name
    {
      get { return _name; }
      protected set { _name = value; }
    }

    /// <summary>
    /// Get the localized name of the operation.
    /// </summary>
    public string LocalizedName
    {
      // A looked-up name is cached in _localizedName. If the localizer yields null or empty, the
      // lookup repeats on every read. With neither a name nor an ID, Name is returned and nothing
      // is cached.
      get
      {
        // If the localized name is empty.
        if (ValueUtility.IsEmptyOrNullString(_localizedName))
        {
          // If the localized name was not set manually, the operation constructor (or something else) will have
          // set the localized name metadata ID.
          if (_localizedNameMetadataId != DefaultMetadataId)
          {
            //Get the localized string from the localized name ID.
            _localizedName = Localization.Localization.GetDefaultLocalizer()[LocalizedNameMetadataId];
          }

          // If we couldn't figure out a suitable string to return for the localized name, return the operation's name.
          else
          {
            return Name;
          }
        }

        return _localizedName;
      }

      set
      {
        // Only if the string is actually different.
        if (!String.Equals(_localizedName, value))
        {
          _localizedName = value;

          // Set the localized name metadata ID back to its default value since a name was specifically set here.
          _localizedNameMetadataId = DefaultMetadataId;
        }
      }
    }

    /// <summary>
    /// Metadata ID that represents the localized name of the operation.
    /// </summary>
    public int LocalizedNameMetadataId
    {
      get
      {
        return _localizedNameMetadataId;
      }

      set
      {
        // Only if the ID is actually different.
        if (_localizedNameMetadataId != value)
        {
          _localizedNameMetadataId = value;

          // Set the localized name back to null since a metadata ID was specifically set here.
          _localizedName = null;
        }
      }
    }

    #endregion

    #region Methods (Public)

    public override string ToString()
    {
      return (String.Format("Application: \"{0}\" Domain: \"{1}\" Name: \"{2}\"", _application, _domain, _name));
    }
    #endregion
  }
}
