using System;
using System.Drawing;
using WelriTec.Documents;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// Writes the VML v:shape element with the line attributes of the shape.
    /// </summary>
    /// <param name="shape">Shape whose line properties are written.</param>
    private void WriteShape(EscherShape shape)
    {
      uint value = default(uint);
      xmlWriter.WriteStartElement("shape", "urn:schemas-microsoft-com:vml");
      if (shape.ᜁ().ᜌ().ᜃ().ᜌ())
      {
        if (shape.ᜁ().ᜌ().ᜃ().ᜂ() && shape.ᜁ().ᜌ().ᜃ().ᜐ())
          xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
        else
          xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
        if (shape.ᜁ().ᜌ().ᜃ().ᜉ())
          xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
        if (shape.ᜁ().ᜌ().ᜃ().ᜏ() && shape.ᜁ().ᜌ().ᜃ().ᜄ())
          xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 448))
      {
        Color color = ColorConverter2.ᜀ(shape.ᜁ().ᜌ().ᜀ(448));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5) + ToRgbString(color));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 449))
      {
        value = shape.ᜁ().ᜌ().ᜀ(449);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), value.ToString() + WelriTec.BookmarkStart.b("", 5));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 462))
      {
        value = shape.ᜁ().ᜌ().ᜀ(462);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ToDashName((WelriTec.LineDashing) (int) value));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 470))
      {
        value = shape.ᜁ().ᜌ().ᜀ(470);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ConvertLineJoin((WelriTec.Core.DataStreamParser.Escher.LineJoin) (int) value));
        if (value == 1 && shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 460))
        {
          value = shape.ᜁ().ᜌ().ᜀ(460);
          xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), value.ToString() + WelriTec.BookmarkStart.b("", 5));
        }
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 461))
      {
        value = shape.ᜁ().ᜌ().ᜀ(461);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ToLineStyleName((WelriTec.Documents.TextBoxLineStyle) (int) value));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 471))
      {
        value = shape.ᜁ().ᜌ().ᜀ(471);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ConvertLineCap((WelriTec.Core.DataStreamParser.Escher.LineCap) (int) value));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 459))
      {
        double weight = (double) Math.Round((double) shape.ᜁ().ᜌ().ᜀ(459) / 12700.0, 2);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), weight.ToString() + WelriTec.BookmarkStart.b("", 5));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 464))
      {
        value = shape.ᜁ().ᜌ().ᜀ(464);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ConvertLineEnd((WelriTec.Core.DataStreamParser.Escher.LineEnd) (int) value));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 466))
      {
        value = shape.ᜁ().ᜌ().ᜀ(466);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ToLineEndWidthName((WelriTec.Core.DataStreamParser.Escher.LineEndWidth) (int) value));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 467))
      {
        value = shape.ᜁ().ᜌ().ᜀ(467);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ToLineEndLengthName((WelriTec.Core.DataStreamParser.Escher.LineEndLength) (int) value));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 465))
      {
        value = shape.ᜁ().ᜌ().ᜀ(465);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ConvertLineEnd((WelriTec.Core.DataStreamParser.Escher.LineEnd) (int) value));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 468))
      {
        value = shape.ᜁ().ᜌ().ᜀ(468);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ToLineEndWidthName((WelriTec.Core.DataStreamParser.Escher.LineEndWidth) (int) value));
      }
      if (shape.ᜁ().ᜌ().ᜅ().ContainsKey((ushort) 469))
      {
        value = shape.ᜁ().ᜌ().ᜀ(469);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), ToLineEndLengthName((WelriTec.Core.DataStreamParser.Escher.LineEndLength) (int) value));
      }
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Gets the v:shape line attribute from a line style enumeration value.
    /// </summary>
    /// <param name="lineStyle">line style enumeration value.</param>
    /// <returns>line style v:shape attribute value.</returns>
    private string ToLineStyleName(TextBoxLineStyle lineStyle)
    {
      switch (lineStyle)
      {
        case TextBoxLineStyle.ThickThin:
          return WelriTec.BookmarkStart.b("", 13);
        case TextBoxLineStyle.ThinThick:
          return WelriTec.BookmarkStart.b("", 13);
        case TextBoxLineStyle.Double:
          return WelriTec.BookmarkStart.b("", 13);
        case TextBoxLineStyle.Triple:
          return WelriTec.BookmarkStart.b("", 13);
        default:
          return WelriTec.BookmarkStart.b("", 13);
      }
    }

    /// <summary>
    /// Gets the v:shape dash attribute from a line dashing enumeration value.
    /// </summary>
    /// <param name="dashing">line dashing enumeration value.</param>
    /// <returns>dash style v:shape attribute value.</returns>
    private string ToDashName(WelriTec.LineDashing dashing)
    {
      switch (dashing)
      {
        case WelriTec.LineDashing.Dash:
        case WelriTec.LineDashing.DashGEL:
          return WelriTec.BookmarkStart.b("", 7);
        case WelriTec.LineDashing.Dot:
        case WelriTec.LineDashing.DotGEL:
          return WelriTec.BookmarkStart.b("", 7);
        case WelriTec.LineDashing.DashDot:
        case WelriTec.LineDashing.LongDashDotGEL:
          return WelriTec.BookmarkStart.b("", 7);
        case WelriTec.LineDashing.DashDotDot:
        case WelriTec.LineDashing.LongDashDotDotGEL:
          return WelriTec.BookmarkStart.b("", 7);
        case WelriTec.LineDashing.LongDashGEL:
          return WelriTec.BookmarkStart.b("", 7);
        case WelriTec.LineDashing.DashDotGEL:
          return WelriTec.BookmarkStart.b("", 7);
        default:
          return WelriTec.BookmarkStart.b("", 7);
      }
    }

    /// <summary>
    /// Writes the vml wrap element and its attributes; nothing is written
    /// for shapes behind or in front of the text.
    /// </summary>
    /// <param name="wrappingStyle">wrapping style of the shape.</param>
    /// <param name="wrappingType">wrapping side of the shape.</param>
    private void WriteTextWrapping(TextWrappingStyle wrappingStyle, TextWrappingType wrappingType)
    {
      if (wrappingStyle == TextWrappingStyle.InFrontOfText || wrappingStyle == TextWrappingStyle.Behind)
        return;
      xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 8), WelriTec.BookmarkStart.b("", 8));
      xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 8), ToWrappingStyleName(wrappingStyle));
      if (wrappingType != TextWrappingType.Both)
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 8), ToWrappingTypeName(wrappingType));
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Gets the v:shape control wrap style string value 
    /// from a shape style enumeration value.
    /// </summary>
    /// <param name="wrappingStyle">shape style enumeration value.</param>
    /// <returns>shape style v:shape wrapstyle attribute value.</returns>
    private string ToWrappingStyleName(TextWrappingStyle wrappingStyle)
    {
      switch (wrappingStyle)
      {
        case TextWrappingStyle.Through:
          return WelriTec.BookmarkStart.b("", 4);
        case TextWrappingStyle.Square:
          return WelriTec.BookmarkStart.b("", 4);
        case TextWrappingStyle.TopAndBottom:
          return WelriTec.BookmarkStart.b("", 4);
        case TextWrappingStyle.Tight:
          return WelriTec.BookmarkStart.b("", 4);
        case TextWrappingStyle.Inline:
        case TextWrappingStyle.InFrontOfText:
        default:
          return WelriTec.BookmarkStart.b("", 4);
      }
    }

    /// <summary>
    /// Gets the v:shape wrap side string value 
    /// from a wrapping type enumeration value.
    /// </summary>
    /// <param name="wrappingType">wrapping type enumeration value.</param>
    /// <returns>wrap side attribute value.</returns>
    private string ToWrappingTypeName(TextWrappingType wrappingType)
    {
      switch (wrappingType)
      {
        case TextWrappingType.Left:
          return WelriTec.BookmarkStart.b("", 4);
        case TextWrappingType.Right:
          return WelriTec.BookmarkStart.b("", 4);
        case TextWrappingType.Largest:
          return WelriTec.BookmarkStart.b("", 4);
        default:
          return WelriTec.BookmarkStart.b("", 4);
      }
    }

    /// <summary>
    /// Gets the v:shape wrap side string value 
    /// from a wrapping type enumeration value.
    /// </summary>
    /// <param name="wrappingType">wrapping type enumeration value.</param>
    /// <returns>wrap side attribute value.</returns>
    private string ToWrappingSideName(TextWrappingType wrappingType)
    {
      switch (wrappingType)
      {
        case TextWrappingType.Left:
          return WelriTec.BookmarkStart.b("", 3);
        case TextWrappingType.Right:
          return WelriTec.BookmarkStart.b("", 3);
        case TextWrappingType.Largest:
          return WelriTec.BookmarkStart.b("", 3);
        case TextWrappingType.Both:
        default:
          return WelriTec.BookmarkStart.b("", 3);
      }
    }

    /// <summary>
    ///  Writes the border elements that have a border type set.
    /// </summary>
    /// <param name="borders">borders to write.</param>
    private void WriteBorders(sprᾹ borders)
    {
      if (borders.ᜂ().ᜄ() != 0)
        WriteBorder(borders.ᜂ(), WelriTec.BookmarkStart.b("", 11));
      if (borders.ᜇ().ᜄ() != 0)
        WriteBorder(borders.ᜇ(), WelriTec.BookmarkStart.b("", 11));
      if (borders.ᜈ().ᜄ() != 0)
        WriteBorder(borders.ᜈ(), WelriTec.BookmarkStart.b("", 11));
      if (borders.ᜃ().ᜄ() == 0)
        return;
      WriteBorder(borders.ᜃ(), WelriTec.BookmarkStart.b("", 11));
    }

    /// <summary>
    /// Writes a border element and its attributes.
    /// </summary>
    /// <param name="border">border to write.</param>
    /// <param name="elementName">name of the border element.</param>
    private void WriteBorder(BorderData border, string elementName)
    {
      xmlWriter.WriteStartElement(elementName, WelriTec.BookmarkStart.b("", 14));
      xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), FormatBorderStyle((BorderStyle) border.ᜄ(), false));
      xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), border.ᜊ().ToString());
      if (border.ᜋ())
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), border.ᜋ().ToString());
      xmlWriter.WriteEndElement();
    }
}
