/*
 * Reads border settings from XML into an ExtendedFormat2. ReadBorders walks the child elements of
 * a container element and passes each one with a matching local name and namespace to ReadBorder.
 * ReadBorder looks up one border by its position attribute, then sets its color and line style.
 * ReadBorderAttributes reads two boolean attributes. Each method expects the reader on an element
 * and moves it back to that element after reading attributes.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BorderReader : MellaRio.Core.Spreadsheet.XlsObject
{
    #region Methods

    // Private Methods

    private void ReadBorderAttributes(XmlReader reader, ExtendedFormat2 format)
    {
      if (reader == null)
      {
        throw new System.ArgumentNullException(RecordTableEnumerator.b("ĕ," + "ȀΑģ,Ῐϳ", 4));
      }
      if (format == null)
      {
        throw new System.ArgumentNullException(RecordTableEnumerator.b("", 4));
      }
      // With no attributes the method returns before any flag is set, leaving format unchanged.
      if (reader.AttributeCount == 0)
      {
        return;
      }
      // The flag is set before reading, then cleared at the end when GetXfType returns 0, so for
      // that type it ends false even if attributes were present.
      format.__n4fc82b26aecb47d2868c4efb(true);
      // XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; any other text throws
      // FormatException.
      if (reader.MoveToAttribute(RecordTableEnumerator.b("ĕ," + "ȀΓ" + "ģ", 4), RecordTableEnumerator.b("ĕ," + "ȀΑ" + "ģ", 4)))
        format.jgu(XmlConvert.ToBoolean(reader.Value));
      if (reader.MoveToAttribute(RecordTableEnumerator.b("ĕ," + "Ȁϒ" + "ģ", 4), RecordTableEnumerator.b("ĕ," + "ȀΑ" + "ģ", 4)))
        format.__ne7f6c011776e8db7cd330b54(XmlConvert.ToBoolean(reader.Value));
      reader.MoveToElement();
      if ((int)format.GetXfType() == 0)
      {
        format.__n4fc82b26aecb47d2868c4efb(false);
      }
    }

    private void ReadBorders(XmlReader reader, ExtendedFormat2 format)
    {
      if (reader == null)
      {
        throw new System.ArgumentNullException(RecordTableEnumerator.b("ĕ," + "ȀΑģ,Ῐϳ", 12));
      }
      if (format == null)
      {
        throw new System.ArgumentNullException(RecordTableEnumerator.b("", 12));
      }
      // An empty element has no children and no end tag, so reading into it would move past the
      // element itself.
      if (reader.IsEmptyElement)
      {
        return;
      }
      // Read moves to the first child, and the loop stops at the container's end tag; Skip moves
      // past each child and its subtree, whether or not ReadBorder read it.
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.LocalName == RecordTableEnumerator.b("ĕ," + "ΊɊ" + "ĵ" + "ĸ," + "ȂƊ" + "ħ,ȀΕģ,ȀΑģ", 12)
            && reader.NamespaceURI == RecordTableEnumerator.b("ĕ,Γ" + "Ȁϒ,ģĵ," + "Ǭƀ" + "ϯ\n\n", 12))
        {
          ReadBorder(reader, format);
        }
        reader.Skip();
      }
      if ((int)format.GetXfType() == 0)
      {
        format.__n4a44dc15364204a80fe80e90(false);
      }
    }

    private void ReadBorder(XmlReader reader, ExtendedFormat2 format)
    {
      if (reader == null)
      {
        throw new System.ArgumentNullException(RecordTableEnumerator.b("ĕ," + "ȀΑģ,Ύ" + "Ω6", 3));
      }
      if (format == null)
      {
        throw new System.ArgumentNullException(RecordTableEnumerator.b("", 3));
      }
      if (reader.AttributeCount == 0)
      {
        return;
      }
      format.__n4a44dc15364204a80fe80e90(true);
      reader.MoveToAttribute(RecordTableEnumerator.b("ĕ," + "Δ,ϑ" + "τȀʑ," + "ȀƊ", 3), RecordTableEnumerator.b("", 3));
      string position = reader.Value;
      // Both values start as defaults and are replaced only by attributes that are present, then
      // combined at the end by ParseLineStyle.
      string lineStyle = RecordTableEnumerator.b("ĕ," + "ȀΑģ,ȀƊ,ģ,", 3);
      string lineWeight = RecordTableEnumerator.b("ĕ," + "Α" + "τȀʑ," + "ȀƊ", 3);
      // The position's index in BorderLineNames.awpz is cast to BordersLineType, so that array's
      // order must match the enum's order.
      int index = Array.IndexOf<string>(BorderLineNames.awpz, position);
      MellaRio.Core.IBorder border = format.__n73475cb40a568e8da8a045ce()[(MellaRio.BordersLineType)index];
      if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)))
      {
        border.Color = ParseColor(reader.Value);
      }
      if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)))
      {
        lineStyle = reader.Value;
      }
      if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)))
      {
        lineWeight = reader.Value;
      }
      border.LineStyle = ParseLineStyle(lineStyle, lineWeight);
      // Returns the reader from the last attribute to the element so the caller's Skip moves past
      // the whole element.
      reader.MoveToElement();
    }

    #endregion Methods
}
