/*
 * Turns fields, paragraph breaks and list formatting into output chunks and style-sheet list
 * entries. List handling runs from WriteListFormat to WriteListState or WriteListStyleReference,
 * then to WriteListOverride or ResolveListStyle, which builds entries through
 * CreateListStyleEntry. Entries are cached in styleEntries under the custom style name.
 * lastStyleName holds the style written most recently, so a repeat without a restart reuses the
 * cached entry. formatSignature numbers each new entry and is also registered with
 * ListNameRegistry. ResetState clears lastStyleName, the registry's mzf collection and
 * styleEntries.
 */
using WelriTec.Documents;
using WelriTec.Formatting;
using System;

internal sealed partial class DocumentExporter
{
	/// <summary>
	/// Builds the text by concatenation, with each piece preceded by the separator from
	/// ClipboardData.b. A_1 and A_3 must not be null, because their Length is read. Example: a
	/// hyperlink with Value "v", A_3 "t", no local reference and an empty A_1 gives separator, type
	/// name, separator, then separator plus "t", then separator plus "v".
	/// </summary>
	private string BuildFieldText(WelriTec.Fields.Field A_0, string A_1, string A_2, string A_3)
	{
		string text = Spire.CompoundFile.Doc.ClipboardData.b("", 10) + FieldTypeNames.eem(A_0.Type) + Spire.CompoundFile.Doc.ClipboardData.b("", 10);
		// Expression fields drop the type-name prefix, so their text starts with whatever is
		// appended next.
		if (A_0.Type == WelriTec.FieldType.FieldExpression)
		{
			text = "";
		}
		if (A_0.Type == WelriTec.FieldType.FieldHyperlink && A_3.Length != 0)
		{
			// With a local reference, Value is written here and can be appended a second time
			// below if it differs from A_1.
			if (A_0.LocalReference != null && A_0.LocalReference != string.Empty)
			{
				text = text + Spire.CompoundFile.Doc.ClipboardData.b("", 10) + A_0.Value;
				text = text + Spire.CompoundFile.Doc.ClipboardData.b("", 10) + A_3;
				text = text + Spire.CompoundFile.Doc.ClipboardData.b("", 10) + A_0.LocalReference;
			}
			else
			{
				text = text + Spire.CompoundFile.Doc.ClipboardData.b("", 10) + A_3;
			}
		}
		if (A_1.Length != 0)
		{
			text = text + Spire.CompoundFile.Doc.ClipboardData.b("", 10) + A_1;
		}
		// Skipped when Value equals A_1, so the same text is not appended twice in a row.
		if (A_0.Value != null && A_0.Value.Length != 0 && A_1 != A_0.Value)
		{
			text = text + Spire.CompoundFile.Doc.ClipboardData.b("", 10) + A_0.Value;
		}
		// Non-hyperlink fields put A_3 last, while hyperlinks already placed it above.
		if (A_0.Type != WelriTec.FieldType.FieldHyperlink && A_3.Length != 0)
		{
			text = text + Spire.CompoundFile.Doc.ClipboardData.b("", 10) + A_3;
		}
		return text;
	}

	/// <summary>
	/// Borders are computed against the next paragraph only when the next sibling is a Paragraph.
	/// Break types other than page and column emit no chunk.
	/// </summary>
	private void WriteParagraphBreak(WelriTec.Documents.Paragraph A_0, BreakType A_1)
	{
		WelriTec.Documents.Paragraph paragraph = A_0.NextSibling as WelriTec.Documents.Paragraph;
		if (paragraph != null)
		{
			BorderConverter.uny(GetActiveTarget().__n4e07408562bedb8b60ce05c1(), paragraph.Format, A_0);
		}
		if (A_1 == BreakType.PageBreak)
		{
			ChunkWriter.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordChunkType.PageBreak);
		}
		else if (A_1 == BreakType.ColumnBreak)
		{
			ChunkWriter.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordChunkType.ColumnBreak);
		}
	}

	/// <summary>
	/// Output comes only from NoList or a non-empty CustomStyleName, so a list with an empty custom
	/// name writes nothing.
	/// </summary>
	private void WriteListFormat(ListFormat A_0, ChunkSink A_1)
	{
		WelriTec.Documents.ListType listType = A_0.ListType;
		if (listType == WelriTec.Documents.ListType.NoList)
		{
			WriteListState(A_0, A_1);
		}
		else if (A_0.CustomStyleName != string.Empty)
		{
			WriteListStyleReference(A_0, A_1);
		}
	}

	private void WriteListState(ListFormat A_0, ChunkSink A_1)
	{
		// Removed takes precedence over empty, and a list with neither flag set writes nothing.
		if (A_0.IsListRemoved)
		{
			A_1.__n4e07408562bedb8b60ce05c1().mkb();
		}
		else if (A_0.IsEmptyList)
		{
			A_1.__n4e07408562bedb8b60ce05c1().mkc();
		}
	}

	private void WriteListStyleReference(ListFormat A_0, ChunkSink A_1)
	{
		// Built-in styles get the same mkb call as a removed list and return before any caching.
		bool isBuiltInStyle = A_0.CurrentListStyle.IsBuiltInStyle;
		if (isBuiltInStyle)
		{
			A_1.__n4e07408562bedb8b60ce05c1().mkb();
			return;
		}
		// Same style as the previous call and no restart, so the cached entry in styleEntries is
		// reused.
		if (lastStyleName == A_0.CustomStyleName && !A_0.IsRestartNumbering)
		{
			WriteListOverride(A_1, A_0);
			lastStyleName = A_0.CustomStyleName;
			return;
		}
		string name = A_0.CurrentListStyle.Name;
		// A name already known to ListNameRegistry is reused unless numbering restarts. Otherwise
		// a new entry is built.
		if (!A_0.IsRestartNumbering && ListNameRegistry.mze().mze(name))
		{
			WriteListOverride(A_1, A_0);
		}
		else
		{
			ResolveListStyle(A_1, A_0, isBuiltInStyle);
		}
	}

	private void WriteListOverride(ChunkSink A_0, ListFormat A_1)
	{
		// The indexer needs an entry under CustomStyleName and throws KeyNotFoundException if none
		// was cached.
		LzwCompressor value = styleEntries[A_1.CustomStyleName];
		A_0.__ne7f6c011776e8db7cd330b54().qxb(value, A_1, A_0.__n5feceb66ffc86f38d952786c());
		lastStyleName = A_1.CustomStyleName;
	}

	private void ResolveListStyle(ChunkSink A_0, ListFormat A_1, bool A_2)
	{
		// Unknown names return early, leaving lastStyleName and IsRestartNumbering unchanged.
		WelriTec.Documents.ListStyle listStyle = document.ListStyles.FindByName(A_1.CustomStyleName);
		if (listStyle == null)
		{
			return;
		}
		LzwCompressor entry = CreateListStyleEntry(listStyle, A_0.__n5feceb66ffc86f38d952786c(), A_1);
		// Overwriting lets a restarted list replace the entry cached under the same name.
		if (styleEntries.ContainsKey(A_1.CustomStyleName))
		{
			styleEntries[A_1.CustomStyleName] = entry;
		}
		else
		{
			styleEntries.Add(A_1.CustomStyleName, entry);
		}
		if (A_2)
		{
			int c = A_0.__ne7f6c011776e8db7cd330b54().qxc()[A_1.CustomStyleName];
			ApplyListLevel(c, A_0);
		}
		A_0.__ne7f6c011776e8db7cd330b54().qxb(entry, A_1, A_0.__n5feceb66ffc86f38d952786c(), true);
		lastStyleName = A_1.CustomStyleName;
		// Clearing the flag sends the next use of this style down the reuse path instead of
		// building another entry.
		A_1.IsRestartNumbering = false;
	}

	private void ApplyListLevel(int A_0, ChunkSink A_1)
	{
		int num = A_1.__n6b86b273ff34fce19d6b804e();
		ListOverrideHandle spr = A_1.__n5feceb66ffc86f38d952786c().GetStyle(num);
		short num2 = spr.ek().mhn();
		// A stored value of -1 is left alone, and the level is rewritten only when it differs from
		// A_0.
		if (num2 != A_0 && num2 != -1)
		{
			spr.ek().mhe((short)A_0);
		}
	}

	private LzwCompressor CreateListStyleEntry(WelriTec.Documents.ListStyle A_0, StyleSheet2 A_1, ListFormat A_2)
	{
		// The current formatSignature becomes the entry's id and is registered with the style name
		// before the counter increments, so successive entries get successive ids.
		LzwCompressor entry = new LzwCompressor(formatSignature, A_0.IsHybrid, A_0.IsSimple);
		ListNameRegistry.mze().mzf().Add(formatSignature, A_0.Name);
		ListStyleCopier.uoh(A_0, entry, A_1);
		formatSignature++;
		return entry;
	}

	private void WriteParagraphStyle(ChunkSink A_0, WelriTec.Documents.ParagraphStyle A_1)
	{
		// Styles without a list or without a current list style get no sprm 17931.
		if (A_1.ListFormat.ListType == WelriTec.Documents.ListType.NoList || A_1.ListFormat.CurrentListStyle == null)
		{
			return;
		}
		string text = A_1.ListFormat.CurrentListStyle.Name;
		if (!ListNameRegistry.mze().mze(text))
		{
			WelriTec.Documents.ListStyle currentListStyle = A_1.ListFormat.CurrentListStyle;
			ListFormat listFormat = A_1.ListFormat;
			LzwCompressor spr = CreateListStyleEntry(currentListStyle, A_0.__n5feceb66ffc86f38d952786c(), listFormat);
			// Add throws ArgumentException if an entry under this custom name is already cached.
			styleEntries.Add(listFormat.CustomStyleName, spr);
			int num = A_0.__ne7f6c011776e8db7cd330b54().qxb(spr, listFormat, A_0.__n5feceb66ffc86f38d952786c(), false);
			// The sprm is created on demand, so WriteInt16 always has a target.
			if (A_1.ParagraphFormat.Sprms[17931] == null)
			{
				A_1.ParagraphFormat.Sprms.Add(new WordSprm(17931));
			}
			A_1.ParagraphFormat.Sprms[17931].WriteInt16((short)num);
		}
		else
		{
			short value = A_0.__ne7f6c011776e8db7cd330b54().qxc()[text];
			if (A_1.ParagraphFormat.Sprms[17931] == null)
			{
				A_1.ParagraphFormat.Sprms.Add(new WordSprm(17931));
			}
			A_1.ParagraphFormat.Sprms[17931].WriteInt16(value);
		}
	}

	private void ResetState()
	{
		lastStyleName = null;
		ListNameRegistry.mze().mzf().Clear();
		// The null check lets ResetState run before styleEntries exists. formatSignature is not
		// reset.
		if (styleEntries != null && styleEntries.Count > 0)
		{
			styleEntries.Clear();
		}
	}
}
