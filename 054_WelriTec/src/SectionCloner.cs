/*
 * Builds a new no-break Section in the target document and reads section properties for it from
 * the current tokenizer. It then creates DisplaySettings through the factory, sets the document's
 * display flag from them and copies their setting into the section. Bookmarked content is inserted
 * into the section body while the section is on top of the state stack. Afterwards the last
 * section's margins are adjusted, and the stack is popped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;

internal class SectionCloner
{
	private SectionCloner()
	{
	}

	internal static void WriteSections(DocumentWriter writer, SectionContainer container)
	{
		Section section = new Section(writer.TargetDocument());
		section.SectPr.SetBreakType(SectionBreakType.NoBreak);
		SectionCloner.ReadSectionProperties(writer, section.SectPr);
		DisplaySettings settings = (DisplaySettings)writer.Factory().CreateSetting(writer.TextValue(), BookmarkStart.GetString("", 4), writer.IsSkipping());
		IDocumentSettings documentSettings = writer.TargetDocument().Settings.GetInternalSettings();
		// When the factory returns null, display is set to disabled.
		bool flag = settings != null && settings.GetIsEnabled();
		documentSettings.SetDisplayEnabled(flag);
		if (settings != null && settings.GetSetting() != null)
		{
			settings.GetSetting().CopyTo(section.SectPr);
		}
		// The push has to precede InsertBookmarkedSection and be matched by the pop below, so the
		// inserted content targets this section.
		writer.StateStack().Push(section);
		writer.SetIsEmbedded(true);
		SectionLayoutHelper.InsertBookmarkedSection(writer, BookmarkStart.GetString("", 4), section.Body);
		writer.SetBookmarkTable(true);
		if (settings != null && settings.GetSetting() != null)
		{
			SectionCloner.ApplyMargins(writer.TargetDocument().LastSection, settings);
		}
		writer.StateStack().Pop();
	}

	/// <summary>
	/// Walks back from target through earlier sibling sections until it finds one whose break type
	/// is not NoBreak. For example, given A(NewPage), B(NoBreak), target(NoBreak), it stops at A.
	/// If the chain ends first, or target itself has a break, nothing changes.
	/// </summary>
	private static void ApplyMargins(Section target, DisplaySettings settings)
	{
		Section section = target;
		while (section.SectPr.GetBreakType() == SectionBreakType.NoBreak)
		{
			if (!(section.PreviousSibling is Section))
			{
				section = target;
				break;
			}
			section = section.PreviousSibling as Section;
		}
		if ((object)section == (object)target)
		{
			return;
		}
		// Top and bottom margins are copied unchanged. The left margin gets the ratio added and
		// the right margin gets the limit added.
		target.PageSetup.Margins = new MarginsF(section.SectPr.GetLeftMargin() + settings.GetRatio(), section.SectPr.GetTopMargin(), section.SectPr.GetRightMargin() + settings.GetLimit(), section.SectPr.GetBottomMargin());
	}

	private static void ReadSectionProperties(DocumentWriter writer, SectionProperties properties)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.ReadNext())
		{
			// A token that ReadTextRun does not consume, and whose local name and value both match
			// fixed strings, turns contexts on and disables the break.
			if (!writer.ReadTextRun(reader) && reader.LocalName() == BookmarkStart.GetString("", 11) && reader.GetValue() == BookmarkStart.GetString("", 11))
			{
				writer.SetContexts(true);
				properties.SetBreakEnabled(false);
			}
		}
	}
}
