/*
 * Extends the WinForms rich text box so that a small XML-like markup string can be loaded as
 * formatted text. It does this by sending rich edit messages that read or write character and
 * paragraph format structs for the selection or for the whole document. SetTextStyle sets the base
 * font and colours, then calls LoadMarkup, which wraps the markup in a root element, parses it
 * with XmlDocument and hands each top-level node to ApplyMarkupNode. That method walks the tree
 * recursively, passing one CharacterFormat and one ParagraphFormat by reference, so formatting
 * built up by one node carries into the nodes after it. BeginUpdate and EndUpdate share a counter,
 * so nested calls suspend redraw and change notifications only once.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

using LanvoDex.Graphics;

/// <summary>
/// Keeps the control out of the designer toolbox; it is created from code.
/// </summary>
[ToolboxItem(false)]
internal class MarkupRichTextBox : RichTextBox
{
    private const int WM_SETREDRAW = 11;
    /// <summary>
    /// Rich edit message numbers are WM_USER (1024) plus an offset; for example, EM_SETEVENTMASK is
    /// 1024 + 49.
    /// </summary>
    private const int EM_SETEVENTMASK = 1073;
    private const int EM_GETCHARFORMAT = 1082;
    private const int EM_GETPARAFORMAT = 1085;
    private const int EM_SETCHARFORMAT = 1092;
    private const int EM_SETPARAFORMAT = 1095;
    private const int EM_SETTYPOGRAPHYOPTIONS = 1226;
    private const int TO_ADVANCEDTYPOGRAPHY = 1;
    private const int SCF_SELECTION = 1;
    /// <summary>
    /// SCF_SELECTION targets the current selection and SCF_ALL targets the whole document; every
    /// Get/Set pair below differs only in which of these it sends.
    /// </summary>
    private const int SCF_ALL = 4;

    private const uint PFM_ALIGNMENT = 0x8;
    private const uint PFM_NUMBERING = 0x20;
    private const short PFA_LEFT = 1;
    private const short PFA_RIGHT = 2;
    private const short PFA_CENTER = 3;

    /// <summary>
    /// CFM_ values go into the mask field afle to say which attributes are valid, while CFE_ values
    /// go into the effects field aflf to say which are on.
    /// </summary>
    private const uint CFM_BOLD = 0x1;
    private const uint CFM_ITALIC = 0x2;
    private const uint CFM_UNDERLINE = 0x4;
    private const uint CFM_STRIKEOUT = 0x8;
    /// <summary>
    /// Covers both the subscript (0x10000) and superscript (0x20000) bits, so one mask switches
    /// between them.
    /// </summary>
    private const uint CFM_SUPERSCRIPT = 0x30000;
    private const uint CFM_WEIGHT = 0x400000;
    private const uint CFM_UNDERLINETYPE = 0x800000;
    private const uint CFM_FACE = 0x20000000;
    private const uint CFM_COLOR = 0x40000000;
    private const uint CFM_SIZE = 0x80000000;
    private const uint CFE_BOLD = 0x1;
    private const uint CFE_ITALIC = 0x2;
    private const uint CFE_UNDERLINE = 0x4;
    private const uint CFE_STRIKEOUT = 0x8;
    private const uint CFE_SUBSCRIPT = 0x10000;
    private const uint CFE_SUPERSCRIPT = 0x20000;
    private const uint CFE_AUTOCOLOR = 0x40000000;

    /// <summary>
    /// Nesting depth of BeginUpdate calls; redraw is suspended only while it is above zero.
    /// </summary>
    private int updateCount;
    /// <summary>
    /// Event mask the control had before the outermost BeginUpdate, put back by the matching
    /// outermost EndUpdate.
    /// </summary>
    private int eventMask;
    private string openTags;
    private bool isNested;
    private Dictionary<string, int> tagIndices;
    private Font baseFont;
    private PdfRGBColor currentColor;
    private PdfRGBColor baseColor;
    /// <summary>
    /// Base size in twips, computed once by LoadMarkup while still zero and kept for later loads.
    /// </summary>
    private int baseFontSize;
    private int fontSize;
    /// <summary>
    /// Twips per point; a twip is 1/20 point, so a 12 pt font becomes 240.
    /// </summary>
    private int twipsPerPoint;

    public TextAlign GetAlignment()
    {
        ParagraphFormat format = default(ParagraphFormat);
        // The size field is filled with the marshalled struct size before the message is sent.
        format.afkf = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref format);
        // When the selection spans paragraphs with different alignments, the returned mask lacks
        // the alignment bit, and Left is reported instead.
        if ((format.afkg & PFM_ALIGNMENT) == 0)
        {
            return TextAlign.Left;
        }
        // The raw alignment number is cast straight to TextAlign, so it maps by value; for
        // example, 3 becomes whichever TextAlign member equals 3.
        return (TextAlign)format.afkm;
    }

    public void SetAlignment(TextAlign value)
    {
        ParagraphFormat format = default(ParagraphFormat);
        format.afkf = Marshal.SizeOf(format);
        // Only the alignment bit is set in the mask, so the other paragraph settings of the
        // selection stay as they are.
        format.afkg = PFM_ALIGNMENT;
        format.afkm = (short)value;
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref format);
    }

    public ParagraphFormat GetSelectionParagraphFormat()
    {
        ParagraphFormat format = default(ParagraphFormat);
        format.afkf = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref format);
        return format;
    }

    public void SetSelectionParagraphFormat(ParagraphFormat pf)
    {
        // The caller's struct is copied and its size field overwritten, so callers need not fill
        // it themselves.
        ParagraphFormat format = pf;
        format.afkf = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref format);
    }

    public ParagraphFormat GetDocumentParagraphFormat()
    {
        ParagraphFormat format = default(ParagraphFormat);
        format.afkf = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETPARAFORMAT, SCF_ALL, ref format);
        return format;
    }

    public void SetDocumentParagraphFormat(ParagraphFormat pf)
    {
        ParagraphFormat format = pf;
        format.afkf = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETPARAFORMAT, SCF_ALL, ref format);
    }

    public CharacterFormat GetSelectionCharacterFormat()
    {
        CharacterFormat format = default(CharacterFormat);
        format.afld = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref format);
        return format;
    }

    public void SetSelectionCharacterFormat(CharacterFormat cf)
    {
        CharacterFormat format = cf;
        format.afld = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref format);
    }

    public CharacterFormat GetDocumentCharacterFormat()
    {
        CharacterFormat format = default(CharacterFormat);
        format.afld = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETCHARFORMAT, SCF_ALL, ref format);
        return format;
    }

    public void SetDocumentCharacterFormat(CharacterFormat cf)
    {
        CharacterFormat format = cf;
        format.afld = Marshal.SizeOf(format);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETCHARFORMAT, SCF_ALL, ref format);
    }

    public void BeginUpdate()
    {
        updateCount++;
        if (updateCount > 1)
        {
            return;
        }
        // With a mask of 0, EM_SETEVENTMASK turns off change notifications and returns the
        // previous mask, which is saved for EndUpdate.
        eventMask = NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETEVENTMASK, 0, 0);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), WM_SETREDRAW, 0, 0);
    }

    public void EndUpdate()
    {
        // Only the call that brings the counter back to zero re-enables redraw and restores the
        // saved event mask.
        updateCount--;
        if (updateCount > 0)
        {
            return;
        }
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), WM_SETREDRAW, 1, 0);
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETEVENTMASK, 0, eventMask);
    }

    public bool IsUpdating()
    {
        return updateCount != 0;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        // Runs after each handle creation, so advanced typography is enabled again if the handle
        // is recreated.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETTYPOGRAPHYOPTIONS, TO_ADVANCEDTYPOGRAPHY, TO_ADVANCEDTYPOGRAPHY);
    }

    /// <summary>
    /// Unpacks a 0x00BBGGRR value; for example, 0x00FF8040 gives red 0x40, green 0x80 and blue
    /// 0xFF.
    /// </summary>
    private Color ToColor(int value)
    {
        byte r = (byte)value;
        byte g = (byte)(value >> 8);
        byte b = (byte)(value >> 16);
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// Lookup table from tag name to a switch index in ApplyMarkupNode; it is built lazily on the
    /// first call there.
    /// </summary>
    private void InitTagIndices()
    {
        tagIndices = new Dictionary<string, int>(10);
        tagIndices.Add("B", 0);
        tagIndices.Add("I", 1);
        tagIndices.Add("U", 2);
        tagIndices.Add("EM", 3);
        tagIndices.Add("STRONG", 4);
        tagIndices.Add("S", 6);
        tagIndices.Add("ADDRESS", 7);
        tagIndices.Add("BLOCKQUOTE", 8);
        tagIndices.Add("BLINK", 9);
    }

    /// <summary>
    /// Packs the channels as the rich edit control's BGR integer; for example, red 255, green 128,
    /// blue 0 gives 255 | 32768 | 0 = 33023.
    /// </summary>
    private int ToRgb(int red, int green, int blue)
    {
        int rgb = red;
        int gbyte = green << 8;
        int bbyte = blue << 16;
        rgb = rgb | gbyte | bbyte;
        return rgb;
    }

    private int ToRgb(Color color)
    {
        int red = Convert.ToInt32(color.R);
        int green = Convert.ToInt32(color.G);
        int blue = Convert.ToInt32(color.B);
        return ToRgb(red, green, blue);
    }

    /// <summary>
    /// Builds the base font from the PDF font, and records the brush colour as both the current and
    /// base colour before loading the markup.
    /// </summary>
    public void SetTextStyle(string text, PdfFontBase font, PdfBrush brush)
    {
        baseFont = new Font(font.Name, font.Size, (FontStyle)font.Style);
        PdfSolidBrush buffer = brush as PdfSolidBrush;
        currentColor = buffer.Color;
        baseColor = buffer.Color;
        LoadMarkup(text);
    }

    public void LoadMarkup(string txt)
    {
        // Starts from the document-wide formats, so the first text run inherits whatever the
        // control already has.
        CharacterFormat cf = GetDocumentCharacterFormat();
        ParagraphFormat pf = GetDocumentParagraphFormat();
        if (baseFontSize == 0)
        {
            // Converts points to twips; for example, a 12 pt base font gives 12 * 20 = 240.
            baseFontSize = (int)baseFont.Size;
            baseFontSize *= twipsPerPoint;
        }
        string name = baseFont.Name;
        int color = ToRgb(Convert.ToInt32(currentColor.Red), Convert.ToInt32(currentColor.Green), Convert.ToInt32(currentColor.Blue));
        int ypos = (int)baseFont.Size;
        ypos = ypos * twipsPerPoint;
        // The face name goes into a fresh 32-char buffer, and at most 31 characters are copied so
        // the last slot stays '\0'.
        cf.afll = new char[32];
        name.CopyTo(0, cf.afll, 0, Math.Min(31, name.Length));
        cf.afli = color;
        cf.aflg = ypos;
        cf.afle = cf.afle | CFM_FACE | CFM_COLOR | CFM_SIZE;
        // Clearing the auto-colour effect makes the control use the explicit colour in afli
        // instead of the system text colour.
        cf.aflf = cf.aflf & ~CFE_AUTOCOLOR;

        this.HideSelection = true;
        BeginUpdate();
        // Entities are decoded before parsing, so escaped brackets become real markup, and &amp;
        // is decoded last so that "&amp;lt;" ends as "&lt;" rather than "<".
        txt = txt.Replace("&lt;", "<");
        txt = txt.Replace("&gt;", ">");
        txt = txt.Replace("&amp;", "&");
        // A single root element is added because LoadXml needs one document element; malformed
        // markup makes LoadXml throw XmlException.
        string strText = "<datasource>" + txt + "</datasource>";
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops external resources from being fetched, and preserved whitespace
        // keeps the spaces between tags as text nodes.
        xmlDoc.XmlResolver = null;
        xmlDoc.PreserveWhitespace = true;
        xmlDoc.LoadXml(strText);
        XmlNodeList nodes = xmlDoc.ChildNodes[0].ChildNodes;
        foreach (XmlNode node in nodes)
        {
            ApplyMarkupNode(node, ref cf, ref pf);
            // After each top-level node, the nested flag and the colour are reset to the base
            // colour, so the next top-level node starts from it.
            isNested = false;
            color = ToRgb((Color)baseColor);
            cf.afli = color;
        }
        // Puts the caret after the last character with nothing selected.
        this.SelectionStart = this.TextLength + 1;
        this.SelectionLength = 0;
        EndUpdate();
        this.HideSelection = false;
    }

    internal void ApplyMarkupNode(XmlNode node, ref CharacterFormat cf, ref ParagraphFormat pf)
    {
        if (tagIndices == null)
        {
            InitTagIndices();
        }
        // Before the tag is handled, the font size in cf may be reset to the base size, depending
        // on the name of the previous sibling or parent.
        if (node.PreviousSibling != null)
        {
            if (node.PreviousSibling.Name == "")
            {
                fontSize = baseFontSize;
                cf.aflg = fontSize;
            }
        }
        else if (node.ParentNode != null)
        {
            if (node.ParentNode.Name == "" || node.ParentNode.Name == "")
            {
                fontSize = baseFontSize;
                cf.aflg = fontSize;
            }
        }

        // The tag name is lower-cased before lookup.
        string tag = node.Name.ToLower();
        // The second delimiter stays '\0', so Trim below removes both spaces and the NUL padding
        // that new string(cf.afll) picks up from the 32-char buffer.
        char[] deli = new char[2];
        deli[0] = ' ';
        this.HideSelection = true;
        // Each call adds one level to the update counter.
        BeginUpdate();

        int index;
        if (tagIndices.TryGetValue(tag, out index))
        {
            switch (index)
            {
                case 0:
                    if (node.Attributes != null)
                    {
                        string face = new string(cf.afll);
                        // Starts from the values already in cf, so attributes that are absent keep
                        // the inherited face, colour and size.
                        int color = cf.afli;
                        int size = cf.aflg;
                        XmlAttributeCollection attRange = node.Attributes;
                        foreach (XmlAttribute attribute in attRange)
                        {
                            string name = attribute.Name.ToLower();
                            face = face.Trim(deli);
                            if (name == "color")
                            {
                                if (attribute.Value[0] == '#')
                                {
                                    try
                                    {
                                        // Reads "#RRGGBB" as three hex pairs; for example,
                                        // "#FF8000" gives 255, 128, 0, which ToRgb packs as 33023.
                                        Color col = Color.FromArgb(Convert.ToByte(int.Parse(attribute.Value.Substring(1, 2), NumberStyles.HexNumber)), Convert.ToByte(int.Parse(attribute.Value.Substring(3, 2), NumberStyles.HexNumber)), Convert.ToByte(int.Parse(attribute.Value.Substring(5, 2), NumberStyles.HexNumber)));
                                        color = ToRgb(col);
                                        currentColor = (PdfRGBColor)col;
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // Any other value is treated as a known colour name such as
                                    // "red".
                                    Color convColor = Color.FromName(attribute.Value);
                                    color = ToRgb(convColor);
                                    currentColor = (PdfRGBColor)convColor;
                                }
                            }
                            else if (name == "size")
                            {
                                // Scaled by 100 rather than twipsPerPoint, so size="3" gives 300;
                                // a non-numeric value throws FormatException out of the method.
                                size = int.Parse(attribute.Value);
                                size *= 100;
                                fontSize = size;
                            }
                            else if (name == "face")
                            {
                                face = attribute.Value;
                            }
                        }
                        cf.afll = new char[32];
                        face.CopyTo(0, cf.afll, 0, Math.Min(31, face.Length));
                        cf.afli = color;
                        // A size set earlier, by this node or a previous one, wins over the size
                        // read from cf.
                        if (fontSize != 0)
                        {
                            cf.aflg = fontSize;
                        }
                        else
                        {
                            cf.aflg = size;
                        }
                        cf.afle = cf.afle | CFM_FACE | CFM_COLOR | CFM_SIZE;
                        cf.aflf = cf.aflf & ~CFE_AUTOCOLOR;
                    }
                    openTags += "";
                    break;
                case 1:
                    // Sets bold through both the bold flag and an explicit weight of 700; the
                    // weight is set back to 400 when bold is cleared below.
                    cf.afle = cf.afle | CFM_BOLD | CFM_WEIGHT;
                    cf.aflf = cf.aflf | CFE_BOLD;
                    cf.aflm = 700;
                    openTags += "";
                    break;
                case 2:
                    cf.afle = cf.afle | CFM_ITALIC;
                    cf.aflf = cf.aflf | CFE_ITALIC;
                    openTags += "";
                    break;
                case 3:
                    cf.afle = cf.afle | CFM_UNDERLINE | CFM_UNDERLINETYPE;
                    cf.aflf = cf.aflf | CFE_UNDERLINE;
                    // Underline type 1 is paired with the underline-type mask bit so the type
                    // field is applied.
                    cf.aflt = 1;
                    openTags += "";
                    break;
                case 4:
                    cf.afle = cf.afle | CFM_STRIKEOUT;
                    cf.aflf = cf.aflf | CFE_STRIKEOUT;
                    openTags += "";
                    break;
                case 5:
                    // The mask is assigned rather than combined, so any other paragraph bits
                    // gathered earlier are dropped from pf.
                    pf.afkg = PFM_ALIGNMENT | PFM_NUMBERING;
                    pf.afkm = PFA_LEFT;
                    pf.afkh = 0;
                    break;
                case 6:
                    cf.afle = cf.afle | CFM_SUPERSCRIPT;
                    cf.aflf = cf.aflf | CFE_SUPERSCRIPT;
                    openTags += "";
                    break;
                case 7:
                    cf.afle = cf.afle | CFM_SUPERSCRIPT;
                    // Uses the combined superscript mask with the subscript effect, so the
                    // superscript bit is switched off while the subscript bit is switched on.
                    cf.aflf = cf.aflf | CFE_SUBSCRIPT;
                    openTags += "";
                    break;
                case 8:
                    // Alignment comes from an attribute value; the value must contain the keyword
                    // after its first character, because IndexOf must return more than 0.
                    if (node.Attributes != null)
                    {
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            string name = attribute.Name.ToLower();
                            if (name == "")
                            {
                                if (attribute.Value.IndexOf("") > 0)
                                {
                                    pf.afkg = pf.afkg | PFM_ALIGNMENT;
                                    pf.afkm = PFA_LEFT;
                                }
                                else if (attribute.Value.IndexOf("") > 0)
                                {
                                    pf.afkg = pf.afkg | PFM_ALIGNMENT;
                                    pf.afkm = PFA_RIGHT;
                                }
                                else if (attribute.Value.IndexOf("") > 0)
                                {
                                    pf.afkg = pf.afkg | PFM_ALIGNMENT;
                                    pf.afkm = PFA_CENTER;
                                }
                            }
                        }
                    }
                    openTags += "";
                    break;
                case 9:
                    // Numbering is turned on only once; later nodes see afkh already at 1 and skip
                    // it.
                    if (pf.afkh != 1)
                    {
                        pf.afkg = pf.afkg | PFM_NUMBERING;
                        pf.afkh = 1;
                    }
                    openTags += "";
                    break;
            }
        }

        if (node.Name == "")
        {
            int start = this.SelectionStart;
            // The node's XML is unescaped and inserted at the caret, then selected so both formats
            // apply to just-inserted text, paragraph format first and character format second.
            this.SelectedText = Unescape(node.OuterXml);
            this.SelectionStart = start;
            this.SelectionLength = node.OuterXml.Length;
            SetSelectionParagraphFormat(pf);
            SetSelectionCharacterFormat(cf);
            // Moves the caret to the end so the next inserted run is appended after this one.
            this.SelectionStart = this.TextLength + 1;
            this.SelectionLength = 0;

            // Each check below can clear one effect bit from cf, so text inserted afterwards does
            // not inherit formatting from this run.
            if (openTags.IndexOf("") >= 0)
            {
                cf.aflf = cf.aflf & ~CFE_BOLD;
                cf.aflm = 400;
            }
            if (openTags.IndexOf("") >= 0)
            {
                cf.aflf = cf.aflf & ~CFE_ITALIC;
            }
            if (openTags.IndexOf("") >= 0)
            {
                cf.aflf = cf.aflf & ~CFE_UNDERLINE;
            }
            if (openTags.IndexOf("") >= 0)
            {
                cf.aflf = cf.aflf & ~CFE_STRIKEOUT;
            }
            if (openTags.IndexOf("") >= 0)
            {
                cf.aflf = cf.aflf & ~CFE_SUPERSCRIPT;
            }
            if (openTags.IndexOf("") >= 0)
            {
                cf.aflf = cf.aflf & ~CFE_SUBSCRIPT;
            }
            // Restores the base face name together with the current colour, not the base colour.
            if (openTags.IndexOf("") >= 0)
            {
                string fontname = baseFont.Name;
                cf.afll = new char[32];
                fontname.CopyTo(0, cf.afll, 0, Math.Min(31, fontname.Length));
                cf.afli = ToRgb((Color)currentColor);
                cf.afle = cf.afle | CFM_FACE | CFM_COLOR | CFM_SIZE;
                cf.aflf = cf.aflf & ~CFE_AUTOCOLOR;
            }
            // The open-tag record is cleared once the run has been written.
            openTags = "";
        }
        else if (node.Name == "")
        {
            int start = this.SelectionStart;
            // This branch inserts the node's XML as it is, without unescaping, and applies no
            // format.
            this.SelectedText = node.OuterXml;
            this.SelectionStart = start;
            this.SelectionLength = node.OuterXml.Length;
            this.SelectionStart = this.TextLength + 1;
            this.SelectionLength = 0;
        }

        if (!node.HasChildNodes)
        {
            return;
        }
        // Children are processed in order with the same cf and pf, so format changes made by one
        // child remain in place for its later siblings.
        foreach (XmlNode child in node.ChildNodes)
        {
            string parentName = child.ParentNode.Name;
            // When no tags are recorded as open and the parent name matches, the face and colour
            // are reset to the base font and base colour before the child is handled.
            if ((parentName == "" || parentName == "" || parentName == "" || parentName == "") && openTags == "")
            {
                string fontname = baseFont.Name;
                cf.afll = new char[32];
                fontname.CopyTo(0, cf.afll, 0, Math.Min(31, fontname.Length));
                cf.afli = ToRgb((Color)baseColor);
                cf.afle = cf.afle | CFM_FACE | CFM_COLOR | CFM_SIZE;
                cf.aflf = cf.aflf & ~CFE_AUTOCOLOR;
            }
            isNested = true;
            // The child's name is appended to openTags before recursing, so the child sees its own
            // tag in the record.
            openTags += child.Name;
            ApplyMarkupNode(child, ref cf, ref pf);
        }
    }

    /// <summary>
    /// Uses the same order as LoadMarkup, with &amp;amp; decoded last so double-escaped text is
    /// decoded only one level.
    /// </summary>
    private string Unescape(string text)
    {
        text = text.Replace("&lt;", "<");
        text = text.Replace("&gt;", ">");
        text = text.Replace("&amp;", "&");
        return text;
    }

    public MarkupRichTextBox()
    {
        // The open-tag record starts out holding the root element name that LoadMarkup wraps
        // around the markup.
        openTags = "<datasource>";
        twipsPerPoint = 20;
    }
}
