internal partial class DocxPackageWriter : System.IDisposable {
	/// <summary>
	/// Writes one field's value as a fixed series of writer calls. It writes the field's character
	/// format first, then the locked flag if set, then text made of a prefix, the field's Value and
	/// its FormattingString, and ends with a vct call.
	/// </summary>
	private void WriteFieldValue(WelriTec.Fields.Field field) {
		int key = 11;
		string prefix;
		// The prefix depends only on the field type: FieldAddressBlock gets one string and every
		// other type gets another, so a new type needing its own prefix must be added here.
		if (field.Type == WelriTec.FieldType.FieldAddressBlock) {
			prefix = WelriTec.Collections.ColumnCollection.b("\u1E513", key);
		} else {
			prefix = WelriTec.Collections.ColumnCollection.b("\u1E511", key);
		}
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E50f", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E50f", key)]);
		WriteCharacterFormat(field.CharacterFormat);
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E50f", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E50f", key)]);
		writer.vcq(WelriTec.Collections.ColumnCollection.b("\u1E50f", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E50f", key)], WelriTec.Collections.ColumnCollection.b("\u1E51b", key));
		// The extra vcp call is made only for locked fields, so an unlocked field leaves out that
		// attribute altogether instead of writing a false value.
		if (field.IsLocked) {
			writer.vcp(WelriTec.Collections.ColumnCollection.b("\u1E507", key), WelriTec.Collections.ColumnCollection.b("\u1E507", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E507", key)], WelriTec.Collections.ColumnCollection.b("\u1E507", key));
		}
		writer.vcq();
		writer.vcq();
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E50e", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E50e", key)]);
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E50e", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E50e", key)]);
		writer.vcp(WelriTec.Collections.ColumnCollection.b("\u1E50c", key), WelriTec.Collections.ColumnCollection.b("\u1E50c", key), WelriTec.Collections.ColumnCollection.b("\u1E50c", key), WelriTec.Collections.ColumnCollection.b("\u1E50c", key));
		// String concatenation treats null as empty, so a null Value or FormattingString adds
		// nothing and the prefix is still written.
		writer.vcp(prefix + field.Value + field.FormattingString);
		writer.vct(WelriTec.Collections.ColumnCollection.b("\u1E50c", key));
		writer.vcq();
		writer.vcq();
	}
	/// <summary>
	/// Writes the code of a field, then the text of the node two siblings after it, using that
	/// node's own character format.
	/// </summary>
	private void WriteFieldCode(WelriTec.Fields.Field field) {
		int key = 2;
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1e34b", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e34b", key)]);
		string code;
		// When the field has no stored code (null or empty), a code is taken from
		// FieldCodeParser.ihg based on the field type, so every written field still gets a code
		// string.
		if (string.IsNullOrEmpty(field.Code)) {
			code = FieldCodeParser.ihg(field.Type);
		} else {
			code = field.Code;
		}
		writer.vcq(WelriTec.Collections.ColumnCollection.b("\u1e33d", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e33d", key)], code);
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1e33d", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e33d", key)]);
		// The node two steps along the sibling chain is used only if it is a TextRange; any other
		// node type skips the format and text, but both closing vcq calls still run.
		WelriTec.Fields.TextRange textRange = field.NextSibling.NextSibling as WelriTec.Fields.TextRange;
		if (textRange != null) {
			WriteCharacterFormat(textRange.CharacterFormat);
			WriteTextWithBreaks(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
		}
		writer.vcq();
		writer.vcq();
	}
	/// <summary>
	/// Writes a whole field in a fixed order: the opening part with format and locked flag, then
	/// the code text, then WriteDelimiterBlock, then field.Text, then WriteTrailerBlock. Moving a
	/// step changes where the result text lands relative to the code.
	/// </summary>
	private void WriteFieldBlock(WelriTec.Fields.Field field) {
		int key = 9;
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e48a", key)]);
		WriteCharacterFormat(field.CharacterFormat);
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e48a", key)]);
		writer.vcq(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e48a", key)], WelriTec.Collections.ColumnCollection.b("\u1e48a", key));
		if (field.IsLocked) {
			writer.vcp(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), WelriTec.Collections.ColumnCollection.b("\u1e48a", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e48a", key)], WelriTec.Collections.ColumnCollection.b("\u1e48a", key));
		}
		writer.vcq();
		writer.vcq();
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e48a", key)]);
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e48a", key)]);
		writer.vcp(WelriTec.Collections.ColumnCollection.b("\u1e489", key), WelriTec.Collections.ColumnCollection.b("\u1e489", key), WelriTec.Collections.ColumnCollection.b("\u1e489", key), WelriTec.Collections.ColumnCollection.b("\u1e489", key));
		// string.Concat treats null parts as empty, so a field with no Value or FormattingString
		// still gets the leading string.
		writer.vcp(string.Concat(WelriTec.Collections.ColumnCollection.b("\u1e489", key), field.Value, field.FormattingString));
		writer.vcq();
		writer.vcq();
		WriteDelimiterBlock();
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e48a", key)]);
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1e48a", key)]);
		writer.vcq(WelriTec.Collections.ColumnCollection.b("\u1e48a", key), WelriTec.Collections.ColumnCollection.b("\u1e48a", key), WelriTec.Collections.ColumnCollection.b("\u1e48a", key));
		// field.Text is written as the visible result between the delimiter and the trailer, after
		// the field's Value was written in the code part.
		writer.vcp(field.Text);
		writer.vcq();
		writer.vcq();
		WriteTrailerBlock();
	}
	/// <summary>
	/// Takes no arguments, so each call makes the same writer calls, reading only writer and
	/// namespaceMap.
	/// </summary>
	private void WriteDelimiterBlock() {
		int key = 5;
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E149", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E149", key)]);
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E149", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E149", key)]);
		writer.vcq(WelriTec.Collections.ColumnCollection.b("\u1E149", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E149", key)], WelriTec.Collections.ColumnCollection.b("\u1E149", key));
		writer.vcq();
		writer.vcq();
	}
	/// <summary>
	/// Like WriteDelimiterBlock, this needs no field data; WriteFieldBlock calls it last, after the
	/// result text.
	/// </summary>
	private void WriteTrailerBlock() {
		int key = 8;
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E148", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E148", key)]);
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E148", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E148", key)]);
		writer.vcq(WelriTec.Collections.ColumnCollection.b("\u1E148", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E148", key)], WelriTec.Collections.ColumnCollection.b("\u1E148", key));
		writer.vcq();
		writer.vcq();
	}
	/// <summary>
	/// A null field is allowed: the character format and the locked flag are then both skipped, and
	/// only the fixed calls remain.
	/// </summary>
	private void WriteFieldStart(WelriTec.Fields.Field field) {
		int key = 18;
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E217", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E217", key)]);
		if (field != null) {
			WriteCharacterFormat(field.CharacterFormat);
		}
		writer.vcr(WelriTec.Collections.ColumnCollection.b("\u1E217", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E217", key)]);
		writer.vcq(WelriTec.Collections.ColumnCollection.b("\u1E217", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E217", key)], WelriTec.Collections.ColumnCollection.b("\u1E223", key));
		if (field != null && field.IsLocked) {
			writer.vcp(WelriTec.Collections.ColumnCollection.b("\u1E223", key), WelriTec.Collections.ColumnCollection.b("\u1E223", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1E223", key)], WelriTec.Collections.ColumnCollection.b("\u1E223", key));
		}
		writer.vcq();
		writer.vcq();
	}
	private void WriteNullFieldStart() {
		// Passing null leaves out the character format and the locked flag, so the result depends
		// on no field.
		WriteFieldStart((WelriTec.Fields.Field)null);
	}
	private void WriteFieldResult(WelriTec.Fields.Field field) {
		int key = 1;
		// Fields rejected by ShouldExportField produce no output at all, not even the null field
		// start.
		if (!ShouldExportField(field)) {
			return;
		}
		// A field whose Code equals qu() and which lies in one paragraph is written through
		// WriteField, and then the content after it is written inline by walking its following
		// siblings.
		if (field.Code == field.qu() && field.IsInSamePara) {
			writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
			WriteField(field);
			writer.vcq(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)], WelriTec.Collections.ColumnCollection.b("", key));
			WriteParagraphContent(field.NextSibling as WelriTec.Fields.ParagraphBase);
			writer.vcq();
			return;
		}
		// In the other case the field is written as a null start plus its cleaned code text, under
		// the field's own character format.
		WriteNullFieldStart();
		writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
		WriteCharacterFormat(field.CharacterFormat);
		if (field.CharacterFormat.IsDeleteRevision) {
			writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
		} else {
			writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
		}
		writer.vcp(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		writer.vcp(CleanText(field.Code));
		writer.vcq();
		writer.vcq();
	}
	/// <summary>
	/// Walks a sibling chain one node per recursive call, writing fields, field marks and text
	/// ranges, and ignoring other node types. It stops when a next sibling is missing or is not a
	/// ParagraphBase.
	/// </summary>
	private void WriteParagraphContent(WelriTec.Fields.ParagraphBase item) {
		int key = 0;
		int fieldCount = 0;
		if (item == null) {
			return;
		}
		if (item is WelriTec.Fields.Field) {
			fieldCount++;
			WelriTec.Fields.Field field = item as WelriTec.Fields.Field;
			WriteField2(field);
			// After a hyperlink field, if a field-end mark was saved in admb, the walk resumes
			// from that mark's next sibling and admb is cleared so the jump happens only once.
			if (field.Type == WelriTec.FieldType.FieldHyperlink && admb != null) {
				item = admb;
				admb = null;
			}
		} else if (item is WelriTec.Fields.FieldMark) {
			WelriTec.Fields.FieldMark mark = item as WelriTec.Fields.FieldMark;
			WriteFieldMark(mark);
			// A field-end mark that passes this check is kept in admb and ends the walk here. A
			// later hyperlink field picks it up.
			if (mark.Type == WelriTec.Documents.FieldMarkType.FieldEnd && fieldCount == 0) {
				admb = mark;
				return;
			}
		} else if (item is WelriTec.Fields.TextRange) {
			WelriTec.Fields.TextRange textRange = item as WelriTec.Fields.TextRange;
			// The second vcq after the text runs only when TryWriteRevision returned true, so the
			// call count follows what that method reported.
			bool hasRevision = TryWriteRevision(textRange);
			writer.vco(WelriTec.Collections.ColumnCollection.b("\u1F7A9", key), WelriTec.Collections.ColumnCollection.b("\u1F7A9", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("\u1F7A9", key)]);
			WriteCharacterFormat(textRange.CharacterFormat);
			WriteTextWithBreaks(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
			writer.vcq();
			if (hasRevision) {
				writer.vcq();
			}
		}
		// Each call recurses once, so the depth of recursion grows with the number of siblings
		// written.
		WriteParagraphContent(item.NextSibling as WelriTec.Fields.ParagraphBase);
	}
	/// <summary>
	/// Returns the text between the first and last occurrence of adip, everything after a single
	/// occurrence, or the whole text with one string removed and trimmed when adip is absent. Null
	/// or empty text gives null.
	/// </summary>
	private string ExtractArgument(string text) {
		int key = 17;
		if (string.IsNullOrEmpty(text)) {
			return null;
		}
		// For example, with adip at indexes 3 and 10, start is 4 and end is 10, so the result is
		// the six characters from index 4.
		int start = text.IndexOf(adip) + 1;
		int end = text.LastIndexOf(adip);
		string result = null;
		// IndexOf returns -1 and LastIndexOf returns -1 only when adip does not occur, giving
		// start 0 and end -1.
		if (start == 0 && end == -1) {
			result = text.Replace(WelriTec.Collections.ColumnCollection.b("\u1F776", key), string.Empty).Trim();
		} else if (end <= start) {
			result = text.Substring(start);
		} else {
			result = text.Substring(start, end - start);
		}
		return result;
	}
}
