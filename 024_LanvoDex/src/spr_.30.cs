/*
 * Turns a group of page elements into a column tree that runs along one axis, with the flag passed
 * to the constructor choosing the axis. The build method first merges neighbours that overlap,
 * then walks the elements in order along the axis, adding a spacer column for each positive gap.
 * Each element is then wrapped in its own container, appended to the column before it, or added
 * unchanged. The last column built is kept between calls to AddElement so that later overlapping
 * lines can join it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class sprᰰ : sprᴉ
{
	private readonly bool horizontal;

	private wi lineGroup;

	private sprᡭ lastColumn;

	internal bool ᜄ()
	{
		return this.horizontal;
	}

	internal wi ᜍ()
	{
		return this.lineGroup;
	}

	internal sprᰰ(bool A_0)
	{
		this.horizontal = A_0;
	}

	internal override void ᜀ(sprṫ A_0)
	{
		base.ᜀ(A_0);
		sprᰊ.ᜀ(A_0, this.ᜇ(), sprᰊ.ᜄ);
	}

	/// <summary>
	/// The result container is created with the opposite flag to this group, while each child
	/// container is created with this group's flag.
	/// </summary>
	internal sprᡭ ᜁ()
	{
		this.ᜤ();
		pc container = CreateContainer(this.ᜇ(), !this.ᜄ());
		sprᡭ result = new sprᡭ(container);
		// Grouping runs before sorting, so elements absorbed here are no longer iterated as
		// separate entries below.
		this.GroupOverlappingElements();
		RectangleF previous = RectangleF.Empty;
		ady elements = this.ᜄ() ? base.ᜀ(PageElementSortDimensionEnum.Left, false) : base.ᜀ(PageElementSortDimensionEnum.Top, false);
		foreach (spr᫃ item in elements)
		{
			if (previous != RectangleF.Empty)
			{
				// For example, with a previous Right of 100 and an item Left of 112, the gap is 12
				// and a 12-wide spacer fills it. Touching or overlapping items get no spacer.
				float gap = this.ᜄ() ? (item.ᜇ().ᜇ().Left - previous.Right) : (item.ᜇ().ᜇ().Top - previous.Bottom);
				if (gap > 0f)
				{
					RectangleF spacerBounds;
					if (this.ᜄ())
					{
						spacerBounds = new RectangleF(previous.Right, this.ᜇ().Top, gap, this.ᜇ().Height);
					}
					else
					{
						spacerBounds = new RectangleF(this.ᜇ().Left, previous.Bottom, this.ᜇ().Width, gap);
					}
					pc spacer = CreateContainer(spacerBounds, this.ᜄ());
					spacer.ᜁ(true);
					spacer.ᜀ(false);
					sprᡭ spacerColumn = new sprᡭ(spacer);
					container.ᜀ(spacer);
					result.ᜀ((es)spacerColumn);
				}
			}
			previous = item.ᜇ().ᜇ();
			if (!(item.ᜇ() is sprᡭ))
			{
				this.AddElement(item, result, container);
			}
			else
			{
				sprᡭ column = (sprᡭ)item.ᜇ();
				// A nested column whose container flag equals the result's own flag is wrapped in
				// an extra container, so the nesting alternates between the two flags.
				if (container.ᜁ() == column.ᜀ().ᜁ())
				{
					result.ᜀ((es)this.WrapColumn(column, container));
				}
				else
				{
					result.ᜀ((es)column);
					container.ᜀ(column.ᜀ());
				}
			}
		}
		result.ᜅ(this.ᜧ());
		return result;
	}

	private sprᡭ WrapColumn(sprᡭ A_0, pc A_1)
	{
		pc pc = CreateContainer(A_0.ᜇ(), this.ᜄ());
		pc.ᜀ(false);
		sprᡭ result = new sprᡭ(pc);
		A_1.ᜀ(pc);
		result.ᜀ((es)A_0);
		pc.ᜀ(A_0.ᜀ());
		return result;
	}

	/// <summary>
	/// Elements that are already columns are skipped, and neighbours are moved into an element only
	/// when that element is itself a group.
	/// </summary>
	private void GroupOverlappingElements()
	{
		foreach (spr᫃ item in this)
		{
			if (item.ᜇ() is sprᡭ)
			{
				continue;
			}
			ady neighbours = this.ᜄ() ? this.ᜅ(item, 0.5f, 0f) : this.ᜆ(item, 0f, 0.5f);
			neighbours.ᜁ(FilterOverlapping(item, this.ᜄ(), neighbours));
			if (neighbours.ᜇ())
			{
				continue;
			}
			sprᴉ group = item.ᜇ() as sprᴉ;
			if (group == null)
			{
				continue;
			}
			foreach (spr᫃ neighbour in neighbours)
			{
				group.ᜀ(neighbour.ᜇ());
				neighbour.ᜆ();
			}
		}
	}

	private static ady FilterOverlapping(spr᫃ A_0, bool A_1, ady A_2)
	{
		ady ady = new ady();
		foreach (spr᫃ item in A_2)
		{
			if (A_1 ? sprិ.ᜋ(item.ᜇ(), A_0.ᜇ()) : sprិ.ᜊ(item.ᜇ(), A_0.ᜇ()))
			{
				ady.ᜄ(item);
			}
		}
		return ady;
	}

	private RectangleF StretchToBounds(RectangleF A_0)
	{
		if (!this.ᜄ())
		{
			RectangleF rectangleF = this.ᜇ();
			A_0.Width = rectangleF.Width;
			A_0.Location = new PointF(this.ᜇ().Location.X, A_0.Location.Y);
		}
		else
		{
			RectangleF rectangleF2 = this.ᜇ();
			A_0.Height = rectangleF2.Height;
			A_0.Location = new PointF(A_0.Location.X, this.ᜇ().Location.Y);
		}
		return A_0;
	}

	private void AddSplitLines(et A_0, sprᴉ A_1)
	{
		ArrayList arrayList = sprᶇ.ᜀ(A_0, false);
		wi group = new wi();
		foreach (object obj in arrayList)
		{
			et line = (et)obj;
			((sprᴉ)group).ᜀ((es)line);
		}
		ahi ahi = new ahi(group);
		group.ᜀ(ahi.ᜇ());
		sprᢊ.ᜂ(group);
		foreach (spr᫃ item in group)
		{
			A_1.ᜀ(item.ᜇ());
		}
	}

	/// <summary>
	/// The second rectangle is moved onto the first one's vertical span, so the intersection width
	/// is the horizontal overlap alone. For example, X ranges 0–10 and 6–20 give 4, and disjoint
	/// ranges give 0.
	/// </summary>
	private static float HorizontalOverlap(RectangleF A_0, RectangleF A_1)
	{
		return RectangleF.Intersect(A_0, new RectangleF(A_1.X, A_0.Y, A_1.Width, A_0.Height)).Width;
	}

	private void AddElement(spr᫃ A_0, sprᡭ A_1, pc A_2)
	{
		// A line that overlaps the last column by more than one unit joins that column instead of
		// starting a new one.
		if (this.lastColumn != null && A_0.ᜇ() is et)
		{
			float overlap = HorizontalOverlap(this.lastColumn.ᜇ(), A_0.ᜇ().ᜇ());
			if (overlap > 1f)
			{
				foreach (spr᫃ item in A_0.ᜇ())
				{
					this.lastColumn.ᜀ(item.ᜇ());
				}
				return;
			}
		}
		// The element's rectangle is stretched to fill this group across the axis.
		RectangleF rectangle = this.StretchToBounds(A_0.ᜇ().ᜇ());
		pc pc = CreateContainer(rectangle, this.ᜄ());
		pc.ᜀ(false);
		sprᡭ column = new sprᡭ(pc);
		A_2.ᜀ(pc);
		if (A_0.ᜇ() is et)
		{
			et et = (et)A_0.ᜇ();
			this.AddSplitLines(et, column);
		}
		else if (A_0.ᜇ() is sprᰰ)
		{
			sprᰰ nested = new sprᰰ(true);
			nested.ᜅ(A_0.ᜇ().ᜧ());
			foreach (spr᫃ item in A_0.ᜇ())
			{
				et line = item.ᜇ() as et;
				if (line != null)
				{
					this.AddSplitLines(line, nested);
				}
				else
				{
					((sprᴉ)nested).ᜀ(item.ᜇ());
				}
				column.ᜀ((es)nested);
			}
		}
		else
		{
			column.ᜀ(A_0.ᜇ());
		}
		A_1.ᜀ((es)column);
		this.lastColumn = column;
	}

	private static pc CreateContainer(RectangleF A_0, bool A_1)
	{
		ty[] array = new bj(A_0).ᜋ();
		return new pc(array[3], array[0], array[1], array[2], A_1);
	}

	internal bool ᜈ()
	{
		// Returns true only for a horizontal group that has at least one child whose measured
		// value is below 1.3.
		bool result = false;
		if (!this.ᜄ())
		{
			return result;
		}
		foreach (spr᫃ item in this)
		{
			if (sprិ.ᜁ(item.ᜇ()) < 1.3f)
			{
				result = true;
			}
		}
		return result;
	}

	internal bool ᜅ()
	{
		// A horizontal group with no children returns true. A vertical group always returns false.
		bool result = true;
		if (!this.ᜄ())
		{
			return false;
		}
		foreach (spr᫃ item in this)
		{
			if (sprិ.ᜁ(item.ᜇ()) > 1.3f)
			{
				result = false;
			}
		}
		return result;
	}

	internal void ᜀ(wi A_0)
	{
		this.lineGroup = A_0;
	}
}
