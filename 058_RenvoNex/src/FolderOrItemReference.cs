/*
 * XML-serializable reference in the Exchange types namespace that holds either an old folder id or
 * an old item id in one object slot, plus a separately stored ItemId.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[DebuggerStepThrough, DesignerCategory("code"), Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class FolderOrItemReference : ItemOrFolderReference
{
    private object item1Field;
    private ItemId folderId2Field;

    /// <summary>
    /// The serializer chooses the element name from the value's runtime type, OldFolderId for
    /// ItemId and OldItemId for ItemIdType, and when reading, the element name selects the type.
    /// </summary>
    [XmlElement("OldFolderId", typeof(ItemId)), XmlElement("OldItemId", typeof(ItemIdType))]
    public object Item1
    {
        get
        {
            return this.item1Field;
        }
        set
        {
            this.item1Field = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ItemId GetFolderId2()
    {
        return this.folderId2Field;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFolderId2(ItemId value)
    {
        this.folderId2Field = value;
    }
}
