using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Fields.Shape;

/// <summary>
/// Reads a word document in WordML format into an instance of the Document class.
/// </summary>
internal partial class DocxReader : IDisposable
{
	#region Private methods
	/// <summary>
	/// Method converts a vertical position attribute value to a VerticalOrigin.
	/// </summary>
	/// <param name="text">Attribute value.</param>
	/// <returns>The matching origin, or Margin if the value is unknown.</returns>
	private VerticalOrigin ParseVerticalOrigin(string text)
	{
		switch (text)
		{
			case "page":
				return VerticalOrigin.Page;
			case "text":
				return VerticalOrigin.Paragraph;
			case "margin":
			case "inner-margin-area":
				return VerticalOrigin.InnerMarginArea;
			case "line":
				return VerticalOrigin.Line;
			case "top-margin-area":
				return VerticalOrigin.TopMarginArea;
			case "outer-margin-area":
				return VerticalOrigin.OuterMarginArea;
			case "bottom-margin-area":
				return VerticalOrigin.BottomMarginArea;
		}
		return VerticalOrigin.Margin;

	}

    void FlushPendingBreaks(ParagraphItemCollection container)
    {
        for (int i = 0; i < breaks.Count; )
        {
            AddParagraphItem(breaks[i++], container);
        }
        breaks.Clear();
    }

    /// <summary>
    /// Method reads a symbol element and returns it as a symbol or, for wide characters, as a text range.
    /// </summary>
    /// <param name="reader">XML reader to use.</param>
    /// <param name="childObjects">Document Fields collection to use.</param>
    ParagraphBase ReadRunContent(XmlReader reader, ParagraphItemCollection childObjects)
    {
        string fontName = null;
        string character = null;
        int unicode = 0;

        Symbol symbol = null;
        TextRange text = null;

        if (reader.LocalName != NameOf.Symbol)
            throw new XmlException(NameOf.Symbol);

        if (reader.AttributeCount == 2)
        {
            fontName = reader.GetAttribute(NameOf.Font, namespaceUris[NameOf.Font]);
            character = reader.GetAttribute(NameOf.Char, namespaceUris[NameOf.Char]);
        }
        else
        {
            return null;
        }
        if (fontName == null)
        {
            return null;
        }
        if (character == null)
        {
            return null;
        }

        unicode = int.Parse(character, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

        if (character.StartsWith("00"))
        {
            unicode -= 0xF000;
        }

        if (unicode > 255)
        {
            text = new TextRange(document);
            if (characterFormat != null)
            {
                text.CharacterFormat.ImportContainer(characterFormat);
            }
            text.CharacterFormat.FontName = fontName;
            text.Text = Convert.ToString((char)unicode);
            return text;
        }

        symbol = new Symbol(document);
        symbol.CharacterCode = (byte)unicode;
        symbol.FontName = fontName;
        if (characterFormat != null)
        {
            symbol.CharacterFormat.ImportContainer(characterFormat);
        }
        return symbol;
    }

	/// <summary>
	/// Method sets foremost text characteristics for text.
	/// </summary>
	/// <param name="range"></param>
	/// <param name="text"></param>
	/// <param name="format"></param>
	void ApplyTextAndFormat(TextRange range, string text, CharacterFormat format)
	{
		range.ApplyCharacterFormat(format);
		range.Text = text;

	}
	/// <summary>
	/// Method converts an XmlReader to a TextRange, taking the last text formatting previously parsed..
	/// </summary>
	/// <param name="reader">The XmlReader to convert into a TextRange.</param>
	/// <param name="childObjects"></param> 
	/// <returns></returns>
	TextRange ReadTextRun(XmlReader reader, ParagraphItemCollection childObjects)
	{
		return ReadStyledTextRun(reader, childObjects, null, false, false);
	}
	/// <summary>
	/// Method converts an XmlReader to a TextRange.
	/// </summary>
	/// <param name="reader">The XmlReader to convert into a TextRange.</param>
	/// <param name="childObjects"></param>
        /// <param name="range">Ruby text that receives the text, or null for a plain text range.</param>
        /// <param name="applyToBase">Whether the text goes to the base range of the ruby text.</param>
        /// <param name="applyToRuby">Whether the text goes to the ruby text itself.</param>
        /// <returns></returns>
	TextRange ReadStyledTextRun(XmlReader reader, ParagraphItemCollection childObjects, RubyAnnotation range, bool applyToBase, bool applyToRuby)
	{
		TextRange tr = null;
            if (CurrentField is MergeField)
            {
                tr = CurrentField;
                string value = ReadElementText(reader);
                if (characterFormat != null && characterFormat.Bidi && value != null)
                {
                    value = ReverseString(value);
                    characterFormat.Bidi = false;
                }
                if (tr.Text == string.Empty)
                {
                    tr.Text = value;
                    if (tr.CharacterFormat.IsDefault)
                    {
                        tr.ApplyCharacterFormat(characterFormat);
                    }
                }
                else
                {
                    tr.Text += value;
                }
                return null;
            }
            if (fieldBegun)
            {
                ProcessFieldContent(reader, childObjects);
                fieldBegun = false;
                return tr;
            }
            string text = ReadElementText(reader);
            if (text.Length > 0)
            {
                text = text.Replace(WelriTec.BookmarkStart.b("\uc4fb\u3a34", 18), "").Replace(WelriTec.BookmarkStart.b("\ue279\u83d9", 18), "");
            }
            if (text.Contains(NameOf.LineSeparator))
            {
                string[] lines = text.Split(new char[] { '\u000B' });
                for (int i = 0; i < lines.Length; i++)
                {
                    if (!string.IsNullOrEmpty(lines[i]))
                    {
                        tr = new TextRange(document);
                        if (characterFormat != null)
                        {
                            tr.ApplyCharacterFormat(characterFormat);
                        }
                        tr.Text = lines[i];
                        AddParagraphItem(tr, childObjects);
                    }
                    if (i + 1 < lines.Length)
                    {
                        Break lineBreak = new Break(document, BreakType.LineBreak);
                        lineBreak.TextRange.Text = NameOf.Break;
                        if (characterFormat != null)
                        {
                            lineBreak.TextRange.ApplyCharacterFormat(characterFormat);
                        }
                        AddParagraphItem(lineBreak, childObjects);
                    }
                }
                return null;
            }
            if (range == null)
            {
                tr = new TextRange(document);
                if (characterFormat != null)
                {
                    tr.ApplyCharacterFormat(characterFormat);
                }
                tr.Text = text;
                return tr;
            }
            if (applyToBase)
            {
                range.GetSourceRange().ApplyCharacterFormat(characterFormat);
                range.GetSourceRange().Text = text;
            }
            if (applyToRuby)
            {
                range.ApplyCharacterFormat(characterFormat);
                range.Text = text;
            }
            return range;
	}
        /// <summary>
        /// This method is used to process the text in reverse.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ReverseString(string value)
        {
            char[] charRight = value.ToCharArray();
            string strReurn = string.Empty;
            int charIndex = charRight.Length - 1;
            while (charIndex >= 0)
            {
                strReurn = strReurn + charRight[charIndex].ToString();
                charIndex = charIndex - 1;
            }
            return strReurn;
        }
        /// <summary>
        /// Replaces legacy quotation mark codes with their Unicode characters.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string UnescapeText(string str)
        {
            str = str.Replace("\u0091", "\u2018");
            str = str.Replace("\u0092", "\u2019");
            str = str.Replace("\u0093", "\u201c");
            return str;
        }
        
	#endregion
}
