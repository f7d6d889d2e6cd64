/*
 * Writes document-level settings into the shared xmlWriter, using the document model held in msg.
 * It covers document protection with an optional salted password hash, the variable collection as
 * key/value child elements, endnote and footnote placement, and a small element carrying one
 * integer attribute. Each method opens and closes its own elements, so they can be called one
 * after another inside an already open parent element.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
    #region SetDocumentProtection
    private void WriteProtection(ProtectionType A_0)
    {
        // Only the four listed protection types pick an attribute value; any other type leaves
        // text unchanged, and no element is written.
        string text = string.Empty;
        switch (A_0)
        {
            case ProtectionType.AllowOnlyRevisions:
                text = "";
                break;
            case ProtectionType.AllowOnlyComments:
                text = "";
                break;
            case ProtectionType.AllowOnlyFormFields:
                text = "";
                break;
            case ProtectionType.AllowOnlyReading:
                text = "";
                break;                
        }

        if (text != string.Empty)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "", text);
            xmlWriter.WriteAttributeString("", "", "");

            // The hash attributes are added only when msg.DOP.rcd() is nonzero, so the element can
            // be written with no hash at all.
            if (msg.DOP.rcd() != 0)
            {
                PasswordHasher securityHelper = new PasswordHasher();
                xmlWriter.WriteAttributeString("", "", "");
                xmlWriter.WriteAttributeString("", "", "");
                xmlWriter.WriteAttributeString("", "", "");
                xmlWriter.WriteAttributeString("", "", "4");
                xmlWriter.WriteAttributeString("", "", "100000");
                // The 16 bytes from jva(16) serve as the salt: they go, with rcd(), into the
                // second jva overload, and both the result and the salt are written as Base64
                // text.
                byte[] hashSalt = securityHelper.jva(16);
                byte[] buf = securityHelper.jva(hashSalt, msg.DOP.rcd());
                xmlWriter.WriteAttributeString("", "", Convert.ToBase64String(buf));
                xmlWriter.WriteAttributeString("", "", Convert.ToBase64String(hashSalt));
            }
            // Closing inside the if keeps start and end balanced whether or not the hash
            // attributes were added.
            xmlWriter.WriteEndElement();
        }
    }
    #endregion

    #region SetVariables
    private void WriteVariables(VariableCollection A_0)
    {
        // The wrapper element is written even for an empty collection, which gives an element with
        // no children.
        xmlWriter.WriteStartElement("", "");
        string text = "";
        foreach (string key in A_0.Items.Keys)
        {
            if (A_0.Items.ContainsKey(key))
            {
                text = A_0.Items[key];
            }
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "", key);
            xmlWriter.WriteAttributeString("", "", text);
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
    }
    #endregion

    private void WriteSectionSettings()
    {
        // Passes null and false to WriteSection, so this output depends entirely on how that
        // method handles those arguments.
        WriteSection(null, false);
    }

    #region SetEndnote

    private void WriteEndnoteOptions()
    {
        // Only the section-end position produces output; every other endnote position writes
        // nothing.
        if (msg.EndnoteOptions.Position == EndnotePosition.PrintAtSectionEnd)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "", "");
            xmlWriter.WriteEndElement();
        }
    }

    #endregion

    #region SetFootnote
    private void WriteFootnoteOptions()
    {
        if (msg.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "", "");
            xmlWriter.WriteEndElement();
        }
        else if (msg.FootnoteOptions.Position == default(FootnotePosition))
        {
            WriteEndnoteOptions();
        }
    }
    #endregion

    private void WriteNumericElement(bool A_0, int A_1)
    {
        string pledname = (A_0 ? "" : "");
        xmlWriter.WriteStartElement( pledname,"");
        // The integer is written through int.ToString(), so 12 becomes "12".
        xmlWriter.WriteAttributeString("", "", A_1.ToString());
        xmlWriter.WriteEndElement();
    }
}
