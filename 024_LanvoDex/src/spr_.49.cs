/*
 * Holds sprὸ elements arranged in rows inside a sprṬ (dpk) and is itself a sprὸ, so groups can
 * nest inside groups. The object is its own enumerator: GetEnumerator resets the cursor kept in
 * dpk and returns this, and each step yields a sprᦚ position built from a row, an index and dpk.
 * Derived values such as ᜆ(), ᜑ(), ᜍ(), ᜂ(), ᜐ() and ᜈ() are cached and rebuilt by Recalculate
 * while the dpc flag is set, which ᜀ(sprὸ), ᜀ(ArrayList) and ᜃ set. Rectangle and neighbour
 * queries walk those positions and collect matches into sprᤏ results.
 */
using System;
using System.Drawing;
using System.Collections;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class sprᭃ : sprὸ, sprᮆ, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts with an empty row store and dpc set, so the first getter call computes the cached
	/// values.
	/// </summary>
	internal sprᭃ() 
	{
		dpc = true;
		dpk = new sprṬ();
	}

	/// <summary>
	/// Each entry must be a sprὸ, or the foreach cast throws InvalidCastException; each one goes
	/// through ᜀ(sprὸ), so the cache is marked stale once per element.
	/// </summary>
	internal sprᭃ(ArrayList A_0)
	{
		dpc = true;
		dpk = new sprṬ();
		foreach (sprὸ a in A_0)
		{
			ᜀ(a);
		}
	}

	/// <summary>
	/// Stores the element in dpk, passes this group to the element's ᜅ, and marks the cached values
	/// stale; it returns true in every case.
	/// </summary>
	internal virtual bool ᜀ(sprὸ A_0)
	{
		dpk.ᜇ(A_0);
		A_0.ᜅ(this);
        this.__n6235e2d6b703075f237d6e78();
		return true;
	}

	internal void ᜀ(sprᭃ A_0)
	{
		foreach (sprᦚ a in A_0)
		{
			ᜀ(a.ᜇ());
		}
	}

	/// <summary>
	/// Flattens the rows in row order, so rows [a,b] and [c] give [a,b,c].
	/// </summary>
	internal ArrayList dpn()
	{
		ArrayList a = new ArrayList();
		for (int i = 0; i < dpk.ᜋ(); i++)
		{
			for (int j = 0; j < dpk.ᜀ(i).Count; j++)
			{
				a.Add(dpk.ᜀ(i)[j]);
			}
		}
		return a;
	}

	/// <summary>
	/// Clears the cached font style and sets dpc so the next getter call runs Recalculate.
	/// </summary>
	internal override void __n6235e2d6b703075f237d6e78()
	{
		dpd = FontStyle.Undefined;
        dpc = true;
		base.__n6235e2d6b703075f237d6e78();
	}

	/// <summary>
	/// Draws a line from ᜂ() to a point 2 units to its right, then lets each child draw with the
	/// same A_0, so nested groups add their own lines recursively; reading ᜂ() may trigger
	/// Recalculate.
	/// </summary>
	internal override void ᜀ(sprᰮ A_0)
	{
		PointF point = new PointF(ᜂ().X + 2f, ᜂ().Y);
		bj line = bj.ᜁ(ᜂ(), point);
		line.ᜀ(new sprᜊ(sprḕ.ᜡ));
		A_0.ᜁ(line);
		foreach (sprᦚ item in this)
		{
			item.ᜇ().ᜀ(A_0);
		}
	}

	/// <summary>
	/// Refills the single cached dpj with a position for every element and returns it, so every
	/// caller gets the same sprᤏ and a later call rebuilds what an earlier caller holds. When dpj
	/// already exists, ᜅ() and ᜀ(A_0, A_1) run before the refill as well as after.
	/// </summary>
	internal sprᤏ ᜀ(PageElementSortDimensionEnum A_0, bool A_1)
	{
		if (dpj == null)
		{
			dpj = new sprᤏ(A_0, A_1);
		}
		else
		{
			dpj.ᜅ();
			dpj.ᜀ(A_0, A_1);
		}
		for (int i = 0; i < dps(); i++)
		{
			for (int j = 0; j < dpk.ᜀ(i).Count; j++)
			{
				dpj.ᜄ(new sprᦚ(i, j, dpk));
			}
		}
		dpj.ᜀ(A_0, A_1);
		return dpj;
	}

	/// <summary>
	/// Hands the whole list to dpk in one call, passes this to each item, and marks the cache stale
	/// once.
	/// </summary>
	internal virtual void ᜀ(ArrayList A_0)
	{
		dpk.ᜁ(A_0);
		foreach (sprὸ item in A_0)
		{
			item.ᜅ(this);
		}
        this.__n6235e2d6b703075f237d6e78();
	}

	/// <summary>
	/// Stops at the first child that is a sprắ; nested groups are not searched.
	/// </summary>
	internal bool ᜣ()
	{
		bool result = false;
		foreach (sprᦚ item in this)
		{
			if (item.ᜇ() is sprắ)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void ᜃ(sprὸ A_0)
	{
		dpk.ᜅ(A_0);
        this.__n6235e2d6b703075f237d6e78();
	}

	void sprᮆ.ᜀ()
	{
		dpk.ᜅ();
	}

	public override void Reset()
	{
		dpk.ᜅ();
	}

	void System.Collections.IEnumerator.Reset()
	{
		Reset();
	}
	
	bool sprᮆ.ᜁ()
	{
		return dpk.ᜁ();
	}

	bool sprᮆ.ᜂ()
	{
		return dpk.ᜄ();
	}

	/// <summary>
	/// Advances the dpk cursor with ᜄ(); each time that fails and ᜁ() succeeds it tries ᜄ() again,
	/// so it returns false only when both give out.
	/// </summary>
	public override bool __nb90eea43b1018d208bd0d121()
	{
		bool flag = dpk.ᜄ();
		while (!flag && dpk.ᜁ())
		{
			flag = dpk.ᜄ();
		}
		return flag;
	}

	internal sprᮆ dpo()
	{
		sprᮆ enumerator = this;
		enumerator.ᜀ();
		return enumerator;
	}

	/// <summary>
	/// Returns this object, not a new enumerator, so a second loop over the same instance restarts
	/// the shared cursor.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	internal bool dpp()
	{
		return dpk.ᜃ();
	}

	internal sprᤏ ᜂ(RectangleF A_0)
	{
		return ᜁ(A_0, true);
	}

	/// <summary>
	/// Moves into a new kr each child whose intersection with A_0 is wider and taller than 2, calls
	/// ᜆ() on each source position, then runs ᜢ() to handle nested groups whose dpu() reaches zero.
	/// </summary>
	internal kr ᜁ(RectangleF A_0)
	{
		sprᤏ candidates = ᜀ(A_0, 2f, false);
		kr result = new kr();
		foreach (sprᦚ item in candidates)
		{
			((sprᭃ)result).ᜀ(item.ᜇ());
			item.ᜆ();
		}
		ᜢ();
		return result;
	}

	/// <summary>
	/// Returns null for an empty A_0. An element counts only if its intersection with A_0 has
	/// positive width and height, so rectangles that only touch edges are skipped; with A_1 set,
	/// se.ᜅ must also hold. dpk.ᜊ() and dpk.ᜂ() wrap the scan, as in Recalculate.
	/// </summary>
	internal sprᤏ ᜁ(RectangleF A_0, bool A_1)
	{
		if (A_0.IsEmpty)
		{
			return null;
		}
		sprᤏ result = new sprᤏ();
		dpk.ᜊ();
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				sprᦚ item = (sprᦚ)enumerator.Current;
				RectangleF rectangleF = RectangleF.Intersect(item.ᜇ().ᜆ(), A_0);
				if (rectangleF.IsEmpty)
				{
					continue;
				}
				if (!A_1 || se.ᜅ(item.ᜇ().ᜆ(), A_0))
				{
					result.ᜄ(item);
				}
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
		dpk.ᜂ();
		return result;
	}

	internal sprᤏ ᜀ(RectangleF A_0, float A_1)
	{
		return ᜀ(A_0, A_1, true);
	}

	/// <summary>
	/// Descends into nested groups and adds their matches in place of the group itself, so no sprᭃ
	/// ends up in the result.
	/// </summary>
	internal sprᤏ ᜁ(RectangleF A_0, float A_1)
	{
		sprᤏ result = new sprᤏ();
		foreach (sprᦚ item in ᜀ(A_0, A_1))
		{
			if (item.ᜇ() is sprᭃ)
			{
				result.ᜀ(((sprᭃ)item.ᜇ()).ᜁ(A_0, A_1));
			}
			else
			{
				result.ᜄ(item);
			}
		}
		return result;
	}

	/// <summary>
	/// With A_2 set, an overlapping element must pass IsSignificantOverlap with threshold A_1;
	/// otherwise the intersection's width and height must both exceed A_1.
	/// </summary>
	internal sprᤏ ᜀ(RectangleF A_0, float A_1, bool A_2)
	{
		if (A_0.IsEmpty)
		{
			return null;
		}
		sprᤏ result = new sprᤏ();
		dpk.ᜊ();
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				sprᦚ item = (sprᦚ)enumerator.Current;
				RectangleF rectangleF = RectangleF.Intersect(item.ᜇ().ᜆ(), A_0);
				if (rectangleF.IsEmpty)
				{
					continue;
				}
				if (A_2)
				{
					if (IsSignificantOverlap(item, A_1, rectangleF, A_0))
					{
						result.ᜄ(item);
					}
				}
				else if (IsLargerThan(A_1, rectangleF))
				{
					result.ᜄ(item);
				}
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
		dpk.ᜂ();
		return result;
	}

	/// <summary>
	/// Any one of three tests is enough: the se.ᜀ ratio of intersection to query rectangle is above
	/// A_1, or se.ᜆ gives exactly 1 and se.ᜇ exceeds A_1 with the element first, or the same pair
	/// with the query rectangle first.
	/// </summary>
	private static bool IsSignificantOverlap(sprᦚ A_0, float A_1, RectangleF A_2, RectangleF A_3)
	{
		if ((se.ᜀ(A_2) / se.ᜀ(A_3)) > A_1)
		{
			return true;
		}
		if (se.ᜆ(A_0.ᜇ().ᜆ(), A_3) == 1f && se.ᜇ(A_0.ᜇ().ᜆ(), A_3) > A_1)
		{
			return true;
		}
		if (se.ᜆ(A_3, A_0.ᜇ().ᜆ()) != 1f)
		{
			return false;
		}
		return se.ᜇ(A_3, A_0.ᜇ().ᜆ()) > A_1;
	}

	/// <summary>
	/// Both sides must be strictly greater: with A_0 = 2, a 3 by 2 intersection fails.
	/// </summary>
	private static bool IsLargerThan(float A_0, RectangleF A_1)
	{
		if (A_1.Width > A_0)
		{
			return A_1.Height > A_0;
		}
		return false;
	}

	/// <summary>
	/// Scans rows with lower indexes and stops at the first row with a match. In these wrappers A_1
	/// bounds se.lrn and A_2 bounds se.lrm.
	/// </summary>
	internal sprᤏ ᜂ(sprᦚ A_0, float A_1, float A_2)
	{
		bool A_3 = false;
		bool A_4 = true;
		return FindInNeighbourRows(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, A_3, A_4);
	}

	/// <summary>
	/// Like ᜂ, but the backward scan also stops at the first row that is too far away.
	/// </summary>
	internal sprᤏ ᜁ(sprᦚ A_0, float A_1, float A_2)
	{
		bool A_3 = false;
		bool A_4 = true;
		return FindInNeighbourRows(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, A_3, A_4, true);
	}

	/// <summary>
	/// Scans rows with higher indexes, stopping at the first match or the first distant row; since
	/// A_4 is true the extra argument changes nothing, so this behaves like ᜄ.
	/// </summary>
	internal sprᤏ ᜇ(sprᦚ A_0, float A_1, float A_2)
	{
		bool A_3 = true;
		bool A_4 = true;
		return FindInNeighbourRows(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, A_3, A_4, true);
	}

	internal sprᤏ ᜄ(sprᦚ A_0, float A_1, float A_2)
	{
		bool A_3 = true;
		bool A_4 = true;
		return FindInNeighbourRows(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, A_3, A_4);
	}

	/// <summary>
	/// Gathers matches from every later row up to the first distant one, then adds close elements
	/// of the start's own row other than the start itself.
	/// </summary>
	internal sprᤏ ᜅ(sprᦚ A_0, float A_1, float A_2)
	{
		bool A_3 = true;
		bool A_4 = false;
		sprᤏ result = FindInNeighbourRows(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, A_3, A_4);
		ArrayList arrayList = FindCloseElements(A_0.ᜇ(), ᜀ(A_0.ᜀ()), A_2, A_1);
		IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int num = (int)enumerator.Current;
				if (num != A_0.ᜈ())
				{
					result.ᜃ(new sprᦚ(A_0.ᜀ(), num, dpk));
				}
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
		return result;
	}

	/// <summary>
	/// Like ᜅ but scans earlier rows; with A_6 false a distant row does not end the scan, so it
	/// continues to row 0.
	/// </summary>
	internal sprᤏ ᜀ(sprᦚ A_0, float A_1, float A_2)
	{
		bool A_3 = false;
		bool A_4 = false;
		sprᤏ result = FindInNeighbourRows(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, A_3, A_4);
		ArrayList arrayList = FindCloseElements(A_0.ᜇ(), ᜀ(A_0.ᜀ()), A_2, A_1);
		IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int num = (int)enumerator.Current;
				if (num != A_0.ᜈ())
				{
					result.ᜃ(new sprᦚ(A_0.ᜀ(), num, dpk));
				}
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
		return result;
	}

	/// <summary>
	/// ᜃ keeps only elements whose right edge does not pass the start's; ᜆ instead needs their left
	/// edge at or right of the start's.
	/// </summary>
	internal sprᤏ ᜃ(sprᦚ A_0, float A_1, float A_2)
	{
		bool A_3 = true;
		bool A_4 = false;
		return FindInRows(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, A_3, A_4);
	}

	internal sprᤏ ᜆ(sprᦚ A_0, float A_1, float A_2)
	{
		bool A_3 = false;
		bool A_4 = false;
		return FindInRows(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, A_3, A_4);
	}

	/// <summary>
	/// Recurses into nested groups first, then calls ᜆ() on positions of groups whose dpu() is 0.
	/// It calls the base stale marker, not the override, so dpc and dpd stay unchanged here.
	/// </summary>
	internal virtual bool ᜢ()
	{
		foreach (sprᦚ item in this)
		{
			if (item.ᜇ() is sprᭃ)
			{
				sprᭃ group = (sprᭃ)item.ᜇ();
				group.ᜢ();
				if (group.dpu() == 0)
				{
					item.ᜆ();
				}
			}
		}
		base.__n6235e2d6b703075f237d6e78();
		return dpk.ᜍ();
	}

	internal sprᦚ ᜁ(int A_0, int A_1)
	{
		return new sprᦚ(A_0, A_1, dpk);
	}

	internal void dpq()
	{
		dpk.ᜈ();
	}

	/// <summary>
	/// True when there are no rows or every row's ᜌ() is zero.
	/// </summary>
	internal bool ᜟ()
	{
		bool result = true;
		for (int i = 0; i < dpk.ᜋ(); i++)
		{
			if (ᜀ(i).ᜌ() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void ᜄ(sprὸ A_0)
	{
		dpk.ᜆ(A_0);
	}

	/// <summary>
	/// Passes this to the ᜄ of the object from ᜦ(); that object must be a sprᭃ or the cast throws.
	/// </summary>
	private void RefreshInParent()
	{
		dpk.ᜉ();
		if (ᜦ() != null)
		{
			((sprᭃ)ᜦ()).ᜄ(this);
		}
	}

	/// <summary>
	/// Returns the shared style when all agree, Mixed at the first difference, and Undefined for
	/// empty input.
	/// </summary>
	internal static FontStyle ᜂ(IEnumerable A_0)
	{
		FontStyle result = FontStyle.Undefined;
		bool flag = true;
		foreach (sprᦚ item in A_0)
		{
			if (flag)
			{
				result = item.ᜇ().ᜈ();
				flag = false;
			}
			else
			{
				if (result == item.ᜇ().ᜈ())
				{
					continue;
				}
				result = FontStyle.Mixed;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Mean of the children's ᜑ() points: (0,0) and (4,2) give (2,1); empty input divides 0 by 0
	/// and yields NaN.
	/// </summary>
	internal static PointF ᜁ(IEnumerable A_0)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		foreach (sprᦚ item in A_0)
		{
			sprὸ element = item.ᜇ();
			num += element.ᜑ().X;
			num2 += element.ᜑ().Y;
			num3 += 1f;
		}
		return new PointF(num / num3, num2 / num3);
	}

	/// <summary>
	/// Mean of ᜍ(); empty input returns NaN.
	/// </summary>
	internal static float ᜀ(IEnumerable A_0)
	{
		float num = 0f;
		int num2 = 0;
		foreach (sprᦚ item in A_0)
		{
			sprὸ element = item.ᜇ();
			num += element.ᜍ();
			num2++;
		}
		return num / (float)num2;
	}

	/// <summary>
	/// Sums child areas weighted by ᜐ(), with sprṡ at full area, over A_1*A_2. A 10 by 10 child
	/// with ᜐ() 0.5 plus a 5 by 4 sprṡ over 20 by 20 gives (50 + 20) / 400 = 0.175; a zero product
	/// returns 0.
	/// </summary>
	internal static float ᜀ(IEnumerable A_0, float A_1, float A_2)
	{
		float num = 0f;
		foreach (sprᦚ item in A_0)
		{
			sprὸ element = item.ᜇ();
			if (!(element is sprṡ))
			{
				num += element.ᜐ() * element.ᜆ().Width * element.ᜆ().Height;
			}
			else
			{
				num += element.ᜆ().Width * element.ᜆ().Height;
			}
		}
		if (A_1 * A_2 != 0f)
		{
			return num / (A_1 * A_2);
		}
		return 0f;
	}

	/// <summary>
	/// Scans all rows, skipping the start and any sprᮔ. With A_4 set, the first element whose right
	/// edge passes the start's ends that row's scan. A match needs se.ᜆ or se.lrm below A_3, se.ᜅ
	/// or se.lrn at most A_2, and alignment; A_5 returns on the first match.
	/// </summary>
	private sprᤏ FindInRows(int A_0, int A_1, float A_2, float A_3, bool A_4, bool A_5)
	{
		sprᤏ result = new sprᤏ();
		sprὸ visualizableElement = ᜀ(A_0).ᜀ(A_1);
		for (int i = 0; i < dps(); i++)
		{
			bool more = dpk.ᜀ(i).Count != 0;
			int j = 0;
			while (more)
			{
				if (i != A_0 || j != A_1)
				{
					sprὸ other = ᜀ(i).ᜀ(j);
					if (!(other is sprᮔ))
					{
						more = !A_4 || other.ᜆ().Right <= visualizableElement.ᜆ().Right;
						if (more)
						{
							bool near = se.ᜆ(visualizableElement, other) || se.lrm(visualizableElement, other) < A_3;
							bool close = se.ᜅ(visualizableElement, other) || se.lrn(visualizableElement, other) <= A_2;
							bool aligned = A_4 || other.ᜆ().Left >= visualizableElement.ᜆ().Left;
							if (near && close && aligned)
							{
								result.ᜄ(new sprᦚ(i, j, dpk));
								if (A_5)
								{
									return result;
								}
							}
						}
					}
				}
				more = more && j + 1 < dpk.ᜀ(i).Count;
				j++;
			}
		}
		return result;
	}

	private sprᤏ FindInNeighbourRows(int A_0, int A_1, float A_2, float A_3, bool A_4, bool A_5)
	{
		return FindInNeighbourRows(A_0, A_1, A_2, A_3, A_4, A_5, false);
	}

	/// <summary>
	/// Walks from row A_0, up in index when A_4 is set and down otherwise, skipping rows whose ᜌ()
	/// is 0 or whose rectangle is empty. A row within A_2 by se.lrn, or passing se.ᜅ, adds all its
	/// close elements, and A_5 ends the walk after the first row that adds any. A distant row ends
	/// it only when A_4 or A_6 is set.
	/// </summary>
	private sprᤏ FindInNeighbourRows(int A_0, int A_1, float A_2, float A_3, bool A_4, bool A_5, bool A_6)
	{
		sprᤏ result = new sprᤏ();
		sprὸ visualizableElement = ᜀ(A_0).ᜀ(A_1);
		int rowIndex = A_0;
		sprᷠ startRow = ᜀ(A_0);
		bool searching = true;
		while (searching)
		{
			if (A_4)
			{
				rowIndex++;
			}
			else
			{
				rowIndex--;
			}
			if (A_4 ? rowIndex >= dps() : rowIndex < 0)
			{
				break;
			}
			sprᷠ row = ᜀ(rowIndex);
			if (row.ᜌ() == 0 || row.ᜆ().IsEmpty)
			{
				continue;
			}
			if (se.lrn(startRow, row) <= A_2 || se.ᜅ(startRow, row))
			{
				ArrayList arrayList = FindCloseElements(visualizableElement, row, A_3, A_2);
				if (arrayList.Count == 0)
				{
					continue;
				}
				foreach (int num in arrayList)
				{
					result.ᜄ(new sprᦚ(rowIndex, num, dpk));
				}
				if (A_5)
				{
					searching = false;
				}
			}
			else if (A_4 || A_6)
			{
				searching = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns indexes into A_1, not elements, for each non-sprᮔ candidate with se.lrn below A_3
	/// and either se.ᜆ true or se.lrm below A_2.
	/// </summary>
	private ArrayList FindCloseElements(sprὸ A_0, sprᷠ A_1, float A_2, float A_3)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < A_1.ᜌ(); i++)
		{
			sprὸ candidate = A_1.ᜀ(i);
			if (candidate is sprᮔ)
			{
				continue;
			}
			if (se.lrn(A_0, candidate) < A_3 && (se.ᜆ(A_0, candidate) || se.lrm(A_0, candidate) < A_2))
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Clears dpc first so getters called during the updates, such as ᜆ() in UpdateCoverage, do not
	/// come back here. When ᜟ() is true every cached value resets to zero or Undefined.
	/// </summary>
	private void Recalculate()
	{
		dpc = false;
		if (!ᜟ())
		{
			dpk.ᜊ();
			RefreshInParent();
			UpdateCenter();
			UpdateAverage();
			UpdateOrigin();
			UpdateCoverage();
			UpdateFontStyle();
			dpk.ᜂ();
		}
		else
		{
			dpe = default(PointF);
			dpf = 0f;
			dpg = default(PointF);
			dph = 0f;
			dpd = FontStyle.Undefined;
		}
	}

	private void UpdateCenter()
	{
		dpe = ᜁ(this);
	}

	private void UpdateAverage()
	{
		dpf = ᜀ((IEnumerable)this);
	}

	/// <summary>
	/// Throws InvalidOperationException when there are no rows or row 0 is empty, even if later
	/// rows hold elements.
	/// </summary>
	private void UpdateOrigin()
	{
		if (dpk.ᜋ() != 0 && dpk.ᜀ(0).Count != 0)
		{
			dpg = ((sprὸ)dpk.ᜀ(0)[0]).ᜂ();
			return;
		}
		throw new InvalidOperationException(PdfNamedAction.b("聹漮綠憲夲瀶餸䰺䀼派刀漂炄萆㤈", 6));
	}

	private void UpdateCoverage()
	{
		dph = ᜀ(this, ᜆ().Width, ᜆ().Height);
	}

	private void UpdateFontStyle()
	{
		dpd = ᜂ(this);
	}

	internal int dps()
	{
		return dpk.ᜋ();
	}

	internal sprᷠ ᜀ(int A_0)
	{
		return new sprᷠ(dpk.ᜀ(A_0));
	}

	/// <summary>
	/// Replaces row A_0 with A_1.dpn() without marking the cache stale.
	/// </summary>
	internal void ᜀ(int A_0, sprᷠ A_1)
	{
		dpk.ᜀ(A_0, A_1.dpn());
	}

	internal override RectangleF ᜆ()
	{
		if (dpc)
		{
			Recalculate();
		}
		return dpk.ᜌ();
	}

	/// <summary>
	/// Appends each element's ᜋ() row by row, with a fixed separator after every row, including the
	/// last.
	/// </summary>
	internal override string ᜋ()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < dpk.ᜋ(); i++)
		{
			ArrayList arrayList = dpk.ᜀ(i);
			IEnumerator enumerator = arrayList.GetEnumerator();
			using (enumerator as IDisposable)
			{
				while (enumerator.MoveNext())
				{
					sprὸ element = (sprὸ)enumerator.Current;
					stringBuilder.Append(element.ᜋ());
				}
			}
			stringBuilder.Append(PdfNamedAction.b("聹漮綠憲夲瀶餸䰺䀼派刀漂炄萆㤈", 12));
		}
		return stringBuilder.ToString();
	}

	internal override PointF ᜑ()
	{
		if (dpc)
		{
			Recalculate();
		}
		return dpe;
	}

	internal override float ᜍ()
	{
		if (dpc)
		{
			Recalculate();
		}
		return dpf;
	}

	internal override PointF ᜂ()
	{
		if (dpc)
		{
			Recalculate();
		}
		return dpg;
	}

	/// <summary>
	/// Sets dpg without clearing dpc, so while the cache is stale the next ᜂ() call recomputes dpg
	/// and overwrites this value.
	/// </summary>
	internal override void ᜀ(PointF A_0)
	{
		dpg = A_0;
	}

	internal override float ᜐ()
	{
		if (dpc)
		{
			Recalculate();
		}
		return dph;
	}

	internal override FontStyle ᜈ()
	{
		if (dpc)
		{
			Recalculate();
		}
		return dpd;
	}

	internal double dpt()
	{
		return dpk.ᜆ();
	}

	sprᦚ sprᮆ.ᜃ()
	{
		return dpk.ᜇ();
	}

	public override object __n956e6de7a9f35b6174829277()
	{
		return dpk.ᜇ();
	}

	/// <summary>
	/// Counts elements across all rows; a nested group counts as one.
	/// </summary>
	internal int dpu()
	{
		int num = 0;
		for (int i = 0; i < dpk.ᜋ(); i++)
		{
			num += dpk.ᜀ(i).Count;
		}
		return num;
	}

	internal override bool ᜎ()
	{
		return true;
	}

	/// <summary>
	/// Replaces the result when it is below a row's absolute value, storing the signed value: rows
	/// -3 then 2 keep -3, then 2. No rows gives 0.
	/// </summary>
	internal override float ᜉ()
	{
		float num = float.NegativeInfinity;
		for (int i = 0; i < dps(); i++)
		{
			if (num < Math.Abs(ᜀ(i).ᜉ()))
			{
				num = ᜀ(i).ᜉ();
			}
		}
		if (num == float.NegativeInfinity)
		{
			return 0f;
		}
		return num;
	}

	/// <summary>
	/// Returns the shared ᜏ() when all children agree, a fixed marker string at the first
	/// difference, and an empty string when ᜟ() is true.
	/// </summary>
	internal override string ᜏ()
	{
		string text = "";
		string text2;
		if (ᜟ())
		{
			text2 = text;
		}
		else
		{
			text2 = ᜀ(0).ᜀ(0).ᜏ();
			foreach (sprᦚ item in this)
			{
				string text3 = item.ᜇ().ᜏ();
				if (text2 != text3)
				{
					text2 = PdfNamedAction.b("䤱㜳嘵", 10);
					break;
				}
			}
		}
		return text2;
	}

	/// <summary>
	/// Averages the rows' ᜅ() over the row count, returning 0 when ᜟ() is true.
	/// </summary>
	internal override float ᜅ()
	{
		float num = 0f;
		for (int i = 0; i < dps(); i++)
		{
			num += ᜀ(i).ᜅ();
		}
		if (ᜟ())
		{
			return 0f;
		}
		return num / (float)dps();
	}

	internal override bool ᜊ()
	{
		return true;
	}

	static sprᭃ()
	{
		dpl = -1;
		dpm = float.PositiveInfinity;
	}
}
