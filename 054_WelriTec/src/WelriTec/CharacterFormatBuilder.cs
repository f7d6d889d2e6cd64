/*
 * Builds a character format from the attributes the context's reader yields for one piece of text,
 * turning them into numbered attributes on a new WelriTec.Formatting.CharacterFormat.
 * BuildCharacterFormat reads a base font size first, then loops over the attributes and maps each
 * name through a static table, built once, to a case number. Some cases set an attribute at once;
 * others only keep strings that are combined after the loop ends. The private helpers parse single
 * values, and CreateShapeState takes its z-order from the context. Some attributes also reach
 * outside the format, into document settings, the paragraph format or the text's orientation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace WelriTec
{
    /// <summary>
    /// Holds only static members; the private constructor below stops instances from being made.
    /// </summary>
    internal class CharacterFormatBuilder
    {
        private CharacterFormatBuilder()
        { }

        /// <summary>
        /// Starts a fresh format tied to the context's document and fills it from the reader's
        /// current attribute list. Results depend on attribute order only where two cases write the
        /// same attribute number, such as 80 from cases 5 and 7. Values that need more than one
        /// attribute (size, weight, flags, style pairs and underline parts) are settled after the
        /// loop, so their order in the input does not matter.
        /// </summary>
        internal static WelriTec.Formatting.CharacterFormat BuildCharacterFormat(DocumentContext8 context, FormattedText text)
        {
            StreamDocumentReader reader = context.wxa();
            WelriTec.Formatting.CharacterFormat format = new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)context.wwy());
            // The base size is read before the attribute loop because case 9 needs fontSize to
            // work out attribute 200, whatever position that attribute has in the list.
            string fontSizeText = reader.jhm(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
            if (fontSizeText.EndsWith(BookmarkStart.b("", 11)))
            {
                fontSizeText = BookmarkStart.b("", 11);
            }

            float fontSize = UnitConverter3.nty(fontSizeText);
            // The six style strings form three pairs (A, B, C). After the loop each pair is joined
            // with string.Format and turned into a style index for attributes 380, 390 and 340. A
            // pair that never appears stays empty but still gets formatted and set.
            string styleA1 = "";
            string styleA2 = "";
            string styleB1 = "";
            string styleB2 = "";
            string styleC1 = "";
            string styleC2 = "";
            // The four underline parts are gathered separately and passed together to
            // ParseUnderlineStyle only after the loop, so the result does not depend on which part
            // came first.
            string underlinePart2 = "";
            string underlinePart1 = "";
            string underlinePart3 = "";
            string underlinePart4 = "";
            System.Drawing.Color color = System.Drawing.Color.Black;
            // Created lazily by CreateShapeState when case 40 or 41 needs it, so a run with
            // neither attribute gets no shape state and no attribute 780.
            ShapeState shapeState = null;
            // Cleared only by case 6. After the loop a false value forces attributes 80 and 300
            // off, overriding whatever cases 5 and 7 set.
            bool effectsEnabled = true;
            // The weight, flag and size pairs each hold one of two competing attributes. Their
            // final attribute is decided after the loop from both values together.
            string weightA = string.Empty;
            string weightB = string.Empty;
            string flagA = string.Empty;
            string flagB = string.Empty;
            string sizeA = string.Empty;
            string sizeB = string.Empty;
            reader.jhv();

            // One pass over the attributes. On each turn value and attrName come from the reader,
            // and a null name skips the turn.
            while (reader.jhw())
            {
                string value = reader.jhn();
                string attrName = reader.jhl();
                if (attrName == null)
                {
                    continue;
                }
                // The name-to-case table lives in the static LookupTables.aieg and is filled on
                // first use, then reused by later calls. Its 44 keys must be distinct, because
                // Dictionary.Add throws ArgumentException on a duplicate. Case numbers 0 to 43
                // must stay in step with the switch below.
                if (LookupTables.aieg == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(44);
                    table.Add(BookmarkStart.b("", 11), 0);
                    table.Add(BookmarkStart.b("", 11), 1);
                    table.Add(BookmarkStart.b("", 11), 2);
                    table.Add(BookmarkStart.b("", 11), 3);
                    table.Add(BookmarkStart.b("", 11), 4);
                    table.Add(BookmarkStart.b("", 11), 5);
                    table.Add(BookmarkStart.b("", 11), 6);
                    table.Add(BookmarkStart.b("", 11), 7);
                    table.Add(BookmarkStart.b("", 11), 8);
                    table.Add(BookmarkStart.b("", 11), 9);
                    table.Add(BookmarkStart.b("", 11), 10);
                    table.Add(BookmarkStart.b("", 11), 11);
                    table.Add(BookmarkStart.b("", 11), 12);
                    table.Add(BookmarkStart.b("", 11), 13);
                    table.Add(BookmarkStart.b("", 11), 14);
                    table.Add(BookmarkStart.b("", 11), 15);
                    table.Add(BookmarkStart.b("", 11), 16);
                    table.Add(BookmarkStart.b("", 11), 17);
                    table.Add(BookmarkStart.b("", 11), 18);
                    table.Add(BookmarkStart.b("", 11), 19);
                    table.Add(BookmarkStart.b("", 11), 20);
                    table.Add(BookmarkStart.b("", 11), 21);
                    table.Add(BookmarkStart.b("", 11), 22);
                    table.Add(BookmarkStart.b("", 11), 23);
                    table.Add(BookmarkStart.b("", 11), 24);
                    table.Add(BookmarkStart.b("", 11), 25);
                    table.Add(BookmarkStart.b("", 11), 26);
                    table.Add(BookmarkStart.b("", 11), 27);
                    table.Add(BookmarkStart.b("", 11), 28);
                    table.Add(BookmarkStart.b("", 11), 29);
                    table.Add(BookmarkStart.b("", 11), 30);
                    table.Add(BookmarkStart.b("", 11), 31);
                    table.Add(BookmarkStart.b("", 11), 32);
                    table.Add(BookmarkStart.b("", 11), 33);
                    table.Add(BookmarkStart.b("", 11), 34);
                    table.Add(BookmarkStart.b("", 11), 35);
                    table.Add(BookmarkStart.b("", 11), 36);
                    table.Add(BookmarkStart.b("", 11), 37);
                    table.Add(BookmarkStart.b("", 11), 38);
                    table.Add(BookmarkStart.b("", 11), 39);
                    table.Add(BookmarkStart.b("", 11), 40);
                    table.Add(BookmarkStart.b("", 11), 41);
                    table.Add(BookmarkStart.b("", 11), 42);
                    table.Add(BookmarkStart.b("", 11), 43);
                    LookupTables.aieg = table;
                }

                int index;
                // Names missing from the table are skipped silently, so unknown attributes never
                // reach the switch.
                if (!LookupTables.aieg.TryGetValue(attrName, out index))
                {
                    continue;
                }

                switch (index)
                {
                    case 0:
                        {
                            // When the text matches a fixed string and dhi() is null, the flag is
                            // also copied into the document settings. The paragraph attribute 1410
                            // always gets the inverse of the flag.
                            bool enabled = value == BookmarkStart.b("", 11);
                            if (text.fib() == BookmarkStart.b("", 11) && text.dhi() == null)
                            {
                                context.wwy().Settings.zgw = enabled;
                            }
                            text.ParaFormat.SetAttr(1410, !enabled);
                            break;
                        }
                    case 1:
                        if (value == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(110, AttrValue.pxo);
                        }
                        break;
                    case 2:
                        if (value == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(120, AttrValue.pxo);
                        }
                        break;
                    case 3:
                        format.SetAttr(160, UnitConverter3.nup(value));
                        break;
                    case 4:
                        if (value == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(90, AttrValue.pxo);
                        }
                        break;
                    case 5:
                        // Two separate tests on the same value: one match sets 300, the other sets
                        // 80, and both can apply.
                        if (value == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(300, AttrValue.pxo);
                        }
                        if (value == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(80, AttrValue.pxo);
                        }
                        break;
                    case 6:
                        // An empty value here is the only thing that turns effects off. Any other
                        // value leaves effectsEnabled as it was.
                        if (value == "")
                        {
                            effectsEnabled = false;
                        }
                        break;
                    case 7:
                        // A value matching neither string leaves attribute 80 unchanged, so an
                        // earlier setting from case 5 survives.
                        if (value == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(80, AttrValue.pxo);
                        }
                        else if (value == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(80, AttrValue.pxn);
                        }
                        break;
                    case 8:
                        // 1.5 is written first and reset to 0 unless the value matches, so the
                        // attribute ends up as either 1.5 or 0.
                        format.SetAttr(220, 1.5f);
                        if (value != BookmarkStart.b("", 11))
                        {
                            format.SetAttr(220, 0f);
                        }
                        break;
                    case 9:
                        {
                            // Only the first space-separated token picks super- or subscript; a
                            // token matching neither sets no 210. Attribute 200 is still computed
                            // from the whole value and the base fontSize. Split always returns at
                            // least one element, so parts[0] exists even for an empty value.
                            string[] parts = value.Split(new char[] { ' ' });
                            if (parts[0] == BookmarkStart.b("", 11))
                            {
                                format.SetAttr(210, WelriTec.Documents.SubSuperScript.SuperScript);
                            }
                            else if (parts[0] == BookmarkStart.b("", 11))
                            {
                                format.SetAttr(210, WelriTec.Documents.SubSuperScript.SubScript);
                            }
                            format.SetAttr(200, (float)UnitConverter3.ntx(format, value, fontSize));
                            break;
                        }
                    case 10:
                        {
                            // The value is used as a key into the context's wxy() collection. The
                            // entry is applied to both the ASCII and non-Far-East font names only
                            // when it is a non-empty string.
                            string fontName = (string)context.wxy()[reader.jhn()];
                            if (Utilities.IsNonEmptyString(fontName))
                            {
                                format.FontNameAscii = fontName;
                                format.FontNameNonFarEast = fontName;
                            }
                            break;
                        }
                    case 11:
                        {
                            string fontName = (string)context.wxy()[reader.jhn()];
                            if (Utilities.IsNonEmptyString(fontName))
                            {
                                format.FontNameBidi = (string)context.wxy()[reader.jhn()];
                            }
                            break;
                        }
                    case 12:
                        {
                            string fontName = (string)context.wxy()[reader.jhn()];
                            if (Utilities.IsNonEmptyString(fontName))
                            {
                                format.FontNameFarEast = (string)context.wxy()[reader.jhn()];
                            }
                            break;
                        }
                    case 13:
                        // Only stored here. The size applied comes from comparing sizeA with sizeB
                        // after the loop.
                        sizeA = reader.jhn();
                        break;
                    case 14:
                        sizeB = reader.jhn();
                        break;
                    case 15:
                        UnitConverter3.ntx(reader.jhn(), text, format, 350);
                        break;
                    case 16:
                        // Reduced to one of a few fixed names by ResolveWeightName. Attribute 60
                        // is decided from both weights after the loop.
                        weightA = ResolveWeightName(value);
                        break;
                    case 17:
                        weightB = ResolveWeightName(value);
                        break;
                    case 18:
                        format.SetAttr(250, new AttrValue(UnitConverter3.nub(reader.jhn())));
                        break;
                    case 19:
                        // Kept as the text of the parsed value so the post-loop check can compare
                        // it case-insensitively.
                        flagA = UnitConverter3.nua(reader.jhn()).ToString();
                        break;
                    case 20:
                        flagB = UnitConverter3.nua(reader.jhn()).ToString();
                        break;
                    case 21:
                        format.SetAttr(260, new AttrValue(UnitConverter3.nua(reader.jhn())));
                        break;
                    case 22:
                        styleA1 = reader.jhn();
                        break;
                    case 23:
                        styleA2 = reader.jhn();
                        break;
                    case 24:
                        styleB1 = reader.jhn();
                        break;
                    case 25:
                        styleB2 = reader.jhn();
                        break;
                    case 26:
                        styleC1 = reader.jhn();
                        break;
                    case 27:
                        styleC2 = reader.jhn();
                        break;
                    case 28:
                        // The new value is derived from the border already stored under 370, so it
                        // builds on any earlier setting of that attribute.
                        format.SetAttr(370, UnitConverter3.ntx(value, (ColorBorder)format.dcj(370)));
                        break;
                    case 29:
                        {
                            float spacing;
                            // A value matching the fixed string gives zero spacing. Otherwise the
                            // parsed number is divided by 20, so 240 becomes 12.
                            if (reader.jhn() == BookmarkStart.b("", 11))
                            {
                                spacing = 0f;
                            }
                            else
                            {
                                spacing = UnitConverter3.nuy(reader.jhn()) / 20f;
                            }
                            format.SetAttr(150, spacing);
                            break;
                        }
                    case 30:
                        // Two independent tests: one value can set 180, the other 170, and both
                        // can apply.
                        if (reader.jhn() == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(180, AttrValue.pxo);
                        }
                        if (reader.jhn() == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(170, AttrValue.pxo);
                        }
                        break;
                    case 31:
                        // Attribute 130 is set on or off depending on which of the two strings
                        // matches; a value matching neither leaves it unset.
                        if (reader.jhn() == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(130, AttrValue.pxo);
                        }
                        if (reader.jhn() == BookmarkStart.b("", 11))
                        {
                            format.SetAttr(130, AttrValue.pxn);
                        }
                        break;
                    case 32:
                        ParseColorSpec(reader.jhn(), color);
                        break;
                    case 33:
                        // ParseBoundedValue keeps the result between 1 and 600.
                        format.SetAttr(290, ParseBoundedValue(reader.jhn()));
                        break;
                    case 34:
                        // Here any value that differs from the fixed string turns attribute 100
                        // on.
                        if (reader.jhn() != BookmarkStart.b("", 11))
                        {
                            format.SetAttr(100, AttrValue.pxo);
                        }
                        break;
                    case 35:
                        // Collected only; the underline style is decided after the loop from all
                        // four parts.
                        underlinePart2 = reader.jhn();
                        break;
                    case 36:
                        underlinePart1 = reader.jhn();
                        break;
                    case 37:
                        underlinePart4 = reader.jhn();
                        break;
                    case 38:
                        underlinePart3 = reader.jhn();
                        break;
                    case 39:
                        if (reader.jhn() != BookmarkStart.b("", 11))
                        {
                            format.SetAttr(450, UnitConverter3.nup(reader.jhn()));
                        }
                        break;
                    case 40:
                        // The group flag needs a shape state, so one is created here if case 41
                        // has not already made it.
                        if (reader.jhn() == BookmarkStart.b("", 11))
                        {
                            if (shapeState == null)
                            {
                                shapeState = CreateShapeState(context);
                            }
                            shapeState.setIsGroup(true);
                        }
                        break;
                    case 41:
                        {
                            // The angle is reduced modulo 360 and keeps its sign in C#. Angles in
                            // [45, 180) or [-315, -180) mark the shape state hidden: 90 and -270
                            // both qualify, 450 becomes 90 and qualifies, while 30 and 200 do not.
                            // Text orientation is applied only when no shape state exists at this
                            // point, so an earlier case 40 or a hidden angle suppresses it.
                            int angle = NumberParser.adfw(value) % 360;
                            if ((angle >= 45 && angle < 180) || (angle >= -315 && angle < -180))
                            {
                                if (shapeState == null)
                                {
                                    shapeState = CreateShapeState(context);
                                }
                                shapeState.setIsHidden(true);
                            }
                            if (shapeState == null)
                            {
                                text.ResolveCharacterFormat(DocEnumConverter2.ParseTextOrientation(reader.jhn()));
                            }
                            break;
                        }
                    case 42:
                        format.SetAttr(770, ParseColorKind(value));
                        break;
                    case 43:
                        format.SetAttr(160, System.Drawing.Color.Empty);
                        break;
                    default:
                        break;
                }
            }

            // When both sizes are present, their numbers are compared after a fixed substring is
            // removed, and the larger wins; a tie goes to sizeB. With sizeA 12 and sizeB 10, sizeA
            // is applied. Either size alone is applied as it is. The winner is passed in its
            // original form, not the stripped one.
            if (sizeA != "" || sizeB != "")
            {
                if (sizeA != "" && sizeB != "")
                {
                    string size;
                    if ((float)UnitConverter3.nty(sizeA.Replace(BookmarkStart.b("", 11), "")) > (float)UnitConverter3.nty(sizeB.Replace(BookmarkStart.b("", 11), "")))
                    {
                        size = sizeA;
                    }
                    else
                    {
                        size = sizeB;
                    }
                    UnitConverter3.ntx(size, text, format, 190);
                }
                else if (sizeA != "")
                {
                    UnitConverter3.ntx(sizeA, text, format, 190);
                }
                else if (sizeB != "")
                {
                    UnitConverter3.ntx(sizeB, text, format, 190);
                }
            }

            if (!effectsEnabled)
            {
                format.SetAttr(80, AttrValue.pxn);
                format.SetAttr(300, AttrValue.pxn);
            }

            // Attribute 60 is turned on if either weight resolved to the matching name, and off
            // otherwise. It is set only when at least one weight attribute appeared.
            if (weightA != string.Empty || weightB != string.Empty)
            {
                if (weightA == BookmarkStart.b("", 11) || weightB == BookmarkStart.b("", 11))
                {
                    format.SetAttr(60, AttrValue.pxo);
                }
                else
                {
                    format.SetAttr(60, AttrValue.pxn);
                }
            }

            // Unlike the weight pair, both flags must be present before attribute 70 is touched.
            // The comparison ignores case through ToLower.
            if (flagA != string.Empty && flagB != string.Empty)
            {
                if (flagA.ToLower() == BookmarkStart.b("", 11) || flagB.ToLower() == BookmarkStart.b("", 11))
                {
                    format.SetAttr(70, AttrValue.pxo);
                }
                else
                {
                    format.SetAttr(70, AttrValue.pxn);
                }
            }

            // The shape state is attached only if case 40 or 41 created it.
            if (shapeState != null)
            {
                format.SetAttr(780, shapeState);
            }

            format.SetAttr(380, (short)DocEnumConverter2.GetStyleIndex(string.Format(BookmarkStart.b("", 11), styleA1, styleA2)));
            format.SetAttr(390, (short)DocEnumConverter2.GetStyleIndex(string.Format(BookmarkStart.b("", 11), styleB1, styleB2)));
            format.SetAttr(340, (short)DocEnumConverter2.GetStyleIndex(string.Format(BookmarkStart.b("", 11), styleC1, styleC2)));

            // An underline style is set if either free-form part is non-empty or either of the
            // other two parts matches its fixed string. Otherwise attribute 140 is not written at
            // all.
            if (Utilities.IsNonEmptyString(underlinePart1)
                || underlinePart3 == BookmarkStart.b("", 11)
                || underlinePart2 == BookmarkStart.b("", 11)
                || Utilities.IsNonEmptyString(underlinePart4))
            {
                format.SetAttr(140, DocEnumConverter2.ParseUnderlineStyle(underlinePart1, underlinePart2, underlinePart3, underlinePart4));
            }

            return format;
        }

        /// <summary>
        /// Gives the new state the context's current wya() value as its z-order, then passes that
        /// value plus one to context.wwv. A second shape in the same call does not occur, because
        /// callers reuse an existing state.
        /// </summary>
        private static ShapeState CreateShapeState(DocumentContext8 context)
        {
            ShapeState state = new ShapeState();
            state.setZOrder(context.wya());
            context.wwv(context.wya() + 1);
            return state;
        }

        /// <summary>
        /// Returns 1 when the regex does not match the value. Otherwise the number left after
        /// removing a fixed substring is clamped: above 600 gives 600, below 1 gives 1. A value
        /// inside the range is parsed with float.Parse and rounded with Math.Round, which rounds
        /// halves to even, so 12.6 gives 13 and 12.5 gives 12. float.Parse can throw on text the
        /// regex accepts but the parser rejects.
        /// </summary>
        private static short ParseBoundedValue(string value)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(BookmarkStart.b("", 2));
            if (!regex.IsMatch(value))
            {
                return 1;
            }
            if ((short)NumberParser.adfn(value.Replace(BookmarkStart.b("", 2), "")) <= 600)
            {
                if ((short)NumberParser.adfn(value.Replace(BookmarkStart.b("", 2), "")) >= 1)
                {
                    return (short)Math.Round((double)float.Parse(value.Replace(BookmarkStart.b("", 2), "")));
                }
                return 1;
            }
            return 600;
        }

        /// <summary>
        /// Needs at least two space-separated parts, and both of the first two must pass nva;
        /// otherwise it returns false. With exactly three parts the color comes from the third.
        /// With four or more it comes from the fourth, falling back to the third when that gives
        /// Color.Empty. An empty result becomes Black.
        /// </summary>
        private static bool ParseColorSpec(string value, System.Drawing.Color color)
        {
            string[] parts = value.Split(new char[] { ' ' });
            if (parts.Length < 2)
            {
                return false;
            }
            if (!UnitConverter3.nva(parts[0]))
            {
                return false;
            }
            if (!UnitConverter3.nva(parts[1]))
            {
                return false;
            }
            if (parts.Length == 3)
            {
                color = UnitConverter3.nup(parts[2]);
            }
            else if (parts.Length >= 4)
            {
                color = UnitConverter3.nup(parts[3]);
                if (color == System.Drawing.Color.Empty)
                {
                    color = UnitConverter3.nup(parts[2]);
                }
            }
            if (color == System.Drawing.Color.Empty)
            {
                color = System.Drawing.Color.Black;
            }
            return true;
        }

        /// <summary>
        /// Text that the regex rejects maps to one of two fixed names. Text it accepts is parsed as
        /// an integer: 600 to 800 inclusive gives one name, and anything outside gives the other.
        /// For example, 700 and 600 share a result, while 400 and 900 share the other.
        /// </summary>
        private static string ResolveWeightName(string value)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(BookmarkStart.b("", 17));
            if (!regex.IsMatch(value))
            {
                if (value == BookmarkStart.b("", 17))
                {
                    return BookmarkStart.b("", 17);
                }
                return BookmarkStart.b("", 17);
            }
            int weight = int.Parse(value);
            if (weight < 600 || weight > 800)
            {
                return BookmarkStart.b("", 17);
            }
            return BookmarkStart.b("", 17);
        }

        /// <summary>
        /// Null and any unrecognised text both give ColorKind.None. The first matching string wins,
        /// and two different strings both lead to Custom.
        /// </summary>
        private static ColorKind ParseColorKind(string value)
        {
            if (value == null)
            {
                return ColorKind.None;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return ColorKind.Accent;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return ColorKind.Dark;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return ColorKind.Light;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return ColorKind.Custom;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return ColorKind.Custom;
            }
            return ColorKind.None;
        }
    }
}
