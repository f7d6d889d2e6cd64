/*
 * XML-serializable response message in the Exchange messages namespace that carries encrypted
 * shared-folder data and a list of recipients that were rejected. The class lives in the messages
 * namespace, but its array items use the types namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[DesignerCategory("code"), Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal class SharedFolderResponse : ResponseMessageBase3
{
    private ElementPair[] encryptedSharedFolderDataCollectionField;
    private InvalidRecipientError[] invalidRecipientsField;

    /// <summary>
    /// Each array entry is written as an EncryptedSharedFolderData element in the types namespace;
    /// IsNullable=false means null entries are not written as nil elements.
    /// </summary>
    [XmlArrayItem("EncryptedSharedFolderData", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public ElementPair[] EncryptedSharedFolderDataCollection
    {
        get
        {
            return this.encryptedSharedFolderDataCollectionField;
        }
        set
        {
            this.encryptedSharedFolderDataCollectionField = value;
        }
    }

    /// <summary>
    /// Rejected recipients are written as InvalidRecipient elements in the same way; a null array
    /// leaves the wrapper element out.
    /// </summary>
    [XmlArrayItem("InvalidRecipient", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public InvalidRecipientError[] InvalidRecipients
    {
        get
        {
            return this.invalidRecipientsField;
        }
        set
        {
            this.invalidRecipientsField = value;
        }
    }
}
