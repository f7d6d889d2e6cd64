/*
 * Abstract base for folder records in the types schema namespace, holding ids, change key, name,
 * two counts, extended properties, view and permissions. Each value sits in a private field,
 * exposed either through a Get/Set method pair or through a property. No accessor validates or
 * copies anything, so callers share whatever object or array they store. Derived folder types add
 * their own fields on top of these.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough, DesignerCategory("code")]
internal abstract class FolderBase
{
    private FolderIdType folderId;
    private FolderIdType parentFolderId;
    private string changeKey;
    private string displayName;
    private int totalCount;
    /// <summary>
    /// Kept separately from totalCount: SetTotalCount never touches this flag, so callers set both.
    /// </summary>
    private bool totalCountSpecified;
    private int childFolderCount;
    private bool childFolderCountSpecified;
    private PropertyValue3[] extendedProperty;
    private spr511 view;
    private spr8924 permissions;

    /// <summary>
    /// A plain accessor with no checks; a null id is stored and returned as is.
    /// </summary>
    [SpecialName]
    public FolderIdType GetFolderId()
    {
        return this.folderId;
    }

    [SpecialName]
    public void SetFolderId(FolderIdType value)
    {
        this.folderId = value;
    }

    [SpecialName]
    public FolderIdType GetParentFolderId()
    {
        return this.parentFolderId;
    }

    [SpecialName]
    public void SetParentFolderId(FolderIdType value)
    {
        this.parentFolderId = value;
    }

    [SpecialName]
    public string GetChangeKey()
    {
        return this.changeKey;
    }

    [SpecialName]
    public void SetChangeKey(string value)
    {
        this.changeKey = value;
    }

    [SpecialName]
    public string GetDisplayName()
    {
        return this.displayName;
    }

    [SpecialName]
    public void SetDisplayName(string value)
    {
        this.displayName = value;
    }

    [SpecialName]
    public int GetTotalCount()
    {
        return this.totalCount;
    }

    [SpecialName]
    public void SetTotalCount(int value)
    {
        this.totalCount = value;
    }

    /// <summary>
    /// XmlIgnore keeps this flag itself out of the serialized folder.
    /// </summary>
    [XmlIgnore]
    public bool TotalCountSpecified
    {
        get
        {
            return this.totalCountSpecified;
        }
        set
        {
            this.totalCountSpecified = value;
        }
    }

    [SpecialName]
    public int GetChildFolderCount()
    {
        return this.childFolderCount;
    }

    [SpecialName]
    public void SetChildFolderCount(int value)
    {
        this.childFolderCount = value;
    }

    /// <summary>
    /// Like TotalCountSpecified, this stays out of the XML, and SetChildFolderCount never updates
    /// it.
    /// </summary>
    [XmlIgnore]
    public bool ChildFolderCountSpecified
    {
        get
        {
            return this.childFolderCountSpecified;
        }
        set
        {
            this.childFolderCountSpecified = value;
        }
    }

    /// <summary>
    /// Each array entry is written as its own ExtendedProperty element directly under the folder,
    /// with no wrapping element; a null array writes none.
    /// </summary>
    [XmlElement("ExtendedProperty")]
    public PropertyValue3[] ExtendedProperty
    {
        get
        {
            return this.extendedProperty;
        }
        set
        {
            this.extendedProperty = value;
        }
    }

    [SpecialName]
    public spr511 GetView()
    {
        return this.view;
    }

    [SpecialName]
    public void SetView(spr511 value)
    {
        this.view = value;
    }

    [SpecialName]
    public spr8924 GetPermissions()
    {
        return this.permissions;
    }

    [SpecialName]
    public void SetPermissions(spr8924 value)
    {
        this.permissions = value;
    }
}
