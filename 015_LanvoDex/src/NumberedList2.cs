/*
 * Holds the paragraphs of one list and writes them out between a begin-list call and an end-list
 * call. For a numbered list, Build first adds one paragraph for each ancestor level, each starting
 * at that level's number, and then adds the item itself.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Actions;

internal partial class NumberedList2 : FormatContainer
{
	internal NumberedList2(string text, ListLevel level)
	{
		label = text;
		listType = level.Kind();
		source = level;
		itemCount = 0;
	}

	internal void Build(AttributeCollection attributes, ListLevel level)
	{
		if (level.Kind() == ListType.NumberedList)
		{
			// Runs Depth()-1 times: with level numbers 2, -1, 4 and depth 3, it adds parents with
			// start values 2 and 1, and the item gets 4.
			for (int depth = 0; depth < level.Depth() - 1; depth++)
			{
				// The constructor argument is only an initial capacity, and the loop below fills
				// the list.
				ArrayList numbers = new ArrayList(depth);
				for (int index = 0; index <= depth; index++)
				{
					numbers.Add(level.LevelNumbers()[index]);
				}
				ListLevel parentLevel = new ListLevel(level.Source(), numbers);
				AttributeCollection parentAttributes = new AttributeCollection();
				parentAttributes.SetAttribute(FormatAttributeEnum.ListStartAt, Math.Abs((int)numbers[numbers.Count - 1]));
				ParagraphFormat parent = new ParagraphFormat(parentAttributes, parentLevel);
				Add(parent);
			}
			attributes.SetAttribute(FormatAttributeEnum.ListStartAt, Math.Abs((int)level.LevelNumbers()[level.LevelNumbers().Count - 1]));
		}
		ParagraphFormat item = new ParagraphFormat(attributes, level);
		Add(item);
	}

	internal override void Add(FormatContainer item)
	{
		// The counter is incremented before the type check, so a call that throws still counts.
		itemCount++;
		if (!(item is ParagraphFormat))
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 5));
		}
		base.Add(item);
	}

	internal override void Accept(IDocumentWriter writer)
	{
		writer.BeginList(listType, label);
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ParagraphFormat paragraph = (ParagraphFormat)enumerator.Current;
				paragraph.Accept(writer);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		writer.EndList();
	}

	internal string Tag()
	{
		return label;
	}

	internal ListType ListKind()
	{
		return listType;
	}

	internal ListLevel Source()
	{
		return source;
	}

	internal void Source(ListLevel value)
	{
		source = value;
	}
}
