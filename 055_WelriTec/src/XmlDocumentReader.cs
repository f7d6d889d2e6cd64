/*
 * Copies color and texture settings from the XML element the reader is positioned on into a format
 * object, with one overload for TableFormat2 and one for ExtendedCellFormat that follow the same
 * steps. Each attribute is looked up by a name from ColumnCollection.b, with the namespace URI
 * taken from attributeDefaults under that name. An attribute the element lacks leaves its setting
 * unchanged.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec.Collections;

partial class XmlDocumentReader : IDisposable
{
    private void ReadAttributes(XmlReader reader, TableFormat2 format)
    {
        // GetAttribute returns null when the attribute is absent, so the setter is skipped and the
        // current foreground color stays.
        string value = reader.GetAttribute(ColumnCollection.b("", 3), attributeDefaults[ColumnCollection.b("", 3)]);
        if (value != null)
        {
            // A value equal to this string clears the color to Color.Empty instead of going to
            // ParseColor2.
            if (value == ColumnCollection.b("", 3))
            {
                format.ForegroundColor(Color.Empty);
            }
            else
            {
                format.ForegroundColor(ParseColor2(value));
            }
        }

        value = reader.GetAttribute(ColumnCollection.b("", 3), attributeDefaults[ColumnCollection.b("", 3)]);
        if (value != null)
        {
            if (value == ColumnCollection.b("", 3))
            {
                format.BackgroundColor(Color.Empty);
            }
            else
            {
                format.BackgroundColor(ParseColor2(value));
            }
        }

        value = reader.GetAttribute(ColumnCollection.b("", 3), attributeDefaults[ColumnCollection.b("", 3)]);
        if (value != null)
        {
            // Texture has no clearing case; any present value goes through GetTextureStyle.
            format.Texture(GetTextureStyle(value));
        }
    }

    private void ReadAttributes(XmlReader reader, ExtendedCellFormat format)
    {
        // Same steps as the TableFormat2 overload.
        string value = reader.GetAttribute(ColumnCollection.b("", 16), attributeDefaults[ColumnCollection.b("", 16)]);
        if (value != null)
        {
            if (value == ColumnCollection.b("", 16))
            {
                format.ForegroundColor(Color.Empty);
            }
            else
            {
                format.ForegroundColor(ParseColor2(value));
            }
        }

        value = reader.GetAttribute(ColumnCollection.b("", 16), attributeDefaults[ColumnCollection.b("", 16)]);
        if (value != null)
        {
            if (value == ColumnCollection.b("", 16))
            {
                format.BackgroundColor(Color.Empty);
            }
            else
            {
                format.BackgroundColor(ParseColor2(value));
            }
        }

        value = reader.GetAttribute(ColumnCollection.b("", 16), attributeDefaults[ColumnCollection.b("", 16)]);
        if (value != null)
        {
            format.Texture(GetTextureStyle(value));
        }
    }
}
