using System;

using WelriTec.Documents.Convertors;
using WelriTec.Documents;

using System.Resources;
using System.Runtime.Versioning;

namespace WelriTec.Documents.Convertors.WordXml.Input
{
    [Flags]
    internal enum VbaDocumentEvents
    {
        New = 1,
        // Document was just created

        Open = 2,
        // Document was just opened

        Close = 4,
        // Document is being closed

        Sync = 8,
        // Microsoft Office Word 2007 is creating a synchronization point.
        // For custom code this is typically when the document is being saved.

        XmlAfterInsert = 16,
        // Cursor moved from outside a CustomXmlNode into a CustomXmlNode
        // This happens when inserting new data and moving to the next CustomXmlNode

        XmlBeforeDelete = 32,
        // Cursor is in a CustomXmlNode and is being moved outside a CustomXmlNode
        // This happens before the CustomXmlNode is deleted and the cursor is moved
        // to the next CustomXmlNode

        ContentControlAfterInsert = 256,
        // Cursor has moved inside a ContentControl

        ContentControlBeforeDelete = 512,
        // Cursor still is inside ContentControl but is about to leave

        ContentControlOnExit = 1024,
        // User is attempting to give focus to some other content control and has not taken it yet.

        ContentControlOnEnter = 2048,
        // Signafies that the user has given focus tp another content control

        StoreUpdate = 4096,
        // happends when the document has been read from the data store 

        ContentControlContentUpdate = 8192,
        // Raised when the contents of the content control have been updated.

        BuildingBlockAfterInsert = 16384,
        // Raised when a building block has been inserted
    }
}
