using System;
using TrackIt.Core.BOM;
using TrackIt.Core.Configuration;
using TrackIt.Core.Credential;
using TrackIt.Core.Localization;
using TrackIt.Utility.Common;

namespace TrackIt.Core.Security {
  /// <summary>
  /// Represents a data value that can be secured.
  /// </summary>
  public sealed class SecurableData : Securable
  {
    #region Constants

    /// <summary>
    /// All four permission flags combined. This relies on SecurableDataPermission being a flags
    /// enum.
    /// </summary>
    public const SecurableDataPermission FullControlPermissions =
      SecurableDataPermission.View | SecurableDataPermission.Modify |
      SecurableDataPermission.Delete | SecurableDataPermission.Add;

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public SecurableData()
    { }

    /// <summary>
    /// Construct a new piece of securable data, including a name, field, and default permission.
    /// </summary>
    /// <param name="field">The field that you want to secure.</param>
    /// <param name="name">The name of the data that you want secured.</param>
    /// <param name="defaultPermission">The default permission for this data value.</param>
    public SecurableData(
      SecureDataField field,
      string name,
      SecurableDataPermission defaultPermission
      )
      : this(field, name)
    {
      // Without this overload, DefaultPermission stays at the enum's default value.
      _defaultPermission = defaultPermission;
    }

    /// <summary>
    /// Construct a new piece of securable data, including a name and field.
    /// </summary>
    /// <param name="field">The field that you want to secure.</param>
    /// <param name="name">The name of the data that you want secured.</param>
    public SecurableData(
      SecureDataField field,
      string name
      )
    {
      _field = field;
      // Stored lower-case (current culture). A null name throws NullReferenceException here.
      Name = name.ToLower();

      // Domain is always "Data". Application stays "Track-It!" unless the application overload
      // replaces it.
      Domain = _dataDomainName;
    }

    
    /// <summary>
    /// Construct a new piece of securable data, including a name and field. This overloaded constructor takes
    /// an application name so that the data doesn't define its application as the same application it loaded
    /// from.
    /// </summary>
    /// <param name="application">The application that the data will be grouped with.</param>
    /// <param name="field">The field that you want to secure.</param>
    /// <param name="name">The name of the data that you want secured.</param>
    public SecurableData(
       string application,
      SecureDataField field,
      string name
      )
      : this(field, name)
    {
      Application = application;
    }
    #endregion

    #region Fields (Private)

    private const string _dataDomainName = "Data";

    private SecurableDataPermission _defaultPermission;
    private SecureDataField _field;


    #endregion

    #region Properties (Public)

    /// <summary>
    /// Get the default permission for the piece of data.
    /// </summary>
    public SecurableDataPermission DefaultPermission
    {
      get { return _defaultPermission; }
    }
    
    /// <summary>
    /// Get the field that is being secured.
    /// </summary>
    public SecureDataField Field
    {
      get { return _field; }
    }
    #endregion

    #region Methods (Public)

    public override string ToString()
    {
      return base.ToString() + " " + String.Format("Field: \"{0}\" Default Permission: \"{1}\"", _field, _defaultPermission);
    }

    /// <summary>
    /// Equality ignores DefaultPermission. Two entries differing only in default permission count
    /// as the same dictionary key.
    /// </summary>
    public override bool Equals(Object obj)
    {
      // If the passed-in object is null then we're done thinking about this.
      if (obj == null)
      {
        return false;
      }

      var securableData = obj as SecurableData;

      // If the passed-in object can't be cast to a SecurableData then we're also done thinking about this.
      if (securableData == null)
      {
        return false;
      }

      //Now we can compare the two. Just pass it off to the comparison method.
      return this.DataAreTheSame(this, securableData);
    }

    public bool Equals(SecurableData compareObj)
    {
      if (compareObj == null)
      {
        return false;
      }

      // Now we can compare the two. Just pass it off to the comparison method.
      return this.DataAreTheSame(this, compareObj);
    }

    public override int GetHashCode()
    {
      // Lower-cases exactly as DataAreTheSame does, so equal objects hash equally. Application,
      // Domain and Name must be non-null; the parameterless constructor leaves Domain and Name
      // null.
      var hash = (Application.ToLower().GetHashCode()) ^ (Domain.ToLower().GetHashCode()) ^
              (Name.ToLower().GetHashCode()) ^ ((int)_field); //combine the HashCode of all the properties
      return hash;
    }
    #endregion

    #region Methods (Private)

    /// <summary>
    /// Field must match exactly. The string parts compare ignoring case.
    /// </summary>
    private bool DataAreTheSame(SecurableData a, SecurableData b)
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
              ) &&
              (
              a.Field == b.Field
              )
              ;
    }
    #endregion

  }
}
