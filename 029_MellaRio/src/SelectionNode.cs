/// <summary>
/// Holds one entry's font, built lazily and cached. At Position -1 the font starts at whole size
/// 10; otherwise it copies the font and any ChangeEntry stored at that position in the writer's
/// lists. IsExpandable decides whether a ChangeEntry is attached as the font's data object.
/// </summary>
internal class SelectionNode
{
	private ILayoutWriter writer;

	private int position = -1;

	private bool isLoaded;

	private bool isExpandable = true;

	private ExcelFont font;

	private int slot;

	private AlignmentKind alignment;

	internal SelectionNode(ILayoutWriter writer, int slot)
	{
		this.writer = writer;
		this.slot = slot;
	}

	public bool IsLoaded
	{
		get
		{
			return isLoaded;
		}
		set
		{
			isLoaded = value;
		}
	}

	public ExcelFont GetNode()
	{
		if (font != null)
		{
			return font;
		}
		// Built once; later calls return the cached font even if Position changes.
		font = new ExcelFont(writer.nyq().apjq(), null, true);
		font.SetWholeSize(10);
		if (position == -1)
		{
			if (writer.nyx() != null)
			{
				font.CopyFrom(writer.__n19581e27de7ced00ff1ce50b());
			}
			if (IsExpandable)
			{
				font.SetDataObject(new ChangeEntry(writer.nyq(), font.GetWholeSize(), true));
			}
			return font;
		}
		System.Collections.ArrayList fonts = writer.nyq().apjq().fge();
		// Positions above 4 shift down by one, so 6 reads index 5 while 4 and 5 both read index 4.
		int index = position > 4 ? position - 1 : position;
		font.CopyFrom((ExcelFont)fonts[index]);
		ChangeEntry entry = writer.nyq().apjm(position);
		if (entry != null)
		{
			// The font gets its own ChangeEntry object, filled from the stored one by ikg.
			ChangeEntry copy = new ChangeEntry(entry.ikf, 0, false);
			copy.ikg(entry);
			font.SetDataObject(copy);
		}
		return font;
	}

	public virtual ExcelFont ResolveNode()
	{
		return GetNode();
	}

	/// <summary>
	/// Unlike GetNode, builds nothing: returns null when no font is cached and Position is -1.
	/// </summary>
	internal ExcelFont FindCachedNode()
	{
		if (font != null)
		{
			return font;
		}
		if (position == -1)
		{
			return font;
		}
		return writer.nyq().apjq().ffh(position);
	}

	internal int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	internal int Slot
	{
		get
		{
			return slot;
		}
		set
		{
			slot = value;
		}
	}

	public bool IsExpandable
	{
		get
		{
			return isExpandable;
		}
	}

	public void SetExpandedState(bool value)
	{
		if (isExpandable == value)
		{
			return;
		}
		if (!value)
		{
			// Disabling may build the font just to clear its data object; enabling only touches a
			// font already built, because GetNode attaches an entry itself later.
			GetNode().SetDataObject(null);
		}
		else if (font != null)
		{
			font.SetDataObject(new ChangeEntry(writer.nyq(), font.GetWholeSize(), true));
		}
		isExpandable = value;
	}

	/// <summary>
	/// Sets the flag without touching the font's data object.
	/// </summary>
	internal void SetExpandable(bool value)
	{
		isExpandable = value;
	}

	public AlignmentKind Data2
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	public AlignmentKind Data
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	internal void CopyFrom(SelectionNode other)
	{
		isExpandable = other.isExpandable;
		alignment = other.alignment;
		// The copy owns its font and no longer reads from the writer's lists.
		position = -1;
		if (other.font == null && other.position == -1)
		{
			font = null;
			return;
		}
		font = new ExcelFont(writer.nyq().apjq(), null, true);
		font.CopyFrom(other.GetNode());
		if (other.GetNode().GetDataObject() == null)
		{
			return;
		}
		if (!other.isExpandable)
		{
			return;
		}
		ChangeEntry source = (ChangeEntry)other.GetNode().GetDataObject();
		ChangeEntry copy = new ChangeEntry(writer.nyq(), 0, false);
		copy.ikg(source);
		font.SetDataObject(copy);
	}
}
