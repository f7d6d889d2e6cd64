using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// List of item changes in which each entry's XML element name is chosen per item.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal class ItemChangeList
{
    private object[] itemsField;
    private ItemsChoiceType1[] itemsElementNameField;

    public ItemChangeList()
    {
    }

    /// <summary>
    /// Create and Update both map to UpdateItemChange, so the element name cannot be told from the
    /// object type and must come from ItemsElementName.
    /// </summary>
    [XmlElement("Create", typeof(UpdateItemChange)), XmlElement("Delete", typeof(DeleteItemChange)), XmlElement("Update", typeof(UpdateItemChange)), XmlChoiceIdentifier("ItemsElementName")]
    public object[] Items
    {
        get
        {
            return this.itemsField;
        }
        set
        {
            this.itemsField = value;
        }
    }

    /// <summary>
    /// Must have the same length and order as Items; index i names the element for Items[i].
    /// </summary>
    [XmlElement("ItemsElementName"), XmlIgnore]
    public ItemsChoiceType1[] ItemsElementName
    {
        get
        {
            return this.itemsElementNameField;
        }
        set
        {
            this.itemsElementNameField = value;
        }
    }
}
