/*
 * A RichTextBox subclass that renders a small XML tag markup as formatted rich text by sending
 * character and paragraph formats straight to the native control. ApplyFontAndBrush records the
 * base font and color and calls LoadMarkup, which wraps the markup in an outer element, parses it
 * and hands each top-level node to ProcessNode. ProcessNode walks the tree recursively and changes
 * one WindowsLogFont and one NativeTextMetric, passed by ref, so a tag's formatting carries on to
 * later nodes until it is cleared. Text is inserted at the caret, selected and given the current
 * formats. BeginUpdate/EndUpdate turn off redrawing while this runs.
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

[ToolboxItem(false)]
internal class FormattedRichTextBox : RichTextBox
{
	/// <summary>
	/// Depth of BeginUpdate calls still open; only the outermost pair touches the native control.
	/// </summary>
	private int updateNesting;

	/// <summary>
	/// Value returned by message 1073 in the outermost BeginUpdate, sent back by the matching
	/// EndUpdate.
	/// </summary>
	private int savedEventMask;

	/// <summary>
	/// Markers added as formatting tags are processed and checked with IndexOf after each text
	/// insertion to decide which effect bits to clear; it is then reset to an empty string.
	/// </summary>
	private string openTags;

	private bool insideTag;

	/// <summary>
	/// Maps lowercased tag names to the case numbers in ProcessNode's switch; filled on first use
	/// by InitializeTagTable.
	/// </summary>
	private Dictionary<string, int> tagIndices;

	private Font baseFont;

	private PdfRGBColor textColor;

	private PdfRGBColor defaultColor;

	/// <summary>
	/// Base font height in hundredths of a point (size 10 gives 1000), set once by the first
	/// LoadMarkup and never recomputed.
	/// </summary>
	private int defaultFontHeight;

	/// <summary>
	/// Height from the last size attribute, in the same hundredths; when nonzero it overrides the
	/// height a font tag would otherwise keep.
	/// </summary>
	private int currentFontHeight;

	public TextAlign Alignment
	{
		get
		{
			// The struct's Height field carries the struct size for the native call, and Width
			// acts as a bit mask: if bit 8 isn't set the alignment is reported as Left, otherwise
			// MaxCharWidth is cast to TextAlign.
			NativeTextMetric format = default(NativeTextMetric);
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1085, 1, ref format);
			if ((format.Width & 8u) == 0u)
			{
				return TextAlign.Left;
			}
			return (TextAlign)format.MaxCharWidth;
		}
		set
		{
			NativeTextMetric format = default(NativeTextMetric);
			format.Height = Marshal.SizeOf((object)format);
			// Only bit 8 is set in the mask, so only MaxCharWidth is applied and every other
			// paragraph field is left alone.
			format.Width = 8u;
			format.MaxCharWidth = (short)value;
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1095, 1, ref format);
		}
	}

	/// <summary>
	/// The get and set pass the whole struct through messages 1085 and 1095 with wParam 1;
	/// ParagraphFormatAll below differs only by passing 4.
	/// </summary>
	public NativeTextMetric ParagraphFormat
	{
		get
		{
			NativeTextMetric format = default(NativeTextMetric);
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1085, 1, ref format);
			return format;
		}
		set
		{
			NativeTextMetric format = value;
			// Height is overwritten with the struct size on every set, so callers need not fill it
			// in.
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1095, 1, ref format);
		}
	}

	public NativeTextMetric ParagraphFormatAll
	{
		get
		{
			NativeTextMetric format = default(NativeTextMetric);
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1085, 4, ref format);
			return format;
		}
		set
		{
			NativeTextMetric format = value;
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1095, 4, ref format);
		}
	}

	/// <summary>
	/// Character-format counterpart of ParagraphFormat, using messages 1082 and 1092 with wParam 1;
	/// the setter fills in Height with the struct size, and LoadMarkup and ProcessNode write Width
	/// and Escapement as bit masks.
	/// </summary>
	public WindowsLogFont CharacterFormat
	{
		get
		{
			WindowsLogFont format = default(WindowsLogFont);
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1082, 1, ref format);
			return format;
		}
		set
		{
			WindowsLogFont format = value;
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1092, 1, ref format);
		}
	}

	/// <summary>
	/// Same as CharacterFormat but with wParam 4; LoadMarkup reads it to seed its working format.
	/// </summary>
	public WindowsLogFont CharacterFormatAll
	{
		get
		{
			WindowsLogFont format = default(WindowsLogFont);
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1082, 4, ref format);
			return format;
		}
		set
		{
			WindowsLogFont format = value;
			format.Height = Marshal.SizeOf((object)format);
			NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1092, 4, ref format);
		}
	}

	/// <summary>
	/// Nested calls only raise the count; the first call saves the event mask and sends message 11
	/// (WM_SETREDRAW) with 0, which stops painting.
	/// </summary>
	public void BeginUpdate()
	{
		updateNesting++;
		if (updateNesting > 1)
		{
			return;
		}
		savedEventMask = NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1073, 0, 0);
		NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 11, 0, 0);
	}

	/// <summary>
	/// Painting and the saved event mask come back only when the count returns to zero, so every
	/// BeginUpdate needs a matching EndUpdate.
	/// </summary>
	public void EndUpdate()
	{
		updateNesting--;
		if (updateNesting > 0)
		{
			return;
		}
		NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 11, 1, 0);
		NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1073, 0, savedEventMask);
	}

	public bool IsUpdating
	{
		get
		{
			return updateNesting != 0;
		}
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		// Sent again whenever the native handle is recreated, since settings on the old handle are
		// lost.
		NativeMethods2.SendMessage(new HandleRef((object)this, this.Handle), 1226, 1, 1);
	}

	/// <summary>
	/// Reverses ToColorRef: the low byte is red, then green, then blue.
	/// </summary>
	private Color ToColor(int colorRef)
	{
		byte r = (byte)colorRef;
		byte g = (byte)(colorRef >> 8);
		byte b = (byte)(colorRef >> 16);
		return Color.FromArgb(r, g, b);
	}

	private void InitializeTagTable()
	{
		int step = 4;
		tagIndices = new Dictionary<string, int>(10);
		// Keys are lowercased tag names; the value is the switch case in ProcessNode, so a
		// duplicate key makes Add throw.
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 0);
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 1);
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 2);
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 3);
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 4);
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 6);
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 7);
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 8);
		tagIndices.Add(PdfNamedAction.DecryptString("", step), 9);
	}

	/// <summary>
	/// Packs a color with red in the low byte: (0x12, 0x34, 0x56) gives 0x563412. Each component
	/// must be 0–255 or its bits spill into the next byte.
	/// </summary>
	private int ToColorRef(int red, int green, int blue)
	{
		int num = red;
		int num2 = green << 8;
		int num3 = blue << 16;
		int result = num | num2 | num3;
		return result;
	}

	private int ToColorRef(Color color)
	{
		int red = color.R;
		int green = color.G;
		int blue = color.B;
		return ToColorRef(red, green, blue);
	}

	public void ApplyFontAndBrush(string text, PdfFontBase font, PdfBrush brush)
	{
		// Only the name, size and style of the font are kept, and only the color of a solid brush
		// is read. Both textColor and defaultColor start as that color before the markup is
		// loaded.
		baseFont = new Font(font.Name, (float)font.Size, (FontStyle)font.Style);
		PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
		textColor = pdfSolidBrush.Color;
		defaultColor = pdfSolidBrush.Color;
		LoadMarkup(text);
	}

	/// <summary>
	/// Requires baseFont to be set, because its name and size seed the working character format.
	/// The markup must be well-formed once wrapped, otherwise LoadXml throws partway through, after
	/// BeginUpdate.
	/// </summary>
	public void LoadMarkup(string markup)
	{
		int step = 8;
		WindowsLogFont charFormat = CharacterFormatAll;
		NativeTextMetric paraFormat = ParagraphFormatAll;
		if (defaultFontHeight == 0)
		{
			// The size is truncated before scaling, so 10.5 points becomes 1000, not 1050.
			defaultFontHeight = (int)baseFont.Size;
			defaultFontHeight *= 100;
		}
		string text = baseFont.Name;
		int num2 = ToColorRef(textColor.Red, textColor.Green, textColor.Blue);
		int num3 = (int)baseFont.Size;
		num3 *= 100;
		charFormat.FaceName = new char[32];
		// At most 31 characters are copied into the 32-char buffer, so the last char stays zero as
		// a terminator.
		text.CopyTo(0, charFormat.FaceName, 0, Math.Min(31, text.Length));
		charFormat.ItalicFlag = num2;
		charFormat.Orientation = num3;
		// Sets the top three mask bits so face, color and height are applied, and clears bit
		// 0x40000000 of Escapement so the explicit color takes effect.
		charFormat.Width = (charFormat.Width | 0xE0000000u);
		charFormat.Escapement = (charFormat.Escapement & 0xBFFFFFFFu);
		base.HideSelection = true;
		BeginUpdate();
		// The three replacements run in this order before parsing, so a later one sees the output
		// of the earlier ones.
		markup = markup.Replace(PdfNamedAction.DecryptString("", step), PdfNamedAction.DecryptString("", step));
		markup = markup.Replace(PdfNamedAction.DecryptString("", step), PdfNamedAction.DecryptString("", step));
		markup = markup.Replace(PdfNamedAction.DecryptString("", step), PdfNamedAction.DecryptString("", step));
		string outerxml = string.Concat(new string[3]
		{
			PdfNamedAction.DecryptString("", step),
			markup,
			PdfNamedAction.DecryptString("", step)
		});
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, external entities and DTDs in the markup are not fetched.
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.LoadXml(outerxml);
		// Only the children of the wrapping element are walked. After each top-level node the
		// color goes back to defaultColor, so a font color never leaks into the next top-level
		// node.
		foreach (XmlNode item in xmlDocument.ChildNodes[0].ChildNodes)
		{
			ProcessNode(item, ref charFormat, ref paraFormat);
			insideTag = false;
			charFormat.ItalicFlag = ToColorRef((Color)defaultColor);
		}
		// Leaves the caret at the end with nothing selected.
		base.SelectionStart = TextLength + 1;
		base.SelectionLength = 0;
		EndUpdate();
		base.HideSelection = false;
	}

	internal void ProcessNode(XmlNode node, ref WindowsLogFont charFormat, ref NativeTextMetric paraFormat)
	{
		int step = 12;
		if (tagIndices == null)
		{
			InitializeTagTable();
		}
		// The font height goes back to the default when the node follows a sibling, or sits under
		// a parent, whose name matches one of the listed tags.
		if (node.PreviousSibling != null)
		{
			if (node.PreviousSibling.Name == PdfNamedAction.DecryptString("", step))
			{
				currentFontHeight = defaultFontHeight;
				charFormat.Orientation = currentFontHeight;
			}
		}
		else if (node.ParentNode != null)
		{
			if (node.ParentNode.Name == PdfNamedAction.DecryptString("", step))
			{
				currentFontHeight = defaultFontHeight;
				charFormat.Orientation = currentFontHeight;
			}
			else if (node.ParentNode.Name == PdfNamedAction.DecryptString("", step))
			{
				currentFontHeight = defaultFontHeight;
				charFormat.Orientation = currentFontHeight;
			}
		}
		// Lowercased before lookup so tag matching ignores case; the switch only changes the ref
		// formats, and text is written later in this method.
		string tagName = node.Name.ToLower();
		char[] trimChars = new char[2];
		trimChars[0] = ' ';
		base.HideSelection = true;
		BeginUpdate();
		int tagIndex;
		if (tagName != null && tagIndices.TryGetValue(tagName, out tagIndex))
		{
			switch (tagIndex)
			{
				case 0:
					if (node.Attributes != null)
					{
						string faceName = new string(charFormat.FaceName);
						int color = charFormat.ItalicFlag;
						int fontHeight = charFormat.Orientation;
						foreach (XmlAttribute attribute in node.Attributes)
						{
							string attributeName = attribute.Name.ToLower();
							faceName = faceName.Trim(trimChars);
							if (attributeName == PdfNamedAction.DecryptString("", step))
							{
								// "#RRGGBB" is read as three hex pairs: "#FF8000" gives red 255,
								// green 128, blue 0, stored as 0x0080FF. A bad or short value is
								// swallowed and the previous color stays; any other value is
								// looked up with Color.FromName.
								if (attribute.Value[0] == '#')
								{
									try
									{
										Color parsedColor = Color.FromArgb((byte)int.Parse(attribute.Value.Substring(1, 2), NumberStyles.HexNumber), (byte)int.Parse(attribute.Value.Substring(3, 2), NumberStyles.HexNumber), (byte)int.Parse(attribute.Value.Substring(5, 2), NumberStyles.HexNumber));
										color = ToColorRef(parsedColor);
										textColor = (PdfRGBColor)parsedColor;
									}
									catch
									{
									}
								}
								else
								{
									Color namedColor = Color.FromName(attribute.Value);
									color = ToColorRef(namedColor);
									textColor = (PdfRGBColor)namedColor;
								}
							}
							else if (attributeName == PdfNamedAction.DecryptString("", step))
							{
								// Size is whole points scaled by 100; a non-numeric value throws
								// out of the whole load.
								fontHeight = int.Parse(attribute.Value);
								fontHeight *= 100;
								currentFontHeight = fontHeight;
							}
							else if (attributeName == PdfNamedAction.DecryptString("", step))
							{
								faceName = attribute.Value;
							}
						}
						charFormat.FaceName = new char[32];
						faceName.CopyTo(0, charFormat.FaceName, 0, Math.Min(31, faceName.Length));
						charFormat.ItalicFlag = color;
						// A size set by any earlier tag, kept in currentFontHeight, wins over the
						// height the format already had.
						if (currentFontHeight != 0)
						{
							charFormat.Orientation = currentFontHeight;
						}
						else
						{
							charFormat.Orientation = fontHeight;
						}
						charFormat.Width = (charFormat.Width | 0xE0000000u);
						charFormat.Escapement = (charFormat.Escapement & 0xBFFFFFFFu);
					}
					openTags += PdfNamedAction.DecryptString("", step);
					break;
				case 1:
					// Sets bit 1 in both mask and effects and writes 700 to Charset; the text step
					// below clears the same effect bit and writes 400.
					charFormat.Width = (charFormat.Width | 0x400001u);
					charFormat.Escapement = (charFormat.Escapement | 1u);
					charFormat.Charset = 700;
					openTags += PdfNamedAction.DecryptString("", step);
					break;
				case 2:
					charFormat.Width = (charFormat.Width | 2u);
					charFormat.Escapement = (charFormat.Escapement | 2u);
					openTags += PdfNamedAction.DecryptString("", step);
					break;
				case 3:
					// Also sets ReservedFlagA to 1; like the other style cases it adds a marker so
					// the effect is cleared after the next text.
					charFormat.Width = (charFormat.Width | 0x800004u);
					charFormat.Escapement = (charFormat.Escapement | 4u);
					charFormat.ReservedFlagA = 1;
					openTags += PdfNamedAction.DecryptString("", step);
					break;
				case 4:
					charFormat.Width = (charFormat.Width | 8u);
					charFormat.Escapement = (charFormat.Escapement | 8u);
					openTags += PdfNamedAction.DecryptString("", step);
					break;
				case 5:
					paraFormat.Width = 0x28u;
					paraFormat.MaxCharWidth = 1;
					paraFormat.Ascent = 0;
					break;
				case 6:
					charFormat.Width = (charFormat.Width | 0x30000u);
					charFormat.Escapement = (charFormat.Escapement | 0x20000u);
					openTags += PdfNamedAction.DecryptString("", step);
					break;
				case 7:
					charFormat.Width = (charFormat.Width | 0x30000u);
					charFormat.Escapement = (charFormat.Escapement | 0x10000u);
					openTags += PdfNamedAction.DecryptString("", step);
					break;
				case 8:
					if (node.Attributes != null)
					{
						foreach (XmlAttribute attribute in node.Attributes)
						{
							string attributeName = attribute.Name.ToLower();
							if (attributeName != PdfNamedAction.DecryptString("", step))
							{
								continue;
							}
							// A match only counts when the substring is found past index 0. Each
							// match sets alignment bit 8 and chooses alignment 1, 2 or 3, and the
							// first match wins.
							if (attribute.Value.IndexOf(PdfNamedAction.DecryptString("", step)) > 0)
							{
								paraFormat.Width = (paraFormat.Width | 8u);
								paraFormat.MaxCharWidth = 1;
							}
							else if (attribute.Value.IndexOf(PdfNamedAction.DecryptString("", step)) > 0)
							{
								paraFormat.Width = (paraFormat.Width | 8u);
								paraFormat.MaxCharWidth = 2;
							}
							else if (attribute.Value.IndexOf(PdfNamedAction.DecryptString("", step)) > 0)
							{
								paraFormat.Width = (paraFormat.Width | 8u);
								paraFormat.MaxCharWidth = 3;
							}
						}
					}
					openTags += PdfNamedAction.DecryptString("", step);
					break;
				case 9:
					// Applied only once: after Ascent is 1, nested tags of this kind change
					// nothing.
					if (paraFormat.Ascent != 1)
					{
						paraFormat.Width = (paraFormat.Width | 32u);
						paraFormat.Ascent = 1;
					}
					openTags += PdfNamedAction.DecryptString("", step);
					break;
			}
		}
		if (node.Name == PdfNamedAction.DecryptString("", step))
		{
			// Inserts the normalized text at the caret, selects it, applies the accumulated
			// paragraph and character formats, then moves the caret past the end for the next
			// insertion.
			int selectionStart = base.SelectionStart;
			base.SelectedText = NormalizeText(node.OuterXml);
			base.SelectionStart = selectionStart;
			base.SelectionLength = node.OuterXml.Length;
			ParagraphFormat = paraFormat;
			CharacterFormat = charFormat;
			base.SelectionStart = TextLength + 1;
			base.SelectionLength = 0;
			// Each marker present in openTags clears the effect bit its tag set, so that style
			// covers only this text node.
			if (openTags.IndexOf(PdfNamedAction.DecryptString("", step)) >= 0)
			{
				charFormat.Escapement = (charFormat.Escapement & 0xFFFFFFFEu);
				charFormat.Charset = 400;
			}
			if (openTags.IndexOf(PdfNamedAction.DecryptString("", step)) >= 0)
			{
				charFormat.Escapement = (charFormat.Escapement & 0xFFFFFFFDu);
			}
			if (openTags.IndexOf(PdfNamedAction.DecryptString("", step)) >= 0)
			{
				charFormat.Escapement = (charFormat.Escapement & 0xFFFFFFFBu);
			}
			if (openTags.IndexOf(PdfNamedAction.DecryptString("", step)) >= 0)
			{
				charFormat.Escapement = (charFormat.Escapement & 0xFFFFFFF7u);
			}
			if (openTags.IndexOf(PdfNamedAction.DecryptString("", step)) >= 0)
			{
				charFormat.Escapement = (charFormat.Escapement & 0xFFFDFFFFu);
			}
			if (openTags.IndexOf(PdfNamedAction.DecryptString("", step)) >= 0)
			{
				charFormat.Escapement = (charFormat.Escapement & 0xFFFEFFFFu);
			}
			// This marker also restores the base face and the current text color.
			if (openTags.IndexOf(PdfNamedAction.DecryptString("", step)) >= 0)
			{
				string name = baseFont.Name;
				charFormat.FaceName = new char[32];
				name.CopyTo(0, charFormat.FaceName, 0, Math.Min(31, name.Length));
				charFormat.ItalicFlag = ToColorRef((Color)textColor);
				charFormat.Width = (charFormat.Width | 0xE0000000u);
				charFormat.Escapement = (charFormat.Escapement & 0xBFFFFFFFu);
			}
			openTags = "";
		}
		else if (node.Name == PdfNamedAction.DecryptString("", step))
		{
			int selectionStart = base.SelectionStart;
			// This kind of node is inserted as raw OuterXml with no formats applied.
			base.SelectedText = node.OuterXml;
			base.SelectionStart = selectionStart;
			base.SelectionLength = node.OuterXml.Length;
			base.SelectionStart = TextLength + 1;
			base.SelectionLength = 0;
		}
		if (!node.HasChildNodes)
		{
			return;
		}
		foreach (XmlNode child in node.ChildNodes)
		{
			string parentName = child.ParentNode.Name;
			// Children of the listed tags start from the base face and default color, but only
			// while no formatting markers are open.
			if ((parentName == PdfNamedAction.DecryptString("", step) || parentName == PdfNamedAction.DecryptString("", step) || parentName == PdfNamedAction.DecryptString("", step) || parentName == PdfNamedAction.DecryptString("", step)) && openTags == "")
			{
				string name = baseFont.Name;
				charFormat.FaceName = new char[32];
				name.CopyTo(0, charFormat.FaceName, 0, Math.Min(31, name.Length));
				charFormat.ItalicFlag = ToColorRef((Color)defaultColor);
				charFormat.Width = (charFormat.Width | 0xE0000000u);
				charFormat.Escapement = (charFormat.Escapement & 0xBFFFFFFFu);
			}
			insideTag = true;
			// Adds the child's name to openTags before recursing; the ref formats are shared, so
			// later siblings see whatever the child set.
			openTags += child.Name;
			ProcessNode(child, ref charFormat, ref paraFormat);
		}
	}

	private string NormalizeText(string text)
	{
		int step = 12;
		// The three replacements run in order on text about to be inserted, so later ones see
		// earlier output.
		text = text.Replace(PdfNamedAction.DecryptString("", step), PdfNamedAction.DecryptString("", step));
		text = text.Replace(PdfNamedAction.DecryptString("", step), PdfNamedAction.DecryptString("", step));
		text = text.Replace(PdfNamedAction.DecryptString("", step), PdfNamedAction.DecryptString("", step));
		return text;
	}

	public FormattedRichTextBox()
	{
		int step = 1;
		// Starts openTags from a decoded string rather than null, so the first += and IndexOf have
		// a string to work on.
		openTags = PdfNamedAction.DecryptString("", step);
	}
}
