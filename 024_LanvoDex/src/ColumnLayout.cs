using System;
using System.Collections;

class ColumnLayout
{
	private Geometry geometry;
	private LineLayout3[] lines;
	private IFontSource fontSource;
	private IItemContainer container;

	public void Bind(IItemContainer container, IFontSource fontSource)
	{
		this.Bind(container, fontSource, false);
	}

	public void Bind(IItemContainer container, IFontSource fontSource, bool renderOption)
	{
		this.container = container;
		this.fontSource = fontSource;
		this.geometry = fontSource.GetFallback();
		// Lines must exist before ArrangeLines runs, since it reads this.lines; both use the same
		// geometry from the font source's fallback.
		this.CreateLines(this.container, this.geometry);
		this.ArrangeLines(this.geometry, renderOption);
	}

	public LayoutElement2 BuildCells()
	{
		LayoutElement2 element;
		element = new LayoutElement2();
		LineLayout3[] lineArray;
		lineArray = this.lines;
		int i;
		i = 0;
		while (i < lineArray.Length)
		{
			LineLayout3 line;
			line = lineArray[i];
			element.Add3(line.BuildContent());
			i++;
		}
		return element;
	}

	private void ArrangeLines(Geometry target, bool renderOption)
	{
		int i;
		for (i = 0; i < this.lines.Length; i++)
		{
			IMeasurable item;
			double spaceBefore;
			double spaceAfter;
			LineLayout3 line;
			line = this.lines[i];
			item = line.Context();
			spaceBefore = item.__n4e07408562bedb8b60ce05c1().__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(item);
			spaceAfter = item.__n4e07408562bedb8b60ce05c1().__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(item);
			// Spacing before is skipped for the first line, so the column starts flush with the
			// geometry's current position.
			if (i != 0)
			{
				target.__nd4735e3a265e16eee03f5971(spaceBefore);
			}
			line.RenderWords(target, renderOption);
			// Spacing after is skipped for the last line, so no trailing gap follows the column.
			if (i != this.lines.Length - 1)
			{
				target.__n4e07408562bedb8b60ce05c1(spaceAfter);
			}
		}
	}

	private void CreateLines(IItemContainer source, Geometry target)
	{
		ArrayList arrayList;
		arrayList = source.GetItems();
		this.lines = new LineLayout3[arrayList.Count];
		int i;
		i = 0;
		while (i < arrayList.Count)
		{
			IMeasurable item;
			LineLayout3 line;
			// Every item in the container must implement IMeasurable, or this cast throws
			// InvalidCastException.
			item = (IMeasurable)arrayList[i];
			line = new LineLayout3(item, this.fontSource);
			// Each line is laid out against the same value read from the geometry, before any
			// spacing is applied.
			line.Layout(target.__nd4735e3a265e16eee03f5971());
			this.lines[i] = line;
			i++;
		}
	}
}
