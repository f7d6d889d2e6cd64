using System;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ValidationResult
{

    private int errorCodeField;

    private ValidationError[] validationErrorsField;

    public int ErrorCode
    {
        get
        {
            return this.errorCodeField;
        }
        set
        {
            this.errorCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("Error", IsNullable = false)]
    public ValidationError[] ValidationErrors
    {
        get
        {
            return this.validationErrorsField;
        }
        set
        {
            this.validationErrorsField = value;
        }
    }
}
