using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Sharing permission with a read access level and a sharing user.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal class SharingPermission : BaseFolder
{
    private PermissionReadAccessType permissionReadAccessLevelField;
    private bool permissionReadAccessLevelFieldSpecified;
    private UserIdentity sharingEffectiveRightsField;

    public SharingPermission()
    {
    }

    /// <summary>
    /// Despite its name, this flag gates the read access level field, not the sharing user.
    /// </summary>
    [XmlIgnore]
    public bool SharingEffectiveRightsSpecified
    {
        get
        {
            return this.permissionReadAccessLevelFieldSpecified;
        }
        set
        {
            this.permissionReadAccessLevelFieldSpecified = value;
        }
    }

    public PermissionReadAccessType GetReadAccessLevel()
    {
        return this.permissionReadAccessLevelField;
    }

    public void SetReadAccessLevel(PermissionReadAccessType value)
    {
        this.permissionReadAccessLevelField = value;
    }

    public UserIdentity GetSharingUser()
    {
        return this.sharingEffectiveRightsField;
    }

    public void SetSharingUser(UserIdentity value)
    {
        this.sharingEffectiveRightsField = value;
    }
}
