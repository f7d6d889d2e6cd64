/*
 * Builds one no-break Section from an RtfDocumentReader and reads formatting tokens into its
 * SectPr. It looks up a FieldResult from the style table, then keeps the section on StateStack
 * while sprᾏ.InsertSection fills its body. Margins may be copied from an earlier section before
 * the pop.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class sprẪ
{
	private sprẪ()
	{
	}

	internal static void WriteSection(RtfDocumentReader reader, SectionInfo sectionInfo)
	{
		int key = 12;
		Section section = new Section(reader.TargetDocument);
		section.SectPr.ᜀ(SectionBreakType.NoBreak);
		ReadSectionFormat(reader, section.SectPr);
		// The direct cast throws InvalidCastException for any other returned type; a null result
		// passes and skips the margin step.
		FieldResult fieldResult = (FieldResult)reader.StyleTable.ᜀ(reader.LastText, WelriTec.BookmarkStart.b("忸崺憼恾ꭀ坂愄", key), reader.IsFieldResult);
		CellFormatCursor formatCursor = reader.TargetDocument.Settings.ᜃ();
		formatCursor.ᜑ((fieldResult == null) ? false : fieldResult.ᜀ());
		if (fieldResult != null && fieldResult.ᜂ() != null)
		{
			((FormatBase)fieldResult.ᜂ()).ᜀ(section.SectPr);
		}
		reader.StateStack.Push(section);
		reader.IsHeaderPart = true;
		sprᾏ.InsertSection(reader, WelriTec.BookmarkStart.b("忸崺憼恾ꭀ坂愄", key), section.Body);
		reader.HasRowEnd = true;
		if (fieldResult != null && fieldResult.ᜂ() != null)
		{
			ApplyInheritedMargins(reader.TargetDocument.LastSection, fieldResult);
		}
		reader.StateStack.Pop();
	}

	private static void ApplyInheritedMargins(Section target, FieldResult fieldResult)
	{
		Section section = target;
		// Walks back while lri() is 0. With sections A (nonzero), B (0) and target C (0), it stops
		// at A. With no nonzero section before C, it resets to C and leaves the margins alone.
		while ((int)section.SectPr.lri() == 0)
		{
			if (!(section.PreviousSibling is Section))
			{
				section = target;
				break;
			}
			section = (section.PreviousSibling as Section);
		}
		if (section != target)
		{
			// The first margin value gets fieldResult.ᜃ() added and the third gets ᜁ().
			target.PageSetup.Margins = new WelriTec.Documents.MarginsF(section.SectPr.ᜩ() + fieldResult.ᜃ(), section.SectPr.lrq(), section.SectPr.lrp() + fieldResult.ᜁ(), section.SectPr.ᜐ());
		}
	}

	private static void ReadSectionFormat(RtfDocumentReader reader, SectionFormat format)
	{
		int key = 2;
		NodeCursor cursor = reader.CurrentToken;
		while (cursor.ᜧ())
		{
			// Only a token that ReadNamedValue rejects and whose ᜭ() and ᜪ() both equal the string
			// turns form protection on.
			if (!reader.ReadNamedValue(cursor) && cursor.ᜭ() == WelriTec.BookmarkStart.b("昳吵娷笹\ufb1b愽猿ﶡ", key) && cursor.ᜪ() == WelriTec.BookmarkStart.b("昳吵娷笹\ufb1b愽猿ﶡ", key))
			{
				reader.IsFormProtected = true;
				format.ᜈ(false);
			}
		}
	}
}
