internal class FieldTextProcessor
{
	private bool preserveSpaces;

	private bool textSuppressed;

	private bool hasInsertRevision;

	private bool hasDeleteRevision;

	private WelriTec.FootnoteType footnoteType;

	private readonly WordMlWriter context;

	private readonly Utf8RtfWriter writer;

	private static readonly System.Text.RegularExpressions.Regex tokenRegex;

	internal bool GetTextSuppressed()
	{
		return textSuppressed;
	}

	internal void SetTextSuppressed(bool value)
	{
		textSuppressed = value;
	}

	internal WelriTec.FootnoteType GetFootnoteType()
	{
		return footnoteType;
	}

	internal void SetFootnoteType(WelriTec.FootnoteType value)
	{
		footnoteType = value;
	}

	internal FieldTextProcessor(WordMlWriter documentContext)
	{
		context = documentContext;
		writer = documentContext.GetWriter();
	}

	internal void ProcessTextRange(WelriTec.Fields.TextRange textRange, bool keepSpaces)
	{
		preserveSpaces = keepSpaces;
		WriteTextRange(textRange);
	}

	private void WriteTextRange(WelriTec.Fields.TextRange textRange)
	{
		string text = textRange.Text;
		if (!Utilities.IsNonEmptyString(text))
		{
			return;
		}
		if (text[0] == 1)
		{
			return;
		}
		bool flag = PrivateUseEncoder.IsPrivateUseSymbol(text[0]);
		bool flag2 = textRange.CharacterFormat.HasKey(230);
		if (flag && flag2)
		{
			int num2 = 0;
			while (num2 < text.Length)
			{
				BeginRun(textRange);
				writer.WriteElement(WelriTec.BookmarkStart.b("מجऌ", 17), new object[4]
				{
					WelriTec.BookmarkStart.b("מجऌ", 17),
					textRange.CharacterFormat.FontNameNonFarEast,
					WelriTec.BookmarkStart.b("מجऌ", 17),
					NumberParser.adfg(text[num2])
				});
				ResetRevisionFlags();
				num2++;
			}
			return;
		}
		int num = text.IndexOf(WelriTec.BookmarkStart.b("מجऌ", 17));
		if (num != -1 && textRange.OwnerParagraph != null)
		{
			string p = text.Substring(0, num);
			string s = text.Substring(num + 1);
			textRange.Text = p;
			text = p;
			WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(((IWriterContext)context).ᜀ());
			WelriTec.Fields.TextRange newRange = new WelriTec.Fields.TextRange(((IWriterContext)context).ᜀ());
			WelriTec.Documents.Paragraph ownerParagraph = textRange.OwnerParagraph;
			WelriTec.Body body = ownerParagraph.Owner as WelriTec.Body;
			paragraph.Format.ImportContainer(ownerParagraph.Format);
			paragraph.Format.CopyFormatFrom(ownerParagraph.Format);
			paragraph.ListFormat.ImportContainer(ownerParagraph.ListFormat);
			if (ownerParagraph.StyleName != null)
			{
				paragraph.ApplyStyle(ownerParagraph.StyleName);
			}
			paragraph.BreakCharacterFormat.ImportContainer(ownerParagraph.BreakCharacterFormat);
			paragraph.BreakCharacterFormat.CopyFormatFrom(ownerParagraph.BreakCharacterFormat);
			int index = ownerParagraph.Index + 1;
			body.ChildObjects.Insert(index, paragraph);
			newRange.Text = s;
			newRange.CharacterFormat.ImportContainer(textRange.CharacterFormat);
			newRange.CharacterFormat.CopyFormatFrom(textRange.CharacterFormat);
			paragraph.Items.Insert(0, newRange);
			MoveTrailingItems(paragraph, ownerParagraph, textRange.Index + 1);
		}
		BeginRun(textRange);
		foreach (System.Text.RegularExpressions.Match match in tokenRegex.Matches(text))
		{
			string value = match.Groups[10].Value;
			if (Utilities.IsNonEmptyString(value))
			{
				WriteText(value);
				continue;
			}
			value = match.Groups[1].Value;
			if (Utilities.IsNonEmptyString(value))
			{
				WriteFootnoteMark();
				continue;
			}
			value = match.Groups[2].Value;
			if (Utilities.IsNonEmptyString(value))
			{
				writer.ᜌ(WelriTec.BookmarkStart.b("מجऌ", 17));
				continue;
			}
			value = match.Groups[3].Value;
			if (Utilities.IsNonEmptyString(value))
			{
				writer.ᜌ(WelriTec.BookmarkStart.b("מجऌ", 17));
				continue;
			}
			value = match.Groups[4].Value;
			if (Utilities.IsNonEmptyString(value))
			{
				writer.ᜌ(WelriTec.BookmarkStart.b("מجऌ", 17));
				continue;
			}
			value = match.Groups[5].Value;
			if (Utilities.IsNonEmptyString(value))
			{
				WriteSeparator();
				continue;
			}
			value = match.Groups[6].Value;
			if (Utilities.IsNonEmptyString(value))
			{
				writer.ᜌ(WelriTec.BookmarkStart.b("מجऌ", 17));
				continue;
			}
			value = match.Groups[7].Value;
			if (Utilities.IsNonEmptyString(value))
			{
				continue;
			}
			value = match.Groups[9].Value;
			if (Utilities.IsNonEmptyString(value))
			{
#if WELRITEC_UNSETTLED_FIELDKEYS // FieldKeys (uvs/uvj) held nowhere; twin FootnoteTextWriter:185/196 names them Delimiters.utx/uto, held nowhere (the text each names is shown nowhere); skipped, the mark stays in the run already open
				if (!text.StartsWith(FieldKeys.uvs))
				{
					ResetRevisionFlags();
					BeginRun(textRange);
				}
#endif
				writer.ᜌ(WelriTec.BookmarkStart.b("מجऌ", 17));
				continue;
			}
			value = match.Groups[8].Value;
			if (Utilities.IsNonEmptyString(value))
			{
#if WELRITEC_UNSETTLED_FIELDKEYS // as above (Delimiters.uto in FootnoteTextWriter:196)
				if (!text.StartsWith(FieldKeys.uvj))
				{
					ResetRevisionFlags();
					BeginRun(textRange);
				}
#endif
				writer.ᜌ(WelriTec.BookmarkStart.b("מجऌ", 17));
			}
		}
		ResetRevisionFlags();
	}

	private void MoveTrailingItems(WelriTec.Documents.Paragraph target, WelriTec.Documents.Paragraph source, int startIndex)
	{
		int num = source.Items.Count - startIndex;
		for (int i = 0; i < num; i++)
		{
			WelriTec.Interface.IDocumentObject documentObject = source.ChildObjects[startIndex];
			if ((documentObject is WelriTec.Fields.Field && !(documentObject is WelriTec.Fields.MergeField)) || documentObject is WelriTec.Fields.FormField)
			{
				target.ChildObjects.InnerList.Add(documentObject);
				source.ChildObjects.InnerList.RemoveAt(startIndex);
				target.LastChild.SetOwner(target);
				int startPos = ((target.ChildObjects.Count <= 1) ? 0 : ((target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as WelriTec.Fields.ParagraphBase).EndPos));
				(documentObject as WelriTec.Fields.ParagraphBase).StartPos = startPos;
				continue;
			}
			target.ChildObjects.Add(documentObject);
		}
	}

	private void BeginRun(WelriTec.Fields.ParagraphBase item)
	{
		ApplyRunFormatting(item.CharacterFormat, item, false);
	}

	internal bool ApplyRunFormatting(WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.IRunAttrSource source, bool flag)
	{
		hasInsertRevision = format.HasInsertRevision;
		hasDeleteRevision = format.HasDeleteRevision;
		writer.ᜊ(writer.IsNested() ? WelriTec.BookmarkStart.b("מجऌ", 5) : WelriTec.BookmarkStart.b("मّऌ", 5));
		return CharacterFormatWriter.TryWriteRunFormat(format, source, flag, context);
	}

	internal void ResetRevisionFlags()
	{
		writer.WriteEnd(writer.IsNested() ? WelriTec.BookmarkStart.b("मّऌ", 14) : WelriTec.BookmarkStart.b("मट", 14));
		if (hasInsertRevision)
		{
			hasInsertRevision = false;
		}
		if (hasDeleteRevision)
		{
			hasDeleteRevision = false;
		}
	}

	private void WriteFootnoteMark()
	{
		string doc = ((footnoteType != 0) ? WelriTec.BookmarkStart.b("कॐःऌ", 18) : WelriTec.BookmarkStart.b("कॐऌ", 18));
		writer.ᜌ(doc);
	}

	private void WriteText(string value)
	{
		if (!Utilities.IsNonEmptyString(value))
		{
			return;
		}
		string text;
		if (textSuppressed)
		{
			text = ((!hasDeleteRevision) ? WelriTec.BookmarkStart.b("मो", 12) : WelriTec.BookmarkStart.b("मो", 12));
		}
		else if (hasDeleteRevision)
		{
			text = WelriTec.BookmarkStart.b("मो", 12);
		}
		else
		{
			text = ((!writer.IsNested()) ? WelriTec.BookmarkStart.b("मयडऌ", 12) : WelriTec.BookmarkStart.b("मरऌ", 12));
		}
		writer.ᜊ(text);
		if (value.Trim(' ').Length != value.Length && preserveSpaces)
		{
			writer.ᜇ(WelriTec.BookmarkStart.b("मयडऌ", 12), WelriTec.BookmarkStart.b("मयडऌ", 12));
		}
		writer.WriteEscaped(value);
		writer.ᜐ();
	}

	private void WriteSeparator()
	{
		writer.ᜌ(WelriTec.BookmarkStart.b("मصऌ", 14));
	}

	static FieldTextProcessor()
	{
		tokenRegex = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("कथऌ", 10), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline);
	}
}
