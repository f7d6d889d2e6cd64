/*
 * Provides a RichTextBox that renders an XML-style markup fragment as formatted text, by sending
 * Win32 character and paragraph format messages to the underlying control. SetXmlText, reached
 * directly or through ApplyFont, builds a starting format from the base font and color and wraps
 * the text in a root element. It then walks the parsed nodes with ParseNode, which recurses
 * through child elements and carries one character format and one paragraph format by reference.
 * Tag names mark up the shared format, and each text node is inserted at the caret and formatted.
 * BeginUpdate and EndUpdate nest through a counter so that redraw is suspended only once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using LanvoDex.Graphics;

[ToolboxItem(false)]
internal class XmlRichTextBox : RichTextBox
{
    /// <summary>
    /// Message and flag values passed to SendMessage; the CFM_ and PFM_ values are mask bits naming
    /// which format fields a call reads or writes, and the CFE_ values are effect bits.
    /// </summary>
    private const int WM_SETREDRAW = 11;
    /// <summary>
    /// The value this message returns is saved in BeginUpdate and sent back as the lParam in
    /// EndUpdate.
    /// </summary>
    private const int UpdateStateMessage = 1073;
    private const int EM_GETCHARFORMAT = 1082;
    private const int EM_GETPARAFORMAT = 1085;
    private const int EM_SETCHARFORMAT = 1092;
    private const int EM_SETPARAFORMAT = 1095;
    private const int EM_SETTYPOGRAPHYOPTIONS = 1226;
    private const int TO_ADVANCEDTYPOGRAPHY = 1;
    private const int SCF_SELECTION = 1;
    private const int SCF_ALL = 4;

    private const uint PFM_ALIGNMENT = 8u;
    private const uint PFM_NUMBERING = 32u;

    private const uint CFM_BOLD = 1u;
    private const uint CFM_ITALIC = 2u;
    private const uint CFM_UNDERLINE = 4u;
    private const uint CFM_STRIKEOUT = 8u;
    private const uint CFM_OFFSETTYPE = 0x30000u;
    private const uint CFM_WEIGHT = 0x400000u;
    private const uint CFM_UNDERLINETYPE = 0x800000u;
    private const uint CFM_FACE = 0x20000000u;
    private const uint CFM_COLOR = 0x40000000u;
    private const uint CFM_SIZE = 0x80000000u;

    private const uint CFE_BOLD = 1u;
    private const uint CFE_ITALIC = 2u;
    private const uint CFE_UNDERLINE = 4u;
    private const uint CFE_STRIKEOUT = 8u;
    private const uint CFE_SUBSCRIPT = 0x10000u;
    private const uint CFE_SUPERSCRIPT = 0x20000u;
    private const uint CFE_AUTOCOLOR = 0x40000000u;

    /// <summary>
    /// Nesting depth of BeginUpdate calls; only the first call and the last matching EndUpdate send
    /// messages.
    /// </summary>
    private int updateCount;
    private int updateState;
    /// <summary>
    /// Tag names recorded while descending, so a text node can tell which effects to clear after it
    /// is written; reset to empty after each text node.
    /// </summary>
    private string appliedStyles;
    private bool inChildNode;
    private Dictionary<string, int> tagIndices;
    private Font baseFont;
    private PdfRGBColor currentColor;
    private PdfRGBColor defaultColor;
    /// <summary>
    /// Heights in twentieths of a point, taken from the integer part of the font size times
    /// fontHeightScale; defaultFontHeight is computed once on the first SetXmlText and then kept.
    /// </summary>
    private int defaultFontHeight;
    private int currentFontHeight;
    private int fontHeightScale;

    public XmlRichTextBox()
    {
        appliedStyles = string.Empty;
        fontHeightScale = 20;
    }

    /// <summary>
    /// Reads the selection's paragraph format and falls back to Left when the returned mask lacks
    /// the alignment bit; otherwise the raw alignment number is cast to TextAlign.
    /// </summary>
    public TextAlign GetParagraphAlignment()
    {
        FontHeaderData pf = new FontHeaderData();
        // cbSize must hold the structure's marshalled size before every send so the control knows
        // how much of the structure it may read or fill.
        pf.cbSize = Marshal.SizeOf(pf);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref pf);
        if ((pf.FontRevision & PFM_ALIGNMENT) == 0)
        {
            return TextAlign.Left;
        }

        return (TextAlign)pf.wAlignment;
    }

    /// <summary>
    /// Only the alignment bit is set in the mask, so the other paragraph properties of the
    /// selection are left as they are.
    /// </summary>
    public void SetParagraphAlignment(TextAlign value)
    {
        FontHeaderData pf = new FontHeaderData();
        pf.cbSize = Marshal.SizeOf(pf);
        pf.FontRevision = PFM_ALIGNMENT;
        pf.wAlignment = (short)value;
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref pf);
    }

    public FontHeaderData GetParagraphFormat()
    {
        FontHeaderData pf = new FontHeaderData();
        pf.cbSize = Marshal.SizeOf(pf);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref pf);
        return pf;
    }

    /// <summary>
    /// The copy gets its cbSize filled in before sending, so callers need not set it themselves.
    /// </summary>
    public void SetParagraphFormat(FontHeaderData value)
    {
        FontHeaderData temp = value;
        temp.cbSize = Marshal.SizeOf(temp);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref temp);
    }

    /// <summary>
    /// SCF_ALL targets the whole document instead of the current selection.
    /// </summary>
    public FontHeaderData GetDocumentParagraphFormat()
    {
        FontHeaderData pf = new FontHeaderData();
        pf.cbSize = Marshal.SizeOf(pf);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_ALL, ref pf);
        return pf;
    }

    public void SetDocumentParagraphFormat(FontHeaderData value)
    {
        FontHeaderData temp = value;
        temp.cbSize = Marshal.SizeOf(temp);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_ALL, ref temp);
    }

    public FontNameData GetCharacterFormat()
    {
        FontNameData cf = new FontNameData();
        cf.cbSize = Marshal.SizeOf(cf);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref cf);
        return cf;
    }

    public void SetCharacterFormat(FontNameData value)
    {
        FontNameData temp = value;
        temp.cbSize = Marshal.SizeOf(temp);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref temp);
    }

    public FontNameData GetDocumentCharacterFormat()
    {
        FontNameData cf = new FontNameData();
        cf.cbSize = Marshal.SizeOf(cf);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_ALL, ref cf);
        return cf;
    }

    public void SetDocumentCharacterFormat(FontNameData value)
    {
        FontNameData temp = value;
        temp.cbSize = Marshal.SizeOf(temp);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_ALL, ref temp);
    }

    /// <summary>
    /// Only the outermost call saves the control's state and turns redraw off; nested calls only
    /// raise the counter. Each call must be paired with EndUpdate.
    /// </summary>
    public void BeginUpdate()
    {
        updateCount++;
        if (updateCount > 1)
            return;
        updateState = NativeMethods.SendMessage(new HandleRef(this, Handle), UpdateStateMessage, 0, 0);
        NativeMethods.SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 0, 0);
    }

    /// <summary>
    /// Redraw is turned back on and the saved state restored only when the counter falls back to
    /// zero.
    /// </summary>
    public void EndUpdate()
    {
        updateCount--;
        if (updateCount > 0)
            return;
        NativeMethods.SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 1, 0);
        NativeMethods.SendMessage(new HandleRef(this, Handle), UpdateStateMessage, 0, updateState);
    }

    public bool IsUpdating()
    {
        return updateCount != 0;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        // Runs each time a window handle is created, so the typography option is set again if the
        // control recreates its handle.
        base.OnHandleCreated(e);
        // Enable support for justification
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETTYPOGRAPHYOPTIONS, TO_ADVANCEDTYPOGRAPHY, TO_ADVANCEDTYPOGRAPHY);
    }

    /// <summary>
    /// Unpacks a Win32-style color integer with red in the low byte, green in the next and blue in
    /// the third; 0x0080FF gives (255, 128, 0).
    /// </summary>
    private Color ToColor(int rgb)
    {
        byte red = (byte)rgb;
        byte green = (byte)(rgb >> 8);
        byte blue = (byte)(rgb >> 16);
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Maps the strings below to the case numbers of the switch in ParseNode, so an element is
    /// styled only when its lower-cased name is one of these keys.
    /// </summary>
    private void InitializeTagIndices()
    {
        tagIndices = new Dictionary<string, int>(10);
        tagIndices.Add("black", 0);
        tagIndices.Add("silver", 1);
        tagIndices.Add("gray", 2);
        tagIndices.Add("maroon", 3);
        tagIndices.Add("red", 4);
        tagIndices.Add("purple", 6);
        tagIndices.Add("green", 7);
        tagIndices.Add("olive", 8);
        tagIndices.Add("yellow", 9);
    }

    /// <summary>
    /// Packs the channels the inverse way to ToColor; (255, 128, 0) gives 255 | 0x8000 | 0 =
    /// 0x0080FF.
    /// </summary>
    private int ToRgb(int red, int green, int blue)
    {
        int g_shift = green << 8;
        int b_shift = blue << 16;

        int result = red | g_shift | b_shift;

        return result;
    }

    private int ToRgb(Color color)
    {
        int red = color.R;
        int green = color.G;
        int blue = color.B;

        return ToRgb(red, green, blue);
    }

    /// <summary>
    /// Builds the base font from the PDF font's name, size and style and takes the brush color as
    /// both current and default. The brush must be a PdfSolidBrush, or the cast yields null and
    /// reading its Color throws.
    /// </summary>
    public void ApplyFont(string text, PdfFontBase font, PdfBrush brush)
    {
        baseFont = new Font(font.Name, font.Size, (FontStyle)font.Style);
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        currentColor = solidBrush.Color;
        defaultColor = solidBrush.Color;
        SetXmlText(text);
    }

    /// <summary>
    /// Needs baseFont and currentColor to be set first, as ApplyFont does; otherwise reading them
    /// fails.
    /// </summary>
    public void SetXmlText(string text)
    {
        FontNameData charFormat = GetDocumentCharacterFormat();
        FontHeaderData paraFormat = GetDocumentParagraphFormat();

        // Example: a 12.5 point base font truncates to 12, giving a default height of 240.
        if (defaultFontHeight == 0)
        {
            defaultFontHeight = (int)baseFont.Size;
            defaultFontHeight *= fontHeightScale;
        }

        string faceName = baseFont.Name;
        int rgb = ToRgb(currentColor.Red, currentColor.Green, currentColor.Blue);
        int fontsize = (int)baseFont.Size;
        fontsize *= fontHeightScale;

        // The face name is copied into a fresh 32-character buffer with at most 31 characters, so
        // at least the last slot stays a null terminator.
        charFormat.Name = new char[32];
        faceName.CopyTo(0, charFormat.Name, 0, Math.Min(31, faceName.Length));
        charFormat.crTextColor = rgb;
        charFormat.Unused1 = fontsize;
        // Marking size, color and face in the mask makes the control apply them; clearing the
        // auto-color effect lets crTextColor take effect.
        charFormat.Revision |= CFM_SIZE | CFM_COLOR | CFM_FACE;
        charFormat.Checksum &= ~CFE_AUTOCOLOR;

        this.HideSelection = true;
        BeginUpdate();

        // Bare <ul> tags get a disc style attribute, and upper-case list tags are lowered so the
        // name checks later in the code see lower-case names.
        text = text.Replace("<ul>", "<ul style=\"list-style-type: disc\">");
        text = text.Replace("<UL", "<ul");
        text = text.Replace("</ UL", "</ul");

        // A root element lets a fragment with several top-level nodes load as one document;
        // malformed markup makes LoadXml throw an XmlException.
        string xml = @"<root>" + text + @"</root>";
        XmlDocument doc = new XmlDocument();
        // Keeping whitespace leaves whitespace-only runs as nodes so ParseNode can insert them,
        // and a null resolver stops external resources from being fetched.
        doc.PreserveWhitespace = true;
        doc.XmlResolver = null;
        doc.LoadXml(xml);

        // After each top-level node the text color goes back to the default, so a color set inside
        // one node does not carry into the next.
        foreach (XmlNode node in doc.ChildNodes[0].ChildNodes)
        {
            ParseNode(node, ref charFormat, ref paraFormat);
            inChildNode = false;
            rgb = ToRgb((Color)defaultColor);
            charFormat.crTextColor = rgb;
        }

        // Moving the caret past the end with no selection leaves later typing or inserts at the
        // end of the text.
        this.SelectionStart = TextLength + 1;
        this.SelectionLength = 0;
        EndUpdate();
        this.HideSelection = false;
    }

    /// <summary>
    /// Reads the specified node and appends it to the current display while
    /// applying styles based on the node type.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="charFormat"></param>
    /// <param name="paraFormat"></param>
    internal void ParseNode(XmlNode node, ref FontNameData charFormat, ref FontHeaderData paraFormat)
    {
        // The tag table is built lazily on the first call.
        if (tagIndices == null)
        {
            InitializeTagIndices();
        }

        // The font height returns to the default when the previous sibling was a font element, or
        // when the node is the first child of a p or li element.
        if (node.PreviousSibling != null)
        {
            if (node.PreviousSibling.Name == "font")
            {
                currentFontHeight = defaultFontHeight;
                charFormat.Unused1 = currentFontHeight;
            }
        }
        else if (node.ParentNode != null)
        {
            if (node.ParentNode.Name == "p" || node.ParentNode.Name == "li")
            {
                currentFontHeight = defaultFontHeight;
                charFormat.Unused1 = currentFontHeight;
            }
        }

        string name = node.Name.ToLower();
        char[] trimChars = new char[] { ' ', '\0' };

        HideSelection = true;
        BeginUpdate();

        int tagIndex;
        // The switch runs only for names found in the tag table; any other name, such as a text
        // node's, skips straight to the insertion logic below.
        if (name != null && tagIndices.TryGetValue(name, out tagIndex))
        {
            switch (tagIndex)
            {
                case 0:
                    // Starts from the current face, color and height, then lets the color, size
                    // and face attributes override them in any order.
                    if (node.Attributes != null)
                    {
                        string faceName = new string(charFormat.Name);
                        int charColor = charFormat.crTextColor;
                        int fontsize = charFormat.Unused1;
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            string attributeName = attribute.Name.ToLower();
                            faceName = faceName.Trim(trimChars);

                            if (attributeName == null)
                            {
                                continue;
                            }

                            if (attributeName == "color")
                            {
                                // A '#' value is read as three two-digit hex pairs; "#FF8000"
                                // gives (255, 128, 0). A parse failure is swallowed and leaves the
                                // previous color, while an empty value throws when its first
                                // character is read.
                                if (attribute.Value[0] == '#')
                                {
                                    try
                                    {
                                        Color hexColor = Color.FromArgb
                                            (
                                                Byte.Parse(attribute.Value.Substring(1, 2), NumberStyles.HexNumber),
                                                Byte.Parse(attribute.Value.Substring(3, 2), NumberStyles.HexNumber),
                                                Byte.Parse(attribute.Value.Substring(5, 2), NumberStyles.HexNumber)
                                            );
                                        charColor = ToRgb(hexColor);
                                        currentColor = hexColor;
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // Color.FromName gives a color with zero channels for a name
                                    // it does not know, so such a value renders black.
                                    Color namedColor = Color.FromName(attribute.Value);
                                    charColor = ToRgb(namedColor);
                                    currentColor = namedColor;
                                }
                            }
                            else if (attributeName == "size")
                            {
                                // The size is a whole number scaled by 100, so "3" gives 300;
                                // non-numeric text makes int.Parse throw a FormatException.
                                fontsize = int.Parse(attribute.Value);
                                fontsize *= 100;
                                currentFontHeight = fontsize;
                            }
                            else if (attributeName == "face")
                            {
                                faceName = attribute.Value;
                            }
                        }

                        charFormat.Name = new char[32];
                        faceName.CopyTo(0, charFormat.Name, 0, Math.Min(31, faceName.Length));
                        charFormat.crTextColor = charColor;
                        // A nonzero currentFontHeight wins over the local fontsize, so a size set
                        // earlier still applies when this element has none.
                        if (currentFontHeight != 0)
                        {
                            charFormat.Unused1 = currentFontHeight;
                        }
                        else
                        {
                            charFormat.Unused1 = fontsize;
                        }
                        charFormat.Revision |= CFM_SIZE | CFM_COLOR | CFM_FACE;
                        charFormat.Checksum &= ~CFE_AUTOCOLOR;
                    }
                    appliedStyles += "font";
                    break;

                case 1:
                    // Bold sets both the bold effect and an explicit weight of 700; the text-node
                    // branch later restores weight 400.
                    charFormat.Revision |= CFM_WEIGHT | CFM_BOLD;
                    charFormat.Checksum |= CFE_BOLD;
                    charFormat.Weight = 700;
                    appliedStyles += "b";
                    break;

                case 2:
                    charFormat.Revision |= CFM_ITALIC;
                    charFormat.Checksum |= CFE_ITALIC;
                    appliedStyles += "i";
                    break;

                case 3:
                    charFormat.Revision |= CFM_UNDERLINETYPE | CFM_UNDERLINE;
                    charFormat.Checksum |= CFE_UNDERLINE;
                    charFormat.bUnderlineType = 1;
                    appliedStyles += "u";
                    break;

                case 4:
                    charFormat.Revision |= CFM_STRIKEOUT;
                    charFormat.Checksum |= CFE_STRIKEOUT;
                    appliedStyles += "strike";
                    break;

                case 5:
                    paraFormat.FontRevision = PFM_ALIGNMENT | PFM_NUMBERING;
                    paraFormat.wAlignment = 1;
                    paraFormat.Magic = 0;
                    break;

                case 6:
                    charFormat.Revision |= CFM_OFFSETTYPE;
                    charFormat.Checksum |= CFE_SUPERSCRIPT;
                    appliedStyles += "sup";
                    break;

                case 7:
                    charFormat.Revision |= CFM_OFFSETTYPE;
                    charFormat.Checksum |= CFE_SUBSCRIPT;
                    appliedStyles += "sub";
                    break;

                case 8:
                    if (node.Attributes != null)
                    {
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            string attributeName = attribute.Name.ToLower();
                            if (attributeName == null || attributeName != "style")
                            {
                                continue;
                            }

                            // The position test requires the word to appear after the first
                            // character; "text-align: center" finds "center" at index 12 and sets
                            // alignment 3. Left is checked before right, and right before center.
                            if (attribute.Value.IndexOf("left") > 0)
                            {
                                paraFormat.FontRevision |= PFM_ALIGNMENT;
                                paraFormat.wAlignment = 1;
                            }
                            else if (attribute.Value.IndexOf("right") > 0)
                            {
                                paraFormat.FontRevision |= PFM_ALIGNMENT;
                                paraFormat.wAlignment = 2;
                            }
                            else if (attribute.Value.IndexOf("center") > 0)
                            {
                                paraFormat.FontRevision |= PFM_ALIGNMENT;
                                paraFormat.wAlignment = 3;
                            }
                        }
                    }
                    appliedStyles += "p";
                    break;

                case 9:
                    // Numbering is switched on only once, while Magic is not yet 1.
                    if (paraFormat.Magic != 1)
                    {
                        paraFormat.FontRevision |= PFM_NUMBERING;
                        paraFormat.Magic = 1;
                    }
                    appliedStyles += "li";
                    break;

                default:
                    break;
            }
        }

        // The text is escaped and written over the current selection at the caret, then reselected
        // by its OuterXml length, given the paragraph and character formats, and the caret is
        // moved to the end.
        if (node.Name == "#text")
        {
            int start = SelectionStart;
            SelectedText = EscapeXml(node.OuterXml);
            SelectionStart = start;
            SelectionLength = node.OuterXml.Length;
            SetParagraphFormat(paraFormat);
            SetCharacterFormat(charFormat);
            SelectionStart = TextLength + 1;
            SelectionLength = 0;

            // After writing, the effect bits of the styles recorded for this run are cleared, so
            // they do not spread to the next text node.
            if (appliedStyles.IndexOf("b") >= 0)
            {
                charFormat.Checksum &= ~CFE_BOLD;
                charFormat.Weight = 400;
            }
            if (appliedStyles.IndexOf("i") >= 0)
            {
                charFormat.Checksum &= ~CFE_ITALIC;
            }
            if (appliedStyles.IndexOf("u") >= 0)
            {
                charFormat.Checksum &= ~CFE_UNDERLINE;
            }
            if (appliedStyles.IndexOf("strike") >= 0)
            {
                charFormat.Checksum &= ~CFE_STRIKEOUT;
            }
            if (appliedStyles.IndexOf("sup") >= 0)
            {
                charFormat.Checksum &= ~CFE_SUPERSCRIPT;
            }
            if (appliedStyles.IndexOf("sub") >= 0)
            {
                charFormat.Checksum &= ~CFE_SUBSCRIPT;
            }
            // A recorded font element restores the base face but keeps the current color rather
            // than the default one.
            if (appliedStyles.IndexOf("font") >= 0)
            {
                string faceName = baseFont.Name;
                charFormat.Name = new char[32];
                faceName.CopyTo(0, charFormat.Name, 0, Math.Min(31, faceName.Length));
                charFormat.crTextColor = ToRgb((Color)currentColor);
                charFormat.Revision |= CFM_SIZE | CFM_COLOR | CFM_FACE;
                charFormat.Checksum &= ~CFE_AUTOCOLOR;
            }

            appliedStyles = "";
        }
        else if (node.Name == "#whitespace")
        {
            // Whitespace is inserted as-is, without escaping and without applying formats.
            int start = SelectionStart;
            SelectedText = node.OuterXml;
            SelectionStart = start;
            SelectionLength = node.OuterXml.Length;
            SelectionStart = TextLength + 1;
            SelectionLength = 0;
        }

        if (!node.HasChildNodes)
        {
            return;
        }

        // Each child of a p, li, ul or ol element starts from the base face and default color when
        // no styles are pending. The child's own name is appended to appliedStyles before
        // recursing, and the shared formats are passed on by reference.
        foreach (XmlNode childNode in node.ChildNodes)
        {
            string parentName = childNode.ParentNode.Name;
            if ((parentName == "p" || parentName == "li" || parentName == "ul" || parentName == "ol") && appliedStyles == "")
            {
                string faceName = baseFont.Name;
                charFormat.Name = new char[32];
                faceName.CopyTo(0, charFormat.Name, 0, Math.Min(31, faceName.Length));
                charFormat.crTextColor = ToRgb((Color)defaultColor);
                charFormat.Revision |= CFM_SIZE | CFM_COLOR | CFM_FACE;
                charFormat.Checksum &= ~CFE_AUTOCOLOR;
            }

            inChildNode = true;
            appliedStyles += childNode.Name;
            ParseNode(childNode, ref charFormat, ref paraFormat);
        }
    }

    /// <summary>
    /// Only angle brackets and double quotes are turned into entities; ampersands are left as they
    /// are.
    /// </summary>
    private string EscapeXml(string text)
    {
        text = text.Replace("<", "&lt;");
        text = text.Replace(">", "&gt;");
        text = text.Replace("\"", "&quot;");
        return text;
    }
}
