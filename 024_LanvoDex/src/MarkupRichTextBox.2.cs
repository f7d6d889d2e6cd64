/*
 * Extends the rich text box so that marked-up text is parsed as XML and appended with per-run
 * character and paragraph formatting. InsertFormattedText records a base font and colour, then
 * InsertMarkup wraps the text in a root element, loads it and hands each top-level node to
 * ProcessXmlNode, which recurses through the children. The character and paragraph format
 * structures are passed by reference through that recursion, so formatting set by an element
 * carries into the text nodes below it. Formats reach the native control through SendMessage
 * wrappers, and BeginUpdate/EndUpdate bracket the work.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using LanvoDex.Graphics;

[ToolboxItem(false)]
internal class MarkupRichTextBox : RichTextBox
{
	/// <summary>
	/// Nesting depth of BeginUpdate calls; only the outermost pair touches the control.
	/// </summary>
	private int updateCount;

	/// <summary>
	/// Value returned by message 1073 in the outermost BeginUpdate, sent back in EndUpdate.
	/// </summary>
	private int suspendedState;

	/// <summary>
	/// Accumulates markers of the elements opened since the last text run; ProcessXmlNode reads it
	/// to decide which effects to clear, then empties it.
	/// </summary>
	private string openTags;

	private bool isNested;

	private Dictionary<string, int> tagMap;

	private Font baseFont;

	private PdfRGBColor textColor;

	private PdfRGBColor defaultColor;

	private int defaultHeight;

	private int currentHeight;

	/// <summary>
	/// Heights are held in twips, so a 12 pt font becomes 12 * 20 = 240.
	/// </summary>
	private int twipsPerPoint;

	public MarkupRichTextBox()
	{
		openTags = "";
		twipsPerPoint = 20;
	}

	public TextAlign Alignment
	{
		get
		{
			// Only bit 8 of dwMask is checked afterwards; if the control does not report it, the
			// getter falls back to Left.
			ParagraphFormatData format = default(ParagraphFormatData);
			format.cbSize = Marshal.SizeOf(format);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1085, 1, ref format);
			if ((format.dwMask & 8u) == 0u)
			{
				return TextAlign.Left;
			}
			return (TextAlign)format.wAlignment;
		}
		set
		{
			ParagraphFormatData format = default(ParagraphFormatData);
			format.cbSize = Marshal.SizeOf(format);
			// Only the alignment bit is set in the mask, so other paragraph fields in the
			// structure are not applied.
			format.dwMask = 8u;
			format.wAlignment = (short)value;
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1095, 1, ref format);
		}
	}

	public ParagraphFormatData ParagraphFormat
	{
		get
		{
			ParagraphFormatData format = default(ParagraphFormatData);
			format.cbSize = Marshal.SizeOf(format);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1085, 1, ref format);
			return format;
		}
		set
		{
			ParagraphFormatData paraformat = value;
			paraformat.cbSize = Marshal.SizeOf(paraformat);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1095, 1, ref paraformat);
		}
	}

	public ParagraphFormatData SelectionParagraphFormat
	{
		get
		{
			ParagraphFormatData format = default(ParagraphFormatData);
			format.cbSize = Marshal.SizeOf(format);
			// Identical to ParagraphFormat except for wParam 4 instead of 1; the same pairing
			// applies to the character format properties below.
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1085, 4, ref format);
			return format;
		}
		set
		{
			ParagraphFormatData paraformat = value;
			paraformat.cbSize = Marshal.SizeOf(paraformat);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1095, 4, ref paraformat);
		}
	}

	public CharFormatData CharacterFormat
	{
		get
		{
			CharFormatData format = default(CharFormatData);
			format.cbSize = Marshal.SizeOf(format);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1082, 1, ref format);
			return format;
		}
		set
		{
			CharFormatData cHARFORMAT = value;
			cHARFORMAT.cbSize = Marshal.SizeOf(cHARFORMAT);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1092, 1, ref cHARFORMAT);
		}
	}

	public CharFormatData SelectionCharacterFormat
	{
		get
		{
			CharFormatData cHARFORMAT = default(CharFormatData);
			cHARFORMAT.cbSize = Marshal.SizeOf(cHARFORMAT);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1082, 4, ref cHARFORMAT);
			return cHARFORMAT;
		}
		set
		{
			CharFormatData cHARFORMAT = value;
			cHARFORMAT.cbSize = Marshal.SizeOf(cHARFORMAT);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1092, 4, ref cHARFORMAT);
		}
	}

	public void BeginUpdate()
	{
		updateCount++;
		// Only the call that raises the count to 1 saves the state and sends message 11 with 0, so
		// nested calls cost nothing.
		if (updateCount <= 1)
		{
			suspendedState = NativeMethods.SendMessage(new HandleRef(this, Handle), 1073, 0, 0);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 11, 0, 0);
		}
	}

	public void EndUpdate()
	{
		updateCount--;
		// Message 11 is sent with 1 and the saved state restored once the count falls to zero or
		// below, undoing the outermost BeginUpdate.
		if (updateCount <= 0)
		{
			NativeMethods.SendMessage(new HandleRef(this, Handle), 11, 1, 0);
			NativeMethods.SendMessage(new HandleRef(this, Handle), 1073, 0, suspendedState);
		}
	}

	public bool IsUpdating
	{
		get
		{
			return updateCount != 0;
		}
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		// Sent after the base call because Handle is only valid once the native control exists.
		NativeMethods.SendMessage(new HandleRef(this, Handle), 1226, 1, 1);
	}

	/// <summary>
	/// Inverse of ToRgb: red in the low byte, green in the next, blue in the third.
	/// </summary>
	private Color ToColor(int rgb)
	{
		byte r = (byte)rgb;
		byte g = (byte)(rgb >> 8);
		byte b = (byte)(rgb >> 16);
		return Color.FromArgb(r, g, b);
	}

	private void InitializeTagMap()
	{
		tagMap = new Dictionary<string, int>(10);
		tagMap.Add("", 0);
		tagMap.Add("", 1);
		tagMap.Add("", 2);
		tagMap.Add("", 3);
		tagMap.Add("", 4);
		tagMap.Add("", 6);
		tagMap.Add("", 7);
		tagMap.Add("", 8);
		tagMap.Add("", 9);
	}

	private int ToRgb(int red, int green, int blue)
	{
		int num = red;
		// Packs red into bits 0-7, green into 8-15 and blue into 16-23; red 0x12, green 0x34, blue
		// 0x56 gives 0x563412.
		int num2 = green << 8;
		int num3 = blue << 16;
		int num4 = num | num2 | num3;
		return num4;
	}

	private int ToRgb(Color color)
	{
		int red = color.R;
		int green = color.G;
		int blue = color.B;
		return ToRgb(red, green, blue);
	}

	public void InsertFormattedText(string text, PdfFontBase font, PdfBrush brush)
	{
		// Must run before InsertMarkup, which reads baseFont and textColor without checking for
		// null.
		baseFont = new Font(font.Name, font.Size, (FontStyle)font.Style);
		// The brush has to be a PdfSolidBrush; any other brush makes the cast yield null and the
		// next line throws.
		PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
		textColor = pdfSolidBrush.Color;
		defaultColor = pdfSolidBrush.Color;
		InsertMarkup(text);
	}

	public void InsertMarkup(string text)
	{
		CharFormatData charFormat = SelectionCharacterFormat;
		ParagraphFormatData paraFormat = SelectionParagraphFormat;
		// The default height is computed once per control, from the first base font seen.
		if (defaultHeight == 0)
		{
			defaultHeight = (int)baseFont.Size;
			defaultHeight *= twipsPerPoint;
		}
		string name = baseFont.Name;
		int color = ToRgb(textColor.Red, textColor.Green, textColor.Blue);
		int num = (int)baseFont.Size;
		num *= twipsPerPoint;
		charFormat.szFaceName = new char[32];
		// The face name is cut to 31 characters so the 32-element buffer keeps a trailing zero.
		name.CopyTo(0, charFormat.szFaceName, 0, Math.Min(31, name.Length));
		charFormat.crTextColor = color;
		charFormat.yHeight = num;
		// Sets the three highest mask bits and clears bit 30 of the effects; ApplyBaseFont and the
		// font case repeat this pair.
		charFormat.dwMask |= 3758096384u;
		charFormat.dwEffects &= 3221225471u;
		HideSelection = true;
		BeginUpdate();
		text = text.Replace("", "").Replace("", "").Replace("", "");
		string xml = "" + text + "";
		XmlDocument xmlDocument = new XmlDocument();
		// With a null resolver, external references in the markup are not fetched while loading.
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.LoadXml(xml);
		// The character format is shared by reference across these calls, so only the colour is
		// reset between top-level nodes; other effects persist until a text run clears them.
		foreach (XmlNode childNode in xmlDocument.ChildNodes[0].ChildNodes)
		{
			ProcessXmlNode(childNode, ref charFormat, ref paraFormat);
			isNested = false;
			color = ToRgb((Color)defaultColor);
			charFormat.crTextColor = color;
		}
		// Leaves the caret at the end with nothing selected, so the next insertion appends.
		SelectionStart = TextLength + 1;
		SelectionLength = 0;
		EndUpdate();
		HideSelection = false;
	}

	/// <summary>
	/// Restores the base face and the given colour without changing yHeight.
	/// </summary>
	private void ApplyBaseFont(ref CharFormatData charFormat, PdfRGBColor color)
	{
		string name = baseFont.Name;
		charFormat.szFaceName = new char[32];
		name.CopyTo(0, charFormat.szFaceName, 0, Math.Min(31, name.Length));
		charFormat.crTextColor = ToRgb((Color)color);
		charFormat.dwMask |= 3758096384u;
		charFormat.dwEffects &= 3221225471u;
	}

	internal void ProcessXmlNode(XmlNode node, ref CharFormatData charFormat, ref ParagraphFormatData paraFormat)
	{
		if (tagMap == null)
		{
			InitializeTagMap();
		}
		// A node resets the height to the default either after a matching sibling or as the first
		// child of a matching parent, so size attributes do not leak past those points.
		if (node.PreviousSibling != null)
		{
			if (node.PreviousSibling.Name == "")
			{
				currentHeight = defaultHeight;
				charFormat.yHeight = currentHeight;
			}
		}
		else if (node.ParentNode != null && (node.ParentNode.Name == "" || node.ParentNode.Name == ""))
		{
			currentHeight = defaultHeight;
			charFormat.yHeight = currentHeight;
		}
		string text = node.Name.ToLower();
		char[] trimChars = new char[2]
		{
			' ',
			'\0'
		};
		HideSelection = true;
		// Called on every node, so updateCount keeps rising through the recursion, and only the
		// EndUpdate in InsertMarkup brings it back down.
		BeginUpdate();
		int tagIndex;
		if (text != null && tagMap.TryGetValue(text, out tagIndex))
		{
			switch (tagIndex)
			{
			case 0:
				if (node.Attributes != null)
				{
					string name = new string(charFormat.szFaceName);
					int color = charFormat.crTextColor;
					int num2 = charFormat.yHeight;
					foreach (XmlAttribute xmlAttribute in node.Attributes)
					{
						string text3 = xmlAttribute.Name.ToLower();
						name = name.Trim(trimChars);
						if (text3 == "color")
						{
							// A '#' value is read as three hex pairs: "#FF8000" gives R 255, G
							// 128, B 0 and packs to 0x0080FF. A short or malformed value throws
							// inside the try and the previous colour is kept.
							if (xmlAttribute.Value[0] == '#')
							{
								try
								{
									Color color2 = Color.FromArgb(byte.Parse(xmlAttribute.Value[1].ToString() + xmlAttribute.Value[2].ToString(), NumberStyles.HexNumber), byte.Parse(xmlAttribute.Value[3].ToString() + xmlAttribute.Value[4].ToString(), NumberStyles.HexNumber), byte.Parse(xmlAttribute.Value[5].ToString() + xmlAttribute.Value[6].ToString(), NumberStyles.HexNumber));
									color = ToRgb(color2);
									textColor = (PdfRGBColor)color2;
								}
								catch
								{
								}
							}
							else
							{
								// Non-hex values go through Color.FromName; an unknown name yields
								// a colour with zero components, so the text becomes black.
								Color namedColor = Color.FromName(xmlAttribute.Value);
								color = ToRgb(namedColor);
								textColor = (PdfRGBColor)namedColor;
							}
						}
						else if (text3 == "size")
						{
							num2 = int.Parse(xmlAttribute.Value);
							// The size attribute is scaled by 100, not by twipsPerPoint: size 12
							// gives 1200, whereas a 12 pt base font gives 240.
							num2 *= 100;
							currentHeight = num2;
						}
						else if (text3 == "face")
						{
							name = xmlAttribute.Value;
						}
					}
					charFormat.szFaceName = new char[32];
					name.CopyTo(0, charFormat.szFaceName, 0, Math.Min(31, name.Length));
					charFormat.crTextColor = color;
					// A height stored by an earlier size attribute outranks the one read from the
					// incoming format.
					if (currentHeight != 0)
					{
						charFormat.yHeight = currentHeight;
					}
					else
					{
						charFormat.yHeight = num2;
					}
					charFormat.dwMask |= 3758096384u;
					charFormat.dwEffects &= 3221225471u;
				}
				openTags += "";
				break;
			case 1:
				// Each effect case ORs one bit into both dwMask and dwEffects; the matching AND
				// masks in the text branch below clear the same bits (1, 2, 4, 8, 131072, 65536).
				charFormat.dwMask |= 4194305u;
				charFormat.dwEffects |= 1u;
				charFormat.wWeight = 700;
				openTags += "";
				break;
			case 2:
				charFormat.dwMask |= 2u;
				charFormat.dwEffects |= 2u;
				openTags += "";
				break;
			case 3:
				charFormat.dwMask |= 8388612u;
				charFormat.dwEffects |= 4u;
				charFormat.bUnderlineType = 1;
				openTags += "";
				break;
			case 4:
				charFormat.dwMask |= 8u;
				charFormat.dwEffects |= 8u;
				openTags += "";
				break;
			case 5:
				paraFormat.dwMask = 40u;
				paraFormat.wAlignment = 1;
				paraFormat.wNumbering = 0;
				break;
			case 6:
				charFormat.dwMask |= 196608u;
				charFormat.dwEffects |= 131072u;
				openTags += "";
				break;
			case 7:
				charFormat.dwMask |= 196608u;
				charFormat.dwEffects |= 65536u;
				openTags += "";
				break;
			case 8:
				if (node.Attributes != null)
				{
					foreach (XmlAttribute attribute in node.Attributes)
					{
						string attributeName = attribute.Name.ToLower();
						if (attributeName == "")
						{
							if (attribute.Value.IndexOf("") > 0)
							{
								paraFormat.dwMask |= 8u;
								paraFormat.wAlignment = 1;
							}
							else if (attribute.Value.IndexOf("") > 0)
							{
								paraFormat.dwMask |= 8u;
								paraFormat.wAlignment = 2;
							}
							else if (attribute.Value.IndexOf("") > 0)
							{
								paraFormat.dwMask |= 8u;
								paraFormat.wAlignment = 3;
							}
						}
					}
				}
				openTags += "";
				break;
			case 9:
				// Numbering is switched on only when it is not already active, so nested items do
				// not set the mask twice.
				if (paraFormat.wNumbering != 1)
				{
					paraFormat.dwMask |= 32u;
					paraFormat.wNumbering = 1;
				}
				openTags += "";
				break;
			}
		}
		if (node.Name == "")
		{
			// Inserts the text at the caret, selects the inserted span, applies the accumulated
			// paragraph and character formats to it, then moves the caret back to the end.
			int selectionStart = SelectionStart;
			SelectedText = UnescapeText(node.OuterXml);
			SelectionStart = selectionStart;
			SelectionLength = node.OuterXml.Length;
			ParagraphFormat = paraFormat;
			CharacterFormat = charFormat;
			SelectionStart = TextLength + 1;
			SelectionLength = 0;
			// After the run is formatted, every effect whose marker is in openTags is cleared from
			// the shared format, so sibling text that follows starts without it.
			if (openTags.IndexOf("") >= 0)
			{
				charFormat.dwEffects &= 4294967294u;
				charFormat.wWeight = 400;
			}
			if (openTags.IndexOf("") >= 0)
			{
				charFormat.dwEffects &= 4294967293u;
			}
			if (openTags.IndexOf("") >= 0)
			{
				charFormat.dwEffects &= 4294967291u;
			}
			if (openTags.IndexOf("") >= 0)
			{
				charFormat.dwEffects &= 4294967287u;
			}
			if (openTags.IndexOf("") >= 0)
			{
				charFormat.dwEffects &= 4294836223u;
			}
			if (openTags.IndexOf("") >= 0)
			{
				charFormat.dwEffects &= 4294901759u;
			}
			if (openTags.IndexOf("") >= 0)
			{
				ApplyBaseFont(ref charFormat, textColor);
			}
			// Emptying the markers here marks the end of a run for the base-font check in the
			// child loop below.
			openTags = "";
		}
		else if (node.Name == "")
		{
			int selectionStart = SelectionStart;
			// Same insert-and-select sequence as for text, but the node's XML goes in unchanged
			// and no format is applied.
			SelectedText = node.OuterXml;
			SelectionStart = selectionStart;
			SelectionLength = node.OuterXml.Length;
			SelectionStart = TextLength + 1;
			SelectionLength = 0;
		}
		if (!node.HasChildNodes)
		{
			return;
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			string parentName = childNode.ParentNode.Name;
			// With no open markers, children of these parents start from the base face and default
			// colour.
			if ((parentName == "" || parentName == "" || parentName == "" || parentName == "") && openTags == "")
			{
				ApplyBaseFont(ref charFormat, defaultColor);
			}
			isNested = true;
			// The child's name is appended before recursing, so its own text run sees it in
			// openTags.
			openTags += childNode.Name;
			ProcessXmlNode(childNode, ref charFormat, ref paraFormat);
		}
	}

	private string UnescapeText(string text)
	{
		// Applied to the inserted text node's XML so that the characters replaced in InsertMarkup
		// before parsing come back as displayed text.
		text = text.Replace("", "").Replace("", "").Replace("", "");
		return text;
	}
}
