/*
 * Writes one character format as a single XML element whose attributes hold a texture style name,
 * then the foreground and text background colors as hex when they are set.
 */
using System;
using System.Xml;
using WelriTec.Interface;
using WelriTec.Formatting;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;


internal partial class DocumentXmlWriter :IDisposable
{
    void WriteCharacterFormat(WelriTec.Formatting.CharacterFormat cFormat)
    {
        xmlWriter.WriteStartElement("", "");
        xmlWriter.WriteAttributeString("", "", "", GetTextureStyleName(cFormat.TextureStyle));
        // An unset color equals Color.Empty; only then does key 80 decide whether a fixed value is
        // written, and with neither the attribute is omitted.
        if (cFormat.ForeColor != System.Drawing.Color.Empty)
        {          
            xmlWriter.WriteAttributeString("", "", ColorToHex(cFormat.ForeColor));               
        }
        else if (cFormat.HasKey(80))
        {
            xmlWriter.WriteAttributeString("", "", "");
        }
        // Same rule for the background color, checked with key 9.
        if (cFormat.TextBackgroundColor != System.Drawing.Color.Empty)
        {          
            xmlWriter.WriteAttributeString("", "", ColorToHex(cFormat.TextBackgroundColor));
        }
        else if (cFormat.HasKey(9))
        {           
            xmlWriter.WriteAttributeString("", "", "");
        }
        // All attributes must be written before the element is closed.
        xmlWriter.WriteEndElement();
    }


}
