/*
 * Builds the font, colour and style-rule text that the exporter writes into its output buffers and
 * writer. Font names become class names through a cache in GetOrAddStyleClass, and each new name
 * also emits rules into the footer buffer through WriteRule. Colours are numbered once in
 * ColorIndex, and each new colour writes its red, green and blue parts into the footnote buffer.
 * GetFontStyleName and GetFontName decide which font a character format resolves to.
 * GetOrAddStyleClass and NextUniqueName draw from the same firstCounter, so every name they issue
 * has a distinct number.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
	/// <summary>
	/// Maps each listed field type to its keyword string. FieldMergeField leaves the switch through
	/// break and reaches the final return, and any type not listed returns string.Empty.
	/// </summary>
	private string GetFieldKeyword(FieldType A_0)
	{
		switch (A_0)
		{
		case FieldType.FieldQuote:
			return "";
		case FieldType.FieldNoteRef:
			return "";
		case FieldType.FieldDocProperty:
			return "";
		case FieldType.FieldStyleRef:
			return "";
		case FieldType.FieldAutoTextList:
			return "";
		case FieldType.FieldPrintDate:
			return "";
		case FieldType.FieldTOA:
			return "";
		case FieldType.FieldNumChars:
			return "";
		case FieldType.FieldEditTime:
			return "";
		case FieldType.FieldTime:
			return "";
		case FieldType.FieldUserName:
			return "";
		case FieldType.FieldUserInitials:
			return "";
		case FieldType.FieldIncludeText:
			return "";
		case FieldType.FieldCreateDate:
			return "";
		case FieldType.FieldBarCode:
			return "";
		case FieldType.FieldIf:
			return "";
		case FieldType.FieldTitle:
			return "";
		case FieldType.FieldSectionPages:
			return "";
		case FieldType.FieldHyperlink:
			return "";
		case FieldType.FieldIncludePicture:
			return "";
		case FieldType.FieldPage:
			return "";
		case FieldType.FieldFormTextInput:
			return "";
		case FieldType.FieldFormCheckBox:
			return "";
		case FieldType.FieldDate:
			return "";
		case FieldType.FieldSequence:
			return "";
		case FieldType.FieldFileSize:
			return "";
		case FieldType.FieldFillIn:
			return "";
		case FieldType.FieldFileName:
			return "";
		case FieldType.FieldMacroButton:
			return "";
		case FieldType.FieldAuthor:
			return "";
		case FieldType.FieldLink:
			return "";
		case FieldType.FieldGoToButton:
			return "";
		case FieldType.FieldSaveDate:
			return "";
		case FieldType.FieldIndex:
			return "";
		case FieldType.FieldTemplate:
			return "";
		case FieldType.FieldAutoText:
			return "";
		case FieldType.FieldAdvance:
			return "";
		case FieldType.FieldUserAddress:
			return "";
		case FieldType.FieldFormDropDown:
			return "";
		case FieldType.FieldAsk:
			return "";
		case FieldType.FieldSection:
			return "";
		case FieldType.FieldAutoNum:
			return "";
		case FieldType.FieldAutoNumLegal:
			return "";
		case FieldType.FieldDocVariable:
			return "";
		case FieldType.FieldPrint:
			return "";
		case FieldType.FieldPrivate:
			return "";
		case FieldType.FieldAddin:
			return "";
		case FieldType.FieldInfo:
			return "";
		case FieldType.FieldSymbol:
			return "";
		case FieldType.FieldRevisionNum:
			return "";
		case FieldType.FieldTOC:
			return "";
		case FieldType.FieldSubject:
			return "";
		case FieldType.FieldComments:
			return "";
		case FieldType.FieldNumWords:
			return "";
		case FieldType.FieldLastSavedBy:
			return "";
		case FieldType.FieldNumPages:
			return "";
		case FieldType.FieldAutoNumOutline:
			return "";
		case FieldType.FieldRef:
			return "";
		case FieldType.FieldPageRef:
			return "";
		case FieldType.FieldListNum:
			return "";
		case FieldType.FieldKeyWord:
			return "";
		case FieldType.FieldMergeField:
			break;
		default:
			return string.Empty;
		}
		return "";
	}

	private string ColorToCss(Color A_0)
	{
		// Delegates to ColorConverter.ToHtmlColor and returns that result as a string.
		return ColorConverter.ToHtmlColor(A_0).ToString();
	}

	/// <summary>
	/// Closes each non-empty buffer with "&lt;br&gt;&lt;/p&gt;" and a newline, in the order
	/// footnote, footer, header. Empty buffers are left as they are, and a second call appends a
	/// second closing.
	/// </summary>
	private void WriteStyleBlocks()
	{
		if (this.FootnoteBuffer().GetLength() > 0)
		{
			this.FootnoteBuffer().Append("<br></p>");
			this.FootnoteBuffer().Append(System.Environment.NewLine);
		}
		if (this.FooterBuffer().GetLength() > 0)
		{
			this.FooterBuffer().Append("<br></p>");
			this.FooterBuffer().Append(System.Environment.NewLine);
		}
		if (this.HeaderBuffer().GetLength() > 0)
		{
			this.HeaderBuffer().Append("<br></p>");
			this.HeaderBuffer().Append(System.Environment.NewLine);
		}
	}

	private void WriteText(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			return;
		}
		this.aepl.Write("@font-face {");
		this.aepl.Write(A_0);
		this.aepl.WriteLine("}");
	}

	/// <summary>
	/// Returns the class name for a font, creating it on first use. A_0 chooses the entry's Value
	/// over its Key.
	/// </summary>
	private string GetOrAddStyleClass(bool A_0, string A_1)
	{
		if (string.IsNullOrEmpty(A_1))
		{
			return string.Empty;
		}
		string result = string.Empty;
		string str = "class_";
		// The cache key is the font name with "class_" appended, so each font name gets one entry
		// and later calls reuse it without advancing firstCounter.
		string key = A_1 + str;
		if (this.styleCache.ContainsKey(key))
		{
			LocaleEntry spr = this.styleCache[key];
			if (A_0)
			{
				result = spr.Value;
			}
			else
			{
				result = spr.Key;
			}
		}
		else
		{
			string declaration = this.BuildFontDeclaration(A_1);
			// Post-increment: if firstCounter is 3, both names become separator + "_3" and the
			// counter becomes 4.
			int num = this.firstCounter++;
			LocaleEntry value = new LocaleEntry
			{
				Key = this.separator + "_" + num,
				Value = this.separator + "_" + num
			};
			value.Weight = this.hasPendingStyle ? 204 : 0;
			if (A_0)
			{
				result = value.Value;
			}
			else
			{
				result = value.Key;
			}
			// The entry is cached before its rules are written, and both Key and Value get a rule
			// built from the same declaration.
			this.styleCache.Add(key, value);
			this.WriteRule(value.Key, declaration);
			this.WriteRule(value.Value, declaration);
		}
		return result;
	}

	/// <summary>
	/// Shares firstCounter with GetOrAddStyleClass. With the counter at 7, true yields separator +
	/// "_7" and false yields separator + "n7"; the counter becomes 8 either way.
	/// </summary>
	private string NextUniqueName(bool A_0)
	{
		if (A_0)
		{
			string str = this.separator;
			string str2 = "_";
			int num = this.firstCounter;
			this.firstCounter = num + 1;
			return str + str2 + num;
		}
		string str3 = this.separator;
		string str4 = "n";
		int num2 = this.firstCounter;
		this.firstCounter = num2 + 1;
		return str3 + str4 + num2;
	}

	/// <summary>
	/// Returns the current counter value, then advances it, so the first id is whatever
	/// elementCounter starts at.
	/// </summary>
	private int NextElementId()
	{
		int num = this.elementCounter;
		this.elementCounter = num + 1;
		return num;
	}

	private int NextColorId()
	{
		int num = this.colorCounter;
		this.colorCounter = num + 1;
		return num;
	}

	/// <summary>
	/// Appends a rule header for class A_0 with declaration A_1 to the footer buffer and ends the
	/// line after the opening brace.
	/// </summary>
	private void WriteRule(string A_0, string A_1)
	{
		if (this.bodyContext == null)
		{
			this.FooterBuffer().Append("." + this.separator + "-");
		}
		this.FooterBuffer().Append("-");
		this.FooterBuffer().Append(A_0);
		if (this.hasPendingStyle)
		{
			this.FooterBuffer().Append(this.separator + "-");
		}
		else
		{
			this.FooterBuffer().Append(this.separator + "-");
		}
		this.FooterBuffer().Append(".");
		this.FooterBuffer().Append(A_1);
		this.FooterBuffer().Append(" {");
		this.FooterBuffer().Append(System.Environment.NewLine);
	}

	/// <summary>
	/// Numbers each distinct colour once and returns A_1 followed by that number.
	/// </summary>
	private string GetColorClass(Color A_0, string A_1)
	{
		string str = "%";
		int num;
		if (this.colorContext == null)
		{
			// This prefix is appended on every call while colorContext is null, including calls
			// for colours already indexed.
			this.FootnoteBuffer().Append(str + this.separator + str);
		}
		if (!this.ColorIndex().ContainsKey(A_0))
		{
			// The colour is stored under the current colorCounter, and NextColorId below returns
			// that same value before advancing. With the counter at 5, the colour maps to 5, the
			// call returns A_1 + "5", and the counter becomes 6.
			this.ColorIndex().Add(A_0, this.colorCounter);
			this.FootnoteBuffer().Append(this.separator + str);
			this.FootnoteBuffer().Append((int)A_0.R);
			this.FootnoteBuffer().Append(this.separator + str);
			this.FootnoteBuffer().Append((int)A_0.G);
			this.FootnoteBuffer().Append(this.separator + str);
			this.FootnoteBuffer().Append((int)A_0.B);
			this.FootnoteBuffer().Append(str);
			this.FootnoteBuffer().Append(System.Environment.NewLine);
			return A_1 + this.NextColorId().ToString();
		}
		string str3 = A_1;
		// A repeated colour writes nothing and reuses its stored number.
		num = this.ColorIndex()[A_0];
		return str3 + num.ToString();
	}

	private string NormalizeNewlines(string A_0)
	{
		// Environment.NewLine is replaced first so that, where it is "\r\n", that pair becomes one
		// "\r" rather than "\r\r". For example, "a\r\nb\nc" becomes "a\rb\rc". Null input throws.
		return A_0.Replace(System.Environment.NewLine, "\r").Replace('\n', '\r');
	}

	/// <summary>
	/// Resolves a font class in order: the owning paragraph's style, then the document default,
	/// then "Tahoma". Formats owned by a list level or directly by a Document get an empty string.
	/// A_1 selects key 270 with FontNameBidi and the Value name; otherwise it selects key 2 with
	/// FontName and the Key name.
	/// </summary>
	private string GetFontName(CharacterFormat A_0, bool A_1)
	{
		if (A_0.OwnerBase is ListLevel)
		{
			return string.Empty;
		}
		if (A_0.OwnerBase != null && A_0.OwnerBase.OwnerBase is Document)
		{
			return string.Empty;
		}
		if (A_0.OwnerBase != null && A_0.OwnerBase.OwnerBase is Paragraph)
		{
			Paragraph paragraph = A_0.OwnerBase.OwnerBase as Paragraph;
			if (paragraph.ParaStyle.CharacterFormat.HasValue(A_1 ? 270 : 2))
			{
				return this.GetOrAddStyleClass(A_1, A_1 ? paragraph.ParaStyle.CharacterFormat.FontNameBidi : paragraph.ParaStyle.CharacterFormat.FontName);
			}
		}
		if (this.document.DefCharFormat != null && this.document.DefCharFormat.HasValue(A_1 ? 270 : 2))
		{
			return this.GetOrAddStyleClass(A_1, A_1 ? this.document.DefCharFormat.FontNameBidi : this.document.DefCharFormat.FontName);
		}
		return this.GetOrAddStyleClass(A_1, "Tahoma");
	}

	/// <summary>
	/// Uses the format's own FontName when it differs from "Tahoma", when key 2 is set, or when the
	/// document has no GrammarSpellingData and key 0 is present. Otherwise it falls back to
	/// GetFontName's inherited lookup, which may return an empty string.
	/// </summary>
	private string GetFontStyleName(CharacterFormat A_0)
	{
		bool flag = false;
		if (A_0.FontName != "Tahoma")
		{
			flag = true;
		}
		if (A_0.HasValue(2))
		{
			flag = true;
		}
		if (A_0.Document != null && A_0.Document.GrammarSpellingData == null && A_0.HasKey(0))
		{
			flag = true;
		}
		if (flag)
		{
			return this.GetOrAddStyleClass(false, A_0.FontName);
		}
		return this.GetFontName(A_0, false);
	}
}
