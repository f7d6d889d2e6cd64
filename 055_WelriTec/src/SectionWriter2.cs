/*
 * Builds a section for a section break and converts its body into it. InsertSectionBreak clones
 * the source section with no break type and reads page-setup attributes through ApplyPageSetup. It
 * then copies any created block's attributes onto the section and converts the body while the
 * section sits on the converter's node stack.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class SectionWriter2
{
	private SectionWriter2()
	{
	}

	internal static void InsertSectionBreak(Convertor converter, Section2 source)
	{
		// One key is shared by both DecodeString lookups in this method.
		const int key = 17;
		// The clone is modified and filled, so the source section is left as it was.
		Section section = source.GetSection().Clone();
		section.SectPr.SetBreakType(SectionBreakType.NoBreak);
		ApplyPageSetup(converter, section.SectPr);
		// The factory may return null, so every later use of block checks for null first.
		ContentBlock block = (ContentBlock)converter.GetNodeFactory().Create(converter.GetCurrentNode(), ColumnCollection.DecodeString("", key), converter.GetCurrentContext());

		ViewOptions options = converter.GetDocument().Settings.GetViewOptions();
		// The flag is true only when a block was created and reports itself enabled.
		options.SetBlockFlag(block != null && block.IsEnabled());

		if (block != null && block.GetAttributes() != null)
		{
			((AttrCollection)block.GetAttributes()).CopyTo((AttrCollection)section.SectPr);
		}

		// Nodes created during body conversion see this section on top of the stack; the Pop after
		// conversion restores the previous top.
		converter.GetNodeStack().Push(section);
		converter.SetReadingBody(true);
		BodyConverter.Convert(converter, ColumnCollection.DecodeString("", key), section.Body);
		converter.SetBodyRead(true);
		converter.GetNodeStack().Pop();
	}

	private static void ApplyPageSetup(Convertor converter, AttributeSetBuilder sectPr)
	{
		const int key = 0;
		AttributeReader reader = converter.GetReader();
		while (reader.ReadNext())
		{
			// Attributes the converter consumes itself are skipped.
			if (converter.HandleAttribute(reader))
			{
				continue;
			}
			if (reader.Name() == ColumnCollection.DecodeString("", key)
				&& reader.QualifiedName() == ColumnCollection.DecodeString("", key))
			{
				converter.SetPageSetupFlag(true);
				// A match sets the converter's page-setup flag and clears the section's own flag.
				sectPr.SetPageSetupFlag(false);
			}
		}
	}
}
