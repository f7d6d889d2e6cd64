/*
 * Holds page elements in rows, so that each one is addressed by a row index and a position within
 * that row, and answers layout questions about them. It caches the collection's centroid, average
 * width, leading point, coverage and font style. A dirty flag marks these as stale, and every
 * getter rebuilds them through Recalculate on first use after a change. Spatial queries scan the
 * rows with ElementHolder references: hit tests against a rectangle, overlap thresholds, and
 * searches for aligned neighbours above, below or beside a reference element. GetEnumerator resets
 * and returns this same instance, so every loop over one collection shares a single cursor.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementCollection3 : ᶊ, IElementHost, IEnumerator, IEnumerable
{
	private static int defaultIndex;

	private static float defaultLimit;

	/// <summary>
	/// True whenever the cached metrics below may be stale; each metric getter checks it and calls
	/// Recalculate before answering.
	/// </summary>
	private bool isDirty;

	private FontStyle fontStyle;

	private PointF centroid;

	private float averageWidth;

	private PointF leadingPoint;

	private float coverage;

	/// <summary>
	/// Built on the first GetSortedRows call and reused after that, so every caller gets the same
	/// ElementRow instance, refilled on each call.
	/// </summary>
	private ElementRow sortedRows;

	/// <summary>
	/// Rows of elements; store.ᜋ() is the row count and store.ᜀ(i) the list for row i.
	/// </summary>
	private ElementStore store;

	internal ElementCollection3()
	{
		this.isDirty = true;
		this.store = new ElementStore();
	}

	/// <summary>
	/// Each item must be an ᶊ or the foreach cast throws InvalidCastException. Every item goes
	/// through AddElement, so each one gets ᜅ(this) and the cached state is reset once per item.
	/// </summary>
	internal ElementCollection3(ArrayList elements)
	{
		this.isDirty = true;
		this.store = new ElementStore();
		foreach (ᶊ element in elements)
		{
			this.AddElement(element);
		}
	}

	/// <summary>
	/// Always returns true, whatever the store does with the element.
	/// </summary>
	internal virtual bool AddElement(ᶊ element)
	{
		this.store.ᜇ(element);
		element.ᜅ(this);
		this.ResetState();
		return true;
	}

	/// <summary>
	/// Each element of the other collection is passed through AddElement, so it is given this
	/// collection through ᜅ(this), and state is reset once per element.
	/// </summary>
	internal void AppendList(ElementCollection3 other)
	{
		foreach (ElementHolder holder in other)
		{
			this.AddElement(holder.ᜇ());
		}
	}

	/// <summary>
	/// Copies elements in row-major order: all of row 0, then row 1, and so on.
	/// </summary>
	internal ArrayList FlattenElements()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.store.ᜋ(); i++)
		{
			for (int j = 0; j < this.store.ᜀ(i).Count; j++)
			{
				arrayList.Add(this.store.ᜀ(i)[j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Clearing the font style and raising the dirty flag together forces the next metric getter to
	/// recompute everything.
	/// </summary>
	internal override void ResetState()
	{
		this.fontStyle = FontStyle.Undefined;
		this.isDirty = true;
		base.ResetState();
	}

	/// <summary>
	/// Draws one style key from the leading point to a point 2 units to its right, then renders
	/// each element in enumeration order. For example, a leading point of (10, 5) gives a key from
	/// (10, 5) to (12, 5).
	/// </summary>
	internal override void RenderTo(Canvas canvas)
	{
		PointF pointF = new PointF(this.ᜂ().X + 2f, this.ᜂ().Y);
		StyleKey styleKey = StyleKey.ᜀ(this.ᜂ(), pointF);
		styleKey.ᜀ(new PaintHandler(ḅ.ᜡ));
		canvas.ᜁ(styleKey);
		foreach (ElementHolder holder in this)
		{
			holder.ᜇ().RenderTo(canvas);
		}
	}

	/// <summary>
	/// The sort settings are applied through ᜀ(dimension, ascending) both before and after the
	/// holders are added, and one holder is added for every cell (i, j) in the store.
	/// </summary>
	internal ElementRow GetSortedRows(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (this.sortedRows == null)
		{
			this.sortedRows = new ElementRow(dimension, ascending);
		}
		else
		{
			this.sortedRows.ᜅ();
			this.sortedRows.ᜀ(dimension, ascending);
		}
		for (int i = 0; i < this.store.ᜋ(); i++)
		{
			for (int j = 0; j < this.store.ᜀ(i).Count; j++)
			{
				this.sortedRows.ᜄ(new ElementHolder(i, j, this.store));
			}
		}
		this.sortedRows.ᜀ(dimension, ascending);
		return this.sortedRows;
	}

	/// <summary>
	/// The host link ᜅ(this) is set on every element, but the cached state is reset only once,
	/// after the whole list has been handed to the store.
	/// </summary>
	internal virtual void SetElements(ArrayList elements)
	{
		this.store.ᜁ(elements);
		foreach (ᶊ element in elements)
		{
			element.ᜅ(this);
		}
		this.ResetState();
	}

	/// <summary>
	/// Stops at the first element that is a ᶌ; an empty collection gives false.
	/// </summary>
	internal bool HasContainerElement()
	{
		bool result = false;
		foreach (ElementHolder holder in this)
		{
			if (holder.ᜇ() is ᶌ)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void RemoveElement(ᶊ element)
	{
		this.store.ᜅ(element);
		this.ResetState();
	}

	void IElementHost.ᜀ()
	{
		this.store.ᜅ();
	}

	/// <summary>
	/// Calls the same store method as the explicit IElementHost.ᜀ above.
	/// </summary>
	public override void ClearElements()
	{
		this.store.ᜅ();
	}

	bool IElementHost.ᜁ()
	{
		return this.store.ᜁ();
	}

	bool IElementHost.ᜂ()
	{
		return this.store.ᜄ();
	}

	/// <summary>
	/// Returns true as soon as store.ᜄ() is true. Otherwise it keeps calling store.ᜁ() and
	/// re-checking, and returns false once store.ᜁ() returns false.
	/// </summary>
	public override bool AreAllValid()
	{
		bool result = this.store.ᜄ();
		while (!result)
		{
			if (!this.store.ᜁ())
			{
				break;
			}
			result = this.store.ᜄ();
		}
		return result;
	}

	/// <summary>
	/// Calls IElementHost.ᜀ, which runs store.ᜅ(), and then hands back this instance typed as
	/// IElementHost.
	/// </summary>
	internal IElementHost AsResetContainer()
	{
		IElementHost result = this;
		result.ᜀ();
		return result;
	}

	public override IEnumerator GetEnumerator()
	{
		IEnumerator result = this;
		result.Reset();
		return result;
	}

	/// <summary>
	/// Goes through the ᶊ override, which is the GetEnumerator above, so both paths reset and
	/// return the same instance.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return (this as ᶊ).GetEnumerator();
	}

	internal bool HasOverflow()
	{
		return this.store.ᜃ();
	}

	internal ElementRow GetIntersectingRows(RectangleF area)
	{
		return this.GetRowsInRegion(area, true);
	}

	/// <summary>
	/// Uses the absolute size test with a limit of 2, so an intersection must be more than 2 wide
	/// and more than 2 high; a 3 by 1.5 overlap is left out. Each chosen element is added to a new
	/// selection and its holder gets ᜆ(). ReflowNested then tidies the nested collections.
	/// </summary>
	internal ElementSelection SelectIntersectingElements(RectangleF area)
	{
		ElementRow rows = this.FindRowsAboveThreshold(area, 2f, false);
		ElementSelection selection = new ElementSelection();
		foreach (ElementHolder holder in rows)
		{
			((ElementCollection3)selection).AddElement(holder.ᜇ());
			holder.ᜆ();
		}
		this.ReflowNested();
		return selection;
	}

	/// <summary>
	/// An empty area returns null, not an empty row. Elements that do not intersect are skipped,
	/// and when requireContainment is set, GeometryHelper.ᜅ must also accept the element's
	/// rectangle against the area.
	/// </summary>
	internal ElementRow GetRowsInRegion(RectangleF area, bool requireContainment)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementRow rows = new ElementRow();
		// Brackets the enumeration together with store.ᜂ() below, in the same way as
		// FindRowsAboveThreshold and Recalculate.
		this.store.ᜊ();
		foreach (ElementHolder holder in this)
		{
			RectangleF intersection = RectangleF.Intersect(holder.ᜇ().ᜆ(), area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (!requireContainment || GeometryHelper.ᜅ(holder.ᜇ().ᜆ(), area))
			{
				rows.ᜄ(holder);
			}
		}
		this.store.ᜂ();
		return rows;
	}

	internal ElementRow GetRowsWithThreshold(RectangleF area, float threshold)
	{
		return this.FindRowsAboveThreshold(area, threshold, true);
	}

	/// <summary>
	/// Recurses into nested ElementCollection3 items with the same area and threshold, so the
	/// result holds only holders of elements that are not collections.
	/// </summary>
	internal ElementRow CollectNestedRows(RectangleF area, float threshold)
	{
		ElementRow result = new ElementRow();
		ElementRow rows = this.GetRowsWithThreshold(area, threshold);
		foreach (ElementHolder holder in rows)
		{
			if (holder.ᜇ() is ElementCollection3)
			{
				result.ᜀ(((ElementCollection3)holder.ᜇ()).CollectNestedRows(area, threshold));
			}
			else
			{
				result.ᜄ(holder);
			}
		}
		return result;
	}

	/// <summary>
	/// Same scan as GetRowsInRegion, except that the threshold is read either as an overlap test
	/// through IsSignificantOverlap or as a minimum width and height of the intersection.
	/// </summary>
	internal ElementRow FindRowsAboveThreshold(RectangleF area, float threshold, bool useOverlapRatio)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementRow rows = new ElementRow();
		this.store.ᜊ();
		foreach (ElementHolder holder in this)
		{
			RectangleF intersection = RectangleF.Intersect(holder.ᜇ().ᜆ(), area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (useOverlapRatio)
			{
				if (IsSignificantOverlap(holder, threshold, intersection, area))
				{
					rows.ᜄ(holder);
				}
			}
			else if (ExceedsSize(threshold, intersection))
			{
				rows.ᜄ(holder);
			}
		}
		this.store.ᜂ();
		return rows;
	}

	/// <summary>
	/// Passes on any of three tests, in order: the GeometryHelper.ᜀ ratio of intersection to area
	/// above the threshold; GeometryHelper.ᜆ of element against area equal to 1 with
	/// GeometryHelper.ᜇ above the threshold; or the same pair of tests with the arguments swapped.
	/// </summary>
	private static bool IsSignificantOverlap(ElementHolder holder, float threshold, RectangleF intersection, RectangleF area)
	{
		if (GeometryHelper.ᜀ(intersection) / GeometryHelper.ᜀ(area) > threshold)
		{
			return true;
		}
		if (GeometryHelper.ᜆ(holder.ᜇ().ᜆ(), area) == 1f && GeometryHelper.ᜇ(holder.ᜇ().ᜆ(), area) > threshold)
		{
			return true;
		}
		if (GeometryHelper.ᜆ(area, holder.ᜇ().ᜆ()) != 1f)
		{
			return false;
		}
		return GeometryHelper.ᜇ(area, holder.ᜇ().ᜆ()) > threshold;
	}

	/// <summary>
	/// Both sides must be strictly greater than the size; with size 2, a 3 by 2 rectangle fails.
	/// </summary>
	private static bool ExceedsSize(float size, RectangleF rectangle)
	{
		if (rectangle.Width > size)
		{
			return rectangle.Height > size;
		}
		return false;
	}

	/// <summary>
	/// The four BuildRowAroundElement variants differ only in their flags. This one searches upward
	/// and stops at the first row that contributes a match.
	/// </summary>
	internal ElementRow BuildRowAroundElement(ElementHolder holder, float maxGap, float maxOffset)
	{
		bool isNotNew = false;
		bool toCloneOne = true;
		return this.CollectAlignedRows(holder.ᜀ(), holder.ᜈ(), maxGap, maxOffset, isNotNew, toCloneOne);
	}

	/// <summary>
	/// Upward and first match only, and it also stops at the first row that is not aligned, instead
	/// of skipping over it.
	/// </summary>
	internal ElementRow BuildRowAroundElementOpen(ElementHolder holder, float maxGap, float maxOffset)
	{
		bool isNotNew = false;
		bool toCloneOne = true;
		return this.CollectAlignedRows(holder.ᜀ(), holder.ᜈ(), maxGap, maxOffset, isNotNew, toCloneOne, true);
	}

	/// <summary>
	/// Downward and first match only. The downward walk already stops at the first row that is not
	/// aligned, so the extra flag changes nothing here.
	/// </summary>
	internal ElementRow BuildRowAroundElementFull(ElementHolder holder, float maxGap, float maxOffset)
	{
		bool isNotNew = true;
		bool toCloneOne = true;
		return this.CollectAlignedRows(holder.ᜀ(), holder.ᜈ(), maxGap, maxOffset, isNotNew, toCloneOne, true);
	}

	internal ElementRow BuildRowAroundElementLoose(ElementHolder holder, float maxGap, float maxOffset)
	{
		bool isNotNew = true;
		bool toCloneOne = true;
		return this.CollectAlignedRows(holder.ᜀ(), holder.ᜈ(), maxGap, maxOffset, isNotNew, toCloneOne);
	}

	/// <summary>
	/// Collects aligned columns from all rows below, then adds, through rows.ᜃ, every other aligned
	/// column in the reference's own row, leaving out the reference column itself.
	/// </summary>
	internal ElementRow GetColumnsFor(ElementHolder holder, float maxGap, float maxOffset)
	{
		bool isNotNew = true;
		bool toCloneOne = false;
		ElementRow rows = this.CollectAlignedRows(holder.ᜀ(), holder.ᜈ(), maxGap, maxOffset, isNotNew, toCloneOne);
		ArrayList arrayList = this.FindAlignedColumns(holder.ᜇ(), this[holder.ᜀ()], maxOffset, maxGap);
		foreach (int column in arrayList)
		{
			if (column != holder.ᜈ())
			{
				rows.ᜃ(new ElementHolder(holder.ᜀ(), column, this.store));
			}
		}
		return rows;
	}

	/// <summary>
	/// Same as GetColumnsFor, but the row search walks upward through all rows.
	/// </summary>
	internal ElementRow BuildColumnsAround(ElementHolder holder, float maxGap, float maxOffset)
	{
		bool isNotNew = false;
		bool toCloneOne = false;
		ElementRow rows = this.CollectAlignedRows(holder.ᜀ(), holder.ᜈ(), maxGap, maxOffset, isNotNew, toCloneOne);
		ArrayList arrayList = this.FindAlignedColumns(holder.ᜇ(), this[holder.ᜀ()], maxOffset, maxGap);
		foreach (int column in arrayList)
		{
			if (column != holder.ᜈ())
			{
				rows.ᜃ(new ElementHolder(holder.ᜀ(), column, this.store));
			}
		}
		return rows;
	}

	/// <summary>
	/// Bounded scan: within a row, scanning stops once an element's right edge passes the
	/// reference's right edge, and no left-edge test is made.
	/// </summary>
	internal ElementRow BuildRowBounded(ElementHolder holder, float maxGap, float maxOffset)
	{
		bool isNotNew = true;
		bool toCloneOne = false;
		return this.CollectRowElements(holder.ᜀ(), holder.ᜈ(), maxGap, maxOffset, isNotNew, toCloneOne);
	}

	internal ElementRow BuildRowStrict(ElementHolder holder, float maxGap, float maxOffset)
	{
		bool isNotNew = false;
		bool toCloneOne = false;
		return this.CollectRowElements(holder.ᜀ(), holder.ᜈ(), maxGap, maxOffset, isNotNew, toCloneOne);
	}

	/// <summary>
	/// Works depth first. A nested collection left with no cells is dropped through holder.ᜆ().
	/// Only base.ResetState runs, so this class's dirty flag and font style are left unchanged. The
	/// result comes from store.ᜍ().
	/// </summary>
	internal virtual bool ReflowNested()
	{
		foreach (ElementHolder holder in this)
		{
			if (holder.ᜇ() is ElementCollection3)
			{
				ElementCollection3 nested = (ElementCollection3)holder.ᜇ();
				nested.ReflowNested();
				if (nested.TotalCellCount() == 0)
				{
					holder.ᜆ();
				}
			}
		}
		base.ResetState();
		return this.store.ᜍ();
	}

	internal ElementHolder CreateRef(int row, int column)
	{
		return new ElementHolder(row, column, this.store);
	}

	internal void ResetStore()
	{
		this.store.ᜈ();
	}

	/// <summary>
	/// Also true when there are no rows at all, because the loop never runs.
	/// </summary>
	internal bool AllColumnsEmpty()
	{
		bool result = true;
		for (int i = 0; i < this.store.ᜋ(); i++)
		{
			if (this[i].ᜌ() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void AddSubElement(ᶊ element)
	{
		this.store.ᜆ(element);
	}

	/// <summary>
	/// If a parent ᜦ() exists, it is cast to ElementCollection3 and throws InvalidCastException for
	/// any other parent type.
	/// </summary>
	private void NotifyParent()
	{
		this.store.ᜉ();
		if (this.ᜦ() != null)
		{
			((ElementCollection3)this.ᜦ()).AddSubElement(this);
		}
	}

	/// <summary>
	/// Gives Undefined for no holders, the shared style when all agree, and Mixed on the first
	/// disagreement; for example, Bold, Bold, Italic gives Mixed.
	/// </summary>
	internal static FontStyle ComputeDominantFontStyle(IEnumerable holders)
	{
		FontStyle result = FontStyle.Undefined;
		bool flag = true;
		foreach (ElementHolder holder in holders)
		{
			if (!flag)
			{
				if (result != holder.ᜇ().DominantFontStyle())
				{
					result = FontStyle.Mixed;
					break;
				}
			}
			else
			{
				result = holder.ᜇ().DominantFontStyle();
				flag = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Plain mean of the element centroids; for example, (0, 0) and (4, 2) give (2, 1). With no
	/// holders it divides 0 by 0 and returns NaN coordinates.
	/// </summary>
	internal static PointF ComputeCentroid(IEnumerable holders)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		foreach (ElementHolder holder in holders)
		{
			ᶊ element = holder.ᜇ();
			num += element.Centroid().X;
			num2 += element.Centroid().Y;
			num3 += 1f;
		}
		return new PointF(num / num3, num2 / num3);
	}

	/// <summary>
	/// Mean of the element AverageWidth values; with no holders this is 0f / 0 and gives NaN.
	/// </summary>
	internal static float ComputeAverageSize(IEnumerable holders)
	{
		float num = 0f;
		int num2 = 0;
		foreach (ElementHolder holder in holders)
		{
			ᶊ element = holder.ᜇ();
			num += element.AverageWidth();
			num2++;
		}
		return num / (float)num2;
	}

	/// <summary>
	/// Area-weighted coverage. A ᴥ element counts its whole rectangle, and any other element counts
	/// its coverage times its area. For example, on a 10 by 10 area, a 5 by 4 ᴥ (20) plus a 4 by 4
	/// element at 0.5 coverage (8) gives 28 / 100 = 0.28.
	/// </summary>
	internal static float ComputeCoverage(IEnumerable holders, float width, float height)
	{
		if (width * height == 0f)
		{
			return 0f;
		}
		float num = 0f;
		foreach (ElementHolder holder in holders)
		{
			ᶊ element = holder.ᜇ();
			if (element is ᴥ)
			{
				RectangleF rectangleF = element.ᜆ();
				num += rectangleF.Width * rectangleF.Height;
			}
			else
			{
				num += element.Coverage() * element.ᜆ().Width * element.ᜆ().Height;
			}
		}
		return num / (width * height);
	}

	/// <summary>
	/// Scans every row in row-major order and skips the reference cell itself and any
	/// SpacerElement. A candidate must be near the reference's line, within the gap, and, when
	/// unbounded, start at or right of the reference's left edge.
	/// </summary>
	private ElementRow CollectRowElements(int row, int column, float maxGap, float maxOffset, bool bounded, bool firstOnly)
	{
		ElementRow rows = new ElementRow();
		ᶊ reference = this[row].ᜀ(column);
		bool found = false;
		for (int i = 0; i < this.ElementCount(); i++)
		{
			// An empty row sets this to false, so the inner loop never runs for it.
			bool more = this.store.ᜀ(i).Count != 0;
			int j = 0;
			while (more)
			{
				if (i == row && j == column)
				{
					more = j + 1 < this.store.ᜀ(i).Count;
					j++;
					continue;
				}
				ᶊ element = this[i].ᜀ(j);
				if (!(element is SpacerElement))
				{
					more = !bounded || element.ᜆ().Right <= reference.ᜆ().Right;
					if (more)
					{
						bool nearLine = GeometryHelper.ᜆ(reference, element) || GeometryHelper.lml(reference, element) < maxOffset;
						bool nearGap = GeometryHelper.ᜅ(reference, element) || GeometryHelper.lmm(reference, element) <= maxGap;
						bool notLeft = bounded || element.ᜆ().Left >= reference.ᜆ().Left;
						if (nearLine && nearGap && notLeft)
						{
							rows.ᜄ(new ElementHolder(i, j, this.store));
							found = true;
							if (firstOnly)
							{
								return rows;
							}
						}
					}
				}
				// Once the bounded check has set this to false, the rest of the current row is
				// skipped.
				more = more && j + 1 < this.store.ᜀ(i).Count;
				j++;
			}
			if (found && firstOnly)
			{
				return rows;
			}
		}
		return rows;
	}

	private ElementRow CollectAlignedRows(int row, int column, float maxGap, float maxOffset, bool downward, bool firstOnly)
	{
		return this.CollectAlignedRows(row, column, maxGap, maxOffset, downward, firstOnly, false);
	}

	/// <summary>
	/// Walks row by row away from the reference row and skips rows with no cells or an empty
	/// rectangle. A row counts only when it is within maxGap of the reference row or when
	/// GeometryHelper.ᜅ accepts the pair. Downward walks always stop at the first row that fails;
	/// upward walks stop there only when stopOnGap is set.
	/// </summary>
	private ElementRow CollectAlignedRows(int row, int column, float maxGap, float maxOffset, bool downward, bool firstOnly, bool stopOnGap)
	{
		ElementRow rows = new ElementRow();
		ᶊ reference = this[row].ᜀ(column);
		int i = row;
		ElementCollection2 referenceRow = this[row];
		for (;;)
		{
			if (downward)
			{
				i++;
				if (i >= this.ElementCount())
				{
					break;
				}
			}
			else
			{
				i--;
				if (i < 0)
				{
					break;
				}
			}
			ElementCollection2 current = this[i];
			if (current.ᜌ() == 0)
			{
				continue;
			}
			RectangleF rectangleF = current.ᜆ();
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			bool aligned = GeometryHelper.lmm(referenceRow, current) <= maxGap || GeometryHelper.ᜅ((ᶊ)referenceRow, (ᶊ)current);
			if (!aligned)
			{
				if (downward || stopOnGap)
				{
					break;
				}
				continue;
			}
			ArrayList arrayList = this.FindAlignedColumns(reference, current, maxOffset, maxGap);
			if (arrayList.Count == 0)
			{
				continue;
			}
			foreach (int index in arrayList)
			{
				rows.ᜄ(new ElementHolder(i, index, this.store));
			}
			// With firstOnly set, the walk ends after the first row that gave at least one column;
			// rows with no aligned column do not count.
			if (firstOnly)
			{
				break;
			}
		}
		return rows;
	}

	/// <summary>
	/// Returns the indices in row order. The gap test here is strict (&lt; maxGap), while the row
	/// test in CollectAlignedRows uses &lt;=.
	/// </summary>
	private ArrayList FindAlignedColumns(ᶊ reference, ElementCollection2 row, float maxOffset, float maxGap)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < row.ᜌ(); i++)
		{
			ᶊ element = row.ᜀ(i);
			if (element is SpacerElement)
			{
				continue;
			}
			if (!(GeometryHelper.lmm(reference, element) < maxGap))
			{
				continue;
			}
			if (GeometryHelper.ᜆ(reference, element) || GeometryHelper.lml(reference, element) < maxOffset)
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// The flag is cleared first because UpdateCoverage calls this.ᜆ(), which would otherwise call
	/// Recalculate again without end. UpdateLeadingPoint throws unless row 0 has an element, even
	/// when other rows are not empty.
	/// </summary>
	private void Recalculate()
	{
		this.isDirty = false;
		if (this.AllColumnsEmpty())
		{
			this.centroid = default(PointF);
			this.averageWidth = 0f;
			this.leadingPoint = default(PointF);
			this.coverage = 0f;
			this.fontStyle = FontStyle.Undefined;
			return;
		}
		this.store.ᜊ();
		this.NotifyParent();
		this.UpdateCentroid();
		this.UpdateAverageWidth();
		this.UpdateLeadingPoint();
		this.UpdateCoverage();
		this.UpdateFontStyle();
		this.store.ᜂ();
	}

	private void UpdateCentroid()
	{
		this.centroid = ElementCollection3.ComputeCentroid(this);
	}

	private void UpdateAverageWidth()
	{
		this.averageWidth = ElementCollection3.ComputeAverageSize(this);
	}

	private void UpdateLeadingPoint()
	{
		if (this.store.ᜋ() == 0)
		{
			throw new InvalidOperationException("");
		}
		if (this.store.ᜀ(0).Count == 0)
		{
			throw new InvalidOperationException("");
		}
		this.leadingPoint = ((ᶊ)this.store.ᜀ(0)[0]).ᜂ();
	}

	private void UpdateCoverage()
	{
		this.coverage = ElementCollection3.ComputeCoverage(this, this.ᜆ().Width, this.ᜆ().Height);
	}

	private void UpdateFontStyle()
	{
		this.fontStyle = ElementCollection3.ComputeDominantFontStyle(this);
	}

	internal int ElementCount()
	{
		return this.store.ᜋ();
	}

	/// <summary>
	/// The getter wraps the store's row in a new ElementCollection2 on every access; the setter
	/// stores value.dvh() back at that index.
	/// </summary>
	internal ElementCollection2 this[int index]
	{
		get
		{
			return new ElementCollection2(this.store.ᜀ(index));
		}
		set
		{
			this.store.ᜀ(index, value.dvh());
		}
	}

	/// <summary>
	/// Runs Recalculate first when the cache is stale, then returns store.ᜌ().
	/// </summary>
	internal override RectangleF ᜆ()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.store.ᜌ();
	}

	/// <summary>
	/// Adds a newline after every row, the last one included, so two rows give "ab\ncd\n".
	/// </summary>
	internal override string TextContent()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < this.store.ᜋ(); i++)
		{
			foreach (ᶊ element in this.store.ᜀ(i))
			{
				stringBuilder.Append(element.TextContent());
			}
			stringBuilder.Append("\n");
		}
		return stringBuilder.ToString();
	}

	internal override PointF Centroid()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.centroid;
	}

	internal override float AverageWidth()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.averageWidth;
	}

	internal override PointF ᜂ()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.leadingPoint;
	}

	/// <summary>
	/// Sets the cached point without clearing the dirty flag, so if the cache is stale, the next
	/// ᜂ() call recalculates and replaces this value.
	/// </summary>
	internal override void ᜀ(PointF point)
	{
		this.leadingPoint = point;
	}

	internal override float Coverage()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.coverage;
	}

	internal override FontStyle DominantFontStyle()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.fontStyle;
	}

	internal double Spacing()
	{
		return this.store.ᜆ();
	}

	ElementHolder IElementHost.ᜃ()
	{
		return this.store.ᜇ();
	}

	public override object LeadingValue()
	{
		return this.store.ᜇ();
	}

	internal int TotalCellCount()
	{
		int num = 0;
		for (int i = 0; i < this.store.ᜋ(); i++)
		{
			num += this.store.ᜀ(i).Count;
		}
		return num;
	}

	internal override bool CanSplit()
	{
		return true;
	}

	/// <summary>
	/// With no rows the value stays at negative infinity, and 0 is returned instead.
	/// </summary>
	internal override float MaxExtent()
	{
		float num = float.NegativeInfinity;
		for (int i = 0; i < this.ElementCount(); i++)
		{
			if (num < Math.Abs(this[i].MaxExtent()))
			{
				num = this[i].MaxExtent();
			}
		}
		if (num == float.NegativeInfinity)
		{
			return 0f;
		}
		return num;
	}

	/// <summary>
	/// Returns "" when empty, the common name when all elements share it, and "\n" as soon as any
	/// name differs. It reads this[0].ᜀ(0), so row 0 must hold an element.
	/// </summary>
	internal override string Name()
	{
		string text = "";
		if (this.AllColumnsEmpty())
		{
			return text;
		}
		text = this[0].ᜀ(0).Name();
		foreach (ElementHolder holder in this)
		{
			string other = holder.ᜇ().Name();
			if (text != other)
			{
				text = "\n";
				break;
			}
		}
		return text;
	}

	/// <summary>
	/// Averages the rows' ᜅ() values over every row, empty rows included.
	/// </summary>
	internal override float ᜅ()
	{
		if (this.AllColumnsEmpty())
		{
			return 0f;
		}
		float num = 0f;
		for (int i = 0; i < this.ElementCount(); i++)
		{
			num += this[i].ᜅ();
		}
		return num / (float)this.ElementCount();
	}

	internal override bool IsDisplayed()
	{
		return true;
	}

	static ElementCollection3()
	{
		defaultIndex = -1;
		defaultLimit = float.PositiveInfinity;
	}
}
