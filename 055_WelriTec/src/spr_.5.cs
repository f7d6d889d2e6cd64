/*
 * Reads border, shading and revision-tracking attributes from an XmlReader into the document's
 * formatting objects. Each attribute is looked up with a fallback value from the shared
 * attributeDefaults table. A property is written only when that lookup yields a non-null string,
 * so an absent attribute with no default leaves the existing setting untouched. ReadBorder gets
 * its style through ResolveBorderStyle, which wraps ParseBorderStyle2 and records an explicit none
 * style on the Border. ParseBorderStyle2 builds its string table lazily in LookupTables on first
 * use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class sprᵮ : IDisposable{

    private void ReadRevisionFormat(XmlReader reader, CharacterFormat format)
    {
        // The target is flagged as changed before any attribute is read, so the flag is set even
        // when the element is empty.
        format.IsChangedFormat = true;
        string atta = reader.GetAttribute((("author")), this.attributeDefaults[(("author"))]);
        DateTime att = DateFormatter.ktu(reader.GetAttribute((("date")), this.attributeDefaults[(("date"))]));
        // The revision gets its own fresh CharacterFormat, and the element's nested run properties
        // are read into it rather than into the format passed in.
        CharacterFormat type1 = new CharacterFormat(this.document);
        sprḡ rt1 = new sprḡ(type1, atta, att);
        format.FormatRevision = rt1;
        // An empty element has no children, so the revision keeps an empty CharacterFormat and the
        // reader is not advanced.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Read moves off the revision element itself; SkipToElement then positions the reader for
        // ReadRunProperties, which fills type1.
        reader.Read();
        SkipToElement(reader);
        ReadRunProperties(reader, type1);
    }

    private void ReadBorder(XmlReader reader, Border border)
    {
        string atta;
        string attb;

        // IsRead is set here and cleared at the end, so it is true only while this method assigns
        // the border's properties.
        border.IsRead = true;
        atta = reader.GetAttribute((("sz")), this.attributeDefaults[(("sz"))]);
        if (atta != null)
        {
            // The width is parsed with the invariant culture and divided by 8, so a value of "12"
            // gives a LineWidth of 1.5 regardless of the machine's locale.
            border.LineWidth = (float) float.Parse(atta, NumberStyles.Float, CultureInfo.InvariantCulture) / 8f;
            border.IsChanged = true;
        }

        atta = reader.GetAttribute((("val")), this.attributeDefaults[(("val"))]);
        if (atta != null)
        {
            // ResolveBorderStyle also sets HasNoneStyle when the value maps to None, and that flag
            // gates the fallback near the end of this method.
            border.BorderType = ResolveBorderStyle(atta, border);
            border.IsChanged = true;
        }

        atta = reader.GetAttribute((("space")), this.attributeDefaults[(("space"))]);
        if (atta != null)
        {
            // Unlike width, style and colour, the space value is stored as parsed, unscaled, and
            // does not set IsChanged.
            border.Space = (float) float.Parse(atta, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        attb = reader.GetAttribute((("themeFill")), this.attributeDefaults[(("themeFill"))]);
        if (attb != null)
        {
            // The colour is cleared only when this particular string appears together with a
            // border that has no style; with any other style the same string goes through
            // ParseColor2.
            if (attb == ColumnCollection.b("", 4) && border.BorderType == WelriTec.Documents.BorderStyle.None)
            {
                border.Color = Color.Empty;
            }
            else
            {
                border.Color = ParseColor2(attb);
            }
            border.IsChanged = true;
        }

        atta = reader.GetAttribute((("shadow")), this.attributeDefaults[(("shadow"))]);
        // Shadow is only ever switched on here; any other value, or no attribute, leaves the
        // existing Shadow setting as it was.
        if (atta != null
            && (atta == ColumnCollection.b("", 4)
                || atta == ColumnCollection.b("", 4)
                || atta == ColumnCollection.b("", 4)))
        {
            border.Shadow = true;
        }

        // This is a fallback for a border with no explicit style, zero width and a black colour:
        // it becomes a Single line of width 0.5. A val that mapped to None sets HasNoneStyle and
        // so skips this.
        if (border.BorderType == WelriTec.Documents.BorderStyle.None
            && !border.HasNoneStyle
            && border.LineWidth == 0f
            && border.Color == Color.Black)
        {
            border.BorderType = WelriTec.Documents.BorderStyle.Single;
            border.LineWidth = 0.5f;
        }

        border.IsRead = false;
    }

    private WelriTec.Documents.BorderStyle ResolveBorderStyle(string value, Border border)
    {
        // ParseBorderStyle2 returns None both for a null value and for an unrecognised one, so an
        // unknown val also sets HasNoneStyle.
        WelriTec.Documents.BorderStyle attb = ParseBorderStyle2(value);
        if (attb == WelriTec.Documents.BorderStyle.None)
        {
            border.HasNoneStyle = true;
        }
        return attb;
    }

    private WelriTec.Documents.BorderStyle ParseBorderStyle2(string value)
    {
        WelriTec.Documents.BorderStyle att = WelriTec.Documents.BorderStyle.None;
        if (value == null)
        {
            return att;
        }

        // The table is built once and stored in the shared LookupTables field, and later calls
        // reuse it. It holds 35 keys mapped to the indices 0 through 34, which the switch below
        // turns into styles.
        if (LookupTables.ᝇ == null)
        {
            Dictionary<string, int> styles = new Dictionary<string, int>(35);
            styles.Add(ColumnCollection.b("", 5), 0);
            styles.Add(ColumnCollection.b("", 5), 1);
            styles.Add(ColumnCollection.b("", 5), 2);
            styles.Add(ColumnCollection.b("", 5), 3);
            styles.Add(ColumnCollection.b("", 5), 4);
            styles.Add(ColumnCollection.b("", 5), 5);
            styles.Add(ColumnCollection.b("", 5), 6);
            styles.Add(ColumnCollection.b("", 5), 7);
            styles.Add(ColumnCollection.b("", 5), 8);
            styles.Add(ColumnCollection.b("", 5), 9);
            styles.Add(ColumnCollection.b("", 5), 10);
            styles.Add(ColumnCollection.b("", 5), 11);
            styles.Add(ColumnCollection.b("", 5), 12);
            styles.Add(ColumnCollection.b("", 5), 13);
            styles.Add(ColumnCollection.b("", 5), 14);
            styles.Add(ColumnCollection.b("", 5), 15);
            styles.Add(ColumnCollection.b("", 5), 16);
            styles.Add(ColumnCollection.b("", 5), 17);
            styles.Add(ColumnCollection.b("", 5), 18);
            styles.Add(ColumnCollection.b("", 5), 19);
            styles.Add(ColumnCollection.b("", 5), 20);
            styles.Add(ColumnCollection.b("", 5), 21);
            styles.Add(ColumnCollection.b("", 5), 22);
            styles.Add(ColumnCollection.b("", 5), 23);
            styles.Add(ColumnCollection.b("", 5), 24);
            styles.Add(ColumnCollection.b("", 5), 25);
            styles.Add(ColumnCollection.b("", 5), 26);
            styles.Add(ColumnCollection.b("", 5), 27);
            styles.Add(ColumnCollection.b("", 5), 28);
            styles.Add(ColumnCollection.b("", 5), 29);
            styles.Add(ColumnCollection.b("", 5), 30);
            styles.Add(ColumnCollection.b("", 5), 31);
            styles.Add(ColumnCollection.b("", 5), 32);
            styles.Add(ColumnCollection.b("", 5), 33);
            styles.Add(ColumnCollection.b("", 5), 34);
            LookupTables.ᝇ = styles;
        }

        int att1;
        // A string that is not in the table yields None, the same result as a null input.
        if (!LookupTables.ᝇ.TryGetValue(value, out att1))
        {
            return att;
        }

        // Several indices share one style, for example 1 and 2 both give Triple, and 4 and 5 both
        // give Single.
        switch (att1)
        {
            case 0:
                att = WelriTec.Documents.BorderStyle.TwistedLines1;
                break;

            case 1:
            case 2:
                att = WelriTec.Documents.BorderStyle.Triple;
                break;

            case 3:
                att = WelriTec.Documents.BorderStyle.DashSmallGap;
                break;

            case 4:
            case 5:
                att = WelriTec.Documents.BorderStyle.Single;
                break;

            case 6:
                att = WelriTec.Documents.BorderStyle.Dot;
                break;

            case 7:
                att = WelriTec.Documents.BorderStyle.DotDash;
                break;

            case 8:
                att = WelriTec.Documents.BorderStyle.DotDotDash;
                break;

            case 9:
                att = WelriTec.Documents.BorderStyle.DashLargeGap;
                break;

            case 10:
            case 11:
                att = WelriTec.Documents.BorderStyle.Double;
                break;

            case 12:
            case 13:
                att = WelriTec.Documents.BorderStyle.ThickThinSmallGap;
                break;

            case 14:
                att = WelriTec.Documents.BorderStyle.ThinThickSmallGap;
                break;

            case 15:
                att = WelriTec.Documents.BorderStyle.ThinThickThinSmallGap;
                break;

            case 16:
            case 17:
                att = WelriTec.Documents.BorderStyle.ThinThickThinMediumGap;
                break;

            case 18:
            case 19:
                att = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                break;

            case 20:
            case 21:
                att = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                break;

            case 22:
                att = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                break;

            case 23:
                att = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                break;

            case 24:
                att = WelriTec.Documents.BorderStyle.ThinThickThinLargeGap;
                break;

            case 25:
                att = WelriTec.Documents.BorderStyle.Thick;
                break;

            case 26:
                att = WelriTec.Documents.BorderStyle.Wave;
                break;

            case 27:
                att = WelriTec.Documents.BorderStyle.DoubleWave;
                break;

            case 28:
                att = WelriTec.Documents.BorderStyle.DashDotStroker;
                break;

            case 29:
                att = WelriTec.Documents.BorderStyle.Engrave3D;
                break;

            case 30:
                att = WelriTec.Documents.BorderStyle.Emboss3D;
                break;

            case 31:
                att = WelriTec.Documents.BorderStyle.Outset;
                break;

            case 32:
                att = WelriTec.Documents.BorderStyle.Inset;
                break;

            case 33:
                att = WelriTec.Documents.BorderStyle.Cleared;
                break;

            case 34:
                att = WelriTec.Documents.BorderStyle.None;
                break;
        }
        return att;
    }

    private int GetBorderSpacing(Border border)
    {
        // A border owned directly by a character format gets 20 at once; a border held in a
        // Borders collection is judged by that collection's owner instead.
        FormatBase atta = border.ParentFormat;
        if (atta is CharacterFormat)
        {
            return 20;
        }
        if (atta is Borders)
        {
            atta = atta.ParentFormat;
        }
        if (atta == null)
        {
            return 20;
        }
        if (atta is ParagraphFormat)
        {
            return 20;
        }
        // Only an owner that is non-null and is neither a character nor a paragraph format gives
        // 8; every other path returns 20.
        return 8;
    }

    private void ReadTextBackground(XmlReader reader, CharacterFormat format)
    {
        string attb = reader.GetAttribute((("themeFill")), this.attributeDefaults[(("themeFill"))]);
        string atta = reader.GetAttribute((("themeFillTheme")), this.attributeDefaults[(("themeFillTheme"))]);

        // The texture is applied before the colour check, so it is set even when no colour
        // attribute is present.
        if (atta != null)
        {
            format.TextureStyle = GetTextureStyle(atta);
        }
        if (attb == null)
        {
            return;
        }
        // One specific value clears the background colour to Color.Empty instead of parsing it;
        // any other string goes through ParseColor2.
        if (attb == ColumnCollection.b("", 16))
        {
            format.TextBackgroundColor = Color.Empty;
            return;
        }
        format.TextBackgroundColor = ParseColor2(attb);
    }
}
