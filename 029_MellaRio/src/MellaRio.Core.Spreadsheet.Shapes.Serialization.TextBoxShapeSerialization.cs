/*
 * Writes text-box shapes as XML through an XmlWriter, as an abstract partial base whose subclasses
 * supply a shape type number and a style key. GenerateShape opens the shape element and writes id
 * and style attributes, then fill and line attributes, then nested child elements filled by
 * virtual hooks. Last, it passes the style key to the three-argument InternalSerialize before
 * closing the element. InternalSerialize(writer, type) writes a separate shape-type element
 * carrying the number from GetShapeRecordName, with children from InternalGenerateShapeType. Style
 * text comes from InternalGenerateFillAndLine, which WriteShapeProperties and WriteStyleAttribute
 * each call afresh, so every caller builds its own list.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Serialization of TextBoxShape
/// </summary>
abstract internal partial class ShapeXmlWriter2 : ShapeXmlWriter
{
  /// <summary>
  /// Shape type number
  /// </summary>
  protected abstract int GetShapeRecordName();
  /// <summary>
  /// Key passed on when the shape content is serialized
  /// </summary>
  protected abstract string GetStyleKey();
  /// <summary>
  /// Serializes shape type
  /// </summary>
  public override void InternalSerialize(XmlWriter writer, Type type)
  {
    // A null writer is rejected before anything is written, so no half-open element is left
    // behind.
    if(writer == null)
    {
      {
        throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
      }
    }
    writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
    // The record number is written twice: s3 embeds it in a format string, and the namespaced
    // attribute gets its plain ToString text.
    string s3 = string.Format(RecordTableEnumerator.b("", 13), GetShapeRecordName());
    writer.WriteAttributeString(RecordTableEnumerator.b("", 13), s3);
    writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
    writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), GetShapeRecordName().ToString());
    writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
    // The hook writes nothing by default, so the element stays empty unless a subclass overrides
    // it. It must run before WriteEndElement so its output lands inside the element.
    InternalGenerateShapeType(writer);
    writer.WriteEndElement();
  }
  /// <summary>
  /// Serializes shape properties of shape type
  /// </summary>
  protected virtual void InternalGenerateShapeType(XmlWriter writer)
  {
  }
  /// <summary>
  /// Serializes shape
  /// </summary>
  public override void GenerateShape(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter properties, RelationsCollection relations)
  {
    if(writer == null)
    {
      throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
    }
    if(shape == null)
    {
      throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
    }
    // Precondition: shape must be a TextBoxShapeBase, because textBox members are read below
    // without a null check.
    TextBoxShapeBase textBox = shape as TextBoxShapeBase;
    writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
    // shapeid is '#' followed by the formatted result of InnerSpRecord.dte(), while id formats
    // ShapeId. Both are attributes, so they must be written before any child element is opened.
    string shapeid = '#' + string.Format(RecordTableEnumerator.b("", 5), shape.InnerSpRecord.dte());
    string id = string.Format(RecordTableEnumerator.b("", 5), shape.ShapeId);
    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), id);
    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), shapeid);
    // The collected style list is written here as an attribute, which is why this call precedes
    // every child element.
    WriteShapeProperties(writer, shape);
    // When InsetMode is null a fixed value is written in its place, so the attribute is present
    // either way.
    if(textBox.InsetMode != null)
    {
      writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), textBox.InsetMode);
    }
    else
    {
      writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
    }
    // With fill on, the color attribute uses Fill.ForeColor. With fill off, an extra fixed
    // attribute is written and Fill.BackColor is used instead. Both branches skip the color when
    // FillColor is PresetColors.Transparent.
    if(textBox.HasFill)
    {
      if(textBox.FillColor != PresetColors.Transparent)
      {
        string q = FormatHtmlColor(textBox.Fill.ForeColor);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), q);
      }
      // The fill element is written only on the HasFill branch.
      WriteFillElement(writer, textBox, properties, relations);
    }
    else
    {
      writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
      if(textBox.FillColor != PresetColors.Transparent)
      {
        string strFillColor = FormatHtmlColor(textBox.Fill.BackColor);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), strFillColor);
      }
    }
    // Line attributes are written only when HasLineFormat is false. Weight is emitted only when
    // positive, as its ToString text followed by a fixed suffix; for example, weight 2 gives "2"
    // plus that suffix, and weight 0 writes nothing.
    if(!textBox.HasLineFormat)
    {
      writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
      if(textBox.Line.BackColor != PresetColors.Transparent)
      {
        string backstr = FormatHtmlColor(textBox.Line.BackColor);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), backstr);
      }
      if(textBox.Line.Weight > 0)
      {
        string widthstr = textBox.Line.Weight.ToString() + RecordTableEnumerator.b("", 5);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), widthstr);
      }
    }
    // WriteShapeBody is the first point where child elements may be opened, since every attribute
    // of the shape element has already been written.
    WriteShapeBody(writer, shape);
    // Opens a nested pair of elements. The outer one gets a style attribute rebuilt from
    // InternalGenerateFillAndLine; the inner one gets one fixed attribute plus whatever
    // WriteShapeExtras adds. The two WriteEndElement calls close the inner element, then the
    // outer.
    writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
    WriteStyleAttribute(writer, shape);
    writer.WriteStartElement(RecordTableEnumerator.b("", 5));
    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
    WriteShapeExtras(writer, shape);
    writer.WriteEndElement();
    writer.WriteEndElement();
    // The remaining content comes from the three-argument InternalSerialize with the subclass's
    // style key, and must be written before the shape element itself closes.
    InternalSerialize(writer, shape, GetStyleKey());
    writer.WriteEndElement();
  }

  /// <summary>
  /// Serializes additional shape data
  /// </summary>
  protected virtual void WriteAdditionalData(XmlWriter writer, XlsShape shape)
  {
  }
  /// <summary>
  /// Serializes the shape body
  /// </summary>
  protected virtual void WriteShapeBody(XmlWriter writer, XlsShape shape)
  {
  }
  /// <summary>
  /// Serializes the shape anchor element
  /// </summary>
  protected void WriteShapeAnchor(XmlWriter writer, XlsShape shape)
  {
    // Writes one element with three fixed attributes. The shape is only checked for null; none of
    // its data is read.
    if(writer == null)
    {
      throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
    }
    if(shape == null)
    {
      throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
    }
    writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
    writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
    writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
    writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
    writer.WriteEndElement();
  }
  /// <summary>
  /// Serializes extra shape content
  /// </summary>
  protected virtual void WriteShapeExtras(XmlWriter writer, XlsShape shape)
  {
  }
  /// <summary>
  /// Serializes Fill and Lines as a style attribute
  /// </summary>
  internal void WriteStyleAttribute(XmlWriter writer, XlsShape shape)
  {
    if(writer == null)
    {
      {
        throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
      }
    }
    if(shape == null)
    {
      throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
    }
    // The list is joined by UtilityMethods.baia with a separator string and written as one
    // attribute. Unlike GenerateStyles, this method does not check the count first.
    List<string> styles = new List<string>();
    InternalGenerateFillAndLine(styles, shape);
    string style = UtilityMethods.baia(RecordTableEnumerator.b("", 0), styles);
    writer.WriteAttributeString(RecordTableEnumerator.b("", 0), style);
  }
  /// <summary>
  /// Serializes Fill and Lines
  /// </summary>
  internal void WriteShapeProperties(XmlWriter writer, XlsShape shape)
  {
    if(writer == null)
    {
      {
        throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
      }
    }
    if(shape == null)
    {
      throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
    }
    List<string> styles = new List<string>();
    InternalGenerateFillAndLine(styles, shape);
    // GenerateStyles leaves the attribute out when the list is empty.
    GenerateStyles(writer, styles);
  }
  /// <summary>
  /// Writes the collected styles
  /// </summary>
  public static void GenerateStyles(XmlWriter writer, List<string> styles)
  {
    // A null or empty list writes nothing, so callers may pass either.
    if(styles != null && styles.Count > 0)
    {
      {
        string style = UtilityMethods.baia(RecordTableEnumerator.b("", 8), styles);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), style);
      }
    }
  }
  /// <summary>
  /// Collects Fill and Lines styles
  /// </summary>
  protected virtual void InternalGenerateFillAndLine(List<string> styles, XlsShape shape)
  {
    // One fixed entry always starts the list, so the base implementation never returns an empty
    // list.
    styles.Add(RecordTableEnumerator.b("", 6));
    TextBoxShapeBase textBox = shape as TextBoxShapeBase;
    if(textBox != null)
    {
      // Each rotation case appends key:value pairs joined by ':'. TopToBottom and CounterClockwise
      // add two entries, Clockwise adds one, and any other value adds none.
      TextRotationType textrotation = textBox.TextRotation;
      switch(textrotation)
      {
        case TextRotationType.TopToBottom:
        {
          styles.Add(RecordTableEnumerator.b("", 6) + ':' + RecordTableEnumerator.b("", 6));
          styles.Add(RecordTableEnumerator.b("", 6) + ':' + RecordTableEnumerator.b("", 6));
          break;
        }
        case TextRotationType.CounterClockwise:
        {
          styles.Add(RecordTableEnumerator.b("", 6) + ':' + RecordTableEnumerator.b("", 6));
          styles.Add(RecordTableEnumerator.b("", 6) + ':' + RecordTableEnumerator.b("", 6));
          break;
        }
        case TextRotationType.Clockwise:
        {
          styles.Add(RecordTableEnumerator.b("", 6) + ':' + RecordTableEnumerator.b("", 6));
          break;
        }
      }
    }
    // Entries from textBox.abs are appended as key:value after the rotation entries, in the
    // collection's key order.
    if(textBox.abs.Count > 0)
    {
      foreach(string key in textBox.abs.Keys)
      {
        string value = textBox.abs[key];
        styles.Add(key + ':' + value);
      }
    }
  }
  /// <summary>
  /// Serializes TextBoxShape properties
  /// </summary>
  protected override void InternalGenerateShape(XmlWriter writer, XlsShape shape)
  {
    if(writer == null)
    {
      throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
    }
    if(shape == null)
    {
      throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
    }
    TextBoxShapeBase textBox = shape as TextBoxShapeBase;
    // Alignment elements are written only when they differ from Left and Top, so default alignment
    // produces no element. The value written is the enum member's name from ToString.
    if(textBox.HAlignment != CommentHAlignType.Left)
    {
      writer.WriteElementString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textBox.HAlignment.ToString());
    }
    if(textBox.VAlignment != CommentVAlignType.Top)
    {
      writer.WriteElementString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), textBox.VAlignment.ToString());
    }
    // This element is written only when the text is not locked.
    if(!textBox.IsTextLocked)
    {
      writer.WriteElementString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
    }
    // The base class content comes after these alignment and lock elements.
    base.InternalGenerateShape(writer, shape);
  }
  /// <summary>
  /// Serializes shape name attribute
  /// </summary>
  protected void WriteShapeName(XmlWriter writer, XlsShape shape)
  {
    // When Name is null or empty, the formatted ShapeId fills the first attribute. Otherwise Name
    // fills it and id moves to a namespaced attribute. The '#'-prefixed shapeid attribute is
    // written in both cases.
    string shapeid = '#' + string.Format(RecordTableEnumerator.b("", 6), shape.InnerSpRecord.dte());
    string id = string.Format(RecordTableEnumerator.b("", 6), shape.ShapeId);
    if(string.IsNullOrEmpty(shape.Name))
    {
      writer.WriteAttributeString(RecordTableEnumerator.b("", 6), id);
    }
    else
    {
      writer.WriteAttributeString(RecordTableEnumerator.b("", 6), shape.Name);
      writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), id);
    }
    writer.WriteAttributeString(RecordTableEnumerator.b("", 6), shapeid);
  }

  /// <summary>
  /// The constructor is protected and empty, so only subclasses create instances.
  /// </summary>
  protected ShapeXmlWriter2()
  {
  }
}
