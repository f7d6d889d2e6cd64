/*
 * Turns a small tagged markup string into formatted text inside a Win32 rich edit control by
 * sending native character and paragraph format messages. SetFontAndBrush or LoadHtml sets up a
 * base face, size and color, parses the markup as XML, and walks each top-level node through
 * ApplyNodeFormat. ApplyNodeFormat recurses through child nodes, changing one shared CharFormat
 * and ParaFormat passed by reference, so a format set by a node carries on to later nodes until it
 * is cleared. Text is appended at the end of the control and then selected so the current formats
 * apply to it. Redraw is suspended through a nesting counter while text is inserted.
 */
#region Using Directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using LanvoDex.Graphics;
using System.Runtime.InteropServices;
using System.Collections.Generic;
#endregion

#region RichTextBox Helper class
[ToolboxItem(false)]
internal class HtmlRichTextBox : RichTextBox
{
    #region Native constants

    /// <summary>
    /// Window message numbers and format mask/effect bits passed to the rich edit control; the
    /// names follow the Win32 rich edit API.
    /// </summary>
    private const int WM_SETREDRAW = 11;
    private const int EventMaskMessage = 1073;
    private const int EM_GETCHARFORMAT = 1082;
    private const int EM_GETPARAFORMAT = 1085;
    private const int EM_SETCHARFORMAT = 1092;
    private const int EM_SETPARAFORMAT = 1095;
    private const int EM_SETTYPOGRAPHYOPTIONS = 1226;

    private const uint PFM_ALIGNMENT = 0x8;
    private const uint PFM_NUMBERING = 0x20;
    private const short PFA_LEFT = 1;
    private const short PFA_RIGHT = 2;
    private const short PFA_CENTER = 3;

    private const uint CFM_BOLD = 0x1;
    private const uint CFM_ITALIC = 0x2;
    private const uint CFM_UNDERLINE = 0x4;
    private const uint CFM_STRIKEOUT = 0x8;
    /// <summary>
    /// The CFM_SUBSCRIPT mask covers both the subscript and superscript effect bits (0x10000 |
    /// 0x20000), so one mask serves either effect.
    /// </summary>
    private const uint CFM_SUBSCRIPT = 0x30000;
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

    #endregion

    #region Format access

    /// <summary>
    /// Gets the alignment of the current paragraph.
    /// </summary>
    public TextAlign GetAlignment()
    {
        ParaFormat paraformat = new ParaFormat();
        // The native control reads the Size field to tell which structure version it was given, so
        // it must be set before every send.
        paraformat.Size = Marshal.SizeOf(paraformat);
        // Get alignment from richedit control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETPARAFORMAT, 1, ref paraformat);

        // Return requested item
        if ((paraformat.Mask & PFM_ALIGNMENT) != 0)
            return (TextAlign)paraformat.Alignment;
        else
            return TextAlign.Left;
    }

    /// <summary>
    /// Sets the alignment of the current paragraph.
    /// </summary>
    public void SetAlignment(TextAlign value)
    {
        // Allocate and initialize PARAFORMAT2 structure
        ParaFormat paraformat = new ParaFormat();
        // Only PFM_ALIGNMENT is set in the mask, so the control changes the alignment alone and
        // leaves other paragraph attributes as they are.
        paraformat.Size = Marshal.SizeOf(paraformat);
        paraformat.Mask = PFM_ALIGNMENT;
        paraformat.Alignment = (short)value;
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETPARAFORMAT, 1, ref paraformat);
    }

    /// <summary>
    /// Gets the paragraph format of the selection.
    /// </summary>
    public ParaFormat GetParagraphFormat()
    {
        // Allocate and initialize PARAFORMAT2 structure
        ParaFormat paraformat = new ParaFormat();
        paraformat.Size = Marshal.SizeOf(paraformat);

        // Get paraformat attributes from richedit control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETPARAFORMAT, 1, ref paraformat);

        // The returned Mask shows which fields the control filled in; callers should check it
        // before trusting a field.
        return paraformat;
    }

    /// <summary>
    /// Sets the paragraph format of the selection.
    /// </summary>
    public void SetParagraphFormat(ParaFormat value)
    {
        // Get the size of PARAFORMAT2 structure
        ParaFormat paraformat = value;
        // Size is overwritten here, so callers can pass a structure built with any Size value.
        paraformat.Size = Marshal.SizeOf(paraformat);

        // Send EM_SETPARAFORMAT message to the control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETPARAFORMAT, 1, ref paraformat);
    }

    /// <summary>
    /// Gets the paragraph format with flag 4.
    /// </summary>
    public ParaFormat GetParagraphFormatAlt()
    {
        // Allocate and initialize PARAFORMAT2 structure
        ParaFormat paraformat = new ParaFormat();
        // Same as GetParagraphFormat except that 4 is passed as wParam instead of 1.
        paraformat.Size = Marshal.SizeOf(paraformat);

        // Get paraformat attributes from richedit control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETPARAFORMAT, 4, ref paraformat);

        return paraformat;
    }

    /// <summary>
    /// Sets the paragraph format with flag 4.
    /// </summary>
    public void SetParagraphFormatAlt(ParaFormat value)
    {
        // Get the size of PARAFORMAT2 structure
        ParaFormat paraformat = value;
        // Same as SetParagraphFormat except that 4 is passed as wParam instead of 1.
        paraformat.Size = Marshal.SizeOf(paraformat);

        // Send EM_SETPARAFORMAT message to the control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETPARAFORMAT, 4, ref paraformat);
    }

    /// <summary>
    /// Gets the character format of the selection.
    /// </summary>
    public CharFormat GetCharFormat()
    {
        // Allocate and initialize CHARFORMAT2 structure
        CharFormat charformat = new CharFormat();
        // Filled the same way as GetParagraphFormat, with the CHARFORMAT2-style structure.
        charformat.Size = Marshal.SizeOf(charformat);

        // Get charformat attributes from richedit control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETCHARFORMAT, 1, ref charformat);

        return charformat;
    }

    /// <summary>
    /// Sets the character format of the selection.
    /// </summary>
    public void SetCharFormat(CharFormat value)
    {
        // Get the size of CHARFORMAT2 structure
        CharFormat charformat = value;
        // Only the attributes whose bits are set in Mask are applied by the control.
        charformat.Size = Marshal.SizeOf(charformat);

        // Send EM_SETCHARFORMAT message to the control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETCHARFORMAT, 1, ref charformat);
    }

    /// <summary>
    /// Gets the character format with flag 4.
    /// </summary>
    public CharFormat GetCharFormatAlt()
    {
        // Allocate and initialize CHARFORMAT2 structure
        CharFormat charformat = new CharFormat();
        // LoadHtml uses this variant to seed the running character format before parsing.
        charformat.Size = Marshal.SizeOf(charformat);

        // Get charformat attributes from richedit control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_GETCHARFORMAT, 4, ref charformat);

        return charformat;
    }

    /// <summary>
    /// Sets the character format with flag 4.
    /// </summary>
    public void SetCharFormatAlt(CharFormat value)
    {
        // Get the size of CHARFORMAT2 structure
        CharFormat charformat = value;
        // Same as SetCharFormat except that 4 is passed as wParam instead of 1.
        charformat.Size = Marshal.SizeOf(charformat);

        // Send EM_SETCHARFORMAT message to the control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETCHARFORMAT, 4, ref charformat);
    }

    /// <summary>
    /// Suspends redrawing of the control.
    /// </summary>
    public void BeginUpdate()
    {
        // Stop redrawing:
        suspendCounter++;
        // Calls nest: only the first call saves state and stops painting. For example, two
        // BeginUpdate calls leave the counter at 2, and painting resumes only after two EndUpdate
        // calls.
        if (suspendCounter > 1)
            return;

        // Stop painting
        savedEventMask = NativeMethods.SendMessage(new HandleRef(this, this.Handle), EventMaskMessage, 0, 0);
        // The event mask value read just above is kept in savedEventMask so EndUpdate can send it
        // back.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), WM_SETREDRAW, 0, 0);
    }

    /// <summary>
    /// Resumes redrawing of the control.
    /// </summary>
    public void EndUpdate()
    {
        // Decrement flag:
        suspendCounter--;
        // Returns while outer BeginUpdate calls are still open; only the call that brings the
        // counter back to zero restores painting.
        if (suspendCounter > 0)
            return;

        // Resume painting
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), WM_SETREDRAW, 1, 0);
        // Sends back the event mask saved by the outermost BeginUpdate.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EventMaskMessage, 0, savedEventMask);
    }

    /// <summary>
    /// Tells whether redrawing is suspended.
    /// </summary>
    public bool IsUpdating()
    {
        // True while any BeginUpdate has not yet been matched by EndUpdate.
        return (suspendCounter != 0);
    }

    #endregion

    #region Fields
    /// <summary>
    /// Nesting depth of BeginUpdate calls; painting is suspended while it is above zero.
    /// </summary>
    private int suspendCounter;
    /// <summary>
    /// Value saved by the outermost BeginUpdate and sent back by the matching EndUpdate.
    /// </summary>
    private int savedEventMask;
    /// <summary>
    /// Running text made of the names of child nodes met during recursion; emptied after a text
    /// node is written.
    /// </summary>
    private string openTags;
    private bool inChildNode;
    /// <summary>
    /// Maps lower-cased tag names to the case numbers of the switch in ApplyNodeFormat; built
    /// lazily on first use.
    /// </summary>
    private Dictionary<string, int> tagIndices;
    private Font baseFont;
    private PdfRGBColor currentColor;
    private PdfRGBColor baseColor;
    /// <summary>
    /// Base font height in twips, worked out once on the first LoadHtml call and reused after that.
    /// </summary>
    private int baseSize;
    /// <summary>
    /// Running font height in twips; when nonzero it takes precedence over a size read from
    /// attributes.
    /// </summary>
    private int fontSize;
    /// <summary>
    /// Multiplier from points to the twip units the control uses for Height; set to 20 in the
    /// constructor.
    /// </summary>
    private int sizeFactor;
    #endregion

    #region event

    /// <summary>
    /// Runs each time the native window is created, including re-creation, so the typography option
    /// is sent again on each new handle.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        // The base call must run first so that Handle refers to the new window when the message is
        // sent.
        base.OnHandleCreated(e);
        // Enable advanced typography for the rich text box control.
        NativeMethods.SendMessage(new HandleRef(this, this.Handle), EM_SETTYPOGRAPHYOPTIONS, 1, 1);
    }
    #endregion

    #region Method

    /// <summary>
    /// Bitwise convert integer RGB to Color object
    /// </summary>
    private Color ColorFromRgb(int i)
    {
        // Undoes ToRgb: the low byte is red, the next byte green and the third byte blue.
        byte r = (byte)i;
        byte g = (byte)(i >> 8);
        byte b = (byte)(i >> 16);
        return Color.FromArgb(r, g, b);
    }

    private void InitTagIndices()
    {
        // The index numbers are not contiguous; the switch in ApplyNodeFormat selects its cases by
        // these values.
        tagIndices = new Dictionary<string, int>(10);
        tagIndices.Add("right", 0);
        tagIndices.Add("left", 1);
        tagIndices.Add("center", 2);
        tagIndices.Add("top", 3);
        tagIndices.Add("baseline", 4);
        tagIndices.Add("middle", 6);
        tagIndices.Add("bottom", 7);
        tagIndices.Add("sub", 8);
        tagIndices.Add("super", 9);
    }

    /// <summary>
    /// Bitwise convert RGB components to integer RGB
    /// </summary>
    private int ToRgb(int r, int g, int b)
    {
        // Packs the components into the Win32 COLORREF layout 0x00BBGGRR. For example, r=0x12,
        // g=0x34, b=0x56 gives 0x563412.
        int red = r;
        int green = g << 8;
        int blue = b << 16;
        return red | green | blue;
    }

    /// <summary>
    /// Bitwise convert Color object to integer RGB
    /// </summary>
    private int ColorToRgb(Color color)
    {
        return ToRgb(color.R, color.G, color.B);
    }
    #endregion

    #region Html Members

    /// <summary>
    /// Sets the base font and color from the PDF font and brush, then appends the markup through
    /// LoadHtml. The brush is read as a PdfSolidBrush.
    /// </summary>
    public void SetFontAndBrush(string text, PdfFontBase font, PdfBrush brush)
    {
        // Set Font
        baseFont = new Font(font.Name, font.Size, (FontStyle)((int)font.Style));

        // Set Color
        PdfSolidBrush sBrush = brush as PdfSolidBrush;
        // currentColor changes as color attributes are read; baseColor stays fixed and is used to
        // reset the color after each top-level node.
        currentColor = sBrush.Color;
        baseColor = sBrush.Color;
        // Invokes Add method for appending text to the RichTextBox
        LoadHtml(text);
    }

    /// <summary>
    /// Appends the formatted markup text to the control.
    /// </summary>
    /// <param name="text">The markup text to be added.</param>
    public void LoadHtml(string text)
    {
        // The running formats start from what the control reports and are then changed by each
        // node; they are passed by reference so changes carry on between nodes.
        CharFormat charformat = this.GetCharFormatAlt();
        ParaFormat paraformat = this.GetParagraphFormatAlt();
        // Worked out only once: with a 12-point base font and sizeFactor 20, baseSize becomes 240
        // twips. Later calls keep that value even if the base font changes.
        if (baseSize == 0)
        {
            baseSize = (int)baseFont.Size;
            baseSize *= sizeFactor;
        }

        string formattedText = baseFont.Name;
        // Color components are packed into COLORREF order before being stored in TextColor.
        int tempcolor = this.ToRgb((int)currentColor.Red, (int)currentColor.Green, (int)currentColor.Blue);
        int tempSize = (int)baseFont.Size;
        tempSize *= sizeFactor;
        charformat.FaceName = new char[32];
        // At most 31 characters are copied into the 32-slot array, so the last slot stays '\0' as
        // the native string terminator.
        formattedText.CopyTo(0, charformat.FaceName, 0, Math.Min(31, formattedText.Length));
        charformat.TextColor = tempcolor;
        charformat.Height = tempSize;
        charformat.Mask |= CFM_COLOR | CFM_SIZE | CFM_FACE;
        // Clears the auto-color effect; while it is set the control ignores TextColor.
        charformat.Effects &= ~(CFE_AUTOCOLOR);

        this.HideSelection = true;
        this.BeginUpdate();
        text = text.Replace("<", "<");
        text = text.Replace(">", ">");
        text = text.Replace(" ", " ");
        string strXML = "" + text + "";
        XmlDocument doc = new XmlDocument();
        // With no resolver, the parser does not fetch external resources named by the markup.
        doc.XmlResolver = null;
        // Keeps whitespace-only text so spaces between tags reach the control.
        doc.PreserveWhitespace = true;
        doc.LoadXml(strXML);
        // Walks the children of the root element. After each one, the color returns to baseColor
        // and inChildNode is cleared, so a color set inside one top-level node does not reach the
        // next.
        foreach (XmlNode n in doc.ChildNodes[0].ChildNodes)
        {
            ApplyNodeFormat(n, ref charformat, ref paraformat);
            inChildNode = false;
            int colorx = this.ColorToRgb(baseColor);
            charformat.TextColor = colorx;
        }
        // Undo the Hiding
        this.SelectionStart = this.TextLength + 1;
        this.SelectionLength = 0;
        this.EndUpdate();
        this.HideSelection = false;
    }

    /// <summary>
    /// ApplyNodeFormat function.
    /// </summary>
    /// <remarks>
    /// I'm using this recrusive function in order to evaluate all nodes of
    /// The XmlDocument that being passed. By doing so, we can insure the cases
    /// where one or more nodes are embedded in the other one.
    /// </remarks>
    internal void ApplyNodeFormat(XmlNode n, ref CharFormat charformat, ref ParaFormat paraformat)
    {
        // tagIndices is built on first use, so ApplyNodeFormat can also be called without going
        // through LoadHtml first.
        if (tagIndices == null)
        {
            InitTagIndices();
        }
        // The running size goes back to baseSize when the previous sibling or, for a first child,
        // the parent has the checked name.
        if (n.PreviousSibling != null)
        {
            if (n.PreviousSibling.Name == "")
            {
                fontSize = baseSize;
                charformat.Height = fontSize;
            }
        }
        else if (n.ParentNode != null)
        {
            if (n.ParentNode.Name == "" || n.ParentNode.Name == "")
            {
                fontSize = baseSize;
                charformat.Height = fontSize;
            }
        }

        // Tag lookup ignores case because the name is lower-cased first.
        string tagName = n.Name.ToLower();
        char[] charsToTrim = new char[] { ' ', '\0' };
        this.HideSelection = true;
        this.BeginUpdate();

        int tagIndex;
        if (tagName != null && tagIndices.TryGetValue(tagName, out tagIndex))
        {
            // Each case changes the running formats and records the tag in openTags; a node whose
            // name is not in tagIndices skips the switch and only reaches the text and recursion
            // steps below.
            switch (tagIndex)
            {
                case 0:
                    if (n.Attributes != null)
                    {
                        // Starts from the current face, color and height, so any attribute not
                        // given keeps its present value.
                        string strName = new string(charformat.FaceName);
                        int iColor = charformat.TextColor;
                        int iSize = charformat.Height;

                        foreach (XmlAttribute att in n.Attributes)
                        {
                            strName = strName.Trim(charsToTrim);
                            switch (att.Name.ToLower())
                            {
                                case "color":
                                    // A value starting with '#' is read as six hex digits in RR GG
                                    // BB order. For example, "#FF8000" gives 255,128,0, which
                                    // ToRgb stores as 0x0080FF. Parse errors are caught and leave
                                    // the color unchanged.
                                    if (att.Value[0] == '#')
                                    {
                                        try
                                        {
                                            Color color = Color.FromArgb(byte.Parse(att.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber), byte.Parse(att.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber), byte.Parse(att.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber));
                                            iColor = this.ColorToRgb(color);
                                            currentColor = color;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else
                                    {
                                        // Any other value is looked up as a named System.Drawing
                                        // color.
                                        Color useableColor = Color.FromName(att.Value);
                                        iColor = this.ColorToRgb(useableColor);
                                        currentColor = useableColor;
                                    }
                                    break;
                                case "size":
                                    // The number is scaled by 100, so size="3" gives a height of
                                    // 300. Text that is not a number makes int.Parse throw, and
                                    // nothing here catches it.
                                    iSize = int.Parse(att.Value);
                                    iSize *= 100;
                                    fontSize = iSize;
                                    break;
                                case "face":
                                    strName = att.Value;
                                    break;
                            }
                        }

                        charformat.FaceName = new char[32];
                        strName.CopyTo(0, charformat.FaceName, 0, Math.Min(31, strName.Length));
                        charformat.TextColor = iColor;
                        // A running fontSize left by an earlier node or attribute wins over iSize;
                        // iSize is used only while fontSize is zero.
                        if (fontSize != 0)
                        {
                            charformat.Height = fontSize;
                        }
                        else
                        {
                            charformat.Height = iSize;
                        }
                        charformat.Mask |= CFM_COLOR | CFM_SIZE | CFM_FACE;
                        charformat.Effects &= ~(CFE_AUTOCOLOR);
                    }
                    openTags += "";
                    break;
                case 1:
                    // Sets both the bold effect and an explicit weight of 700; the weight goes
                    // back to 400 after the next text node is written.
                    charformat.Mask |= CFM_BOLD | CFM_WEIGHT;
                    charformat.Effects |= CFE_BOLD;
                    charformat.Weight = 700;
                    openTags += "";
                    break;
                case 2:
                    charformat.Mask |= CFM_ITALIC;
                    charformat.Effects |= CFE_ITALIC;
                    openTags += "";
                    break;
                case 3:
                    charformat.Mask |= CFM_UNDERLINE | CFM_UNDERLINETYPE;
                    charformat.Effects |= CFE_UNDERLINE;
                    charformat.UnderlineType = 1;
                    openTags += "";
                    break;
                case 4:
                    charformat.Mask |= CFM_STRIKEOUT;
                    charformat.Effects |= CFE_STRIKEOUT;
                    openTags += "";
                    break;
                case 5:
                    // Assigns the mask instead of adding to it, so alignment and numbering become
                    // the only paragraph fields this format applies.
                    paraformat.Mask = PFM_NUMBERING | PFM_ALIGNMENT;
                    paraformat.Alignment = PFA_LEFT;
                    paraformat.Numbering = 0;
                    break;
                case 6:
                    charformat.Mask |= CFM_SUBSCRIPT;
                    // Sets the superscript effect under the shared subscript mask; clearing it
                    // later removes only this bit.
                    charformat.Effects |= CFE_SUPERSCRIPT;
                    openTags += "";
                    break;
                case 7:
                    charformat.Mask |= CFM_SUBSCRIPT;
                    charformat.Effects |= CFE_SUBSCRIPT;
                    openTags += "";
                    break;
                case 8:
                    if (n.Attributes != null)
                    {
                        foreach (XmlAttribute att in n.Attributes)
                        {
                            switch (att.Name.ToLower())
                            {
                                case "align":
                                    // Checks the value by substring, in the order right, left,
                                    // center, and the first word found decides the alignment; a
                                    // value containing none of them leaves the alignment
                                    // unchanged.
                                    if (att.Value.IndexOf("right") >= 0)
                                    {
                                        paraformat.Mask |= PFM_ALIGNMENT;
                                        paraformat.Alignment = PFA_LEFT;
                                    }
                                    else if (att.Value.IndexOf("left") >= 0)
                                    {
                                        paraformat.Mask |= PFM_ALIGNMENT;
                                        paraformat.Alignment = PFA_RIGHT;
                                    }
                                    else if (att.Value.IndexOf("center") >= 0)
                                    {
                                        paraformat.Mask |= PFM_ALIGNMENT;
                                        paraformat.Alignment = PFA_CENTER;
                                    }
                                    break;
                            }
                        }
                    }
                    openTags += "";
                    break;
                case 9:
                    // Numbering is switched on only once; if it is already 1, the mask is left as
                    // it is.
                    if (paraformat.Numbering != 1)
                    {
                        paraformat.Mask |= PFM_NUMBERING;
                        paraformat.Numbering = 1;
                    }
                    openTags += "";
                    break;
            }
        }

        if (n.Name == "")
        {
            // Inserts the node's text at the caret and selects exactly the inserted span, so the
            // paragraph and character formats apply only to it. The caret then moves to the end.
            int selStart = this.SelectionStart;
            this.SelectedText = UnescapeXml(n.OuterXml);
            this.SelectionStart = selStart;
            this.SelectionLength = n.OuterXml.Length;
            this.SetParagraphFormat(paraformat);
            this.SetCharFormat(charformat);
            this.SelectionStart = this.TextLength + 1;
            this.SelectionLength = 0;

            if (openTags.IndexOf("") >= 0)
            {
                // After the text is written, the effect bits are cleared one by one and the weight
                // goes back to 400, so these effects do not spread to the next text node.
                charformat.Effects &= ~(CFE_BOLD);
                charformat.Weight = 400;
            }
            if (openTags.IndexOf("") >= 0)
            {
                charformat.Effects &= ~(CFE_ITALIC);
            }
            if (openTags.IndexOf("") >= 0)
            {
                charformat.Effects &= ~(CFE_UNDERLINE);
            }
            if (openTags.IndexOf("") >= 0)
            {
                charformat.Effects &= ~(CFE_STRIKEOUT);
            }
            if (openTags.IndexOf("") >= 0)
            {
                charformat.Effects &= ~(CFE_SUPERSCRIPT);
            }
            if (openTags.IndexOf("") >= 0)
            {
                charformat.Effects &= ~(CFE_SUBSCRIPT);
            }
            if (openTags.IndexOf("") >= 0)
            {
                ApplyBaseFont(ref charformat, currentColor);
            }
            // Empties openTags so the next group of child names starts fresh.
            openTags = "";
        }
        else if (n.Name == "")
        {
            int selStart = this.SelectionStart;
            // Written without applying the running formats, so this text takes whatever format the
            // control already has at the caret.
            this.SelectedText = n.OuterXml;
            this.SelectionStart = selStart;
            this.SelectionLength = n.OuterXml.Length;
            this.SelectionStart = this.TextLength + 1;
            this.SelectionLength = 0;
        }

        // Children are processed in document order with the same ref structures, so a format set
        // by one child stays in effect for later siblings unless it is cleared.
        foreach (XmlNode n1 in n.ChildNodes)
        {
            string parentName = n1.ParentNode.Name;
            if ((parentName == "" || parentName == "" || parentName == "" || parentName == "") && openTags == "")
            {
                // Resets face and color to the base only when no tags are recorded as open.
                ApplyBaseFont(ref charformat, baseColor);
            }
            inChildNode = true;
            // Records the child's name before recursing so the text-node step can tell which
            // effects to clear.
            openTags += n1.Name;
            ApplyNodeFormat(n1, ref charformat, ref paraformat);
        }
    }

    /// <summary>
    /// Resets face, color and size flags of the format to the base font.
    /// </summary>
    private void ApplyBaseFont(ref CharFormat charformat, PdfRGBColor color)
    {
        // Height is not changed, so the running size stays; because CFM_SIZE is set, that size is
        // still sent with the next format.
        string strName1 = baseFont.Name;
        charformat.FaceName = new char[32];
        strName1.CopyTo(0, charformat.FaceName, 0, Math.Min(31, strName1.Length));
        charformat.TextColor = this.ColorToRgb(color);
        charformat.Mask |= CFM_COLOR | CFM_SIZE | CFM_FACE;
        charformat.Effects &= ~(CFE_AUTOCOLOR);
    }

    private string UnescapeXml(string inStr)
    {
        // Only these exact spaced spellings are replaced; any other entity text passes through
        // unchanged.
        inStr = inStr.Replace("&  amp ;", "&");
        inStr = inStr.Replace("&  lt ;", "<");
        inStr = inStr.Replace("&  gt ;", ">");
        return inStr;
    }

    public HtmlRichTextBox()
    {
        // openTags starts empty instead of null so the string appends in ApplyNodeFormat work from
        // the first call.
        openTags = "";
        sizeFactor = 20;
    }
    #endregion
}
#endregion
