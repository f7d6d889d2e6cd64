/*
 * Extends the WinForms RichTextBox with direct rich edit messages for reading and writing
 * paragraph and character formats, and fills the control from a small XML-like markup string.
 * ApplyFontAndBrush records a base font and a solid-brush color, then LoadMarkup wraps the markup
 * in a root element, parses it with XmlDocument and hands each top-level node to the recursive
 * ApplyMarkupNode. That walk builds up formatting in a character-format record and a
 * paragraph-format record passed by reference, appends each text run at the end of the control
 * with that formatting, and then clears the effects of the tags listed in openTags. BeginUpdate
 * and EndUpdate bracket the load with a nesting counter, so redraw is suspended once and restored
 * once.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

[ToolboxItem(false)]
internal class PdfRichTextBox : RichTextBox
{
    /// <summary>
    /// Nesting depth of BeginUpdate calls; only the outermost Begin and the matching last End talk
    /// to the control.
    /// </summary>
    private int updateCount;

    /// <summary>
    /// Value returned by message 1073 in the outermost BeginUpdate, sent back unchanged in the last
    /// EndUpdate.
    /// </summary>
    private int savedEventMask;

    /// <summary>
    /// Names of tags opened since the last formatted text run. ApplyMarkupNode reads it with
    /// IndexOf, a substring search, and empties it after each such run.
    /// </summary>
    private string openTags;

    private bool childrenProcessed;

    /// <summary>
    /// Maps a lowercased tag name to the case number used by the switch in ApplyMarkupNode; built
    /// lazily by InitTagTable.
    /// </summary>
    private Dictionary<string, int> tagIndices;

    private System.Drawing.Font baseFont;

    private PdfRGBColor currentColor;

    private PdfRGBColor baseColor;

    /// <summary>
    /// Base font size times 100. It is computed only while still 0, so a later ApplyFontAndBrush
    /// with another size keeps the first value.
    /// </summary>
    private int baseHeight;

    /// <summary>
    /// Size times 100 from the last size attribute or reset to baseHeight. When nonzero it
    /// overrides the height read from the record in case 0.
    /// </summary>
    private int currentHeight;

    public PdfRichTextBox()
    {
        byte b = 16;
        this.openTags = PdfNamedAction.b("", b);
    }

    public TextAlign GetAlignment()
    {
        DeviceInfoBlock paraFormat = default(DeviceInfoBlock);
        paraFormat.Type = Marshal.SizeOf(paraFormat);
        // 1085 is EM_GETPARAFORMAT; Type must carry the struct size before the call or the control
        // rejects the request.
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1085, 1, ref paraFormat);
        // Bit 8 in Size marks Depth as valid. Without it the control reports no single alignment,
        // so Left is returned as the default.
        if ((paraFormat.Size & 8u) == 0u)
        {
            return TextAlign.Left;
        }
        // The cast works only while TextAlign values match the numbers the control stores in
        // Depth.
        return (TextAlign)paraFormat.Depth;
    }

    public void SetAlignment(TextAlign alignment)
    {
        DeviceInfoBlock paraFormat = default(DeviceInfoBlock);
        paraFormat.Type = Marshal.SizeOf(paraFormat);
        // Only bit 8 is set, so the 1095 (EM_SETPARAFORMAT) call changes alignment and leaves
        // every other paragraph attribute as it is.
        paraFormat.Size = 8u;
        paraFormat.Depth = (short)alignment;
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1095, 1, ref paraFormat);
    }

    public DeviceInfoBlock GetParagraphFormat()
    {
        DeviceInfoBlock paraFormat = default(DeviceInfoBlock);
        paraFormat.Type = Marshal.SizeOf(paraFormat);
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1085, 1, ref paraFormat);
        return paraFormat;
    }

    public void SetParagraphFormat(DeviceInfoBlock format)
    {
        DeviceInfoBlock paraFormat = format;
        paraFormat.Type = Marshal.SizeOf(paraFormat);
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1095, 1, ref paraFormat);
    }

    public DeviceInfoBlock GetSelectionParagraphFormat()
    {
        DeviceInfoBlock paraFormat = default(DeviceInfoBlock);
        paraFormat.Type = Marshal.SizeOf(paraFormat);
        // Same request as GetParagraphFormat except for wParam 4 instead of 1.
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1085, 4, ref paraFormat);
        return paraFormat;
    }

    public void SetSelectionParagraphFormat(DeviceInfoBlock format)
    {
        DeviceInfoBlock paraFormat = format;
        paraFormat.Type = Marshal.SizeOf(paraFormat);
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1095, 4, ref paraFormat);
    }

    public LogFontRecord GetCharacterFormat()
    {
        LogFontRecord charFormat = default(LogFontRecord);
        charFormat.Height = Marshal.SizeOf(charFormat);
        // 1082 is EM_GETCHARFORMAT; here Height, not Type, receives the struct size.
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1082, 1, ref charFormat);
        return charFormat;
    }

    public void SetCharacterFormat(LogFontRecord format)
    {
        LogFontRecord charFormat = format;
        charFormat.Height = Marshal.SizeOf(charFormat);
        // 1092 is EM_SETCHARFORMAT with wParam 1, which applies the format to the current
        // selection. ApplyMarkupNode depends on this to format the run it has just selected.
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1092, 1, ref charFormat);
    }

    public LogFontRecord GetSelectionCharacterFormat()
    {
        LogFontRecord charFormat = default(LogFontRecord);
        charFormat.Height = Marshal.SizeOf(charFormat);
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1082, 4, ref charFormat);
        return charFormat;
    }

    public void SetSelectionCharacterFormat(LogFontRecord format)
    {
        LogFontRecord charFormat = format;
        charFormat.Height = Marshal.SizeOf(charFormat);
        // wParam 4 here, in contrast to SetCharacterFormat, which sends 1.
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1092, 4, ref charFormat);
    }

    /// <summary>
    /// Calls must be paired with EndUpdate. Only the first call of a nested series sends 11
    /// (WM_SETREDRAW) with 0 to stop repainting.
    /// </summary>
    public void BeginUpdate()
    {
        this.updateCount++;
        if (this.updateCount > 1)
        {
            return;
        }
        this.savedEventMask = NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1073, 0, 0);
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 11, 0, 0);
    }

    public void EndUpdate()
    {
        // Redraw comes back only when the counter drops to 0, so inner Begin/End pairs inside
        // LoadMarkup and ApplyMarkupNode do not cause repaints.
        this.updateCount--;
        if (this.updateCount > 0)
        {
            return;
        }
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 11, 1, 0);
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1073, 0, this.savedEventMask);
    }

    public bool IsUpdating()
    {
        return this.updateCount != 0;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        // 1226 is EM_SETTYPOGRAPHYOPTIONS with wParam and lParam 1, which turns on advanced
        // typography. It runs on every handle creation, so a recreated handle gets it again.
        NativeMethods.SendMessage(new HandleRef(this, base.Handle), 1226, 1, 1);
    }

    private void InitTagTable()
    {
        byte c = 1;
        // Nine keys map to cases 0-4 and 6-9. Each call must yield a distinct key, since
        // Dictionary.Add throws on a duplicate.
        this.tagIndices = new Dictionary<string, int>(10);
        this.tagIndices.Add(PdfNamedAction.b("", c), 0);
        this.tagIndices.Add(PdfNamedAction.b("", c), 1);
        this.tagIndices.Add(PdfNamedAction.b("", c), 2);
        this.tagIndices.Add(PdfNamedAction.b("", c), 3);
        this.tagIndices.Add(PdfNamedAction.b("", c), 4);
        this.tagIndices.Add(PdfNamedAction.b("", c), 6);
        this.tagIndices.Add(PdfNamedAction.b("", c), 7);
        this.tagIndices.Add(PdfNamedAction.b("", c), 8);
        this.tagIndices.Add(PdfNamedAction.b("", c), 9);
    }

    /// <summary>
    /// Packs the channels into a Win32 COLORREF with red in the low byte: (255, 128, 0) gives 255 |
    /// 128&lt;&lt;8 | 0&lt;&lt;16 = 0x0080FF.
    /// </summary>
    private int ToColorRef(int red, int green, int blue)
    {
        int r = red;
        int g = green << 8;
        int b = blue << 16;
        int colorRef = r | g | b;
        return colorRef;
    }

    private int ToColorRef(System.Drawing.Color color)
    {
        int red = (int)color.R;
        int green = (int)color.G;
        int blue = (int)color.B;
        int colorRef = this.ToColorRef(red, green, blue);
        return colorRef;
    }

    /// <summary>
    /// The brush must be a PdfSolidBrush; otherwise the as-cast yields null and reading its Color
    /// throws. Both currentColor and baseColor start from that color.
    /// </summary>
    public void ApplyFontAndBrush(string markup, PdfFontBase font, PdfBrush brush)
    {
        this.baseFont = new System.Drawing.Font(font.Name, font.Size, (System.Drawing.FontStyle)font.Style);
        PdfSolidBrush PdfSolidBrush = brush as PdfSolidBrush;
        this.currentColor = PdfSolidBrush.Color;
        this.baseColor = PdfSolidBrush.Color;
        this.LoadMarkup(markup);
    }

    /// <summary>
    /// baseFont must already be set, normally by ApplyFontAndBrush, because the name and size below
    /// are read from it.
    /// </summary>
    public void LoadMarkup(string markup)
    {
        byte b = 14;
        LogFontRecord ArgCharFormat2 = this.GetSelectionCharacterFormat();
        DeviceInfoBlock ArgParaFormat2 = this.GetSelectionParagraphFormat();
        if (this.baseHeight == 0)
        {
            // The cast truncates before scaling: a 10.5 size gives 10, then 1000.
            this.baseHeight = (int)this.baseFont.Size;
            this.baseHeight *= 100;
        }
        string text = this.baseFont.Name;
        int num = this.ToColorRef((int)this.currentColor.Red, (int)this.currentColor.Green, (int)this.currentColor.Blue);
        int num2 = (int)this.baseFont.Size;
        num2 *= 100;
        ArgCharFormat2.FaceName = new char[32];
        // At most 31 characters are copied into the 32-char buffer, which keeps at least one
        // trailing zero as terminator.
        text.CopyTo(0, ArgCharFormat2.FaceName, 0, Math.Min(31, text.Length));
        ArgCharFormat2.Charset = num;
        ArgCharFormat2.Orientation = num2;
        // Sets mask bits 0xE0000000, which make the face, size and color fields take effect.
        ArgCharFormat2.Width |= 3758096384u;
        // Clears bit 0x40000000 of the effects, the same bit excluded everywhere the face and
        // color are reset.
        ArgCharFormat2.Escapement &= 3221225471u;
        this.HideSelection = true;
        this.BeginUpdate();
        // The three replacements run in order, each on the output of the previous one.
        markup = markup.Replace(PdfNamedAction.b("", b), PdfNamedAction.b("", b));
        markup = markup.Replace(PdfNamedAction.b("", b), PdfNamedAction.b("", b));
        markup = markup.Replace(PdfNamedAction.b("", b), PdfNamedAction.b("", b));
        // The markup is wrapped between a fixed prefix and suffix, so LoadXml gets a single root
        // element. Malformed markup makes LoadXml throw XmlException.
        string OuterXml = string.Concat(new string[]
        {
            PdfNamedAction.b("", b),
            markup,
            PdfNamedAction.b("", b)
        });
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, nothing outside the string is fetched while parsing.
        xmlDocument.XmlResolver = null;
        // Keeps whitespace-only text as nodes, so spacing between tags reaches the control.
        xmlDocument.PreserveWhitespace = true;
        xmlDocument.LoadXml(OuterXml);
        foreach (object obj in xmlDocument.ChildNodes[0].ChildNodes)
        {
            XmlNode node = (XmlNode)obj;
            this.ApplyMarkupNode(node, ref ArgCharFormat2, ref ArgParaFormat2);
            // After each top-level node the color goes back to baseColor, so a color set inside
            // one node does not leak into the next sibling. Other effect bits are cleared only by
            // the text-run branch in ApplyMarkupNode.
            this.childrenProcessed = false;
            num = this.ToColorRef((System.Drawing.Color)this.baseColor);
            ArgCharFormat2.Charset = num;
        }
        // Leaves the caret after the inserted text with nothing selected before redraw resumes.
        this.SelectionStart = this.TextLength + 1;
        this.SelectionLength = 0;
        this.EndUpdate();
        this.HideSelection = false;
    }

    /// <summary>
    /// Recursive. charFormat and paraFormat are passed by ref, so formatting set by an element
    /// stays in force for its children and later siblings until a text run clears it.
    /// </summary>
    internal void ApplyMarkupNode(XmlNode node, ref LogFontRecord charFormat, ref DeviceInfoBlock paraFormat)
    {
        if (this.tagIndices == null)
        {
            this.InitTagTable();
        }
        // Restores the base height when the previous sibling, or for a first child the parent, has
        // the given name.
        if (node.PreviousSibling != null)
        {
            if (node.PreviousSibling.Name == PdfNamedAction.b("", 11))
            {
                this.currentHeight = this.baseHeight;
                charFormat.Orientation = this.currentHeight;
            }
        }
        else if (node.ParentNode != null)
        {
            if (node.ParentNode.Name == PdfNamedAction.b("", 11))
            {
                this.currentHeight = this.baseHeight;
                charFormat.Orientation = this.currentHeight;
            }
            else if (node.ParentNode.Name == PdfNamedAction.b("", 11))
            {
                this.currentHeight = this.baseHeight;
                charFormat.Orientation = this.currentHeight;
            }
        }
        // Lookup is by lowercased name, so tag case in the markup does not matter.
        string tagName = node.Name.ToLower();
        // Holds a space and a zero char. Trimming with it strips the zero padding left when the
        // 32-char FaceName buffer is turned into a string.
        char[] chars = new char[2];
        chars[0] = ' ';
        this.HideSelection = true;
        this.BeginUpdate();
        int tagIndex;
        if (this.tagIndices.TryGetValue(tagName, out tagIndex))
        {
            // Every tag case except 0 and 8 adds fixed mask and effect bits, then appends a name
            // to openTags so the effect can be undone after the next text run.
            switch (tagIndex)
            {
                case 0:
                    if (node.Attributes != null)
                    {
                        // The current face, color and height are the defaults. Attributes override
                        // them, and the first matching name branch wins for each attribute.
                        string faceName = new string(charFormat.FaceName);
                        int colorRef = charFormat.Charset;
                        int height = charFormat.Orientation;
                        foreach (object obj in node.Attributes)
                        {
                            XmlAttribute xmlAttribute = (XmlAttribute)obj;
                            string attributeName = xmlAttribute.Name.ToLower();
                            faceName = faceName.Trim(chars);
                            if (attributeName == PdfNamedAction.b("", 11))
                            {
                                if (xmlAttribute.Value[0] == '#')
                                {
                                    try
                                    {
                                        // Reads the value as #RRGGBB: "#FF8000" gives R 255, G
                                        // 128, B 0.
                                        System.Drawing.Color color = System.Drawing.Color.FromArgb((int)byte.Parse(xmlAttribute.Value.Substring(1, 2), NumberStyles.HexNumber), (int)byte.Parse(xmlAttribute.Value.Substring(3, 2), NumberStyles.HexNumber), (int)byte.Parse(xmlAttribute.Value.Substring(5, 2), NumberStyles.HexNumber));
                                        colorRef = this.ToColorRef(color);
                                        this.currentColor = (PdfRGBColor)color;
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // A name Color.FromName does not know gives R, G and B of 0,
                                    // so the text turns black.
                                    System.Drawing.Color color2 = System.Drawing.Color.FromName(xmlAttribute.Value);
                                    colorRef = this.ToColorRef(color2);
                                    this.currentColor = (PdfRGBColor)color2;
                                }
                            }
                            else if (attributeName == PdfNamedAction.b("", 11))
                            {
                                // Points are scaled by 100 like baseHeight: "12" gives 1200. A
                                // non-integer value makes int.Parse throw.
                                height = int.Parse(xmlAttribute.Value);
                                height *= 100;
                                this.currentHeight = height;
                            }
                            else if (attributeName == PdfNamedAction.b("", 11))
                            {
                                faceName = xmlAttribute.Value;
                            }
                        }
                        charFormat.FaceName = new char[32];
                        faceName.CopyTo(0, charFormat.FaceName, 0, Math.Min(31, faceName.Length));
                        charFormat.Charset = colorRef;
                        if (this.currentHeight != 0)
                        {
                            charFormat.Orientation = this.currentHeight;
                        }
                        else
                        {
                            charFormat.Orientation = height;
                        }
                        charFormat.Width |= 3758096384u;
                        charFormat.Escapement &= 3221225471u;
                    }
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
                case 1:
                    // Mask 0x400001 with effect bit 1; StrikeOut 700 is reset to 400 once a text
                    // run closes this tag.
                    charFormat.Width |= 4194305u;
                    charFormat.Escapement |= 1u;
                    charFormat.StrikeOut = 700;
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
                case 2:
                    charFormat.Width |= 2u;
                    charFormat.Escapement |= 2u;
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
                case 3:
                    // Mask 0x800004 with effect bit 4, and UnderlineType 1.
                    charFormat.Width |= 8388612u;
                    charFormat.Escapement |= 4u;
                    charFormat.UnderlineType = 1;
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
                case 4:
                    charFormat.Width |= 8u;
                    charFormat.Escapement |= 8u;
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
                case 5:
                    paraFormat.Size = 40u;
                    paraFormat.Depth = 1;
                    paraFormat.Planes = 0;
                    break;
                case 6:
                    // Cases 6 and 7 share mask 0x30000 but set different effect bits, 0x20000 here
                    // and 0x10000 below, so the later tag wins for an overlapping run.
                    charFormat.Width |= 196608u;
                    charFormat.Escapement |= 131072u;
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
                case 7:
                    charFormat.Width |= 196608u;
                    charFormat.Escapement |= 65536u;
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
                case 8:
                    if (node.Attributes != null)
                    {
                        foreach (object obj2 in node.Attributes)
                        {
                            XmlAttribute xmlAttribute2 = (XmlAttribute)obj2;
                            string attributeName2 = xmlAttribute2.Name.ToLower();
                            if (attributeName2 == PdfNamedAction.b("", 11))
                            {
                                // Only the first branch whose IndexOf is above 0 applies. A match
                                // at index 0 does not count, and no match leaves alignment
                                // unchanged.
                                if (xmlAttribute2.Value.IndexOf(PdfNamedAction.b("", 11)) > 0)
                                {
                                    paraFormat.Size |= 8u;
                                    paraFormat.Depth = 1;
                                }
                                else if (xmlAttribute2.Value.IndexOf(PdfNamedAction.b("", 11)) > 0)
                                {
                                    paraFormat.Size |= 8u;
                                    paraFormat.Depth = 2;
                                }
                                else if (xmlAttribute2.Value.IndexOf(PdfNamedAction.b("", 11)) > 0)
                                {
                                    paraFormat.Size |= 8u;
                                    paraFormat.Depth = 3;
                                }
                            }
                        }
                    }
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
                case 9:
                    // Sets bit 32 and Planes to 1 only once. A Planes value of 1 already set by an
                    // earlier tag is left alone.
                    if (paraFormat.Planes != 1)
                    {
                        paraFormat.Size |= 32u;
                        paraFormat.Planes = 1;
                    }
                    this.openTags += PdfNamedAction.b("", 11);
                    break;
            }
        }
        // Text-run branch: inserts the node text at the caret, formats exactly that span, then
        // moves the caret to the end.
        if (node.Name == PdfNamedAction.b("", 11))
        {
            int selectionStart = this.SelectionStart;
            // Assigning SelectedText replaces the empty selection at the caret, so the text is
            // appended.
            this.SelectedText = this.ReplaceSpecialCharacters(node.OuterXml);
            this.SelectionStart = selectionStart;
            // The span length comes from the unreplaced OuterXml, not from the string actually
            // inserted.
            this.SelectionLength = node.OuterXml.Length;
            // Paragraph format goes first, then character format, both to the selected span
            // through wParam 1.
            this.SetParagraphFormat(paraFormat);
            this.SetCharacterFormat(charFormat);
            this.SelectionStart = this.TextLength + 1;
            this.SelectionLength = 0;
            // Each check clears exactly the effect bits its tag set: ~1, ~2, ~4, ~8, ~0x20000 and
            // ~0x10000. The mask bits stay set, so the next run is written with those effects off.
            if (this.openTags.IndexOf(PdfNamedAction.b("", 11)) >= 0)
            {
                charFormat.Escapement &= 4294967294u;
                charFormat.StrikeOut = 400;
            }
            if (this.openTags.IndexOf(PdfNamedAction.b("", 11)) >= 0)
            {
                charFormat.Escapement &= 4294967293u;
            }
            if (this.openTags.IndexOf(PdfNamedAction.b("", 11)) >= 0)
            {
                charFormat.Escapement &= 4294967291u;
            }
            if (this.openTags.IndexOf(PdfNamedAction.b("", 11)) >= 0)
            {
                charFormat.Escapement &= 4294967287u;
            }
            if (this.openTags.IndexOf(PdfNamedAction.b("", 11)) >= 0)
            {
                charFormat.Escapement &= 4294836223u;
            }
            if (this.openTags.IndexOf(PdfNamedAction.b("", 11)) >= 0)
            {
                charFormat.Escapement &= 4294901759u;
            }
            // When this tag was open, face and color return to the base font name and
            // currentColor.
            if (this.openTags.IndexOf(PdfNamedAction.b("", 11)) >= 0)
            {
                string text = this.baseFont.Name;
                charFormat.FaceName = new char[32];
                text.CopyTo(0, charFormat.FaceName, 0, Math.Min(31, text.Length));
                charFormat.Charset = this.ToColorRef((System.Drawing.Color)this.currentColor);
                charFormat.Width |= 3758096384u;
                charFormat.Escapement &= 3221225471u;
            }
            // Emptied so the tags of this run are not undone again after the next run.
            this.openTags = "";
        }
        else if (node.Name == PdfNamedAction.b("", 11))
        {
            int selectionStart2 = this.SelectionStart;
            this.SelectedText = node.OuterXml;
            this.SelectionStart = selectionStart2;
            this.SelectionLength = node.OuterXml.Length;
            this.SelectionStart = this.TextLength + 1;
            this.SelectionLength = 0;
        }
        if (!node.HasChildNodes)
        {
            return;
        }
        // Children run in document order, so their text is appended in reading order.
        foreach (object obj3 in node.ChildNodes)
        {
            XmlNode argXmlNode = (XmlNode)obj3;
            string parentName = argXmlNode.ParentNode.Name;
            // Resets face and color to the base only when the parent has one of these four names
            // and no tag is pending.
            if ((parentName == PdfNamedAction.b("", 11) || parentName == PdfNamedAction.b("", 11) || parentName == PdfNamedAction.b("", 11) || parentName == PdfNamedAction.b("", 11)) && this.openTags == "")
            {
                string text2 = this.baseFont.Name;
                charFormat.FaceName = new char[32];
                text2.CopyTo(0, charFormat.FaceName, 0, Math.Min(31, text2.Length));
                charFormat.Charset = this.ToColorRef((System.Drawing.Color)this.baseColor);
                charFormat.Width |= 3758096384u;
                charFormat.Escapement &= 3221225471u;
            }
            this.childrenProcessed = true;
            // Records the child's name before recursing, so the text-run branch inside the
            // recursion can see which tags are open.
            this.openTags += argXmlNode.Name;
            this.ApplyMarkupNode(argXmlNode, ref charFormat, ref paraFormat);
        }
    }

    /// <summary>
    /// Applies three fixed replacements in order to a text node's OuterXml before it goes into the
    /// control.
    /// </summary>
    private string ReplaceSpecialCharacters(string text)
    {
        byte b = 15;
        text = text.Replace(PdfNamedAction.b("", b), PdfNamedAction.b("", b));
        text = text.Replace(PdfNamedAction.b("", b), PdfNamedAction.b("", b));
        text = text.Replace(PdfNamedAction.b("", b), PdfNamedAction.b("", b));
        return text;
    }
}
