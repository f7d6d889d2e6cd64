/*
 * Reads the horizontal and vertical placement of pictures and text boxes from DOCX positioning
 * XML, and turns the text values found there into alignment, origin and line-break enum values.
 * Each element reader checks that the XmlReader sits on the expected element and reads the origin
 * attribute. It then walks the child nodes, sending alignment text to ParseHorizontalAlignment or
 * ParseVerticalAlignment and offset text through float.Parse. The origin and vertical-alignment
 * parsers build their dictionaries in LookupTables on the first call and reuse them on later
 * calls.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class DocxReader : IDisposable
{
  /// <summary>
  /// Fills the picture's horizontal origin, alignment and offset from the current element. The
  /// reader must be positioned on that element, and it is left on the node that ends the loop.
  /// </summary>
  private void ParsePictureElement(XmlReader reader, DocPicture picture)
  {
    if (reader.LocalName != ColumnCollection.DecodeString("", 7))
      throw new XmlException(ColumnCollection.DecodeString("", 7));
    // A self-closed element returns before the attribute is read, so the picture keeps whatever
    // horizontal values it already had.
    if (reader.IsEmptyElement)
      return;
    // The starting name is kept because the loop below stops when it meets a node with this name
    // again, normally the closing tag, or at end of input.
    string localName = reader.LocalName;
    string attribute = reader.GetAttribute(ColumnCollection.DecodeString("", 7));
    if (attribute != null)
      picture.HorizontalOrigin = this.ParseHorizontalOrigin(attribute);
    reader.Read();
    this.SkipToElement(reader);
    while (reader.LocalName != localName && !reader.EOF)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string name = reader.LocalName;
        if (name == ColumnCollection.DecodeString("", 7))
        {
          // Consumes the child's text content, so the Read below moves past it.
          string str = reader.ReadString();
          if (str != null)
            picture.HorizontalAlignment = this.ParseHorizontalAlignment(str);
        }
        else if (name == ColumnCollection.DecodeString("", 7))
        {
          // float.Parse throws on text that is not a number and reads the value with the current
          // culture's number format.
          float num = float.Parse(reader.ReadString());
          // A value equal to float.MaxValue is ignored, and the position keeps its previous value.
          if (num != float.MaxValue)
            picture.HorizontalPosition = num / 12700f;
        }
      }
      reader.Read();
      this.SkipToElement(reader);
    }
  }

  /// <summary>
  /// Text-box counterpart of ParsePictureElement that writes into textBox.Format.
  /// </summary>
  private void ParseTextBoxElement(XmlReader reader, TextBox textBox)
  {
    if (reader.LocalName != ColumnCollection.DecodeString("", 13))
      throw new XmlException(ColumnCollection.DecodeString("", 13));
    if (reader.IsEmptyElement)
      return;
    string attribute = reader.GetAttribute(ColumnCollection.DecodeString("", 13));
    if (attribute != null)
      textBox.Format.HorizontalOrigin = this.ParseHorizontalOrigin(attribute);
    reader.Read();
    this.SkipToElement(reader);
    // Unlike the picture readers, this loop stops at the first end-element node of any name, or at
    // any node that has the expected name.
    while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ColumnCollection.DecodeString("", 13))
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string name = reader.LocalName;
        if (name == ColumnCollection.DecodeString("", 13))
        {
          string str = reader.ReadString();
          if (str != null)
            textBox.Format.HorizontalAlignment = this.ParseHorizontalAlignment(str);
        }
        else if (name == ColumnCollection.DecodeString("", 13))
        {
          float num = float.Parse(reader.ReadString());
          if (num != float.MaxValue)
            textBox.Format.HorizontalPosition = (int) Math.Round((double) (num / 12700f));
        }
      }
      reader.Read();
      this.SkipToElement(reader);
    }
  }

  /// <summary>
  /// Vertical counterpart of ParseTextBoxElement, filling the vertical origin, alignment and
  /// position of textBox.Format.
  /// </summary>
  private void ParseTextBoxPosition(XmlReader reader, TextBox textBox)
  {
    if (reader.LocalName != ColumnCollection.DecodeString("", 0))
      throw new XmlException(ColumnCollection.DecodeString("", 0));
    if (reader.IsEmptyElement)
      return;
    string attribute = reader.GetAttribute(ColumnCollection.DecodeString("", 0));
    // Unlike the horizontal readers, the attribute is passed on even when it is absent (null).
    textBox.Format.VerticalOrigin = this.ParseVerticalOrigin(attribute);
    reader.Read();
    this.SkipToElement(reader);
    while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ColumnCollection.DecodeString("", 0))
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string name = reader.LocalName;
        if (name == ColumnCollection.DecodeString("", 0))
        {
          string str = reader.ReadString();
          if (str != null)
            textBox.Format.VerticalAlignment = this.ParseVerticalAlignment(str);
        }
        else if (name == ColumnCollection.DecodeString("", 0))
        {
          float num = float.Parse(reader.ReadString());
          if (num != float.MaxValue)
            textBox.Format.VerticalPosition = (int) Math.Round((double) (num / 12700f));
        }
      }
      reader.Read();
      this.SkipToElement(reader);
    }
  }

  /// <summary>
  /// Compares the value with each decoded name in turn and returns the first match. A null or
  /// unmatched value gives None.
  /// </summary>
  private ShapeHorizontalAlignment ParseHorizontalAlignment(string value)
  {
    if (value == null)
      return ShapeHorizontalAlignment.None;
    if (value == ColumnCollection.DecodeString("", 1))
      return ShapeHorizontalAlignment.Center;
    if (value == ColumnCollection.DecodeString("", 1))
      return ShapeHorizontalAlignment.Left;
    if (value == ColumnCollection.DecodeString("", 1))
      return ShapeHorizontalAlignment.Right;
    if (value == ColumnCollection.DecodeString("", 1))
      return ShapeHorizontalAlignment.Inside;
    if (value == ColumnCollection.DecodeString("", 1))
      return ShapeHorizontalAlignment.Outside;
    return ShapeHorizontalAlignment.None;
  }

  /// <summary>
  /// Maps an origin string to HorizontalOrigin. A null value, or text not in the table, gives
  /// Margin.
  /// </summary>
  private HorizontalOrigin ParseHorizontalOrigin(string value)
  {
    if (value == null)
      return HorizontalOrigin.Margin;
    // The table is built once and stored in LookupTables, then reused by every later call.
    if (LookupTables.HorizontalOriginMap == null)
    {
      Dictionary<string, int> initialSize = new Dictionary<string, int>(13)
      {
        {
          ColumnCollection.DecodeString("", 6),
          0
        },
        {
          ColumnCollection.DecodeString("", 6),
          1
        },
        {
          ColumnCollection.DecodeString("", 6),
          2
        },
        {
          ColumnCollection.DecodeString("", 6),
          3
        },
        {
          ColumnCollection.DecodeString("", 6),
          4
        },
        {
          ColumnCollection.DecodeString("", 6),
          5
        },
        {
          ColumnCollection.DecodeString("", 6),
          6
        },
        {
          ColumnCollection.DecodeString("", 6),
          7
        },
        {
          ColumnCollection.DecodeString("", 6),
          8
        },
        {
          ColumnCollection.DecodeString("", 6),
          9
        },
        {
          ColumnCollection.DecodeString("", 6),
          10
        },
        {
          ColumnCollection.DecodeString("", 6),
          11
        },
        {
          ColumnCollection.DecodeString("", 6),
          12
        }
      };
      LookupTables.HorizontalOriginMap = initialSize;
    }
    int num;
    // Unknown strings end here with Margin, so the switch's default only guards table codes that
    // have no case.
    if (!LookupTables.HorizontalOriginMap.TryGetValue(value, out num))
      return HorizontalOrigin.Margin;
    // Most origins have two table codes: for example, codes 1 and 2 both give Column, while 0
    // alone gives Page.
    switch (num)
    {
      case 0:
        return HorizontalOrigin.Page;
      case 1:
      case 2:
        return HorizontalOrigin.Column;
      case 3:
      case 4:
        return HorizontalOrigin.Character;
      case 5:
      case 6:
        return HorizontalOrigin.LeftMarginArea;
      case 7:
      case 8:
        return HorizontalOrigin.RightMarginArea;
      case 9:
      case 10:
        return HorizontalOrigin.InnerMarginArea;
      case 11:
      case 12:
        return HorizontalOrigin.OuterMarginArea;
      default:
        return HorizontalOrigin.Margin;
    }
  }

  /// <summary>
  /// Turns a clear value into LineBreakClear by testing the names in order. A null or unmatched
  /// value gives None.
  /// </summary>
  private LineBreakClear ParseLineBreakClear(string value)
  {
    if (value == null)
      return LineBreakClear.None;
    if (value == ColumnCollection.DecodeString("", 4))
      return LineBreakClear.Left;
    if (value == ColumnCollection.DecodeString("", 4))
      return LineBreakClear.Right;
    if (value == ColumnCollection.DecodeString("", 4))
      return LineBreakClear.All;
    return LineBreakClear.None;
  }

  /// <summary>
  /// Vertical counterpart of ParsePictureElement. It sets the picture's vertical origin, alignment
  /// and float offset, and uses the same loop and conversion rules.
  /// </summary>
  private void ParsePicturePosition(XmlReader reader, DocPicture picture)
  {
    if (reader.LocalName != ColumnCollection.DecodeString("", 19))
      throw new XmlException(ColumnCollection.DecodeString("", 19));
    if (reader.IsEmptyElement)
      return;
    string localName = reader.LocalName;
    string attribute = reader.GetAttribute(ColumnCollection.DecodeString("", 19));
    // As in ParseTextBoxPosition, the attribute is passed on even when it is absent.
    picture.VerticalOrigin = this.ParseVerticalOrigin(attribute);
    reader.Read();
    this.SkipToElement(reader);
    while (reader.LocalName != localName && !reader.EOF)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string name = reader.LocalName;
        if (name == ColumnCollection.DecodeString("", 19))
        {
          string str = reader.ReadString();
          if (str != null)
            picture.VerticalAlignment = this.ParseVerticalAlignment(str);
        }
        else if (name == ColumnCollection.DecodeString("", 19))
        {
          float num = float.Parse(reader.ReadString());
          // Values equal to float.MaxValue are skipped, and others are divided by 12700, so 635000
          // EMU becomes 50 points.
          if (num != float.MaxValue)
            picture.VerticalPosition = num / 12700f;
        }
      }
      reader.Read();
      this.SkipToElement(reader);
    }
  }

  /// <summary>
  /// Maps a vertical alignment string to ShapeVerticalAlignment through a cached six-entry table. A
  /// null or unknown text gives None.
  /// </summary>
  private ShapeVerticalAlignment ParseVerticalAlignment(string value)
  {
    if (value == null)
      return ShapeVerticalAlignment.None;
    // The table is created on the first call only, and later calls go straight to the lookup.
    if (LookupTables.VerticalAlignmentMap == null)
    {
      Dictionary<string, int> initialSize = new Dictionary<string, int>(6)
      {
        {
          ColumnCollection.DecodeString("", 16),
          0
        },
        {
          ColumnCollection.DecodeString("", 16),
          1
        },
        {
          ColumnCollection.DecodeString("", 16),
          2
        },
        {
          ColumnCollection.DecodeString("", 16),
          3
        },
        {
          ColumnCollection.DecodeString("", 16),
          4
        },
        {
          ColumnCollection.DecodeString("", 16),
          5
        }
      };
      LookupTables.VerticalAlignmentMap = initialSize;
    }
    int num;
    if (!LookupTables.VerticalAlignmentMap.TryGetValue(value, out num))
      return ShapeVerticalAlignment.None;
    // Each of the codes 0 to 5 has its own case, so unlike the horizontal origin table, no two
    // strings share an alignment.
    switch (num)
    {
      case 0:
        return ShapeVerticalAlignment.Top;
      case 1:
        return ShapeVerticalAlignment.Bottom;
      case 2:
        return ShapeVerticalAlignment.Center;
      case 3:
        return ShapeVerticalAlignment.Inside;
      case 4:
        return ShapeVerticalAlignment.Inline;
      case 5:
        return ShapeVerticalAlignment.Outside;
      default:
        return ShapeVerticalAlignment.None;
    }
  }
}
