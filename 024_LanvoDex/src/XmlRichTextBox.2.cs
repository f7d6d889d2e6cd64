/*
 * Turns a small HTML-like markup (font, b, i, u, strike, sup, sub, p, li, br) into formatted text
 * inside a rich edit control by sending native character and paragraph format messages.
 * SetBaseFont stores the base font and colour and then calls SetXmlText. SetXmlText escapes stray
 * ampersands, wraps the markup in a root element, parses it and hands each top-level node to
 * ApplyNode. ApplyNode walks the tree recursively, changing the shared CharFormat and ParaFormat
 * by tag. On each text node it inserts the text at the caret and formats it. The fields xpath,
 * currentFontSize and currentForeColor carry state between recursive calls, and currentFont must
 * be set before SetXmlText runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using LanvoDex.Graphics;

[ToolboxItem(false)]
class XmlRichTextBox : RichTextBox
{
	/// <summary>
	/// Rich edit message IDs are offsets from WM_USER and are sent through
	/// NativeMethods.SendMessage on the control's handle.
	/// </summary>
	const int WM_USER = 0x400;
	const int WM_SETREDRAW = 11;
	const int EM_SCROLLCARET = WM_USER + 49;
	const int EM_GETCHARFORMAT = WM_USER + 58;
	const int EM_GETPARAFORMAT = WM_USER + 61;
	const int EM_SETCHARFORMAT = WM_USER + 68;
	const int EM_SETPARAFORMAT = WM_USER + 71;
	const int EM_SETTYPOGRAPHYOPTIONS = WM_USER + 202;

	/// <summary>
	/// Passed as wParam of the get/set format messages to choose the scope of the operation.
	/// </summary>
	const int SCF_SELECTION = 1;
	const int SCF_ALL = 4;

	/// <summary>
	/// CFM_* mask bits mark which CharFormat fields the control reads or reports; the matching
	/// CFE_* bits below carry the actual on/off values in dwEffects.
	/// </summary>
	const uint CFM_BOLD = 0x1;
	const uint CFM_ITALIC = 0x2;
	const uint CFM_UNDERLINE = 0x4;
	const uint CFM_STRIKEOUT = 0x8;
	/// <summary>
	/// This mask is the union of CFE_SUBSCRIPT and CFE_SUPERSCRIPT (0x10000 | 0x20000), so setting
	/// either effect also clears the other.
	/// </summary>
	const uint CFM_SUBSCRIPT = 0x30000;
	const uint CFM_WEIGHT = 0x400000;
	const uint CFM_UNDERLINETYPE = 0x800000;
	const uint CFM_FACE = 0x20000000;
	const uint CFM_COLOR = 0x40000000;
	const uint CFM_SIZE = 0x80000000;

	const uint CFE_BOLD = 0x1;
	const uint CFE_ITALIC = 0x2;
	const uint CFE_UNDERLINE = 0x4;
	const uint CFE_STRIKEOUT = 0x8;
	const uint CFE_SUBSCRIPT = 0x10000;
	const uint CFE_SUPERSCRIPT = 0x20000;
	const uint CFE_AUTOCOLOR = 0x40000000;

	const uint PFM_ALIGNMENT = 0x8;
	const uint PFM_NUMBERING = 0x20;

	/// <summary>
	/// Nesting depth of BeginUpdate calls; only the outermost pair touches the control.
	/// </summary>
	int hide_count;
	/// <summary>
	/// Value returned by the first BeginUpdate's message, sent back as lParam by the matching
	/// EndUpdate.
	/// </summary>
	int hide_eventmask;
	/// <summary>
	/// Concatenated names of tags entered since the last text node, tested by substring after each
	/// text run to decide which effects to switch off.
	/// </summary>
	string xpath = "";

	bool needspan;

	/// <summary>
	/// Maps a tag name to the case number used by the switch in ApplyNode; built lazily on the
	/// first ApplyNode call.
	/// </summary>
	Dictionary<string, int> fonttablemap;

	Font currentFont;
	PdfRGBColor currentForeColor;
	PdfRGBColor currentBackColor;
	/// <summary>
	/// Base font height in twips, computed once from currentFont and restored after br and at
	/// paragraph starts.
	/// </summary>
	int origSize;
	int  currentFontSize;

	/// <summary>
	/// Multiplier from points to twips (20 twips per point) for CharFormat.yHeight.
	/// </summary>
	int zoom = 20;

	/// <summary>
	/// If the control does not report the alignment bit in dwMask, Left is returned; otherwise the
	/// native wAlignment number is cast straight to TextAlign.
	/// </summary>
	public TextAlign GetAlignment()
	{
		ParaFormat fmt = new ParaFormat();
		fmt.cbSize = Marshal.SizeOf(fmt);
		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref fmt);
		if ((fmt.dwMask & PFM_ALIGNMENT) == 0)
			return TextAlign.Left;
		return (TextAlign)fmt.wAlignment;
	}

	public void SetAlignment(TextAlign value)
	{
		ParaFormat fmt = new ParaFormat();
		fmt.cbSize = Marshal.SizeOf(fmt);
		fmt.dwMask = PFM_ALIGNMENT;
		fmt.wAlignment = (short)value;
		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref fmt);
	}

	public ParaFormat GetParaFormat()
	{
		ParaFormat fmt = new ParaFormat();

		fmt.cbSize = Marshal.SizeOf(fmt);

		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref fmt);

		return fmt;
	}

	public void SetParaFormat(ParaFormat value)
	{
		value.cbSize = Marshal.SizeOf(value);

		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref value);
	}

	/// <summary>
	/// Same as GetParaFormat except it passes SCF_ALL (4) instead of SCF_SELECTION.
	/// </summary>
	public ParaFormat GetSelectionParaFormat()
	{
		ParaFormat fmt = new ParaFormat();

		fmt.cbSize = Marshal.SizeOf(fmt);

		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_ALL, ref fmt);

		return fmt;
	}

	public void SetSelectionParaFormat(ParaFormat value)
	{
		value.cbSize = Marshal.SizeOf(value);

		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_ALL, ref value);
	}

	public CharFormat GetCharFormat()
	{
		CharFormat fmt = new CharFormat();
		fmt.cbSize = Marshal.SizeOf(fmt);
		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_SELECTION, ref fmt);
		return fmt;
	}

	public void SetCharFormat(CharFormat value)
	{
		value.cbSize = Marshal.SizeOf(value);
		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_SELECTION, ref value);
	}

	/// <summary>
	/// Same as GetCharFormat but with SCF_ALL as the scope.
	/// </summary>
	public CharFormat GetSelectionCharFormat()
	{
		CharFormat fmt = new CharFormat();
		fmt.cbSize = Marshal.SizeOf(fmt);
		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_GETCHARFORMAT, SCF_ALL, ref fmt);
		return fmt;
	}

	public void SetSelectionCharFormat(CharFormat value)
	{
		value.cbSize = Marshal.SizeOf(value);
		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETCHARFORMAT, SCF_ALL, ref value);
	}

	/// <summary>
	/// Nested calls only increment the counter, so redraw is switched off once, by the first call.
	/// </summary>
	public void BeginUpdate()
	{
		hide_count++;

		if (hide_count > 1)
			return;

		hide_eventmask = NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SCROLLCARET, 0, 0);
		NativeMethods.SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 0, 0);
	}

	/// <summary>
	/// Redraw is switched back on only when the counter returns to zero, so every BeginUpdate needs
	/// a matching EndUpdate.
	/// </summary>
	public void EndUpdate()
	{
		hide_count--;

		if (hide_count > 0)
			return;

		NativeMethods.SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 1, 0);
		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SCROLLCARET, 0, hide_eventmask);

	}

	public bool IsUpdating()
	{
		return (hide_count != 0);
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);

		// Sent here because the message needs a live handle; the option is reapplied whenever the
		// handle is recreated.
		NativeMethods.SendMessage(new HandleRef(this, Handle), EM_SETTYPOGRAPHYOPTIONS, 1, 1);
	}

	/// <summary>
	/// Reads a COLORREF as 0x00BBGGRR, for example 0x563412 gives R 0x12, G 0x34, B 0x56.
	/// </summary>
	private Color ColorRefToColor(int colorRef)
	{
		byte r = (byte)(colorRef);
		byte g = (byte)(colorRef >> 8);
		byte b = (byte)(colorRef >> 16);
		return Color.FromArgb(r, g, b); 
	}

	void InitializeFontTable()
	{
		var clength = 19;
		// Capacity 10 holds the nine entries without resizing.
		fonttablemap = new Dictionary<string, int>(10);
		fonttablemap.Add("Arial" + new string('\u00ff', clength), 0);
		fonttablemap.Add("Times New Roman" + new string('\u00ff', 2), 1);
		fonttablemap.Add("Verdana" + new string('\u00ff', 8), 2);
		fonttablemap.Add("Courier New" + new string('\u00ff', 4), 3);
		fonttablemap.Add("Tahoma" + new string('\u00ff', 9), 4);
		fonttablemap.Add("Wingdings" + new string('\u00ff', 6), 6);
		fonttablemap.Add("Symbol" + new string('\u00ff', 8), 7);
		fonttablemap.Add("Comic Sans MS" + new string('\u00ff', 3), 8);
		fonttablemap.Add("Bookman Old Style" + new string('\u00ff', 0), 9);
		return;

	}

	/// <summary>
	/// Packs red into the low byte, then green and blue, for example (0x12, 0x34, 0x56) gives
	/// 0x563412.
	/// </summary>
	private int ColorRefRGB(int r, int g, int b)
	{
		int ret = r;
		int tmp = g << 8;
		ret = ret | tmp;
		tmp = b << 16;
		ret = ret | tmp;
		return ret;
	}

	private int ColorToColorRef(Color color)
	{
		int r = color.R;
		int g = color.G;
		int b = color.B;
		return ColorRefRGB(r,g,b);
	}

	/// <summary>
	/// Both fore and back colour take the brush's colour. A brush that is not a PdfSolidBrush makes
	/// the as cast null, so reading Color throws.
	/// </summary>
	public void SetBaseFont(string rtf, PdfFontBase font,PdfBrush brush)
	{
		currentFont = new Font(font.Name,font.Size,(FontStyle)font.Style);
		var solidBrush = brush as PdfSolidBrush;

		currentForeColor = solidBrush.Color;
		currentBackColor = solidBrush.Color;
		SetXmlText(rtf);
	}

	public void SetXmlText(string str)
	{
		// Starts from the control's current formats so that fields not overridden below keep their
		// values.
		CharFormat cf = GetSelectionCharFormat();
		ParaFormat pf = GetSelectionParaFormat();

		// Only the first call fixes origSize; later calls keep it even if currentFont changes.
		if (origSize == 0)
		{
			origSize = (int)currentFont.Size;
			origSize *=  zoom;
		}

		string itext = currentFont.Name;
		int color = ColorRefRGB(currentForeColor.Red,currentForeColor.Green,currentForeColor.Blue);
		// For a 12 pt font this gives 12 * 20 = 240 twips.
		int yHei = (int)currentFont.Size;
		yHei = yHei*zoom;

		cf.szFaceName = new char[32];
		// At most 31 characters are copied so the 32-char buffer always ends with a zero.
		itext.CopyTo(0, cf.szFaceName, 0, Math.Min(31, itext.Length));

		cf.crTextColor = color;
		cf.yHeight = yHei;

		cf.dwMask = cf.dwMask | CFM_SIZE | CFM_COLOR | CFM_FACE;
		// Clearing AUTOCOLOR makes the control use crTextColor instead of the system text colour.
		cf.dwEffects = cf.dwEffects & ~CFE_AUTOCOLOR;

		this.HideSelection = true;
		BeginUpdate();

		// we need to escape single & character, which would cause XML to choke
		str = str.Replace("&amp;", "xSAndx");

		// Traced: "A & B &amp; C" becomes "A xSAndx"-free "A &amp; B &amp; C", with the existing
		// entity kept single-escaped.
		str = str.Replace("&", "&amp;");

		str = str.Replace("xSAndx", "&amp;");

		// The wrapper lets several top-level elements and bare text parse as one XML document;
		// LoadXml throws XmlException on malformed markup.
		str =  "<root>"+str +"</root>";

		var doc = new XmlDocument();

		// Keeps whitespace-only runs as "#whitespace" nodes so ApplyNode can insert them.
		doc.PreserveWhitespace = true;
		doc.LoadXml(str);
	
		foreach (XmlNode node in doc.ChildNodes[0].ChildNodes)
		{
			ApplyNode(node, ref cf, ref pf);
			needspan = false;

			// Resets the text colour to the base colour between top-level nodes so a font colour
			// does not carry into the next sibling.
			cf.crTextColor = ColorToColorRef((Color)currentBackColor);
		}

		// Moving the caret to the end makes the next insertion append.
		this.SelectionStart = this.TextLength + 1;  // place caret at end
		this.SelectionLength = 0;                  // make sure that the HideSelection is in effect
		EndUpdate();
		this.HideSelection = false;
	}

	/// <summary>
	/// Restores the base face and the given colour. yHeight is left as it is, but CFM_SIZE is set
	/// so the current height is applied again.
	/// </summary>
	private void ResetFont(ref CharFormat myFormat, PdfRGBColor color)
	{
		string v = currentFont.Name;
		myFormat.szFaceName = new char[32];
		v.CopyTo(0, myFormat.szFaceName, 0, Math.Min(31, v.Length));
		myFormat.crTextColor = ColorToColorRef((Color)color);

		myFormat.dwMask = myFormat.dwMask | CFM_SIZE | CFM_COLOR | CFM_FACE;
		myFormat.dwEffects = myFormat.dwEffects & ~CFE_AUTOCOLOR;
	}

	/// <summary>
	/// Mutates the caller's formats by reference, so tag effects persist across recursive calls
	/// until a text node clears them.
	/// </summary>
	internal void ApplyNode(XmlNode node, ref CharFormat myFormat, ref ParaFormat paraformat)
	{
		if (fonttablemap == null) InitializeFontTable();

		// A node right after a br, or the first child of root or p, starts again at the base size.
		if (node.PreviousSibling != null)
		{
			if (node.PreviousSibling.Name == "br")
			{
				currentFontSize = origSize;
				myFormat.yHeight = currentFontSize;
			}
		}
		else if (node.ParentNode != null)
		{
			if (node.ParentNode.Name == "root" || node.ParentNode.Name == "p")
			{
				currentFontSize = origSize;
				myFormat.yHeight = currentFontSize;
			}
		}

		// Lookup uses the lowercased tag name against fonttablemap's keys.
		string name = node.Name.ToLower();
		char[] trimChars = new char[] { ' ', '\0' };

		this.HideSelection = true;
		BeginUpdate();

		int tag;
		if (fonttablemap.TryGetValue(name, out tag))
		{
			switch (tag)
			{
				case 0:
					if (node.Attributes != null)
					{
						string fn = new string(myFormat.szFaceName);
						int colorRef = myFormat.crTextColor;
						int height = myFormat.yHeight;

						foreach (XmlAttribute attr in node.Attributes)
						{
							string attrName = attr.Name.ToLower();
							// new string over the 32-char buffer includes trailing zeros, so
							// spaces and nulls are trimmed off.
							fn = fn.Trim(trimChars);

							if (attrName == "color")
							{
								// An empty color value throws here, because index 0 does not
								// exist.
								if (attr.Value[0] == '#')
								{
									try
									{
										// Expects "#RRGGBB". A shorter or non-hex value throws,
										// the empty catch swallows it, and colorRef keeps its
										// previous value.
										Color NamedColor = Color.FromArgb(byte.Parse(attr.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber), byte.Parse(attr.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber), byte.Parse(attr.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber));
										colorRef = ColorToColorRef(NamedColor);
										currentForeColor =(PdfRGBColor)NamedColor;

									}
									catch
									{
									}
								}
								else
								{
									// Color.FromName gives an all-zero colour for unknown names,
									// which packs to COLORREF 0.
									Color NamedColor = Color.FromName(attr.Value);
									colorRef = ColorToColorRef(NamedColor);
									currentForeColor = (PdfRGBColor)NamedColor;
								}
							}
							else if (attrName == "size")
							{
								// Traced: size="3" gives 3 * 100 = 300 in yHeight units. A
								// non-numeric value throws FormatException.
								height = int.Parse(attr.Value);

								height = height * 100;
								currentFontSize = height;
							}
							else if (attrName == "face")
							{
								fn = attr.Value ;
							}
						}

						myFormat.szFaceName = new char[32];
						fn.CopyTo(0, myFormat.szFaceName, 0, Math.Min(31, fn.Length));
						myFormat.crTextColor = colorRef;

						// A nonzero currentFontSize, from a size attribute or a reset to origSize,
						// wins over the local height.
						if (currentFontSize != 0)
							myFormat.yHeight = currentFontSize;
						else
							myFormat.yHeight = height;

						myFormat.dwMask = myFormat.dwMask | CFM_SIZE | CFM_COLOR | CFM_FACE;
						myFormat.dwEffects = myFormat.dwEffects & ~CFE_AUTOCOLOR;
					}
					xpath = xpath + "font";
					break;
				case 1:
					myFormat.dwMask = myFormat.dwMask | CFM_WEIGHT | CFM_BOLD;
					myFormat.dwEffects = myFormat.dwEffects | CFE_BOLD;
					// 700 is the bold weight; the text-node branch restores 400 afterwards.
					myFormat.wWeight = 700;
					xpath = xpath + "b";
					break;
				case 2:
					myFormat.dwMask = myFormat.dwMask | CFM_ITALIC;
					myFormat.dwEffects = myFormat.dwEffects | CFE_ITALIC;
					xpath = xpath + "i";
					break;
				case 3:
					myFormat.dwMask = myFormat.dwMask | CFM_UNDERLINETYPE | CFM_UNDERLINE;
					myFormat.dwEffects = myFormat.dwEffects | CFE_UNDERLINE;
					myFormat.bUnderlineType = 1;
					xpath = xpath + "u";
					break;
				case 4:
					myFormat.dwMask = myFormat.dwMask | CFM_STRIKEOUT;
					myFormat.dwEffects = myFormat.dwEffects | CFE_STRIKEOUT;
					xpath = xpath + "strike";
					break;
				case 5:
					// Unlike the other cases, this overwrites dwMask instead of OR-ing into it.
					paraformat.dwMask = PFM_ALIGNMENT | PFM_NUMBERING;
					paraformat.wAlignment = 1;
					paraformat.wNumbering = 0;
					break;
				case 6:
					myFormat.dwMask = myFormat.dwMask | CFM_SUBSCRIPT;
					myFormat.dwEffects = myFormat.dwEffects | CFE_SUPERSCRIPT;
					xpath = xpath + "sup";
					break;
				case 7:
					myFormat.dwMask = myFormat.dwMask | CFM_SUBSCRIPT;
					myFormat.dwEffects = myFormat.dwEffects | CFE_SUBSCRIPT;
					xpath = xpath + "sub";
					break;
				case 8:
					if (node.Attributes != null)
					{
						foreach (XmlAttribute attribute in node.Attributes)
						{
							// Maps left, right and center found in the value to wAlignment 1, 2
							// and 3.
							if (attribute.Name.ToLower() == "align")
							{
								if (attribute.Value.IndexOf("left") > 0)
								{
									paraformat.dwMask = paraformat.dwMask | PFM_ALIGNMENT;
									paraformat.wAlignment = 1;
								}
								else if (attribute.Value.IndexOf("right") > 0)
								{
									paraformat.dwMask = paraformat.dwMask | PFM_ALIGNMENT;
									paraformat.wAlignment = 2;
								}
								else if (attribute.Value.IndexOf("center") > 0)
								{
									paraformat.dwMask = paraformat.dwMask | PFM_ALIGNMENT;
									paraformat.wAlignment = 3;
								}
							}
						}
					}
					xpath = xpath + "p";
					break;
				case 9:
					// Numbering is switched on only once, so consecutive li nodes do not resend
					// it.
					if (paraformat.wNumbering != 1)
					{
						paraformat.dwMask = paraformat.dwMask | PFM_NUMBERING;
						paraformat.wNumbering = 1;
					}
					xpath = xpath + "li";
					break;
			}
		}

		// Inserts the node's escaped XML text at the caret and reselects exactly that span by
		// length. It then applies both formats and moves the caret to the end.
		if (node.Name == "#text")
		{
			int start = this.SelectionStart;
			this.SelectedText = ConvertBoldItalicToTags(node.OuterXml);
			this.SelectionStart = start;
			this.SelectionLength = node.OuterXml.Length;
			SetParaFormat(paraformat);
			SetCharFormat(myFormat);
			this.SelectionStart = this.TextLength + 1;
			this.SelectionLength = 0;

			// Switches off each effect whose tag name occurs in xpath, so formatting ends after
			// the text run that consumed it.
			if (xpath.IndexOf("b") >= 0)
			{
				myFormat.dwEffects = myFormat.dwEffects & ~CFE_BOLD;
				myFormat.wWeight = 400;
			}
			if (xpath.IndexOf("i") >= 0)
				myFormat.dwEffects = myFormat.dwEffects & ~CFE_ITALIC;
			if (xpath.IndexOf("u") >= 0)
				myFormat.dwEffects = myFormat.dwEffects & ~CFE_UNDERLINE;
			if (xpath.IndexOf("strike") >= 0)
				myFormat.dwEffects = myFormat.dwEffects & ~CFE_STRIKEOUT;
			if (xpath.IndexOf("sup") >= 0)
				myFormat.dwEffects = myFormat.dwEffects & ~CFE_SUPERSCRIPT;
			if (xpath.IndexOf("sub") >= 0)
				myFormat.dwEffects = myFormat.dwEffects & ~CFE_SUBSCRIPT;
			if (xpath.IndexOf("font") >= 0)
				ResetFont(ref myFormat, currentForeColor);

			// Clearing xpath here marks the start of the next run's tag set.
			xpath = "";
		}
		else if (node.Name == "#whitespace")
		{
			int start = this.SelectionStart;
			this.SelectedText = node.OuterXml;
			this.SelectionStart = start;
			this.SelectionLength = node.OuterXml.Length;
			this.SelectionStart = this.TextLength + 1;
			this.SelectionLength = 0;
		}

		if (!node.HasChildNodes)
			return;

		foreach (XmlNode subNode in node.ChildNodes)
		{
			string parentName = subNode.ParentNode.Name;
			// When no tags are pending, the font is reset to the base colour before entering a
			// child of a block-level or font element.
			if ((parentName == "root" || parentName == "p" || parentName == "li" || parentName == "font") && xpath == "")
			{
				ResetFont(ref myFormat, currentBackColor);
			}

			needspan = true;
			// A text child appends "#text", which none of the substring checks match.
			xpath = xpath + subNode.Name;

			ApplyNode(subNode, ref myFormat, ref paraformat);
		}
	}

	/// <summary>
	/// Only swaps the order of closing tags and moves br outside them. Each replacement keeps the
	/// same length, which ApplyNode relies on when it selects by OuterXml.Length.
	/// </summary>
	private string ConvertBoldItalicToTags(string str)
	{
		str = str.Replace("</i></b>", "</b></i>");

		str = str.Replace("<br /></i>", "</i><br />");
		str = str.Replace("<br /></b>", "</b><br />");

		return str;
	}
}
