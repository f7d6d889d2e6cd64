/*
 * Groups child elements into rows held in the store him, and acts as one element whose bounds,
 * center, average, origin, density and font style are derived from those children. Every mutator
 * calls the invalidation override, which sets the dirty flag hif, and each derived getter runs
 * Recalculate first when hif is set. The class is its own enumerator: GetEnumerator resets the
 * store cursor and returns this, and enumeration yields sprᬶ cells carrying row and column
 * positions. Rectangle queries and neighbour walks over rows or across rows build sprᩧ lists of
 * such cells for callers.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

[DefaultMember("Item")]
internal partial class sprᷙ : hr, sprṄ, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts dirty with an empty store, so the first metric read recalculates.
	/// </summary>
	internal sprᷙ()
	{
		this.hif = true;
		this.him = new boa();
	}

	/// <summary>
	/// Each element goes through ᜀ(hr), so each is handed this container and the cache is
	/// invalidated; a non-hr item throws InvalidCastException in the foreach.
	/// </summary>
	internal sprᷙ(ArrayList elements)
	{
		this.hif = true;
		this.him = new boa();
		foreach (hr element in elements)
		{
			this.ᜀ(element);
		}
	}

	/// <summary>
	/// Hands the element to the store, passes this to the element's ᜅ, then invalidates; the result
	/// is always true.
	/// </summary>
	internal virtual bool ᜀ(hr element)
	{
		this.him.ᜇ(element);
		element.ᜅ(this);
		this.__n8e460346e8391531988bbcb9();
		return true;
	}

	/// <summary>
	/// Reads the element out of each cell of other; enumerating other resets other's shared cursor.
	/// </summary>
	internal void ᜀ(sprᷙ other)
	{
		foreach (object obj in other)
		{
			sprᬶ cell = (sprᬶ)obj;
			this.ᜀ(cell.ᜇ());
		}
	}

	/// <summary>
	/// Flattens the rows in row-major order, e.g. rows [a, b] and [c] give a, b, c.
	/// </summary>
	internal ArrayList hip()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.him.ᜋ(); i++)
		{
			for (int j = 0; j < this.him.ᜀ(i).Count; j++)
			{
				arrayList.Add(this.him.ᜀ(i)[j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Clearing the font style and setting hif here is what forces the next derived getter to run
	/// Recalculate.
	/// </summary>
	internal override void __n8e460346e8391531988bbcb9()
	{
		this.hig = FontStyle.Undefined;
		this.hif = true;
		base.__n8e460346e8391531988bbcb9();
	}

	/// <summary>
	/// The 2-unit horizontal line starts at the origin point, and the first ᜂ() call may trigger
	/// Recalculate; afterwards each child draws into the same target.
	/// </summary>
	internal override void ᜀ(sprὣ target)
	{
		PointF point = this.ᜂ();
		PointF to = new PointF(point.X + 2f, this.ᜂ().Y);
		ds line = ds.ᜁ(this.ᜂ(), to);
		line.ᜀ(new spr᜕(aja.ᜡ));
		target.ᜁ(line);
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				((sprᬶ)enumerator.Current).ᜇ().ᜀ(target);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// The cached hil is reset and refilled on each call with one cell per element, then ordered
	/// again once filled, so an earlier caller's list is the same instance and changes with it.
	/// </summary>
	internal sprᩧ ᜀ(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (this.hil == null)
		{
			this.hil = new sprᩧ(dimension, ascending);
		}
		else
		{
			this.hil.ᜅ();
			this.hil.ᜀ(dimension, ascending);
		}
		for (int i = 0; i < this.hiu(); i++)
		{
			for (int j = 0; j < this.him.ᜀ(i).Count; j++)
			{
				this.hil.ᜄ(new sprᬶ(i, j, this.him));
			}
		}
		this.hil.ᜀ(dimension, ascending);
		return this.hil;
	}

	/// <summary>
	/// The whole list goes to the store at once, and unlike repeated ᜀ(hr) calls it invalidates
	/// only once.
	/// </summary>
	internal virtual void ᜀ(ArrayList elements)
	{
		this.him.ᜁ(elements);
		foreach (hr element in elements)
		{
			element.ᜅ(this);
		}
		this.__n8e460346e8391531988bbcb9();
	}

	/// <summary>
	/// Stops at the first child that is an agq; no children gives false.
	/// </summary>
	internal bool ᜥ()
	{
		bool result = false;
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				if (((sprᬶ)enumerator.Current).ᜇ() is agq)
				{
					result = true;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	internal void ᜃ(hr element)
	{
		this.him.ᜅ(element);
		this.__n8e460346e8391531988bbcb9();
	}

	void sprṄ.ᜀ()
	{
		this.him.ᜅ();
	}

	public override void __n844e20388dd97f9e974f1348()
	{
		this.him.ᜅ();
	}

	bool sprṄ.ᜁ()
	{
		return this.him.ᜁ();
	}

	bool sprṄ.ᜂ()
	{
		return this.him.ᜄ();
	}

	/// <summary>
	/// Whenever him.ᜄ() fails, it is retried after each successful him.ᜁ(); false comes back only
	/// when ᜁ also fails.
	/// </summary>
	public override bool __n72e339a6c48df2d7f70e5ceb()
	{
		bool flag = this.him.ᜄ();
		while (!flag && this.him.ᜁ())
		{
			flag = this.him.ᜄ();
		}
		return flag;
	}

	/// <summary>
	/// Returns this same object, not a separate cursor, after resetting the store cursor.
	/// </summary>
	internal sprṄ hiq()
	{
		sprṄ cursor = this;
		cursor.ᜀ();
		return cursor;
	}

	/// <summary>
	/// All enumerations of one instance share one cursor, so a nested foreach over the same
	/// container restarts the outer one; area queries and Recalculate also enumerate this.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	internal bool hir()
	{
		return this.him.ᜃ();
	}

	internal sprᩧ ᜃ(RectangleF area)
	{
		return this.ᜁ(area, true);
	}

	/// <summary>
	/// Takes cells whose intersection with the area exceeds 2 in both width and height, adds each
	/// element to a new group, calls ᜆ on the cell, and then prunes this container with ᜤ.
	/// </summary>
	internal sprᝣ ᜂ(RectangleF area)
	{
		sprᩧ found = this.ᜀ(area, 2f, false);
		sprᝣ group = new sprᝣ();
		foreach (sprᬶ cell in found)
		{
			((sprᷙ)group).ᜀ(cell.ᜇ());
			cell.ᜆ();
		}
		this.ᜤ();
		return group;
	}

	/// <summary>
	/// An empty area returns null rather than an empty list. RectangleF.IsEmpty is true for zero
	/// width or height, so rectangles that only touch at an edge are never collected. Strict mode
	/// also requires spr៎.ᜅ to accept the bounds and area.
	/// </summary>
	internal sprᩧ ᜁ(RectangleF area, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		sprᩧ result = new sprᩧ();
		this.him.ᜊ();
		foreach (sprᬶ cell in this)
		{
			RectangleF rectangleF = RectangleF.Intersect(cell.ᜇ().ᜇ(), area);
			if (!rectangleF.IsEmpty)
			{
				if (!strict)
				{
					result.ᜄ(cell);
				}
				else if (spr៎.ᜅ(cell.ᜇ().ᜇ(), area))
				{
					result.ᜄ(cell);
				}
			}
		}
		this.him.ᜂ();
		return result;
	}

	internal sprᩧ ᜀ(RectangleF area, float threshold)
	{
		return this.ᜀ(area, threshold, true);
	}

	/// <summary>
	/// Descends into nested sprᷙ children with the same area and threshold and collects their leaf
	/// cells; nested container cells are not added themselves. An empty area makes ᜀ return null,
	/// so the area must be non-empty here.
	/// </summary>
	internal sprᩧ ᜁ(RectangleF area, float threshold)
	{
		sprᩧ result = new sprᩧ();
		sprᩧ candidates = this.ᜀ(area, threshold);
		IEnumerator enumerator = candidates.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				sprᬶ cell = (sprᬶ)enumerator.Current;
				if (cell.ᜇ() is sprᷙ)
				{
					result.ᜀ(((sprᷙ)cell.ᜇ()).ᜁ(area, threshold));
				}
				else
				{
					result.ᜄ(cell);
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// With checkOverlap the overlap tests decide; without it only the intersection's size against
	/// threshold does.
	/// </summary>
	internal sprᩧ ᜀ(RectangleF area, float threshold, bool checkOverlap)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		sprᩧ result = new sprᩧ();
		this.him.ᜊ();
		foreach (sprᬶ cell in this)
		{
			RectangleF rectangleF = RectangleF.Intersect(cell.ᜇ().ᜇ(), area);
			if (!rectangleF.IsEmpty)
			{
				if (checkOverlap)
				{
					if (sprᷙ.IsSignificantOverlap(cell, threshold, rectangleF, area))
					{
						result.ᜄ(cell);
					}
				}
				else if (sprᷙ.IsLargerThan(threshold, rectangleF))
				{
					result.ᜄ(cell);
				}
			}
		}
		this.him.ᜂ();
		return result;
	}

	/// <summary>
	/// Three tests in order: the spr៎.ᜀ ratio of intersection to area above threshold; otherwise
	/// spr៎.ᜆ(bounds, area) exactly 1 with spr៎.ᜇ above threshold; otherwise the same pair with
	/// arguments swapped.
	/// </summary>
	private static bool IsSignificantOverlap(sprᬶ cell, float threshold, RectangleF intersection, RectangleF area)
	{
		if (spr៎.ᜀ(intersection) / spr៎.ᜀ(area) > threshold)
		{
			return true;
		}
		RectangleF bounds = cell.ᜇ().ᜇ();
		if (spr៎.ᜆ(bounds, area) == 1f && spr៎.ᜇ(bounds, area) > threshold)
		{
			return true;
		}
		if (spr៎.ᜆ(area, bounds) != 1f)
		{
			return false;
		}
		return spr៎.ᜇ(area, bounds) > threshold;
	}

	/// <summary>
	/// Both sides must strictly exceed size; with size 2, a 3 by 2 intersection fails.
	/// </summary>
	private static bool IsLargerThan(float size, RectangleF rect)
	{
		return rect.Width > size && rect.Height > size;
	}

	/// <summary>
	/// Upward walk that stops at the first row yielding matches.
	/// </summary>
	internal sprᩧ ᜂ(sprᬶ cell, float firstLimit, float secondLimit)
	{
		bool downward = false;
		bool firstOnly = true;
		return this.CollectAdjacentRows(cell.ᜀ(), cell.ᜈ(), firstLimit, secondLimit, downward, firstOnly);
	}

	/// <summary>
	/// Upward, first match only, strict: a row failing spr៎.tge also ends the walk.
	/// </summary>
	internal sprᩧ ᜁ(sprᬶ cell, float firstLimit, float secondLimit)
	{
		return this.CollectAdjacentRows(cell.ᜀ(), cell.ᜈ(), firstLimit, secondLimit, false, true, true);
	}

	/// <summary>
	/// Downward, first match only, strict.
	/// </summary>
	internal sprᩧ ᜇ(sprᬶ cell, float firstLimit, float secondLimit)
	{
		bool downward = true;
		bool firstOnly = true;
		return this.CollectAdjacentRows(cell.ᜀ(), cell.ᜈ(), firstLimit, secondLimit, downward, firstOnly, true);
	}

	internal sprᩧ ᜄ(sprᬶ cell, float firstLimit, float secondLimit)
	{
		bool downward = true;
		bool firstOnly = true;
		return this.CollectAdjacentRows(cell.ᜀ(), cell.ᜈ(), firstLimit, secondLimit, downward, firstOnly);
	}

	/// <summary>
	/// Collects every downward match, then adds near elements of the cell's own row through
	/// result.ᜃ, skipping the cell's own column.
	/// </summary>
	internal sprᩧ ᜅ(sprᬶ cell, float firstLimit, float secondLimit)
	{
		bool downward = true;
		bool firstOnly = false;
		sprᩧ result = this.CollectAdjacentRows(cell.ᜀ(), cell.ᜈ(), firstLimit, secondLimit, downward, firstOnly);
		ArrayList arrayList = this.FindNearIndices(cell.ᜇ(), this.ᜀ(cell.ᜀ()), secondLimit, firstLimit);
		foreach (int index in arrayList)
		{
			if (index != cell.ᜈ())
			{
				result.ᜃ(new sprᬶ(cell.ᜀ(), index, this.him));
			}
		}
		return result;
	}

	/// <summary>
	/// Upward counterpart of ᜅ: all upward matches plus near elements in the same row.
	/// </summary>
	internal sprᩧ ᜀ(sprᬶ cell, float firstLimit, float secondLimit)
	{
		bool downward = false;
		bool firstOnly = false;
		sprᩧ result = this.CollectAdjacentRows(cell.ᜀ(), cell.ᜈ(), firstLimit, secondLimit, downward, firstOnly);
		ArrayList arrayList = this.FindNearIndices(cell.ᜇ(), this.ᜀ(cell.ᜀ()), secondLimit, firstLimit);
		foreach (int index in arrayList)
		{
			if (index != cell.ᜈ())
			{
				result.ᜃ(new sprᬶ(cell.ᜀ(), index, this.him));
			}
		}
		return result;
	}

	internal sprᩧ ᜃ(sprᬶ cell, float firstLimit, float secondLimit)
	{
		bool toLeft = true;
		bool firstOnly = false;
		return this.CollectAcrossRows(cell.ᜀ(), cell.ᜈ(), firstLimit, secondLimit, toLeft, firstOnly);
	}

	internal sprᩧ ᜆ(sprᬶ cell, float firstLimit, float secondLimit)
	{
		bool toLeft = false;
		bool firstOnly = false;
		return this.CollectAcrossRows(cell.ᜀ(), cell.ᜈ(), firstLimit, secondLimit, toLeft, firstOnly);
	}

	/// <summary>
	/// Prunes nested containers depth-first and calls ᜆ on each cell whose child ends with no
	/// elements. It calls the base invalidation directly, so this class's font-style reset and hif
	/// are not set here.
	/// </summary>
	internal virtual bool ᜤ()
	{
		foreach (sprᬶ cell in this)
		{
			if (cell.ᜇ() is sprᷙ)
			{
				sprᷙ child = (sprᷙ)cell.ᜇ();
				child.ᜤ();
				if (child.ᜟ() == 0)
				{
					cell.ᜆ();
				}
			}
		}
		base.__n8e460346e8391531988bbcb9();
		return this.him.ᜍ();
	}

	internal sprᬶ ᜁ(int row, int column)
	{
		return new sprᬶ(row, column, this.him);
	}

	internal void his()
	{
		this.him.ᜈ();
	}

	/// <summary>
	/// True when every row is empty, including when there are no rows.
	/// </summary>
	internal bool ᜡ()
	{
		bool result = true;
		int i = 0;
		while (i < this.him.ᜋ())
		{
			if (this.ᜀ(i).msx() != 0)
			{
				result = false;
				break;
			}
			i++;
		}
		return result;
	}

	internal void ᜄ(hr element)
	{
		this.him.ᜆ(element);
	}

	/// <summary>
	/// The cast throws InvalidCastException if ᜧ() returns something that is not a sprᷙ.
	/// </summary>
	private void UpdateParent()
	{
		this.him.ᜉ();
		if (this.ᜧ() != null)
		{
			((sprᷙ)this.ᜧ()).ᜄ(this);
		}
	}

	/// <summary>
	/// No cells give Undefined; matching styles give that style; the first mismatch gives Mixed,
	/// e.g. A, A, B yields Mixed.
	/// </summary>
	internal static FontStyle ᜂ(IEnumerable cells)
	{
		FontStyle result = FontStyle.Undefined;
		bool flag = true;
		IEnumerator enumerator = cells.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				sprᬶ cell = (sprᬶ)enumerator.Current;
				if (!flag && result != cell.ᜇ().ᜊ())
				{
					result = FontStyle.Mixed;
					break;
				}
				result = cell.ᜇ().ᜊ();
				flag = false;
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Mean of the children's points, e.g. (0,0) and (4,2) give (2,1); no cells give 0f/0f, which
	/// is NaN for both coordinates.
	/// </summary>
	internal static PointF ᜁ(IEnumerable cells)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		IEnumerator enumerator = cells.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				hr element = ((sprᬶ)enumerator.Current).ᜇ();
				num += element.__n01485efd6a05ab365aec7ee8().X;
				num2 += element.__n01485efd6a05ab365aec7ee8().Y;
				num3 += 1f;
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return new PointF(num / num3, num2 / num3);
	}

	/// <summary>
	/// Float division makes the empty case NaN rather than throwing.
	/// </summary>
	internal static float ᜀ(IEnumerable cells)
	{
		float num = 0f;
		int num2 = 0;
		IEnumerator enumerator = cells.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				hr element = ((sprᬶ)enumerator.Current).ᜇ();
				num += element.ᜎ();
				num2++;
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return num / (float)num2;
	}

	/// <summary>
	/// bjb elements add plain width times height; others are weighted by ᜑ(). For example, one 10
	/// by 10 element with ᜑ 0.5 in a 20 by 10 box gives 50/200 = 0.25. A zero box area returns 0
	/// instead of dividing.
	/// </summary>
	internal static float ᜀ(IEnumerable cells, float width, float height)
	{
		float num = 0f;
		IEnumerator enumerator = cells.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				hr element = ((sprᬶ)enumerator.Current).ᜇ();
				if (element is bjb)
				{
					num += element.ᜇ().Width * element.ᜇ().Height;
				}
				else
				{
					num += element.ᜑ() * element.ᜇ().Width * element.ᜇ().Height;
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		if ((double)(width * height) == 0.0)
		{
			return 0f;
		}
		return num / (width * height);
	}

	/// <summary>
	/// Scans every row, skipping the origin cell and asl elements. In left mode the first element
	/// whose Right passes the origin's Right ends that row's scan; otherwise only elements starting
	/// at or right of the origin's Left count. spr៎.tgd must also accept the pair.
	/// </summary>
	private sprᩧ CollectAcrossRows(int row, int column, float firstLimit, float secondLimit, bool toLeft, bool firstOnly)
	{
		sprᩧ result = new sprᩧ();
		hr origin = this.ᜀ(row).ᜀ(column);
		for (int i = 0; i < this.hiu(); i++)
		{
			bool more = this.him.ᜀ(i).Count != 0;
			int j = 0;
			while (more)
			{
				if (i != row || j != column)
				{
					hr other = this.ᜀ(i).ᜀ(j);
					if (!(other is asl))
					{
						more = !toLeft || other.ᜇ().Right <= origin.ᜇ().Right;
						if (more)
						{
							bool near = spr៎.tgd(origin, other);
							bool onSide = toLeft || other.ᜇ().Left >= origin.ᜇ().Left;
							if (near && onSide)
							{
								result.ᜄ(new sprᬶ(i, j, this.him));
								if (firstOnly)
								{
									return result;
								}
							}
						}
					}
				}
				// An empty row never enters the loop, because more starts false.
				more = more && j + 1 < this.him.ᜀ(i).Count;
				j++;
			}
		}
		return result;
	}

	private sprᩧ CollectAdjacentRows(int row, int column, float firstLimit, float secondLimit, bool downward, bool firstOnly)
	{
		return this.CollectAdjacentRows(row, column, firstLimit, secondLimit, downward, firstOnly, false);
	}

	/// <summary>
	/// Steps one row at a time until it leaves the row range. Rows with no elements or empty bounds
	/// are passed over without stopping. A row rejected by spr៎.tge stops downward or strict walks,
	/// while an upward non-strict walk from row 5 skips a rejected row 4 and tries row 3.
	/// </summary>
	private sprᩧ CollectAdjacentRows(int row, int column, float firstLimit, float secondLimit, bool downward, bool firstOnly, bool strict)
	{
		sprᩧ result = new sprᩧ();
		hr origin = this.ᜀ(row).ᜀ(column);
		int current = row;
		adc originRow = this.ᜀ(row);
		bool proceed;
		do
		{
			proceed = true;
			if (downward)
			{
				current++;
			}
			else
			{
				current--;
			}
			if (downward ? current >= this.hiu() : current < 0)
			{
				proceed = false;
			}
			else
			{
				adc currentRow = this.ᜀ(current);
				if (currentRow.msx() != 0 && !currentRow.ᜇ().IsEmpty)
				{
					if (spr៎.tge(originRow, currentRow))
					{
						ArrayList arrayList = this.FindNearIndices(origin, currentRow, secondLimit, firstLimit);
						if (arrayList.Count != 0)
						{
							foreach (int index in arrayList)
							{
								result.ᜄ(new sprᬶ(current, index, this.him));
							}
							if (firstOnly)
							{
								proceed = false;
							}
						}
					}
					else if (downward || strict)
					{
						proceed = false;
					}
				}
			}
		}
		while (proceed);
		return result;
	}

	/// <summary>
	/// Both limits are strict upper bounds, and asl elements are never returned.
	/// </summary>
	private ArrayList FindNearIndices(hr origin, adc row, float secondLimit, float firstLimit)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < row.msx(); i++)
		{
			hr element = row.ᜀ(i);
			if (!(element is asl) && spr៎.tgc(origin, element) < firstLimit)
			{
				if (spr៎.ᜆ(origin, element) || spr៎.tgb(origin, element) < secondLimit)
				{
					arrayList.Add(i);
				}
			}
		}
		return arrayList;
	}

	/// <summary>
	/// hif is cleared first because UpdateDensity reads this.ᜇ(), which would otherwise re-enter
	/// Recalculate. An all-empty container gets zeroed metrics. If the first row is empty while a
	/// later row is not, UpdateOrigin throws.
	/// </summary>
	private void Recalculate()
	{
		this.hif = false;
		if (this.ᜡ())
		{
			this.hih = default(PointF);
			this.hii = 0f;
			this.hij = default(PointF);
			this.hik = 0f;
			this.hig = FontStyle.Undefined;
			return;
		}
		this.him.ᜊ();
		this.UpdateParent();
		this.UpdateCenter();
		this.UpdateAverage();
		this.UpdateOrigin();
		this.UpdateDensity();
		this.UpdateFontStyle();
		this.him.ᜂ();
	}

	private void UpdateCenter()
	{
		this.hih = sprᷙ.ᜁ(this);
	}

	private void UpdateAverage()
	{
		this.hii = sprᷙ.ᜀ(this);
	}

	private void UpdateOrigin()
	{
		if (this.him.ᜋ() == 0 || this.him.ᜀ(0).Count == 0)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 13));
		}
		// The origin is taken from the first element of the first row.
		this.hij = ((hr)this.him.ᜀ(0)[0]).ᜂ();
	}

	private void UpdateDensity()
	{
		this.hik = sprᷙ.ᜀ(this, this.ᜇ().Width, this.ᜇ().Height);
	}

	private void UpdateFontStyle()
	{
		this.hig = sprᷙ.ᜂ(this);
	}

	internal int hiu()
	{
		return this.him.ᜋ();
	}

	/// <summary>
	/// Each call wraps the row list in a new adc.
	/// </summary>
	internal adc ᜀ(int index)
	{
		return new adc(this.him.ᜀ(index));
	}

	internal void ᜀ(int index, adc row)
	{
		this.him.ᜀ(index, row.hip());
	}

	/// <summary>
	/// The bounds come from the store after any pending recalculation.
	/// </summary>
	internal override RectangleF ᜇ()
	{
		if (this.hif)
		{
			this.Recalculate();
		}
		return this.him.ᜌ();
	}

	/// <summary>
	/// The separator string is appended after every row, including the last.
	/// </summary>
	internal override string ᜍ()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < this.him.ᜋ(); i++)
		{
			foreach (object obj in this.him.ᜀ(i))
			{
				hr element = (hr)obj;
				stringBuilder.Append(element.ᜍ());
			}
			stringBuilder.Append(PdfNamedAction.b("", 2));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Needs a non-empty first row; no rows or an empty first row throws.
	/// </summary>
	internal override RectangleF ᜃ()
	{
		return (this.him.ᜀ(0)[0] as hr).ᜃ();
	}

	/// <summary>
	/// Ignored, since the bounds come from the store.
	/// </summary>
	internal override void ᜀ(RectangleF bounds)
	{
	}

	internal override PointF __n01485efd6a05ab365aec7ee8()
	{
		if (this.hif)
		{
			this.Recalculate();
		}
		return this.hih;
	}

	internal override float ᜎ()
	{
		if (this.hif)
		{
			this.Recalculate();
		}
		return this.hii;
	}

	internal override PointF ᜂ()
	{
		if (this.hif)
		{
			this.Recalculate();
		}
		return this.hij;
	}

	/// <summary>
	/// hif is left as it is, so while the cache is dirty the next ᜂ() call recalculates and
	/// replaces this value.
	/// </summary>
	internal override void ᜀ(PointF origin)
	{
		this.hij = origin;
	}

	internal override float ᜑ()
	{
		if (this.hif)
		{
			this.Recalculate();
		}
		return this.hik;
	}

	internal override FontStyle ᜊ()
	{
		if (this.hif)
		{
			this.Recalculate();
		}
		return this.hig;
	}

	internal double hiv()
	{
		return this.him.ᜆ();
	}

	sprᬶ sprṄ.ᜃ()
	{
		return this.him.ᜇ();
	}

	public override object __n31947bfb9e0da96472aaac41()
	{
		return this.him.ᜇ();
	}

	internal int ᜟ()
	{
		int num = 0;
		for (int i = 0; i < this.him.ᜋ(); i++)
		{
			num += this.him.ᜀ(i).Count;
		}
		return num;
	}

	internal override bool ᜏ()
	{
		return true;
	}

	/// <summary>
	/// The signed running result is compared with each row's absolute value, so rows -5 then 3 give
	/// 3, while 3 then -5 give -5. No rows give 0.
	/// </summary>
	internal override float ᜋ()
	{
		float result = float.NegativeInfinity;
		int i = 0;
		while (i < this.hiu())
		{
			float num = Math.Abs(this.ᜀ(i).ᜋ());
			if (result < num)
			{
				result = this.ᜀ(i).ᜋ();
			}
			i++;
		}
		if (result == float.NegativeInfinity)
		{
			return 0f;
		}
		return result;
	}

	/// <summary>
	/// When any child's value differs from the first element's, the separator string is returned
	/// instead; this needs a non-empty first row.
	/// </summary>
	internal override string ᜐ()
	{
		string text = "";
		if (this.ᜡ())
		{
			return text;
		}
		text = this.ᜀ(0).ᜀ(0).ᜐ();
		foreach (sprᬶ cell in this)
		{
			if (text != cell.ᜇ().ᜐ())
			{
				text = PdfNamedAction.b("", 2);
				break;
			}
		}
		return text;
	}

	/// <summary>
	/// Averages the row values over all rows. The ᜡ check returns 0 for all-empty containers, which
	/// also avoids dividing by a zero row count.
	/// </summary>
	internal override float ᜆ()
	{
		float num = 0f;
		int i = 0;
		while (i < this.hiu())
		{
			num += this.ᜀ(i).ᜆ();
			i++;
		}
		if (this.ᜡ())
		{
			return 0f;
		}
		return num / (float)this.hiu();
	}

	internal override bool ᜌ()
	{
		return true;
	}

	static sprᷙ()
	{
		sprᷙ.hin = -1;
		sprᷙ.hio = float.PositiveInfinity;
	}
}
