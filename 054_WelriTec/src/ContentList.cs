/*
 * Keeps one content item per level (levels 0 through 6) and sends every edit to whichever item
 * sits on top of a stack of current items. PushItem selects a level and PopItem returns to the one
 * before it; every text, attribute, shape, path and field call needs a pushed item first, because
 * Peek on an empty stack throws. When all content is in, Refresh gives each item the combined text
 * length, shifts each item's field and attribute tables by a running byte offset, and then merges
 * the per-item tables into four shared tables. In those tables, each item's entries are offset by
 * the total character count of the items before it.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class ContentList : ArrayList
{
	/// <summary>
	/// Holds the items selected by PushItem. The top one is where all edits go.
	/// </summary>
	private readonly Stack itemStack = new Stack();
	private readonly DocumentPart lengthTable = new DocumentPart();
	private readonly BorderSet positionTable = new BorderSet();
	private readonly BorderTable borderTable = new BorderTable();
	private readonly ShadingTable shadingTable = new ShadingTable();

	/// <summary>
	/// Creates the items in level order, so the list index equals the level number that GetItem
	/// relies on.
	/// </summary>
	internal ContentList()
	{
		for (int i = 0; i <= 6; i++)
		{
			Add(new ContentItem((ContentLevel)i));
		}
	}


	internal void PushItem(ContentLevel level)
	{
		itemStack.Push(GetItem(level));
	}

	internal void PopItem()
	{
		itemStack.Pop();
	}

	/// <summary>
	/// The order matters. Field and attribute offsets are shifted before the shared tables are
	/// built, and the merged tables take their end point from TotalLength.
	/// </summary>
	internal void Refresh(int offset)
	{
		ApplyTotalLength();
		UpdateOffsets(offset);
		BuildLengthTable();
		BuildPositionTable();
		BuildBorderTable();
		BuildShadingTable();
	}

	private void ApplyTotalLength()
	{
		int num = TotalLength();
		foreach (ContentItem item in this)
		{
			item.SetTotalLength(num);
		}
	}

	/// <summary>
	/// Offsets grow by two per character, so they count bytes. For example, with offset 100 and a
	/// 5-character first item, the second item's tables shift by 110.
	/// </summary>
	private void UpdateOffsets(int offset)
	{
		foreach (ContentItem item in this)
		{
			item.FieldTable().Shift(offset);
			item.AttributeTable().Shift(offset);
			offset += item.Text().Length * 2;
		}
	}

	/// <summary>
	/// Each item's entries are placed after the characters of all earlier items. With item lengths
	/// 3 and 4, the second item's entries are added at 3.
	/// </summary>
	private void BuildLengthTable()
	{
		int num = 0;
		foreach (ContentItem item in this)
		{
			lengthTable.AddEntries(item.TextTable(), num);
			num += item.Text().Length;
		}
	}

	private void BuildPositionTable()
	{
		int num = 0;
		foreach (ContentItem item in this)
		{
			positionTable.AddEntries(item.PositionTable(), num);
			num += item.Text().Length;
		}
		// Sets the end of the merged table to the combined text length of all items.
		positionTable.SetEnd(TotalLength());
	}

	private void BuildBorderTable()
	{
		int num = 0;
		foreach (ContentItem item in this)
		{
			borderTable.AddEntries(item.ShapeTable(), num);
			num += item.Text().Length;
		}
		borderTable.SetEnd(TotalLength());
	}

	private void BuildShadingTable()
	{
		int num = 0;
		foreach (ContentItem item in this)
		{
			shadingTable.AddEntries(item.PathTable(), num);
			num += item.Text().Length;
		}
		shadingTable.SetEnd(TotalLength());
	}

	internal void AppendText(string text)
	{
		CurrentItem().Text().Append(text);
	}

	internal void SetAttribute(int start, int end, AttributeValue3 value)
	{
		CurrentItem().AttributeTable().Add(start, end, value);
	}

	internal void SetOwnerAttribute(BookmarkPair value)
	{
		CurrentItem().OwnerTable().Add(CurrentPosition(), value);
	}

	internal void SetTextWithSize(string text, int size)
	{
		CurrentItem().TextTable().AddText(CurrentPosition(), text, size);
	}

	internal void SetText(string text)
	{
		CurrentItem().TextTable().AddText(CurrentPosition(), text);
	}

	internal void SetShape(CustomXmlNode node)
	{
		CurrentItem().ShapeTable().AddShape(CurrentPosition(), node);
	}

	internal void SetShapeStyle(CustomXmlNode node)
	{
		CurrentItem().ShapeTable().AddShapeStyle(CurrentPosition(), node);
	}

	internal void SetPath(DocumentElement3 element)
	{
		CurrentItem().PathTable().AddPath(CurrentPosition(), element);
	}

	internal void SetFieldData(CompressedRecord record)
	{
		CurrentItem().FieldTable().Add(CurrentPosition(), record);
	}

	internal void ResetStyle()
	{
		CurrentItem().ResetStyle();
	}

	internal void ResetLayout()
	{
		CurrentItem().ResetLayout();
	}

	/// <summary>
	/// Returns the position within the current item's own text, not a position across all items.
	/// </summary>
	internal int CurrentPosition()
	{
		return CurrentItem().Position();
	}

	internal int TotalLength()
	{
		int num = 0;
		foreach (ContentItem item in this)
		{
			num += item.Text().Length;
		}
		return num;
	}

	/// <summary>
	/// A level outside 0 to 6 makes the ArrayList indexer throw.
	/// </summary>
	internal ContentItem GetItem(ContentLevel level)
	{
		return base[(int)level] as ContentItem;
	}

	internal ContentLevel CurrentLevel()
	{
		return CurrentItem().Level();
	}

	internal int CurrentCount()
	{
		return CurrentItem().ItemCount();
	}

	internal DocumentPart LengthTableProperty()
	{
		return lengthTable;
	}

	internal BorderSet PositionTableProperty()
	{
		return positionTable;
	}

	internal BorderTable BorderTableProperty()
	{
		return borderTable;
	}

	internal ShadingTable ShadingTableProperty()
	{
		return shadingTable;
	}

	private ContentItem CurrentItem()
	{
		return itemStack.Peek() as ContentItem;
	}
}
