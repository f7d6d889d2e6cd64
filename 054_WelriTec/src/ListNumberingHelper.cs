/*
 * Reads nested list markup from the writer's current tokenizer and sets up the target document's
 * list styles and overrides for it. EnsureListStyle handles one list level. It reads a start
 * state, raises the list index, resolves the ListNumbering and then walks the child elements.
 * ReadListElement and ReadStartOverride process those children and can recurse into
 * EnsureListStyle for deeper levels. The writer's list index is the shared level counter, where -1
 * means outside any list.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal class ListNumberingHelper
{
	private ListNumberingHelper()
	{
	}

	internal static void EnsureListStyle(DocumentWriter writer, DocumentObject owner, ListNumbering numbering)
	{
		StreamContentReader tokenizer = writer.CurrentTokenizer();
		int startState = ReadStartState(writer);
		// Inside an enclosing list, numbering stays on. At the outermost level it follows the
		// start state, and a state of -1 leaves it unchanged.
		if (writer.ListIndex() != -1)
		{
			writer.SetNumberingActive(true);
		}
		else
		{
			if (startState == 1)
			{
				writer.SetNumberingActive(true);
			}
			if (startState == 0)
			{
				writer.SetNumberingActive(false);
			}
		}
		writer.SetListIndex(writer.ListIndex() + 1);
		string current = writer.TextValue();
		Document document = writer.TargetDocument();
		// A new numbering is made when none was passed or the read text names a different one. If
		// that name already exists as a list style and the start state is not 1, a GUID-named
		// override is registered.
		if (numbering == null || (current != null && current != numbering.GetName()))
		{
			numbering = writer.Factory().CreateList(current, null, writer.IsSkipping()) as ListNumbering;
			numbering.GetListStyle().Name = current;
			if (document.ListStyles.FindByName(current) == null)
			{
				document.ListStyles.Add(numbering.GetListStyle());
			}
			else if (startState != 1)
			{
				string overrideName = "" + Guid.NewGuid();
				if (document.ListOverrides.FindByName(overrideName) == null)
				{
					int count = document.ListOverrides.Count;
					// The override's number is one past the current count, so 3 existing overrides
					// give 4.
					ListOverrideItem item = new ListOverrideItem(document, count + 1);
					item.Name = overrideName;
					document.ListOverrides.Add(item);
					numbering.SetOverrideName(overrideName);
				}
			}
		}
		while (tokenizer.ReadChild(""))
		{
			string name = tokenizer.LocalName();
			if (name == "")
			{
				ReadListElement(writer, owner, "", numbering);
			}
			else if (name == "")
			{
				ReadStartOverride(writer, owner, numbering);
			}
			else
			{
				tokenizer.Skip();
			}
			writer.SetNumberingActive(true);
		}
		writer.SetListIndex(writer.ListIndex() - 1);
		if (writer.ListIndex() == -1)
		{
			writer.SetNumberingActive(false);
		}
	}

	private static int ReadStartState(DocumentWriter writer)
	{
		writer.SetTextValue(null);
		StreamContentReader tokenizer = writer.CurrentTokenizer();
		// Stays -1 when no matching child appears; otherwise the last match sets 1 or 0. Text runs
		// are consumed first.
		int startState = -1;
		while (tokenizer.MoveNext())
		{
			if (writer.ReadTextRun(tokenizer))
			{
				continue;
			}
			string current = tokenizer.LocalName();
			if (current == "")
			{
				startState = tokenizer.AttributeValue() == "" ? 1 : 0;
			}
			else if (current == "")
			{
				startState = 1;
			}
		}
		return startState;
	}

	private static void ReadStartOverride(DocumentWriter writer, DocumentObject owner, ListNumbering numbering)
	{
		StreamContentReader tokenizer = writer.CurrentTokenizer();
		// Defaults to 1. The last matching child's integer wins and also becomes StartAt of the
		// current level.
		int num = 1;
		while (tokenizer.MoveNext())
		{
			if (tokenizer.LocalName() != "")
			{
				continue;
			}
			if (numbering != null)
			{
				numbering.GetListStyle().Levels[writer.ListIndex()].StartAt = tokenizer.IntValue();
			}
			num = tokenizer.IntValue();
		}
		if (numbering.GetOverrideName() != null)
		{
			string overrideName = numbering.GetOverrideName();
			ListOverrideItem item = writer.TargetDocument().ListOverrides.FindByName(overrideName);
			OverrideLevelFormat levelFormat = new OverrideLevelFormat(writer.TargetDocument());
			item.OverrideLevels().SetLevel(writer.ListIndex(), levelFormat);
			levelFormat.OverrideStartAtValue = true;
			levelFormat.OverrideListLevel = writer.TargetDocument().ListStyles.FindByName(numbering.GetName()).Levels[writer.ListIndex()];
			item.OverrideLevels().GetLevel(writer.ListIndex()).StartAt = num;
		}
		ReadListElement(writer, owner, "", numbering);
	}

	private static void ReadListElement(DocumentWriter writer, DocumentObject owner, string elementName, ListNumbering numbering)
	{
		StreamContentReader tokenizer = writer.CurrentTokenizer();
		bool isFirstStartNum = true;
		while (tokenizer.ReadChild(elementName))
		{
			string current = tokenizer.LocalName();
			if (current == "" || current == "")
			{
				ParagraphFormatter.ApplyListNumbering(writer, tokenizer.LocalName(), ref owner, numbering, isFirstStartNum);
				isFirstStartNum = false;
			}
			else if (current == "")
			{
				EnsureListStyle(writer, owner, numbering);
			}
			else
			{
				tokenizer.Skip();
			}
		}
	}
}
