/// <summary>
/// Represents ruby as a text range. Its own Text and character format hold the base text, while a
/// separate sourceRange holds the ruby text and its font. ParseFieldCode reads a field code into
/// alignment, ruby font size, offset, both texts and font name. CreateField writes these back into
/// a FieldFormula field that ends in a FieldMark. The font size is halved when parsed and doubled
/// when written.
/// </summary>
internal class RubyAnnotation : WelriTec.Fields.TextRange, WelriTec.Interface.IDocumentObject
{
	private WelriTec.Fields.TextRange sourceRange;

	private float rubySpacing;

	private float rubyOffset = 9f;

	private bool isMarked;

	private WelriTec.Documents.RubyAlign alignment;

	public override WelriTec.Documents.DocumentObjectType DocumentObjectType
	{
		get
		{
			return WelriTec.Documents.DocumentObjectType.Ruby;
		}
	}

	public WelriTec.Fields.TextRange GetSourceRange()
	{
		return sourceRange;
	}

	public void SetSourceRange(WelriTec.Fields.TextRange value)
	{
		sourceRange = value;
	}

	/// <summary>
	/// Reads the ruby text's size from sourceRange, not from this range; GetBaseFontSize reads the
	/// base text's size.
	/// </summary>
	public float GetFontSize()
	{
		return sourceRange.CharacterFormat.FontSize;
	}

	public void SetFontSize(float value)
	{
		sourceRange.CharacterFormat.FontSize = value;
	}

	public float GetRubyOffset()
	{
		return rubyOffset;
	}

	public void SetRubyOffset(float value)
	{
		rubyOffset = value;
	}

	public WelriTec.Documents.RubyAlign GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(WelriTec.Documents.RubyAlign value)
	{
		alignment = value;
	}

	public float GetBaseFontSize()
	{
		return CharacterFormat.FontSize;
	}

	public void SetBaseFontSize(float value)
	{
		CharacterFormat.FontSize = value;
	}

	internal short GetLanguageId()
	{
		return CharacterFormat.LocaleIdASCII;
	}

	internal void SetLanguageId(short value)
	{
		CharacterFormat.LocaleIdASCII = value;
	}

	internal bool GetIsMarked()
	{
		return isMarked;
	}

	internal void SetIsMarked(bool value)
	{
		isMarked = value;
	}

	internal override bool Accept(DocumentVisitor2 visitor)
	{
		// A hidden annotation returns true, so traversal goes on past it without a
		// VisitRubyAnnotation call.
		if (!IsVisibleTo(visitor))
		{
			return true;
		}
		return IsVisitContinued(visitor.VisitRubyAnnotation(this));
	}

	internal bool IsVisibleTo(DocumentVisitor2 visitor)
	{
		// A range marked as a deleted revision is shown only when the visitor's IsEnabled is true;
		// every other range is always visible.
		if (CharacterFormat.IsDeleteRevision)
		{
			return visitor.IsEnabled;
		}
		return true;
	}

	public void ParseFieldCode(string fieldCode)
	{
		string[] array = fieldCode.Split(new string[2]
		{
			WelriTec.BookmarkStart.b(null, 14),
			WelriTec.BookmarkStart.b(null, 14)
		}, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			string[] pair = SplitKeyValue(text);
			string key = pair[0].ToLower().Trim();
			if (key == WelriTec.BookmarkStart.b(null, 14))
			{
				SetAlignment(ParseAlignment(pair[1]));
			}
			else if (key == WelriTec.BookmarkStart.b(null, 14))
			{
				// The stored value is twice the point size: 24 becomes 12, and CreateField doubles
				// it back to 24.
				float fontSize = float.Parse(pair[1]) / 2f;
				SetFontSize(fontSize);
			}
			else if (key == WelriTec.BookmarkStart.b(null, 14))
			{
				SetRubyOffset(float.Parse(pair[1]));
				// This part carries both texts. The first regex match, stripped of parentheses,
				// becomes the ruby text in sourceRange. Everything after the first separator,
				// minus closing parentheses, becomes the base text.
				System.Text.RegularExpressions.Match match = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b(null, 14)).Match(text.Trim(')'));
				GetSourceRange().Text = match.Groups[0].Value.Trim('(', ')');
				Text = text.Substring(text.IndexOf(WelriTec.BookmarkStart.b(null, 14)) + 1).Trim(')');
			}
			else if (key == WelriTec.BookmarkStart.b(null, 14))
			{
				GetSourceRange().CharacterFormat.FontName = pair[1].Trim();
			}
		}
	}

	public WelriTec.Fields.Field CreateField()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Parts are appended in a fixed order: prefix, alignment code, font name, doubled ruby
		// font size, offset, ruby text, then base text. ParseFieldCode dispatches on keys rather
		// than on this order.
		stringBuilder.Append(WelriTec.BookmarkStart.b(null, 17));
		stringBuilder.Append(WelriTec.BookmarkStart.b(null, 17) + GetAlignmentCode(GetAlignment()));
		stringBuilder.Append(WelriTec.BookmarkStart.b((string)null, 17) + GetSourceRange().CharacterFormat.FontName + WelriTec.BookmarkStart.b((string)null, 17));
		float rubyFontSize = GetFontSize() * 2f;
		stringBuilder.Append(WelriTec.BookmarkStart.b(null, 17) + rubyFontSize.ToString());
		stringBuilder.Append(WelriTec.BookmarkStart.b(null, 17) + GetRubyOffset().ToString());
		stringBuilder.Append(WelriTec.BookmarkStart.b((string)null, 17) + GetSourceRange().Text + WelriTec.BookmarkStart.b((string)null, 17));
		stringBuilder.Append(Text + WelriTec.BookmarkStart.b(null, 17));
		WelriTec.Fields.Field result = new WelriTec.Fields.Field(Document, WelriTec.FieldType.FieldFormula, stringBuilder.ToString());
		// The end mark copies this range's character format and owner, so the field closes with
		// the same formatting and owner as the annotation.
		WelriTec.Fields.FieldMark fieldMark = new WelriTec.Fields.FieldMark(Document, CharacterFormat, WelriTec.Documents.FieldMarkType.FieldEnd);
		fieldMark.SetOwner(Owner);
		result.End = fieldMark;
		result.ApplyCharacterFormat(CharacterFormat);
		result.SetOwner(Owner);
		return result;
	}

	private string[] SplitKeyValue(string part)
	{
		// Digits, and every character after a colon, go to the value in slot 1. Other characters
		// go to the key in slot 0 until a value has started, and then the scan stops. For example,
		// "size24x" gives key "size" and value "24", and "key:a b" gives key "key" and value "a
		// b". A slot stays null when nothing is appended to it.
		string[] array = new string[2];
		bool hasValue = false;
		bool colonSeen = false;
		part = part.Trim().Trim('"');
		for (int i = 0; i < part.Length; i++)
		{
			char c = part[i];
			if (char.IsDigit(c) || colonSeen)
			{
				array[1] += c;
				hasValue = true;
			}
			else if (c == ':')
			{
				colonSeen = true;
			}
			else
			{
				if (hasValue)
				{
					return array;
				}
				array[0] += c;
			}
		}
		return array;
	}

	private WelriTec.Documents.RubyAlign ParseAlignment(string value)
	{
		if (value == WelriTec.BookmarkStart.b(null, 11))
		{
			return WelriTec.Documents.RubyAlign.DistributeLetter;
		}
		if (value == WelriTec.BookmarkStart.b(null, 11))
		{
			return WelriTec.Documents.RubyAlign.DistributeSpace;
		}
		if (value == WelriTec.BookmarkStart.b(null, 11))
		{
			return WelriTec.Documents.RubyAlign.Left;
		}
		if (value == WelriTec.BookmarkStart.b(null, 11))
		{
			return WelriTec.Documents.RubyAlign.Right;
		}
		if (value == WelriTec.BookmarkStart.b(null, 11))
		{
			return WelriTec.Documents.RubyAlign.RightVertical;
		}
		if (value == WelriTec.BookmarkStart.b(null, 11))
		{
			return WelriTec.Documents.RubyAlign.Center;
		}
		// Any value that matches none of the codes, including null, falls back to Center.
		return WelriTec.Documents.RubyAlign.Center;
	}

	private string GetAlignmentCode(WelriTec.Documents.RubyAlign value)
	{
		switch (value)
		{
		case WelriTec.Documents.RubyAlign.DistributeLetter:
			return WelriTec.BookmarkStart.b(null, 13);
		case WelriTec.Documents.RubyAlign.DistributeSpace:
			return WelriTec.BookmarkStart.b(null, 13);
		case WelriTec.Documents.RubyAlign.Left:
			return WelriTec.BookmarkStart.b(null, 13);
		case WelriTec.Documents.RubyAlign.Right:
			return WelriTec.BookmarkStart.b(null, 13);
		case WelriTec.Documents.RubyAlign.RightVertical:
			return WelriTec.BookmarkStart.b(null, 13);
		case WelriTec.Documents.RubyAlign.Center:
		default:
			return WelriTec.BookmarkStart.b(null, 13);
		}
	}

	public RubyAnnotation(WelriTec.Interface.IDocument document)
		: base((WelriTec.Document)document)
	{
		// sourceRange is created here, so the font-size and ruby-text accessors work on a new
		// annotation before SetSourceRange is ever called.
		sourceRange = new WelriTec.Fields.TextRange((WelriTec.Document)document);
	}

	public RubyAnnotation(WelriTec.Interface.IDocument document, string rubyText, string baseText)
		: this((WelriTec.Document)document)
	{
		sourceRange.Text = rubyText;
		Text = baseText;
	}
}
