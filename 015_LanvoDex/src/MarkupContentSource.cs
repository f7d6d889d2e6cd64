/*
 * Loads markup text, either a string or an XmlNode's inner XML, into the content source after
 * lowercasing it with the invariant culture.
 */
using System;
using System.Xml;

using LanvoDex.General.Paper.Css.Model;

internal class MarkupContentSource : ContentSource
{
    public MarkupContentSource(string vText)
    {
        this.Load(vText.ToLower(System.Globalization.CultureInfo.InvariantCulture));
    }

    public MarkupContentSource(XmlNode vNode)
    {
        this.Load(vNode.InnerXml.ToLower(System.Globalization.CultureInfo.InvariantCulture));
    }

    void Load(string vText)
    {
        // When the text contains the xmlns:fo declaration, spr3968.akit processes it before
        // loading.
        if (vText.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("xmlns:fo"))
        {
            vText = spr3968.akit(vText, "xmlns:fo");
        }

        this.kwy(new CustomSource(vText));
    }
}
