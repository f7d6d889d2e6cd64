/*
 * A RichTextBox that renders a small HTML-like markup by parsing it as XML and inserting each text
 * node at the end while applying character and paragraph formats through native rich edit
 * messages. SetBaseStyle stores the base font and colors, then calls RenderHtml. RenderHtml reads
 * the control's current formats, fills in the base face, color and size, wraps the markup in a
 * root element and walks the top-level nodes. RenderNode recurses through the tree and changes one
 * shared pair of CHARFORMAT and PARAFORMAT values, passed by ref, so a style set by an element
 * carries into later text until it is cleared. The tag string builds up element names between text
 * inserts and decides which effects are turned off again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using PdfBrush = LanvoDex.Graphics.PdfBrush;
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfSolidBrush = LanvoDex.Graphics.PdfSolidBrush;
using TextAlign = LanvoDex.Graphics.TextAlign;
using PdfName = LanvoDex.Text.PdfName;

/// <summary>
/// Keeps the control out of the designer toolbox.
/// </summary>
[ToolboxItem(false)]
internal class HtmlRichTextBox : System.Windows.Forms.RichTextBox
{
    /// <summary>
    /// Rich edit window message numbers sent through NativeMethods.SendMessage. The SCF_ values
    /// below are passed as wParam to choose between the current selection and the whole control.
    /// </summary>
    const int EM_GETCHARFORMAT = 1082;
    const int EM_SETCHARFORMAT = 1092;
    const int EM_GETPARAFORMAT = 1085;
    const int EM_SETPARAFORMAT = 1095;
    const int EM_EVENTMASK = 1073;
    const int EM_SETTYPOGRAPHYOPTIONS = 1226;
    const int TO_ADVANCEDTYPOGRAPHY = 1;
    const int WM_SETREDRAW = 11;
    const int SCF_SELECTION = 1;
    const int SCF_ALL = 4;

    // Valid values for dwMask
    // PARAFORMAT
    const uint PFM_ALIGNMENT = 0x00000008; // wAlignment
    const uint PFM_NUMBERING = 0x00000020; // wNumbering

    // CHARFORMAT.dwMask
    const uint CFM_BOLD = 0x00000001;
    const uint CFM_ITALIC = 0x00000002;
    const uint CFM_UNDERLINE = 0x00000004;
    const uint CFM_STRIKEOUT = 0x00000008;
    /// <summary>
    /// This mask is 0x30000, the union of CFE_SUBSCRIPT (0x10000) and CFE_SUPERSCRIPT (0x20000), so
    /// one mask bit covers both effects.
    /// </summary>
    const uint CFM_SUPERSCRIPT = 0x00030000;
    const uint CFM_WEIGHT = 0x00400000;
    const uint CFM_UNDERLINETYPE = 0x00800000;
    const uint CFM_FACE = 0x20000000;
    const uint CFM_COLOR = 0x40000000;
    const uint CFM_SIZE = 0x80000000;

    // CHARFORMAT.dwEffects
    const uint CFE_BOLD = 0x00000001;
    const uint CFE_ITALIC = 0x00000002;
    const uint CFE_UNDERLINE = 0x00000004;
    const uint CFE_STRIKEOUT = 0x00000008;
    const uint CFE_SUBSCRIPT = 0x00010000;
    const uint CFE_SUPERSCRIPT = 0x00020000;
    const uint CFE_AUTOCOLOR = 0x40000000;

    /// <summary>
    /// Nesting depth of BeginUpdate calls. Redraw stops at the first call and resumes only when the
    /// count returns to zero.
    /// </summary>
    int updating = 0;
    /// <summary>
    /// Value returned by the EM_EVENTMASK message in the outermost BeginUpdate, sent back to the
    /// control in EndUpdate.
    /// </summary>
    int eventMask;
    /// <summary>
    /// Element names gathered since the last text insert. RenderNode searches it to decide which
    /// character effects to clear, then empties it.
    /// </summary>
    string tag;
    bool isborder;
    /// <summary>
    /// Maps lowercased element names to the switch codes in RenderNode. It is null until the first
    /// RenderNode call builds it.
    /// </summary>
    Dictionary<string, int> dicAlign;
    /// <summary>
    /// Base font and colors set by SetBaseStyle. RenderHtml reads m_font directly, so SetBaseStyle
    /// must run before any RenderHtml call.
    /// </summary>
    Font m_font;
    PdfRGBColor m_color;
    PdfRGBColor m_backcolor;
    /// <summary>
    /// Base size in twips, set once by the first RenderHtml call. Later calls keep it even if the
    /// base font changes.
    /// </summary>
    int initFontSize;
    /// <summary>
    /// Size taken from an attribute and kept across nodes until RenderNode resets it to
    /// initFontSize. When it is nonzero it wins over the size read from charfmt.
    /// </summary>
    int fontSize;
    /// <summary>
    /// Factor from points to twips, which is the unit the character format's size uses. For
    /// example, 12 pt gives 12 * 20 = 240.
    /// </summary>
    int fontratio;

    public HtmlRichTextBox()
    {
        int key = 8;
        tag = PdfNamedAction.b("", key);
        fontratio = 20;
    }

    /// <summary>
    /// If the selection spans paragraphs with different alignments, the control leaves
    /// PFM_ALIGNMENT out of the returned mask, and this method then reports Left.
    /// </summary>
    public TextAlign GetAlignment()
    {
        ParaFormat paraformat2 = new ParaFormat();
        // The size field must hold the structure size so the control knows which version of the
        // structure it is filling.
        paraformat2.Size = Marshal.SizeOf(paraformat2);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref paraformat2);
        if ((paraformat2.Mask & PFM_ALIGNMENT) == 0)
            return TextAlign.Left;
        else
            return (TextAlign)paraformat2.Alignment;
    }

    /// <summary>
    /// Only the alignment bit is in the mask, so other paragraph attributes of the selection are
    /// left unchanged.
    /// </summary>
    public void SetAlignment(TextAlign value)
    {
        ParaFormat paraformat2 = new ParaFormat();
        paraformat2.Size = Marshal.SizeOf(paraformat2);
        paraformat2.Mask = PFM_ALIGNMENT;
        paraformat2.Alignment = (short)value;
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref paraformat2);
    }

    public ParaFormat GetSelectionParaFormat()
    {
        ParaFormat paraformat2 = new ParaFormat();
        paraformat2.Size = Marshal.SizeOf(paraformat2);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref paraformat2);

        return paraformat2;
    }

    /// <summary>
    /// Only attributes whose bits are set in value.Mask are applied; the size field is overwritten
    /// to the structure size.
    /// </summary>
    public void SetSelectionParaFormat(ParaFormat value)
    {
        ParaFormat newParaFormat2 = value;
        newParaFormat2.Size = Marshal.SizeOf(newParaFormat2);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref newParaFormat2);
    }

    /// <summary>
    /// Reads the paragraph format with SCF_ALL, so the result describes the whole control rather
    /// than the selection.
    /// </summary>
    public ParaFormat GetParaFormatAll()
    {
        ParaFormat paraformat2 = new ParaFormat();
        paraformat2.Size = Marshal.SizeOf(paraformat2);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_ALL, ref paraformat2);

        return paraformat2;
    }

    public void SetParaFormatAll(ParaFormat value)
    {
        ParaFormat newParaFormat2 = value;
        newParaFormat2.Size = Marshal.SizeOf(newParaFormat2);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_ALL, ref newParaFormat2);
    }

    /// <summary>
    /// Version receives the structure size, playing the role of cbSize for the character format
    /// message.
    /// </summary>
    public TtfHeader GetSelectionCharFormat()
    {
        TtfHeader charformat2a = new TtfHeader();
        charformat2a.Version = Marshal.SizeOf(charformat2a);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref charformat2a);

        return charformat2a;
    }

    /// <summary>
    /// Only attributes flagged in the mask field (Checksum, as used by RenderNode) are changed on
    /// the selection.
    /// </summary>
    public void SetSelectionCharFormat(TtfHeader value)
    {
        TtfHeader newCharFormat2a = value;
        newCharFormat2a.Version = Marshal.SizeOf(newCharFormat2a);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref newCharFormat2a);
    }

    public TtfHeader GetCharFormatAll()
    {
        TtfHeader charformat2a = new TtfHeader();
        charformat2a.Version = Marshal.SizeOf(charformat2a);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_ALL, ref charformat2a);

        return charformat2a;
    }

    public void SetCharFormatAll(TtfHeader value)
    {
        TtfHeader newCharFormat2a = value;
        newCharFormat2a.Version = Marshal.SizeOf(newCharFormat2a);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_ALL, ref newCharFormat2a);
    }

    //Suspends the layout logic of the control
    public void BeginUpdate()
    {
        // Deal with nested calls.
        ++updating;
        if (updating > 1)
            return;

        // Saved only on the outermost call, so nested calls cannot overwrite the value EndUpdate
        // restores.
        eventMask = NativeMethods.SendMessage(new HandleRef(this, Handle), EM_EVENTMASK, 0, 0);

        // Stop redrawing
        NativeMethods.SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 0, 0);
    }

    //Resume the layout logic of the control
    public void EndUpdate()
    {
        --updating;

        // Inner EndUpdate calls only decrement the counter. Redraw and the saved mask are restored
        // when the outermost call finishes.
        if (updating > 0)
            return;

        // restore stuff
        NativeMethods.SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 1, 0);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_EVENTMASK, 0, eventMask);
    }

    //Returns true if the control is updating
    public bool IsUpdating()
    {
        return updating != 0;
    }

    /// <summary>
    /// Advanced typography needs a window handle, so it is set here. It is sent again whenever the
    /// handle is recreated.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETTYPOGRAPHYOPTIONS, TO_ADVANCEDTYPOGRAPHY, TO_ADVANCEDTYPOGRAPHY);
    }

    /// <summary>
    /// A COLORREF stores red in the low byte, then green, then blue. For example, 0x0080FF (33023)
    /// gives (255, 128, 0).
    /// </summary>
    Color ColorFromCOLORREF(int color)
    {
        byte red = (byte)color;
        byte green = (byte)(color >> 8);
        byte blue = (byte)(color >> 16);
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Keys are compared with the lowercased node name, so a key containing uppercase letters could
    /// never match.
    /// </summary>
    private void InitAlign()
    {
        dicAlign = new Dictionary<string, int>(10);
        dicAlign.Add(PdfName.codebase, 0);
        dicAlign.Add(PdfName.code, 1);
        dicAlign.Add(PdfName.pages, 2);
        dicAlign.Add(PdfName.widths, 3);
        dicAlign.Add(PdfName.tables, 4);
        dicAlign.Add(PdfName.styles, 6);
        dicAlign.Add(PdfName.page, 7);
        dicAlign.Add(PdfName.presence, 8);
        dicAlign.Add(PdfName.font, 9);
    }

    /// <summary>
    /// Packs channels into COLORREF order 0x00BBGGRR. For example, r=255, g=128, b=0 gives 255 |
    /// 32768 | 0 = 33023.
    /// </summary>
    private int ColorRefFromColor(int r, int g, int b)
    {
        int result = r;
        int tmpG = g << 8;
        int tmpB = b << 16;
        int res = result | tmpG | tmpB;
        return res;
    }

    private int ColorRefFromColor(Color color)
    {
        int r = color.R;
        int g = color.G;
        int b = color.B;
        return ColorRefFromColor(r, g, b);
    }

    /// <summary>
    /// brush must be a PdfSolidBrush. Otherwise the as cast yields null and reading its Color
    /// throws. The text color and background color both take the brush color.
    /// </summary>
    public void SetBaseStyle(string str, PdfFontBase font, PdfBrush brush)
    {
        m_font = new Font(font.Name, font.Size, (FontStyle)font.Style);
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        m_color = solidBrush.Color;
        m_backcolor = solidBrush.Color;

        RenderHtml(str);
    }

    public void RenderHtml(string markup)
    {
        TtfHeader charfmt;
        ParaFormat parafmt;
        string str;
        int count;
        int size;

        // Starts from the control's current formats, so attributes the markup never touches keep
        // their present values.
        charfmt = GetCharFormatAll();
        parafmt = GetParaFormatAll();

        if (initFontSize == 0)
        {
            // A 10 pt base font gives initFontSize = 10 * 20 = 200 twips.
            initFontSize = (int)m_font.Size;
            initFontSize *= fontratio;
        }

        str = m_font.Name;

        count = ColorRefFromColor(m_color.Red, m_color.Green, m_color.Blue);
        size = (int)m_font.Size;
        size *= fontratio;

        // The face buffer holds 32 chars. At most 31 are copied, so the last char stays '\0' as a
        // terminator.
        charfmt.Names = new char[32];
        str.CopyTo(0, charfmt.Names, 0, Math.Min(31, str.Length));
        charfmt.Reserved = count;
        charfmt.Flags = size;
        // Checksum acts as the CFM_ mask and Magic as the CFE_ effects. Clearing CFE_AUTOCOLOR
        // makes the control use the color in Reserved.
        charfmt.Checksum |= CFM_FACE | CFM_COLOR | CFM_SIZE;
        charfmt.Magic &= ~CFE_AUTOCOLOR;

        HideSelection = true;
        BeginUpdate();

        // Three substitutions run on the raw markup before parsing, so the result can be loaded as
        // XML.
        markup = markup.Replace(PdfName.br, PdfName.br_r);
        markup = markup.Replace(PdfName.lt, PdfName.le);
        markup = markup.Replace(PdfName.gt, PdfName.ge);

        // Wrapping the markup gives the fragment a single root element. LoadXml throws
        // XmlException if the result is still not well-formed XML.
        string xmlstr = PdfName.me + markup + PdfName.mee;
        XmlDocument xmldoc = new XmlDocument();//定义xml文档
        // With no resolver, external resources named in the markup are not fetched. Preserving
        // whitespace keeps spaces between elements as text nodes, which are rendered.
        xmldoc.XmlResolver = null;
        xmldoc.PreserveWhitespace = true;
        xmldoc.LoadXml(xmlstr);//载入xml字符串

        // charfmt and parafmt are shared across all top-level nodes. After each one the color is
        // reset to m_backcolor, so the next node does not inherit a color set inside the previous
        // one.
        foreach (XmlNode node in xmldoc.ChildNodes[0].ChildNodes)//遍历根节点的子节
        {
            RenderNode(node, ref charfmt, ref parafmt);
            isborder = false;
            count = ColorRefFromColor((Color)m_backcolor);
            charfmt.Reserved = count;
        }

        // The caret moves to the end with an empty selection, so the next insert appends.
        SelectionStart = TextLength + 1;
        SelectionLength = 0;
        EndUpdate();

        HideSelection = false;
    }

    /// <summary>
    /// Inserts text at the end of the control, applying the formats gathered from this node's
    /// ancestors and earlier siblings. Changes to charfmt and parafmt go back to the caller through
    /// ref, which is how styling flows into later nodes.
    /// </summary>
    internal void RenderNode(XmlNode node, ref TtfHeader charfmt, ref ParaFormat parafmt)
    {
        int key = 4;
        Int32 halign;
        string align = null;

        if (dicAlign == null) InitAlign();

        // fontSize goes back to the base size when the previous sibling, or the parent of a first
        // child, has a given name. This undoes a size taken from an attribute.
        if (node.PreviousSibling != null)
        {
            if (node.PreviousSibling.Name == PdfNamedAction.b("", key))
            {
                fontSize = initFontSize;
                charfmt.Flags = fontSize;
            }
        }
        else if (node.ParentNode != null)
        {
            if (node.ParentNode.Name == PdfNamedAction.b("", key))
            {
                fontSize = initFontSize;
                charfmt.Flags = fontSize;
            }
            else if (node.ParentNode.Name == PdfNamedAction.b("", key))
            {
                fontSize = initFontSize;
                charfmt.Flags = fontSize;
            }
        }

        // Names are lowercased to match the dicAlign keys, so element names match regardless of
        // case.
        align = node.Name.ToLower();
        char[] exceptedValues = { ' ', '\0' };
        HideSelection = true;//隐藏修改
        BeginUpdate();

        if (align != null && dicAlign.TryGetValue(align, out halign))
        {
            switch (halign)
            {
                case 0:
                    if (node.Attributes != null)
                    {
                        // Begins with the face, color and size already in charfmt; each recognised
                        // attribute replaces one of them.
                        string face = new string(charfmt.Names);
                        int color = charfmt.Reserved;
                        int size = charfmt.Flags;

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            string attributeName = attribute.Name.ToLower();
                            // Trims spaces and the '\0' padding of the 32-char buffer, so a face
                            // that is not replaced can be copied back without padding.
                            face = face.Trim(exceptedValues);
                            if (attributeName == null)
                                continue;

                            if (attributeName == PdfNamedAction.b("", key))
                            {
                                // '#RRGGBB' is parsed as three hex byte pairs. For example,
                                // "#FF8000" gives (255, 128, 0), or COLORREF 33023. A parse
                                // failure is swallowed, and the previous color stays.
                                if (attribute.Value[0] == '#')
                                {
                                    try
                                    {
                                        Color hexColor = Color.FromArgb(
                                            (byte)int.Parse(attribute.Value.Substring(1, 2), NumberStyles.HexNumber),
                                            (byte)int.Parse(attribute.Value.Substring(3, 2), NumberStyles.HexNumber),
                                            (byte)int.Parse(attribute.Value.Substring(5, 2), NumberStyles.HexNumber));
                                        color = ColorRefFromColor(hexColor);
                                        m_color = (PdfRGBColor)hexColor;
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    Color namedColor = Color.FromName(attribute.Value);
                                    color = ColorRefFromColor(namedColor);
                                    m_color = (PdfRGBColor)namedColor;
                                }
                            }
                            else if (attributeName == PdfNamedAction.b("", key))
                            {
                                // int.Parse throws on a non-integer value, and that exception is
                                // not caught here. "7" gives 700, which is stored in fontSize so
                                // it outlives this node.
                                size = int.Parse(attribute.Value);
                                size *= 100;
                                fontSize = size;
                            }
                            else if (attributeName == PdfNamedAction.b("", key))
                            {
                                face = attribute.Value;
                            }
                        }

                        charfmt.Names = new char[32];
                        face.CopyTo(0, charfmt.Names, 0, Math.Min(31, face.Length));
                        charfmt.Reserved = color;
                        // A size taken from an attribute, even on an earlier node, wins over the
                        // size read from charfmt.
                        if (fontSize != 0)
                            charfmt.Flags = fontSize;
                        else
                            charfmt.Flags = size;
                        charfmt.Checksum |= CFM_FACE | CFM_COLOR | CFM_SIZE;
                        charfmt.Magic &= ~CFE_AUTOCOLOR;
                    }
                    tag += PdfNamedAction.b("", key);
                    break;

                case 1:
                    // Weight 700 is set along with the bold effect. It goes back to 400 when the
                    // effect is cleared after a text insert.
                    charfmt.Checksum |= CFM_BOLD | CFM_WEIGHT;
                    charfmt.Magic |= CFE_BOLD;
                    charfmt.Weight = 700;
                    tag += PdfNamedAction.b("", key);
                    break;

                case 2:
                    charfmt.Checksum |= CFM_ITALIC;
                    charfmt.Magic |= CFE_ITALIC;
                    tag += PdfNamedAction.b("", key);
                    break;

                case 3:
                    // With CFM_UNDERLINETYPE in the mask, Red is set to 1 along with the underline
                    // effect.
                    charfmt.Checksum |= CFM_UNDERLINE | CFM_UNDERLINETYPE;
                    charfmt.Magic |= CFE_UNDERLINE;
                    charfmt.Red = 1;
                    tag += PdfNamedAction.b("", key);
                    break;

                case 4:
                    charfmt.Checksum |= CFM_STRIKEOUT;
                    charfmt.Magic |= CFE_STRIKEOUT;
                    tag += PdfNamedAction.b("", key);
                    break;

                case 5:
                    parafmt.Mask = PFM_ALIGNMENT | PFM_NUMBERING;
                    parafmt.Alignment = 1;
                    parafmt.Numbering = 0;
                    break;

                case 6:
                    // Superscript and subscript share the CFM_SUPERSCRIPT mask, which covers both
                    // effect bits.
                    charfmt.Checksum |= CFM_SUPERSCRIPT;
                    charfmt.Magic |= CFE_SUPERSCRIPT;
                    tag += PdfNamedAction.b("", key);
                    break;

                case 7:
                    charfmt.Checksum |= CFM_SUPERSCRIPT;
                    charfmt.Magic |= CFE_SUBSCRIPT;
                    tag += PdfNamedAction.b("", key);
                    break;

                case 8:
                    if (node.Attributes != null)
                    {
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            string attributeName = attribute.Name.ToLower();
                            if (attributeName == null || attributeName != PdfNamedAction.b("", key))
                                continue;

                            // IndexOf must be greater than 0, so a match at the very start of the
                            // value is not counted. The first match sets alignment 1, 2 or 3.
                            if (attribute.Value.IndexOf(PdfNamedAction.b("", key)) > 0)
                            {
                                parafmt.Mask |= PFM_ALIGNMENT;
                                parafmt.Alignment = 1;
                            }
                            else if (attribute.Value.IndexOf(PdfNamedAction.b("", key)) > 0)
                            {
                                parafmt.Mask |= PFM_ALIGNMENT;
                                parafmt.Alignment = 2;
                            }
                            else if (attribute.Value.IndexOf(PdfNamedAction.b("", key)) > 0)
                            {
                                parafmt.Mask |= PFM_ALIGNMENT;
                                parafmt.Alignment = 3;
                            }
                        }
                    }
                    tag += PdfNamedAction.b("", key);
                    break;

                case 9:
                    // The numbering bit is added only when numbering is not already 1, so nested
                    // items do not change it again.
                    if (parafmt.Numbering != 1)
                    {
                        parafmt.Mask |= PFM_NUMBERING;
                        parafmt.Numbering = 1;
                    }
                    tag += PdfNamedAction.b("", key);
                    break;
            }
        }

        string xml;
        int start;
        if (node.Name == PdfNamedAction.b("", key))
        {
            // The filtered text is inserted, then selected back from the saved start so both
            // formats can be applied to it.
            xml = filter(node.OuterXml);
            start = this.SelectionStart;
            this.SelectedText = xml;
            this.SelectionStart = start;
            this.SelectionLength = node.OuterXml.Length;

            SetSelectionParaFormat(parafmt);
            SetSelectionCharFormat(charfmt);

            // The caret returns to the end so the next node appends after this text.
            this.SelectionStart = this.TextLength + 1;
            this.SelectionLength = 0;

            // Effects whose element names were gathered in tag are cleared after the insert. Text
            // that follows the closing element then loses them, while charfmt keeps its other
            // settings.
            if (tag.IndexOf(PdfNamedAction.b("", key)) >= 0)
            {
                charfmt.Magic &= ~CFE_BOLD;
                charfmt.Weight = 400;
            }
            if (tag.IndexOf(PdfNamedAction.b("", key)) >= 0)
            {
                charfmt.Magic &= ~CFE_ITALIC;
            }
            if (tag.IndexOf(PdfNamedAction.b("", key)) >= 0)
            {
                charfmt.Magic &= ~CFE_UNDERLINE;
            }
            if (tag.IndexOf(PdfNamedAction.b("", key)) >= 0)
            {
                charfmt.Magic &= ~CFE_STRIKEOUT;
            }
            if (tag.IndexOf(PdfNamedAction.b("", key)) >= 0)
            {
                charfmt.Magic &= ~CFE_SUPERSCRIPT;
            }
            if (tag.IndexOf(PdfNamedAction.b("", key)) >= 0)
            {
                charfmt.Magic &= ~CFE_SUBSCRIPT;
            }
            if (tag.IndexOf(PdfNamedAction.b("", key)) >= 0)
            {
                // Restores the base face and m_color after an element that changed the face, color
                // or size.
                string name = m_font.Name;
                charfmt.Names = new char[32];
                name.CopyTo(0, charfmt.Names, 0, Math.Min(31, name.Length));
                charfmt.Reserved = ColorRefFromColor((Color)m_color);
                charfmt.Checksum |= CFM_FACE | CFM_COLOR | CFM_SIZE;
                charfmt.Magic &= ~CFE_AUTOCOLOR;
            }
            // Clearing tag marks that the pending style changes have now been applied to inserted
            // text.
            tag = "";
        }
        else if (node.Name == PdfNamedAction.b("", key))
        {
            // This branch inserts OuterXml as it stands, without filter, and applies no format.
            start = this.SelectionStart;
            this.SelectedText = node.OuterXml;
            this.SelectionStart = start;
            this.SelectionLength = node.OuterXml.Length;
            this.SelectionStart = this.TextLength + 1;
            this.SelectionLength = 0;
        }

        if (node.HasChildNodes == false)
        {
            return;
        }

        foreach (XmlNode n in node.ChildNodes)
        {
            // With nothing pending in tag, a child of one of these elements starts from the base
            // face and the m_backcolor color.
            if ((n.ParentNode.Name == PdfNamedAction.b("", key)
                || n.ParentNode.Name == PdfNamedAction.b("", key)
                || n.ParentNode.Name == PdfNamedAction.b("", key)
                || n.ParentNode.Name == PdfNamedAction.b("", key))
                && tag == "")
            {
                string name = m_font.Name;
                charfmt.Names = new char[32];
                name.CopyTo(0, charfmt.Names, 0, Math.Min(31, name.Length));
                charfmt.Reserved = ColorRefFromColor((Color)m_backcolor);
                charfmt.Checksum |= CFM_FACE | CFM_COLOR | CFM_SIZE;
                charfmt.Magic &= ~CFE_AUTOCOLOR;
            }

            isborder = true;
            // Each child's name is appended before recursing, so its effects can be cleared once
            // its text is inserted.
            tag += n.Name;
            RenderNode(n, ref charfmt, ref parafmt);
        }
    }

    /// <summary>
    /// Three substitutions run on text before it is inserted, and this method returns the result.
    /// </summary>
    private string filter(string str)
    {
        str = str.Replace(PdfName.amp, PdfName.amp_r);
        str = str.Replace(PdfName.nbsp, PdfName.nbsp_r);
        str = str.Replace(PdfName.quot, PdfName.quot_r);
        return str;
    }
}
