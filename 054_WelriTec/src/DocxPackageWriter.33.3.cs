/*
 * Writes a shape's drawing options as nested XML through this.writer, where every vcr call is
 * later matched by a vcq call, so output nesting follows call order. WriteShapeOptions reads
 * numbered properties from options.sll() and WriteLineFormat reads border data from options.slk();
 * each writes one outer block. Inside it, each picks a fill: a solid colour, a gradient through
 * WriteShapeGeometry, or an empty block. WriteShapeGeometry calls WriteGradientStop once per stop.
 * Numbers are rescaled on output, and the two switch helpers turn enums into tokens.
 */
using System;
using System.Drawing;
using WelriTec.Core.DataStreamParser.Escher;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Each property is written only when its number is a key in hew(), so absent properties add
    /// nothing. Every nested block opened here is closed before the next one opens, and the outer
    /// block is closed at the very end.
    /// </summary>
    private void WriteShapeOptions(ShapeOptions options)
    {
        LineJoin lineJoin;
        string prop;
        string prop1;
        Color color;
        uint num;
        uint num1;
        uint nfh;
        LineEndWidth lineEndWidth;
        LineEndLength lineEndLength;
        LineEndWidth lineEndWidth1;
        LineEndLength lineEndLength1;
        this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
        // The attribute is written only when both flags are true; either one alone writes nothing.
        if (options.sll().nfd().hes().faa() && options.sll().nfd().hes().fab())
        {
            this.writer.vco("XmlWriterTag", "XmlWriterTag");
        }
        if (options.sll().nfd().hew().ContainsKey(471))
        {
            this.writer.vco("XmlWriterTag", this.ConvertLineCap((LineCap)options.sll().nfh(471)));
        }
        if (options.sll().nfd().hew().ContainsKey(461))
        {
            this.writer.vco("XmlWriterTag", this.LineStyleToken((WelriTec.Documents.TextBoxLineStyle)options.sll().nfh(461)));
        }
        if (options.sll().nfd().hew().ContainsKey(459))
        {
            nfh = options.sll().nfh(459);
            this.writer.vco("XmlWriterTag", nfh.ToString());
        }
        // Fill order: property 448 wins even if gradient stops exist. Without it, a non-empty stop
        // list gives a gradient. Otherwise an empty block is written, so some fill block is always
        // present.
        if (options.sll().nfd().hew().ContainsKey(448))
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            color = ColorConverter.ewm(options.sll().nfh(448));
            this.writer.vco("XmlWriterTag", this.ColorToHex(color));
            if (options.sll().nfd().hew().ContainsKey(449))
            {
                num = options.sll().nfd().hex(449);
                // Treats property 449 as a fraction over 65536. It is rounded to a whole percent,
                // then multiplied by 1000, so the result is always a multiple of 1000. Example:
                // 32768 gives round(3276800 / 65536) = 50, then 50000. The multiply by 100u is
                // done in uint before the division.
                num = (uint)Math.Round(num * 100u / 65536d);
                num *= 1000u;
                this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
                this.writer.vco("XmlWriterTag", num.ToString());
                this.writer.vcq();
            }
            // The two closes match the two opens at the start of this branch; the optional inner
            // block from 449 is already closed.
            this.writer.vcq();
            this.writer.vcq();
        }
        else if (options.slj().sma().Count > 0)
        {
            this.WriteShapeGeometry(options.slj());
        }
        else
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            this.writer.vcq();
        }
        if (options.sll().nfd().hew().ContainsKey(462))
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            this.writer.vco("XmlWriterTag", this.LineDashingToken((WelriTec.LineDashing)options.sll().nfh(462)));
            this.writer.vcq();
        }
        if (options.sll().nfd().hew().ContainsKey(470))
        {
            lineJoin = (LineJoin)options.sll().nfh(470);
            // Here the block name itself comes from ConvertLineJoin, not a fixed tag, so the join
            // kind picks the element that is opened.
            this.writer.vcr(this.ConvertLineJoin(lineJoin), this.namespaceMap["XmlWriterTag"]);
            // Property 460 is read only for a miter join; it is ignored for any other join even
            // when present.
            if (lineJoin == LineJoin.Miter && options.sll().nfd().hew().ContainsKey(460))
            {
                num1 = options.sll().nfh(460);
                // Unlike the 449 conversion, this one truncates instead of rounding and keeps
                // sub-percent detail. Example: 98304 / 65536 = 1.5, times 100000, gives 150000.
                num1 = (uint)(num1 / 65536d * 100d * 1000d);
                this.writer.vco("XmlWriterTag", num1.ToString());
            }
            this.writer.vcq();
        }
        // Any one of 464, 466 or 467 opens the block. The attributes are then written in the fixed
        // order 464, 466, 467, whatever order the condition tests them in.
        if (options.sll().nfd().hew().ContainsKey(464) || options.sll().nfd().hew().ContainsKey(467) || options.sll().nfd().hew().ContainsKey(466))
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            if (options.sll().nfd().hew().ContainsKey(464))
            {
                prop = this.ConvertLineEnd((LineEnd)options.sll().nfh(464));
                // ConvertLineEnd can return null. In that case only this attribute is skipped; the
                // block still opens and closes.
                if (prop != null)
                {
                    this.writer.vco("XmlWriterTag", prop);
                }
            }
            if (options.sll().nfd().hew().ContainsKey(466))
            {
                lineEndWidth = (LineEndWidth)options.sll().nfh(466);
                this.writer.vco("XmlWriterTag", this.ConvertLineEndWidth(lineEndWidth));
            }
            if (options.sll().nfd().hew().ContainsKey(467))
            {
                lineEndLength = (LineEndLength)options.sll().nfh(467);
                this.writer.vco("XmlWriterTag", this.ConvertLineEndLength(lineEndLength));
            }
            this.writer.vcq();
        }
        // Same shape as the previous block, using the second set of properties (465, 468, 469),
        // with the same null check on the line end.
        if (options.sll().nfd().hew().ContainsKey(465) || options.sll().nfd().hew().ContainsKey(469) || options.sll().nfd().hew().ContainsKey(468))
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            if (options.sll().nfd().hew().ContainsKey(465))
            {
                prop1 = this.ConvertLineEnd((LineEnd)options.sll().nfh(465));
                if (prop1 != null)
                {
                    this.writer.vco("XmlWriterTag", prop1);
                }
            }
            if (options.sll().nfd().hew().ContainsKey(468))
            {
                lineEndWidth1 = (LineEndWidth)options.sll().nfh(468);
                this.writer.vco("XmlWriterTag", this.ConvertLineEndWidth(lineEndWidth1));
            }
            if (options.sll().nfd().hew().ContainsKey(469))
            {
                lineEndLength1 = (LineEndLength)options.sll().nfh(469);
                this.writer.vco("XmlWriterTag", this.ConvertLineEndLength(lineEndLength1));
            }
            this.writer.vcq();
        }
        this.writer.vcq();
    }

    /// <summary>
    /// The dashing and line style come from the border's foo() value through the sll overload.
    /// Width, fill and dash follow, all inside one outer block.
    /// </summary>
    private void WriteLineFormat(ShapeOptions options)
    {
        uint num;
        Color empty;
        BorderData border = options.slk().fkn();
        WelriTec.Documents.TextBoxLineStyle simple = WelriTec.Documents.TextBoxLineStyle.Simple;
        // The overload returns the dashing and may replace simple through the ref argument. The
        // style attribute is therefore written only if that call changed it away from Simple.
        WelriTec.LineDashing lineDashing = options.sll((WelriTec.Documents.BorderStyle)(int)border.foo(), ref simple);
        this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
        if (simple != WelriTec.Documents.TextBoxLineStyle.Simple)
        {
            this.writer.vco("XmlWriterTag", this.LineStyleToken(simple));
        }
        // Divides fot() by 8 and multiplies by 12700 per unit, rounding to the nearest integer.
        // Example: 4 gives 0.5 × 12700 = 6350. A result of 0 skips the width attribute.
        num = (uint)Math.Round(border.fot() / 8d * 12700d);
        if (num > 0)
        {
            this.writer.vco("XmlWriterTag", num.ToString());
        }
        if (options.slj().sma().Count > 0)
        {
            this.WriteShapeGeometry(options.slj());
        }
        else
        {
            // Starts from the border colour; property 924, if present, overrides it. An empty
            // colour leads to the empty fill block below instead of a solid one.
            empty = options.slk().fkn().foy();
            if (options.sll().nfg().eyt().ContainsKey(924))
            {
                empty = ColorConverter.ewm(options.sll().nfg().eyu(924));
            }
            if (!empty.IsEmpty)
            {
                this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
                this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
                this.writer.vco("XmlWriterTag", this.ColorToHex(empty));
                this.writer.vcq();
                this.writer.vcq();
            }
            else
            {
                this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
                this.writer.vcq();
            }
        }
        // The dash block is written only when foo() is nonzero, even though lineDashing was
        // computed for every value.
        if (border.foo() != 0)
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            this.writer.vco("XmlWriterTag", this.LineDashingToken(lineDashing));
            this.writer.vcq();
        }
        this.writer.vcq();
    }

    /// <summary>
    /// Writes four parts in a fixed order: flip and stops, an optional angle block, an optional
    /// shade block, and a block from sly() that is always written. The final close ends the block
    /// opened first.
    /// </summary>
    private void WriteShapeGeometry(ShapeGeometry geometry)
    {
        this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
        // Zero flip writes no attribute, so FlipOrientationToString is never reached with 0 from
        // here.
        if (geometry.slz() != 0)
        {
            this.writer.vco("XmlWriterTag", this.FlipOrientationToString(geometry.slz()));
        }
        this.writer.vco("XmlWriterTag", (geometry.slx() ? "XmlWriterTag" : "XmlWriterTag"));
        this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
        foreach (GradientStop gradientStop in geometry.sma())
        {
            this.WriteGradientStop(gradientStop);
        }
        this.writer.vcq();
        if (geometry.smb() != null)
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            // sml() is multiplied by 60000; for example 90 gives 5400000.
            int angle = geometry.smb().sml() * 60000;
            this.writer.vco("XmlWriterTag", angle.ToString());
            this.writer.vco("XmlWriterTag", (geometry.smb().smm() ? "XmlWriterTag" : "XmlWriterTag"));
            this.writer.vcq();
        }
        if (geometry.smc() != null)
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            this.writer.vco("XmlWriterTag", this.GradientShadeTypeToString(geometry.smc().sms()));
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            // Each of the four values is written times 1000 and skipped when zero. The write order
            // smu, smw, smv, smt must be kept if the output order matters.
            if (geometry.smc().smu() != 0)
            {
                int value = geometry.smc().smu() * 1000;
                this.writer.vco("XmlWriterTag", value.ToString());
            }
            if (geometry.smc().smw() != 0)
            {
                int value1 = geometry.smc().smw() * 1000;
                this.writer.vco("XmlWriterTag", value1.ToString());
            }
            if (geometry.smc().smv() != 0)
            {
                int value2 = geometry.smc().smv() * 1000;
                this.writer.vco("XmlWriterTag", value2.ToString());
            }
            if (geometry.smc().smt() != 0)
            {
                int value3 = geometry.smc().smt() * 1000;
                this.writer.vco("XmlWriterTag", value3.ToString());
            }
            this.writer.vcq();
            this.writer.vcq();
        }
        // This block is always opened and closed, even when all four sly() values are zero and it
        // ends up with no attributes.
        this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
        if (geometry.sly().snd() != 0)
        {
            int value4 = geometry.sly().snd() * 1000;
            this.writer.vco("XmlWriterTag", value4.ToString());
        }
        if (geometry.sly().sne() != 0)
        {
            int value5 = geometry.sly().sne() * 1000;
            this.writer.vco("XmlWriterTag", value5.ToString());
        }
        if (geometry.sly().snc() != 0)
        {
            int value6 = geometry.sly().snc() * 1000;
            this.writer.vco("XmlWriterTag", value6.ToString());
        }
        if (geometry.sly().snb() != 0)
        {
            int value7 = geometry.sly().snb() * 1000;
            this.writer.vco("XmlWriterTag", value7.ToString());
        }
        this.writer.vcq();
        this.writer.vcq();
    }

    /// <summary>
    /// Writes the stop position times 1000, then a nested colour block. An extra inner block is
    /// added only when smi() is not 255.
    /// </summary>
    private void WriteGradientStop(GradientStop stop)
    {
        int num;
        int num1;
        this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
        num1 = stop.smg() * 1000;
        this.writer.vco("XmlWriterTag", num1.ToString());
        this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
        this.writer.vco("XmlWriterTag", this.ColorToHex(stop.smh()));
        if (stop.smi() != 255)
        {
            this.writer.vcr("XmlWriterTag", this.namespaceMap["XmlWriterTag"]);
            num = stop.smi() * 1000;
            // The scaled value gets a fixed text suffix; for example smi() = 128 gives "128000"
            // followed by that suffix.
            this.writer.vco("XmlWriterTag", string.Concat(num.ToString(), "XmlWriterTag"));
            this.writer.vcq();
        }
        this.writer.vcq();
        this.writer.vcq();
    }

    /// <summary>
    /// Any value other than the three named ones, including ones cast from raw numbers, falls to
    /// the default token.
    /// </summary>
    private string FlipOrientationToString(FlipOrientation orientation)
    {
        switch (orientation)
        {
            case FlipOrientation.Horizontal:
                return "XmlWriterTag";
            case FlipOrientation.Vertical:
                return "XmlWriterTag";
            case FlipOrientation.Both:
                return "XmlWriterTag";
            default:
                return "XmlWriterTag";
        }
    }

    /// <summary>
    /// Only Circle and Rectangle have their own tokens; every other shade type shares the default
    /// one.
    /// </summary>
    private string GradientShadeTypeToString(WelriTec.Documents.GradientShadeType gradientShadeType)
    {
        switch (gradientShadeType)
        {
            case WelriTec.Documents.GradientShadeType.Circle:
                return "XmlWriterTag";
            case WelriTec.Documents.GradientShadeType.Rectangle:
                return "XmlWriterTag";
            default:
                return "XmlWriterTag";
        }
    }
}
