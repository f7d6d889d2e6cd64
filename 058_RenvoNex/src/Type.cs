using System;
using System.Xml.Serialization;
using RenvoNex.Implementation.Webservice.Reference;

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class PropertyBag {
    private ItemReference3 reference;

    private ItemIdType itemId;
    private PropertyEntry[] dictionary;
    private byte[] xmlData;
    private byte[] binaryData;

    /// <remarks/>
    public ItemReference3 Reference() {
        return this.reference;
    }

    /// <remarks/>
    public void SetReference(ItemReference3 reference) {
        this.reference = reference;
    }

    /// <remarks/>
    public ItemIdType ItemId() {
        return this.itemId;
    }

    /// <remarks/>
    public void SetItemId(ItemIdType itemId) {
        this.itemId = itemId;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("DictionaryEntry", IsNullable=false)]
    public PropertyEntry[] Dictionary {
        get {
            return this.dictionary;
        }
        set {
            this.dictionary = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] XmlData {
        get {
            return this.xmlData;
        }
        set {
            this.xmlData = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] BinaryData {
        get {
            return this.binaryData;
        }
        set {
            this.binaryData = value;
        }
    }
}

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ExchangeBaseType {
}

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class FindFolderParameters {
    private SearchRestriction restriction;

    private ItemBaseType[] baseFolderIds;
    private SearchFolderTraversalType traversal;
    private bool traversalSpecified;


    /// <remarks/>
    public SearchRestriction Restriction() {
        return this.restriction;
    }

    /// <remarks/>
    public void SetRestriction(SearchRestriction restriction) {
        this.restriction = restriction;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("DistinguishedFolderId", typeof(FolderReference), IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("FolderId", typeof(ItemId), IsNullable=false)]
    public ItemBaseType[] BaseFolderIds {
        get {
            return this.baseFolderIds;
        }
        set {
            this.baseFolderIds = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public SearchFolderTraversalType Traversal {
        get {
            return this.traversal;
        }
        set {
            this.traversal = value;
        }
    }


    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool TraversalSpecified {
        get {
            return this.traversalSpecified;
        }
        set {
            this.traversalSpecified = value;
        }
    }
}

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class SearchRestriction {
    private AbstractItem item;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("IsNotEqualTo", typeof(IsNotEqualToExpression))]
    [System.Xml.Serialization.XmlElementAttribute("Exists", typeof(ExistsExpression))]
    [System.Xml.Serialization.XmlElementAttribute("IsLessThanOrEqualTo", typeof(IsLessThanOrEqualToExpression))]
    [System.Xml.Serialization.XmlElementAttribute("And", typeof(And))]
    [System.Xml.Serialization.XmlElementAttribute("Contains", typeof(ContainsExpression))]
    [System.Xml.Serialization.XmlElementAttribute("SearchExpression", typeof(AbstractItem))]
    [System.Xml.Serialization.XmlElementAttribute("IsEqualTo", typeof(IsEqualToExpression))]
    [System.Xml.Serialization.XmlElementAttribute("IsGreaterThan", typeof(IsGreaterThanExpression))]
    [System.Xml.Serialization.XmlElementAttribute("Not", typeof(NotExpression))]
    [System.Xml.Serialization.XmlElementAttribute("Excludes", typeof(ExcludesExpression))]
    [System.Xml.Serialization.XmlElementAttribute("IsGreaterThanOrEqualTo", typeof(IsGreaterThanOrEqualToExpression))]
    [System.Xml.Serialization.XmlElementAttribute("Or", typeof(OrExpression))]
    [System.Xml.Serialization.XmlElementAttribute("IsLessThan", typeof(IsLessThanExpression))]
    public AbstractItem Item {
        get {
            return this.item;
        }
        set {
            this.item = value;
        }
    }
}

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class TimePeriodBase {
    private DateTime startDate;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public DateTime StartDate {
        get {
            return this.startDate;
        }
        set {
            this.startDate = value;
        }
    }
}

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class LegacyFreeBusyEntry : ServiceObjectBase {

    private LegacyFreeBusyType legacyFreeBusyStatus;

    /// <remarks/>
    public LegacyFreeBusyType LegacyFreeBusyStatus() {
        return this.legacyFreeBusyStatus;
    }

    /// <remarks/>
    public void SetLegacyFreeBusyStatus(LegacyFreeBusyType status) {
        this.legacyFreeBusyStatus = status;
    }
}

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ExtendedFieldValue {
    private string value;

    private ItemCollection3 fieldUri;

    /// <remarks/>
    public string Value() {
        return this.value;
    }

    /// <remarks/>
    public void SetValue(string value) {
        this.value = value;
    }

    /// <remarks/>
    public ItemCollection3 FieldUri() {
        return this.fieldUri;
    }

    /// <remarks/>
    public void SetFieldUri(ItemCollection3 fieldUri) {
        this.fieldUri = fieldUri;
    }
}
