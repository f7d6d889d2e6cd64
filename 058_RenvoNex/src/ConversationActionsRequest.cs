using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[DesignerCategory("code")]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[Serializable]
[GeneratedCode("wsdl", "2.0.50727.42")]
[DebuggerStepThrough]
internal class ConversationActionsRequest : ResponseMessageBase
{
    private ConversationAction[] conversationActions;

    [XmlArrayItem("ConversationAction", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public ConversationAction[] ConversationActions
    {
        get
        {
            return this.conversationActions;
        }
        set
        {
            this.conversationActions = value;
        }
    }
}
