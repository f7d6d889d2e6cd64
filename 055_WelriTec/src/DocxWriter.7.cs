/*
 * Writes a shape's line outline as XML through the shared xmlWriter, in two ways.
 * WriteLineProperties2 reads the shape's Escher property table and adds most attributes and child
 * elements only when their property id is present. WriteLineFill builds an outline from the
 * shape's border definition, its gradient and one extended color option. The three Convert methods
 * turn Escher line-end type, width and length values into the attribute values used by the head
 * and tail end elements. Each writer opens one outer element, writes its attributes, then its
 * children, then closes it, so every call leaves the writer at the nesting depth it started at.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using Escher = WelriTec.Core.DataStreamParser.Escher;

internal partial class DocxWriter : IDisposable
{
    /// <summary>
    /// Maps the Escher arrowhead kind to an attribute value for a head or tail end element; any
    /// value not listed falls to the default arm, so an unknown enum value still yields a string.
    /// </summary>
    private string ConvertLineEnd(Escher.LineEnd lineEnd)
    {
        int key = 16;
        switch (lineEnd)
        {
            case Escher.LineEnd.ArrowEnd:
                return BookmarkStart.b("", key);
            case Escher.LineEnd.ArrowStealthEnd:
                return BookmarkStart.b("", key);
            case Escher.LineEnd.ArrowDiamondEnd:
                return BookmarkStart.b("", key);
            case Escher.LineEnd.ArrowOvalEnd:
                return BookmarkStart.b("", key);
            case Escher.LineEnd.ArrowOpenEnd:
                return BookmarkStart.b("", key);
            default:
                return BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// MediumWidthArrow shares the default arm, so an unrecognized width value is handled the same
    /// way as medium.
    /// </summary>
    private string ConvertLineEndWidth(Escher.LineEndWidth width)
    {
        int key = 0;
        switch (width)
        {
            case Escher.LineEndWidth.NarrowArrow:
                return BookmarkStart.b("", key);
            case Escher.LineEndWidth.WideArrow:
                return BookmarkStart.b("", key);
            case Escher.LineEndWidth.MediumWidthArrow:
            default:
                return BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// MediumLenArrow shares the default arm, so an unrecognized length value is handled the same
    /// way as medium.
    /// </summary>
    private string ConvertLineEndLength(Escher.LineEndLength length)
    {
        int key = 3;
        switch (length)
        {
            case Escher.LineEndLength.ShortArrow:
                return BookmarkStart.b("", key);
            case Escher.LineEndLength.LongArrow:
                return BookmarkStart.b("", key);
            case Escher.LineEndLength.MediumLenArrow:
            default:
                return BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// Emits the outline from the raw property table of the shape's options. The line flag, cap,
    /// compound type and width attributes must all be written before the first child element.
    /// XmlWriter accepts attributes only while the start tag is still open, so moving one of those
    /// blocks below the fill would throw.
    /// </summary>
    private void WriteLineProperties2(ShapeProperties2 shape)
    {
        int key = 18;
        var options = shape.GetOptions();
        // Entries is used only for presence checks while values are read through options; a key
        // missing from entries means that attribute or child is simply left out.
        var entries = options.GetPropertyTable().GetEntries();

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));

        // Both flags must be set; a line flag that is present but not marked as used writes
        // nothing here.
        if (options.GetPropertyTable().GetLineFlags().HasUseLine() && options.GetPropertyTable().GetLineFlags().HasLine())
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        // line end cap
        if (entries.ContainsKey(471))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), ConvertLineCap((Escher.LineCap)options.GetPropertyValue(471)));
        }

        // compound line type
        if (entries.ContainsKey(461))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), GetLineStyleName((TextBoxLineStyle)options.GetPropertyValue(461)));
        }

        // line width
        if (entries.ContainsKey(459))
        {
            // The raw property value is written unconverted; for example, 12700 becomes "12700".
            uint lineWidth = options.GetPropertyValue(459);
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), lineWidth.ToString());
        }

        // line fill
        if (entries.ContainsKey(448))
        {
            // An explicit color in property 448 wins over a gradient, and with neither a bare fill
            // element is written, so this outline always gets exactly one fill child.
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            System.Drawing.Color color = ColorConverter.ToColor(options.GetPropertyValue(448));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), ColorToHexString(color));

            if (entries.ContainsKey(449))
            {
                uint alpha = options.GetPropertyTable().GetValue(449);
                // Scales a 16.16 fraction to a percentage and then multiplies by 1000: 32768 gives
                // round(3276800 / 65536) = 50, then 50000, and 65536 gives 100000. Because
                // rounding happens before the multiply, results are always whole thousands.
                alpha = (uint)Math.Round(alpha * 100u / 65536d);
                alpha *= 1000u;
                // The alpha element nests inside the color element, so it has to be written before
                // the two closes below.
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), alpha.ToString());
                xmlWriter.WriteEndElement();
            }

            // The first close ends the color element, and the second ends the fill element around
            // it.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        else if (shape.GetGradient().GetStops().Count > 0)
        {
            // Reached only when property 448 is absent; WriteGradient writes the fill content
            // itself.
            WriteGradient(shape.GetGradient());
        }
        else
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        // dash style
        if (entries.ContainsKey(462))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), GetDashName((LineDashing)options.GetPropertyValue(462)));
            xmlWriter.WriteEndElement();
        }

        // line join
        if (entries.ContainsKey(470))
        {
            Escher.LineJoin lineJoin = (Escher.LineJoin)options.GetPropertyValue(470);
            // The element name comes from ConvertLineJoin, so the join kind chooses which element
            // is written rather than an attribute value.
            xmlWriter.WriteStartElement(ConvertLineJoin(lineJoin), BookmarkStart.b("", key));

            if (lineJoin == Escher.LineJoin.Miter && entries.ContainsKey(460))
            {
                uint miterLimit = options.GetPropertyValue(460);
                // Example: 524288 / 65536 = 8, times 100 times 1000 gives 800000; the cast drops
                // any fractional part.
                miterLimit = (uint)(miterLimit / 65536d * 100d * 1000d);
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), miterLimit.ToString());
            }

            xmlWriter.WriteEndElement();
        }

        // head end
        if (entries.ContainsKey(464) || entries.ContainsKey(467) || entries.ContainsKey(466))
        {
            // Written when any of 464, 466 or 467 exists, and each attribute is added on its own,
            // so the element may carry only a width.
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));

            if (entries.ContainsKey(464))
            {
                string headType = ConvertLineEnd((Escher.LineEnd)options.GetPropertyValue(464));
                if (headType != null)
                {
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), headType);
                }
            }

            if (entries.ContainsKey(466))
            {
                Escher.LineEndWidth headWidth = (Escher.LineEndWidth)options.GetPropertyValue(466);
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), ConvertLineEndWidth(headWidth));
            }

            if (entries.ContainsKey(467))
            {
                Escher.LineEndLength headLength = (Escher.LineEndLength)options.GetPropertyValue(467);
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), ConvertLineEndLength(headLength));
            }

            xmlWriter.WriteEndElement();
        }

        // tail end
        if (entries.ContainsKey(465) || entries.ContainsKey(469) || entries.ContainsKey(468))
        {
            // Same pattern as the head end, driven by 465, 468 and 469.
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));

            if (entries.ContainsKey(465))
            {
                string tailType = ConvertLineEnd((Escher.LineEnd)options.GetPropertyValue(465));
                if (tailType != null)
                {
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), tailType);
                }
            }

            if (entries.ContainsKey(468))
            {
                Escher.LineEndWidth tailWidth = (Escher.LineEndWidth)options.GetPropertyValue(468);
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), ConvertLineEndWidth(tailWidth));
            }

            if (entries.ContainsKey(469))
            {
                Escher.LineEndLength tailLength = (Escher.LineEndLength)options.GetPropertyValue(469);
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), ConvertLineEndLength(tailLength));
            }

            xmlWriter.WriteEndElement();
        }

        // Closes the outer element only after all of its children have been written.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Builds the outline from the shape's border rather than from raw Escher entries. lineStyle
    /// starts as Simple and is passed by ref to GetLineDashing, which returns the dashing and may
    /// replace the style. The compound attribute is written only when the style is no longer
    /// Simple.
    /// </summary>
    private void WriteLineFill(ShapeProperties2 shape)
    {
        int key = 19;
        BorderDefinition border = shape.GetLineFormat().GetBorder();
        TextBoxLineStyle lineStyle = TextBoxLineStyle.Simple;
        LineDashing dashing = shape.GetLineDashing((BorderStyle)border.GetBorderType(), ref lineStyle);

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));

        if (lineStyle != TextBoxLineStyle.Simple)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), GetLineStyleName(lineStyle));
        }

        // border width is given in eighths of a point, written in EMU
        uint width = (uint)Math.Round(border.GetLineWidth() / 8d * 12700d);
        // Example: a width of 4 eighths is 0.5 pt, and 4 / 8 * 12700 = 6350; a zero width gives 0,
        // and the attribute is left out.
        if (width > 0u)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), width.ToString());
        }

        // Here a gradient takes precedence over any color, unlike WriteLineProperties2, which
        // checks the explicit color property first.
        if (shape.GetGradient().GetStops().Count > 0)
        {
            WriteGradient(shape.GetGradient());
        }
        else
        {
            System.Drawing.Color color = shape.GetLineFormat().GetBorder().GetColor();
            // Extended option 924, when present, replaces the border's own color.
            if (shape.GetOptions().GetExtendedOptions().GetEntries().ContainsKey(924))
            {
                color = ColorConverter.ToColor(shape.GetOptions().GetExtendedOptions().GetValue(924));
            }

            // Color.IsEmpty is true only for an unset Color, so an explicit black still writes a
            // color element; an empty color writes the bare element instead.
            if (!color.IsEmpty)
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), ColorToHexString(color));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteEndElement();
            }
        }

        // The dash element appears only for a nonzero border type and uses the dashing computed at
        // the start of the method.
        if (border.GetBorderType() != 0)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), GetDashName(dashing));
            xmlWriter.WriteEndElement();
        }

        // Closes the outer element opened at the start of the method.
        xmlWriter.WriteEndElement();
    }
}
