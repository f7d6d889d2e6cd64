/*
 * Maps XML attributes and child elements onto formatting objects. One method copies two colors and
 * a texture style from attributes into a CellFormat4; the other walks the children of a
 * character-properties element and sets the matching CharacterFormat members. Every element and
 * attribute name is produced by ClipboardData.b from an encoded literal and the method's local
 * key. ReadCharacterFormat2 expects the reader on its start element and consumes nodes until the
 * local name equals a terminating name. Each child element is dispatched through a name-to-index
 * table that is built once and kept in AlignmentLookup.vzi; unmatched children are stored as
 * copied nodes in XmlProps2010, and ResolveFont runs last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Formatting;

internal partial class ShapeXmlReader : IDisposable {
    /// <summary>
    /// Each of the three attributes is optional, and a missing one leaves that part of the format
    /// unchanged. The first two hold colors: one sentinel text clears the color to Color.Empty
    /// instead of being parsed. The third is parsed as a texture style and also goes to fsx, so
    /// when both it and the second attribute are present the texture call runs after the color
    /// call.
    /// </summary>
    private void ReadColorValue(XmlReader reader, CellFormat4 format) {
        // The key is passed with every encoded literal in this method and must stay paired with
        // them for the names to decode correctly.
        int key = 5;
        string value = reader.GetAttribute(ClipboardData.b("\u2662\u2493", key), ClipboardData.b("\uA7D1", key));
        if (value != null) {
            // The sentinel is compared before parsing, so ParseColor2 never receives it.
            if (value == ClipboardData.b("\u0084BFF", key)) {
                format.fsy(Color.Empty);
            } else {
                format.fsy(ParseColor2(value));
            }
        }
        value = reader.GetAttribute(ClipboardData.b("\u2066\uF87D", key), ClipboardData.b("\u2071\uE072", key));
        if (value != null) {
            // Same sentinel rule as the first attribute, here feeding fsx instead of fsy.
            if (value == ClipboardData.b("\xE1FFF", key)) {
                format.fsx(Color.Empty);
            } else {
                format.fsx(ParseColor2(value));
            }
        }
        value = reader.GetAttribute(ClipboardData.b("\u0095BD8", key), ClipboardData.b("\u2131\u2031", key));
        if (value != null) {
            format.fsx(ParseTextureStyle(value));
        }
    }

    /// <summary>
    /// The element name is checked before format is checked for null, so a reader on the wrong
    /// element raises XmlException even when format is null. An empty element returns immediately,
    /// and ResolveFont is not called for it.
    /// </summary>
    private void ReadCharacterFormat2(XmlReader reader, CharacterFormat format) {
        int key = 4;
        // handled records whether the current node was consumed by copying it, so the loop can
        // skip its own Read for that node.
        bool handled = false;
        if (reader.LocalName != ClipboardData.b("\u2138\uFF22\uE13F", key)) {
            throw new XmlException(ClipboardData.b("\uA712\uCEE5\uE53B\u509E\uAB52\uCC9D\u2A44\u6633\uCDA3\uA23E\uBDAB\uACEC\uD5D1\uD157\uFF6A\u4BC5\uC21E\uAAA0\uA8AA\u9F28", key));
        }
        if (format == null) {
            throw new ArgumentException(ClipboardData.b("\uA712\uCEE5\uE53B\u509E\uAB10\uCD8B\uC169\uD9DD\uC30D\u8536\uAAA5\uB80D\uA7F1\uFA9F\u4BDC\uC2F2\uAC05\uAAED\u4688\u5EA2\uC4CF\uE0C1\u2A9D\uC585\uC2EC\uC1CB\u61F1\u71A3\uDA45\uACE0\uF359\uDDBC\uBBD1\uE1AF\u4A9F\u7A91\u262D\u4628\u4D89\uC7C2\uE084", key));
        }
        if (reader.IsEmptyElement) {
            return;
        }
        // Read moves from the start element to its first child, and SkipWhitespace then brings the
        // reader to the first node that matters.
        reader.Read();
        SkipWhitespace(reader);
        // The loop stops when the current node's local name equals the terminating name, whatever
        // the node type is.
        while (reader.LocalName != ClipboardData.b("\uA2F2\uC0EF\uD90F\u337C", key)) {
            handled = false;
            // Text, comments and end tags of nested children are stepped over without being
            // dispatched.
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string name = reader.LocalName;
            int index;
            bool known = false;
            if (name != null) {
                // The table is built on the first call and reused by every later call. Keys are
                // child element local names, and the values 0 to 39 select the switch case below.
                // Dictionary.Add throws on a duplicate key, so every decoded name must be
                // distinct.
                if (AlignmentLookup.vzi == null) {
                    Dictionary<string, int> names = new Dictionary<string, int>(40);
                    names.Add(ClipboardData.b("\u2931", key), 0);
                    names.Add(ClipboardData.b("\uB121", key), 1);
                    names.Add(ClipboardData.b("\uA6DA\u1B02\u020C\u12AD", key), 2);
                    names.Add(ClipboardData.b("\uAA5F", key), 3);
                    names.Add(ClipboardData.b("\uDACF\u5F7F", key), 4);
                    names.Add(ClipboardData.b("\uCF4E\uF37F", key), 5);
                    names.Add(ClipboardData.b("\u39A6\uC5FB\u8000\uBAE8\uB795\uEC7C\u5176", key), 6);
                    names.Add(ClipboardData.b("\uFCC4\uAABD", key), 7);
                    names.Add(ClipboardData.b("\u0092\u14DC\uCD12", key), 8);
                    names.Add(ClipboardData.b("\uC3C6\u26C8", key), 9);
                    names.Add(ClipboardData.b("\uBD83", key), 10);
                    names.Add(ClipboardData.b("\uCA05\u4E35\uB9A9", key), 11);
                    names.Add(ClipboardData.b("\uBEC7\u2846", key), 12);
                    names.Add(ClipboardData.b("\uB6FC", key), 13);
                    names.Add(ClipboardData.b("\u0096\uE00F\uB66F\uB10F\u284F\uC5DF\u37C3\uC974\uF82A\uE156", key), 14);
                    names.Add(ClipboardData.b("\uB2F2", key), 15);
                    names.Add(ClipboardData.b("\uA259\u2E4C", key), 16);
                    names.Add(ClipboardData.b("\uA30B", key), 17);
                    names.Add(ClipboardData.b("\u30B9", key), 18);
                    names.Add(ClipboardData.b("\u81C3\uD24D", key), 19);
                    names.Add(ClipboardData.b("\u25FC", key), 20);
                    names.Add(ClipboardData.b("\u25C9\uE70B", key), 21);
                    names.Add(ClipboardData.b("\u5322\uC254\uF501", key), 22);
                    names.Add(ClipboardData.b("\uAE07", key), 23);
                    names.Add(ClipboardData.b("\u033D", key), 24);
                    names.Add(ClipboardData.b("\u215A\uB4F8", key), 25);
                    names.Add(ClipboardData.b("\uAFB3", key), 26);
                    names.Add(ClipboardData.b("\u85AE", key), 27);
                    names.Add(ClipboardData.b("\uCCB5", key), 28);
                    names.Add(ClipboardData.b("\u9809", key), 29);
                    names.Add(ClipboardData.b("\uBBE7\uEB6F\u4A16\u7EA8\uABB5", key), 30);
                    names.Add(ClipboardData.b("\u7284\uC0C7", key), 31);
                    names.Add(ClipboardData.b("\u2102\uFFE3\u4181", key), 32);
                    names.Add(ClipboardData.b("\u0097\u6C76\u69CD\u4FB1\uCBD9\uC87A\uE1F6\u1F17\uB743\u8666\u1B7C\uA6F0\u0365\uD591\u4B06\uFEF0", key), 33);
                    names.Add(ClipboardData.b("\u8CC4\u95AB\u58E6\u45C9\u71AF\u3511\u730D\u1BB5\u98E8\u0B87\uA754", key), 34);
                    names.Add(ClipboardData.b("\uE413\uCC91\uBCEE", key), 35);
                    names.Add(ClipboardData.b("\u009F\u0032", key), 36);
                    names.Add(ClipboardData.b("\u0096\uE9EC\u71AA\uCC0A\u8CAF\u8F6D\u021F\u70BF\u0AEA\uB2F6\u6400\u0B4F\uDB69\uA53B\u4A36\uCE42\uE318", key), 37);
                    names.Add(ClipboardData.b("\uEC12\uB4CF", key), 38);
                    names.Add(ClipboardData.b("\u29E4\uCE40\uC0E0\uC1F6\uAB65\u1A17\u545E\u8341\uFD43\uAE79\u01C6", key), 39);
                    AlignmentLookup.vzi = names;
                }
                if (AlignmentLookup.vzi.TryGetValue(name, out index)) {
                    // Every value in the table lies in 0 to 39, so a table hit always counts as
                    // known. known stays false only when the name is null or has no entry.
                    known = index >= 0 && index <= 39;
                    switch (index) {
                    case 0:
                        ReadFontProperties(reader, format);
                        break;
                    // The boolean cases below share one pattern. A boolean is read from the
                    // element, stored in the property, and then passed to ApplyCharacterFormat2
                    // along with a numeric id specific to that property.
                    case 1:
                        if (reader.NodeType == XmlNodeType.Element) {
                            format.ComplexScript = ReadBoolAttribute(reader);
                            ApplyCharacterFormat2(format, 99, format.ComplexScript);
                        }
                        break;
                    case 2: {
                        // Both the attribute name and its namespace are decoded. A missing
                        // attribute leaves FontSize unchanged.
                        string size = reader.GetAttribute(ClipboardData.b("\u26E9\uECF5\uAEDB\u5FC1\uBD77\u4F1F\uC58F\u1F6C\uB907\uBD84", key), ClipboardData.b("\u25AB\uF7E7\uBB4F\uF47C\u3720", key));
                        if (size != null) {
                            // Parsing uses the invariant culture, so '.' is the decimal separator
                            // on any machine. The result is halved: "24" gives 12 and "21" gives
                            // 10.5. Text that cannot be parsed throws FormatException out of this
                            // method.
                            format.FontSize = float.Parse(size, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f;
                        }
                        break;
                    }
                    case 3: {
                        string sizeBidi = reader.GetAttribute(ClipboardData.b("\u0085\u6978\uF9C9\u983F", key), ClipboardData.b("\u089F\u5E77\uFA0C\u84E9", key));
                        if (sizeBidi != null) {
                            // Same halving as FontSize: "28" gives a FontSizeBidi of 14.
                            format.FontSizeBidi = float.Parse(sizeBidi, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f;
                        }
                        break;
                    }
                    case 4:
                        ReadLocaleIds(reader, format);
                        break;
                    case 5:
                        ReadUnderlineStyle(reader, format);
                        break;
                    case 6:
                        ReadSubSuperScript(reader, format);
                        break;
                    case 7: {
                        string color = reader.GetAttribute(ClipboardData.b("\uD987\uAF8C", key), ClipboardData.b("\uC6B7\uA57F", key));
                        // The sentinel test comes before the null test. A missing attribute leaves
                        // TextColor as it was, the sentinel clears it to Color.Empty, and any
                        // other text is parsed.
                        if (color == ClipboardData.b("\u0888", key)) {
                            format.TextColor = Color.Empty;
                        } else if (color != null) {
                            format.TextColor = ParseColor2(color);
                        }
                        break;
                    }
                    case 8:
                        ReadHighlightColor(reader, format);
                        break;
                    case 9:
                        format.IsOutLine = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 71, format.IsOutLine);
                        break;
                    case 10: {
                        float position = ReadHalfAttribute(reader, ClipboardData.b("\u8C93\uBBB0\uA7FA\u0989\uB29B", key), ClipboardData.b("\uC6C6\uB09F\u39C1\uBDF9\uE738\u85F7\uA414", key));
                        // float.MaxValue is the helper's marker for an absent value, so Position
                        // changes only when a real value was read.
                        if (position != float.MaxValue) {
                            format.Position = position;
                        }
                        break;
                    }
                    case 11: {
                        float spacing = ReadTwentiethAttribute(reader, ClipboardData.b("\u88C8\uB6E4\uBBDC\uBB00", key), ClipboardData.b("\u88D9\uCCDE\uAE2A\u63CB", key));
                        // Same absent-value marker as Position; only a real value overwrites
                        // CharacterSpacing.
                        if (spacing != float.MaxValue) {
                            format.CharacterSpacing = spacing;
                        }
                        break;
                    }
                    case 12: {
                        string styleId = reader.GetAttribute(ClipboardData.b("\uC2A2\u3D85", key), ClipboardData.b("\u3AF1\uDD24\uA52A", key));
                        // Only ids present in the map from GetStyleNameIds set CharStyleName; an
                        // unmapped id leaves it unchanged. The map is fetched once for the test
                        // and again for the lookup.
                        if (GetStyleNameIds().ContainsKey(styleId)) {
                            format.CharStyleName = GetStyleNameIds()[styleId];
                        }
                        break;
                    }
                    case 13:
                        ReadTextBackground(reader, format);
                        break;
                    case 14:
                        // The border is read into the Border object the format already holds, not
                        // into a new one.
                        ReadBorder(reader, format.Border);
                        break;
                    case 15:
                        // This element is handed to a separate reader, which fills the same
                        // format.
                        ReadCharacterFormat3(reader, format);
                        break;
                    case 16:
                        format.Bold = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 4, format.Bold);
                        break;
                    case 17:
                        format.BoldBidi = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 59, format.BoldBidi);
                        break;
                    case 18:
                        format.AllCaps = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 54, format.AllCaps);
                        break;
                    case 19:
                        format.DoubleStrike = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 14, format.DoubleStrike);
                        break;
                    case 20:
                        format.Hidden = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 53, format.Hidden);
                        break;
                    case 21:
                        format.IsSmallCaps = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 55, format.IsSmallCaps);
                        break;
                    case 22:
                        format.Engrave = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 52, format.Engrave);
                        break;
                    case 23:
                        format.Emboss = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 51, format.Emboss);
                        break;
                    case 24:
                        format.Italic = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 5, format.Italic);
                        break;
                    case 25:
                        format.ItalicBidi = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 60, format.ItalicBidi);
                        break;
                    case 26:
                        format.IsStrikeout = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 6, format.IsStrikeout);
                        break;
                    case 27:
                        format.IsShadow = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 50, format.IsShadow);
                        break;
                    case 28:
                        format.IsNoProof = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 79, format.IsNoProof);
                        break;
                    case 29:
                        format.IsWebHidden = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 125, format.IsWebHidden);
                        break;
                    case 30:
                        format.SnapToGrid = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 330, format.SnapToGrid);
                        break;
                    case 31:
                        format.Bidi = ReadBoolAttribute(reader);
                        ApplyCharacterFormat2(format, 58, format.Bidi);
                        break;
                    case 32:
                        // The element's presence alone marks the revision; none of its attributes
                        // are read.
                        format.IsDeleteRevision = true;
                        break;
                    case 33:
                        format.IsInsertRevision = true;
                        break;
                    case 34:
                        // Unlike the other boolean cases, this one names the attribute to read and
                        // makes no ApplyCharacterFormat2 call.
                        format.AllowContextualAlternates = ReadNamedBoolAttribute(reader, ClipboardData.b("\uD603\uF1ED\uE97F\uA11C\u7201\uBECA\uAC4A\u5507\u42AA", key));
                        break;
                    case 35:
                        ReadLigatures(reader, format);
                        break;
                    case 36:
                        ReadNumberForm(reader, format);
                        break;
                    case 37:
                        ReadNumberSpacing(reader, format);
                        break;
                    case 38:
                        ReadStylisticSet(reader, format);
                        break;
                    case 39: {
                        string scale = reader.GetAttribute(ClipboardData.b("\uBCDB\uD4DA\uA9D9\uE5D7\u9EBC\uA676\uB212", key), ClipboardData.b("\u8E94\uAE91\u89B7\u12EC", key));
                        // Null and empty values are both skipped, so TextScale keeps its previous
                        // value.
                        if (!string.IsNullOrEmpty(scale)) {
                            // A decoded marker text is removed before parsing, so "150" followed
                            // by the marker yields 150. A remainder that is not an integer throws
                            // FormatException. Unless checked arithmetic is enabled, values beyond
                            // the short range wrap in the cast instead of throwing.
                            int textScale = int.Parse(scale.Replace(ClipboardData.b("\u8328", key), string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
                            format.TextScale = (short)textScale;
                        }
                        break;
                    }
                    }
                }
            }
            // An unmatched child is copied into XmlProps2010 unless its local name is empty or
            // equals one excluded name. Setting handled skips the loop's own Read after the copy.
            if (!known) {
                if (reader.LocalName != string.Empty && reader.LocalName != ClipboardData.b("\u2110", key)) {
                    format.XmlProps2010.Add(CopyNodeToStream(reader));
                    handled = true;
                }
            }
            // Matched elements leave handled false, so this Read steps off them before whitespace
            // is skipped again.
            if (!handled) {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
        // ResolveFont runs only after all children are read, so it sees every font-related value
        // set above.
        ResolveFont(format);
    }
}
