/*
 * XML-serializable change request in the Exchange types namespace that pairs one target item
 * identifier with an array of field updates. The serializer picks the XML element names from the
 * runtime types of the values held.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemChange3
{
    private BaseEntity itemField;
    private BaseItemChange[] updatesField;

    /// <summary>
    /// Each update's element name follows its runtime type: ItemChoice as AppendToItemField,
    /// DeleteItemFieldUpdate as DeleteItemField, and ItemChange2 as SetItemField.
    /// </summary>
    [XmlArrayItem("AppendToItemField", typeof(ItemChoice), IsNullable=false), XmlArrayItem("DeleteItemField", typeof(DeleteItemFieldUpdate), IsNullable=false), XmlArrayItem("SetItemField", typeof(ItemChange2), IsNullable=false)]
    public BaseItemChange[] Updates
    {
        get
        {
            return this.updatesField;
        }
        set
        {
            this.updatesField = value;
        }
    }

    /// <summary>
    /// The target can be a plain item id, an occurrence id or a recurring-master id, and the
    /// element name written follows whichever of the three types is held.
    /// </summary>
    [XmlElement("RecurringMasterItemId", typeof(OccurrenceItemId2)), XmlElement("ItemId", typeof(ItemIdType)), XmlElement("OccurrenceItemId", typeof(OccurrenceItemId))]
    public BaseEntity Item
    {
        get
        {
            return this.itemField;
        }
        set
        {
            this.itemField = value;
        }
    }
}
