/*
 * Reads a paragraph-properties XML element into a ParagraphFormat. ReadParagraphFormat walks the
 * element's child elements and maps each child's local name to an index through a shared
 * dictionary that is built on first use. It then dispatches on that index, either to a direct
 * setter or to a helper reader for the property. Children it does not recognise are kept as raw
 * XML in the format's XmlProps2010 list. Frame children go through ReadFrame, which flags the
 * format as a frame and then takes frame, size, anchor-lock and drop-cap values from that
 * element's attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// The reader must be positioned on the opening tag of the properties element, and A_1 is
    /// filled in place. The loop below stops when the reader's local name again equals the name of
    /// the opening tag.
    /// </summary>
    private void ReadParagraphFormat(XmlReader A_0, ParagraphFormat A_1)
    {
        bool consumed = false;
        string styleName = null;
        IParagraphStyle style = null;
        string outlineValue = null;
        int outline = 0;
        ParagraphStyle paragraphStyle = null;
        Borders borders = null;
        string contextualSpacing = null;
        string localName = null;
        int index = 0;

        // The reader is checked before the target, so a misplaced reader raises XmlException even
        // when A_1 is null.
        if (A_0.LocalName != Spire.CompoundFile.Doc.ClipboardData.DecryptString("8Sĵ", 9))
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.DecryptString("Əɋǧ\x1bͧ\f䝧Ǭθ੡ڳཧྎ⓸᥃筳歙㡫⅏晷慣\u0cb9ᮛ债扵", 9));

        if (A_1 == null)
            throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9));

        // A self-closing element has no children, so A_1 is left unchanged and the reader is not
        // advanced.
        if (A_0.IsEmptyElement)
            return;

        // This steps off the opening tag to the first child, so that the loop's exit test does not
        // match the opening tag itself.
        A_0.Read();
        SkipToNextElement(A_0);

        while (A_0.LocalName != Spire.CompoundFile.Doc.ClipboardData.DecryptString("8Sĵ", 9))
        {
            // The flag is reset on each pass. Only the default branch sets it, because
            // ReadElementXml has already moved past the element.
            consumed = false;

            if (A_0.NodeType == XmlNodeType.Element)
            {
                localName = A_0.LocalName;
                index = -1;

                if (localName != null)
                {
                    // The table is stored in a static field and built only once, when first
                    // needed. Later calls reuse it, and it holds 28 names mapped to indices 0 to
                    // 27.
                    if (LookupTables.ParagraphPropertyIndices == null)
                    {
                        Dictionary<string, int> indices = new Dictionary<string, int>(28);
                        indices.Add("Dec_15", 0);
                        indices.Add("Tabs_Clear", 1);
                        indices.Add("Frame", 2);
                        indices.Add("Border_Bottom", 3);
                        indices.Add("Tab", 4);
                        indices.Add("Dec_19", 5);
                        indices.Add("Keep_Lines", 6);
                        indices.Add("Ind_Start_Chars", 7);
                        indices.Add("Glue", 8);
                        indices.Add("KeepNext", 9);
                        indices.Add("Pane", 10);
                        indices.Add("Ind_Right", 11);
                        indices.Add("Spacing", 12);
                        indices.Add("Ind_Start", 13);
                        indices.Add("Mirror_Indent", 14);
                        indices.Add("Widow_Control", 15);
                        indices.Add("AutoSpaceDE", 16);
                        indices.Add("Ind_First_Line", 17);
                        indices.Add("Adjust_Right_Indent", 18);
                        indices.Add("Snap_To_Grid", 19);
                        indices.Add("TextAlignment", 20);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x1aSĺ\x1cȭǢƞĹȩ\x1bƬə", 9), 21);
                        indices.Add("Widow_Control_Android", 22);
                        indices.Add(Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x1cȯ\x1a", 9), 23);
                        indices.Add("Suppress_LineNumbers_Android", 24);
                        indices.Add("NoGutter", 25);
                        indices.Add("Ind_End_Chars", 26);
                        indices.Add("BorderLeft", 27);
                        LookupTables.ParagraphPropertyIndices = indices;
                    }

                    // Names not in the table, and a null name, give -1 and fall through to the
                    // default branch.
                    if (!LookupTables.ParagraphPropertyIndices.TryGetValue(localName, out index))
                        index = -1;
                }

                switch (index)
                {
                    case 0:
                        ParseSectionElement(A_0, document.LastSection);
                        document.AddSection();
                        break;
                    case 1:
                        // The attribute value is trimmed and then applied only if the owner is a
                        // Paragraph and the name is a key in GetStyleNames(). The mapped value
                        // from that lookup is passed to GetOrAddStyle together with the name.
                        styleName = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("ƟȤ\u0080̦\x1b䥣\x0cơ\x1d", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("Ǭȳ\u0088ʵ\x05䝼\fʢ係ξƻ\x04䜿", 9));
                        if (string.IsNullOrEmpty(styleName))
                            break;
                        styleName = styleName.Trim();
                        if (!(A_1.OwnerBase is Paragraph))
                            break;
                        if (!GetStyleNames().ContainsKey(styleName))
                            break;
                        style = document.Styles.GetOrAddStyle(GetStyleNames()[styleName], styleName, StyleType.ParagraphStyle) as IParagraphStyle;
                        if (style != null)
                            (A_1.OwnerBase as Paragraph).ApplyParagraphStyle(style);
                        break;
                    case 2:
                        ReadFrame(A_0, A_1);
                        break;
                    case 3:
                        // Run properties found here go into the paragraph's BreakCharacterFormat,
                        // not into the paragraph format itself. Owners that are not paragraphs
                        // skip the child.
                        if (A_1.OwnerBase is Paragraph)
                        {
                            CharacterFormat breakFormat = (A_1.OwnerBase as Paragraph).BreakCharacterFormat;
                            ReadRunProperties(A_0, breakFormat);
                        }
                        break;
                    case 4:
                        ReadTabStops(A_0, A_1);
                        break;
                    case 5:
                        A_1.PageBreakBefore = HasChildAttributes(A_0);
                        break;
                    case 6:
                        A_1.KeepLines = HasChildAttributes(A_0);
                        break;
                    case 7:
                        A_1.OverflowPunc = HasChildAttributes(A_0);
                        break;
                    case 8:
                        outlineValue = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9));
                        if (outlineValue != null)
                        {
                            // int.Parse throws on text that is not an integer. In range, "3"
                            // becomes outline level 3, while "12" or "-1" fall back to
                            // OutlineLevel.Body.
                            outline = int.Parse(outlineValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            A_1.OutlineLevel = (outline < 0 || outline > 9) ? OutlineLevel.Body : (OutlineLevel)outline;
                        }
                        break;
                    case 9:
                        A_1.KeepFollow = HasChildAttributes(A_0);
                        break;
                    case 10:
                        ParseAlignment(A_0, A_1);
                        break;
                    case 11:
                        ParseIndents(A_0, A_1);
                        break;
                    case 12:
                        ReadParagraphSpacing(A_0, A_1);
                        break;
                    case 13:
                        ApplyHeaderFooter(A_0, A_1);
                        break;
                    case 14:
                        A_1.IsBidi = HasChildAttributes(A_0);
                        break;
                    case 15:
                        A_1.IsWidowControl = HasChildAttributes(A_0);
                        break;
                    case 16:
                        A_1.AutoSpaceDE = HasChildAttributes(A_0);
                        break;
                    case 17:
                        A_1.AutoSpaceDN = HasChildAttributes(A_0);
                        break;
                    case 18:
                        A_1.AdjustRightIndent = HasChildAttributes(A_0);
                        break;
                    case 19:
                        A_1.SnapToGrid = HasChildAttributes(A_0);
                        break;
                    case 20:
                        string alignment = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9));
                        A_1.TextAlignment = ParseTextAlignment(alignment);
                        break;
                    case 21:
                        // A non-style owner, or an empty element, goes through ResolveBorders.
                        // Otherwise the owner is expected to be a ParagraphStyle whose own Borders
                        // are read in place; any other IStyle owner makes the method return
                        // immediately.
                        if (!(A_1.OwnerBase is IStyle) || A_0.IsEmptyElement)
                        {
                            ResolveBorders(A_0, A_1.OwnerBase as IDocumentObject);
                            break;
                        }
                        paragraphStyle = A_1.OwnerBase as ParagraphStyle;
                        if (paragraphStyle == null)
                            return;
                        borders = paragraphStyle.ParagraphFormat.Borders;
                        if (borders != null)
                            ReadBorders(A_0, borders);
                        break;
                    case 22:
                        ReadFormatChange(A_0, A_1);
                        break;
                    case 23:
                        // A missing or empty attribute counts as on, so a bare element sets
                        // IsContextualSpacing to true. Any other value is interpreted by
                        // ParseOnOff.
                        contextualSpacing = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x1eƲȭɽ", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x1cȯ\x1a", 9));
                        if (string.IsNullOrEmpty(contextualSpacing))
                            A_1.IsContextualSpacing = true;
                        else
                            A_1.IsContextualSpacing = ParseOnOff(contextualSpacing);
                        break;
                    case 24:
                        ReadParagraphProperties(A_0, A_1);
                        break;
                    // This child is recognised but ignored, so it is neither applied nor kept as
                    // raw XML.
                    case 25:
                        break;
                    case 26:
                        A_1.MirrorIndents = HasChildAttributes(A_0);
                        break;
                    case 27:
                        A_1.SuppressAutoHyphens = HasChildAttributes(A_0);
                        break;
                    default:
                        // Elements with an empty name or with the one excluded name are dropped.
                        // Every other unknown element is stored whole, and consumed is set so the
                        // reader is not advanced a second time.
                        if (A_0.LocalName != string.Empty && A_0.LocalName != Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9))
                        {
                            A_1.XmlProps2010.Add(ReadElementXml(A_0));
                            consumed = true;
                        }
                        break;
                }
            }

            // Branches that read only attributes leave the reader on the child's start tag, so
            // this Read moves past it before the next child is found.
            if (!consumed)
                A_0.Read();

            SkipToNextElement(A_0);
        }
    }

    /// <summary>
    /// Order matters only in that IsFrame is set first. The two readers shown below only call
    /// GetAttribute, which does not move the reader.
    /// </summary>
    private void ReadFrame(XmlReader A_0, ParagraphFormat A_1)
    {
        A_1.IsFrame = true;
        ReadFrameProperties(A_0, A_1);
        ReadFramePosition(A_0, A_1);
        ReadFrameSize(A_0, A_1);
        ReadDropCap(A_0, A_1);
    }

    private void ReadDropCap(XmlReader A_0, ParagraphFormat A_1)
    {
        string dropCap = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x1dƏǠƁǫ", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9));
        string count = null;

        // A missing or empty attribute leaves DropCapPosition unchanged. "1" gives Normal, "2"
        // gives Margin, and any other text gives None.
        if (!string.IsNullOrEmpty(dropCap))
        {
            if (dropCap == "1")
                A_1.DropCapPosition = DropCapPosition.Normal;
            else if (dropCap == "2")
                A_1.DropCapPosition = DropCapPosition.Margin;
            else
                A_1.DropCapPosition = DropCapPosition.None;
        }

        count = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x1dƏǠƁǫ", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x1aĪ", 9));

        // Unlike the outline level, this count is parsed with the current culture and is stored
        // without a range check.
        if (!string.IsNullOrEmpty(count))
            A_1.DropCapLinesToDrop = int.Parse(count, NumberStyles.Integer);
    }

    private void ReadFrameSize(XmlReader A_0, ParagraphFormat A_1)
    {
        string width = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("ɟțɎɎƾ", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x01\u0089", 9));

        // The int is narrowed to short without a check, so "40000" becomes -25536.
        if (!string.IsNullOrEmpty(width))
            A_1.FrameWidth = (short)int.Parse(width);

        string height = null;
        short frameHeight = 0;
        height = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("ʾȼǵɵū", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9));

        if (!string.IsNullOrEmpty(height))
            frameHeight = (short)int.Parse(height);

        string heightRule = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("ɾȗɷǭǲ", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9));

        // When the rule attribute equals the compared value, the parsed height is stored as is,
        // including 0. Otherwise a non-zero height is stored with bit 15 set, and a zero height
        // leaves FrameHeight untouched.
        if (heightRule != null && heightRule == Spire.CompoundFile.Doc.ClipboardData.DecryptString("", 9))
        {
            A_1.FrameHeight = frameHeight;
        }
        else if (frameHeight != 0)
        {
            // For example, a height of 240 becomes 240 | 32768 = 33008, which as a short is
            // -32528.
            A_1.FrameHeight = (short)(frameHeight | 32768);
        }

        string anchor = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.DecryptString("ɭȢȴǲȸ", 9), Spire.CompoundFile.Doc.ClipboardData.DecryptString("\x013", 9));

        // The anchor-lock flag changes only when the attribute is present and non-empty, and
        // ParseOnOff interprets its value.
        if (!string.IsNullOrEmpty(anchor))
            A_1.FrameAnchorLock = ParseOnOff(anchor);
    }
}
