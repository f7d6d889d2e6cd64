/*
 * Builds a ClipResult of point polygons from a path by visiting its geometry. Each visited region
 * gathers its group points and curve points into one polygon. That polygon is pruned and added to
 * the result when the region ends. Before the visit, a path with a __n1253e9373e781b7500266caa
 * value is swapped for an offset copy, and a path whose paint is not visible gives one empty
 * polygon. After the visit, a nested __n8c1f1046219ddd216a023f79 path is built separately and its
 * first polygon is passed to the result.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathOutlineBuilder : NodeVisitor
{
	/// <summary>
	/// A fresh instance is used on every call, so the recursive call inside Process cannot
	/// overwrite the caller's polygon, index list or result.
	/// </summary>
	internal static ClipResult Build(GraphicsPath2 A_0)
	{
		PathOutlineBuilder spr = new PathOutlineBuilder();
		return spr.Process(A_0);
	}

	public override void VisitBegin(ClipRegion A_0)
	{
		// State is reset for each region, so each region yields its own polygon and the curve
		// indices refer only to it.
		this.polygon = new PolygonPath();
		this.curveIndices = new ArrayList();
	}

	public override void VisitEnd(ClipRegion A_0)
	{
		this.Finish();
		this.result.paw(this.polygon);
	}

	public override void VisitGroup(PointPath A_0)
	{
		this.polygon.AddRange(A_0.__n29db0c6782dbd5000559ef4d(), true);
	}

	public override void VisitCurve(AnimationFrame A_0)
	{
		BezierSegment[] array = A_0.__n29db0c6782dbd5000559ef4d().__n4b227777d4dd1fc61c6f884f();
		// With n points already held and two segments, this adds points n to n+3 and records n+1
		// and n+3. The end point added after the loop lands at n+4, so every recorded index has a
		// neighbour on both sides.
		for (int num = 0; num != array.Length; num = (num + 1))
		{
			this.polygon.Add(array[num].__nef2d127de37b942baad06145());
			this.polygon.Add(array[num].__ne7f6c011776e8db7cd330b54());
			this.curveIndices.Add(this.polygon.Count() - 1);
		}
		this.polygon.Add(array[(array.Length - 1)].__n4b227777d4dd1fc61c6f884f());
	}

	private ClipResult Process(GraphicsPath2 A_0)
	{
		this.result = new ClipResult();
		GraphicsPath2 spr = this.Prepare(A_0);
		// The test runs on the prepared path, not the input; when it fails the visit is skipped.
		if (!HasVisiblePaint(spr))
		{
			return new ClipResult(new PolygonPath());
		}
		((ShapeElement)spr).__nd6d824abba4afde81129c71d(this);
		if (A_0.__n8c1f1046219ddd216a023f79() != null)
		{
			// Only the first polygon of the nested result is used, and an empty nested result adds
			// nothing.
			ClipResult spr2 = Build(A_0.__n8c1f1046219ddd216a023f79());
			PolygonPath spr3 = spr2.pax() > 0 ? spr2.pax(0) : null;
			if (spr3 != null)
			{
				this.result.pay(spr3);
			}
		}
		if (TransformMatrix.__n2c624232cdd221771294dfbb(A_0.__nad57366865126e55649ecb23(), null))
		{
			this.result.pax(A_0.__nad57366865126e55649ecb23());
		}
		this.result.pax(true);
		return this.result;
	}

	private GraphicsPath2 Prepare(GraphicsPath2 A_0)
	{
		GraphicsPath2 spr;
		bool flag;
		float num;

		// Without this value the input path itself is visited rather than a copy.
		if (A_0.__n1253e9373e781b7500266caa() == null)
		{
			return A_0;
		}
		// The copy gets neither of the source's two attached values; a new StrokeStyle and the
		// value 1 are then set on it.
		spr = this.collector.Wrap(A_0, false, false);
		spr.__nd6d824abba4afde81129c71d(new StrokeStyle(ArgbColor.__n4fc82b26aecb47d2868c4efb));
		spr.__n1253e9373e781b7500266caa().__ne629fa6598d732768f7c726b(1f);
		if (A_0.__n16dc368a89b428b248548431() != null)
		{
			flag = true;
		}
		else
		{
			flag = A_0.__n5ef6fdf32513aa7cd11f72be();
		}
		// A zero value falls back to 0.75 for the offset below, giving ltg(spr, -0.375), but Merge
		// still receives the raw zero.
		if (A_0.__n1253e9373e781b7500266caa().__n535fa30d7e25dd8a49f15367() == 0f)
		{
			num = 0.75f;
		}
		else
		{
			num = A_0.__n1253e9373e781b7500266caa().__n535fa30d7e25dd8a49f15367();
		}
		// With flag set and a zero value, the copy is returned without any offset.
		if (flag && A_0.__n1253e9373e781b7500266caa().__n535fa30d7e25dd8a49f15367() == 0f)
		{
			return spr;
		}
		GraphicsPath2 spr2 = CompareOp.ltg(spr, -num * 0.5f);
		if (flag)
		{
			return spr2;
		}
		// For a value of 2 this merges ltg(spr, 1) into spr2 = ltg(spr, -1).
		return Merge(A_0.__n1253e9373e781b7500266caa().__n535fa30d7e25dd8a49f15367(), spr, spr2);
	}

	/// <summary>
	/// Mutates and returns A_2. Every child of the copied ltg(A_1, A_0 / 2) except the last is
	/// added to A_2. The last child, which must be a ClipRegion, has each of its children passed
	/// with its index j to A_2's first child, also cast to ClipRegion.
	/// </summary>
	private static GraphicsPath2 Merge(float A_0, GraphicsPath2 A_1, GraphicsPath2 A_2)
	{
		GraphicsPath2 spr = CompareOp.ltg(A_1, A_0 * 0.5f);
		spr = PathCopyVisitor.Copy(spr);
		for (int i = 0; i < ((IContentGroup)spr).__n3346f2bbf6c34bd2dbe28bd1(); i++)
		{
			if (i != ((IContentGroup)spr).__n3346f2bbf6c34bd2dbe28bd1() - 1)
			{
				((IContentGroup)A_2).__nd6d824abba4afde81129c71d(((IContentGroup)spr).__n29db0c6782dbd5000559ef4d(i));
				continue;
			}
			ClipRegion source = (ClipRegion)((IContentGroup)spr).__n29db0c6782dbd5000559ef4d(i);
			ClipRegion target = (ClipRegion)((IContentGroup)A_2).__n29db0c6782dbd5000559ef4d(0);
			for (int j = 0; j < ((IContentGroup)source).__n3346f2bbf6c34bd2dbe28bd1(); j++)
			{
				((IContentGroup)target).__nd6d824abba4afde81129c71d(j, ((IContentGroup)source).__n29db0c6782dbd5000559ef4d(j));
			}
		}
		return A_2;
	}

	/// <summary>
	/// Marked points go first, so the duplicate pass also compares the neighbours their removal
	/// brings together.
	/// </summary>
	private void Finish()
	{
		this.RemoveMarkedPoints();
		this.RemoveDuplicatePoints();
	}

	private void RemoveMarkedPoints()
	{
		ArrayList arrayList = this.FindRemovablePoints();
		for (int i = 0; i < arrayList.Count; i++)
		{
			// Indices are ascending, and each removal shifts later ones down by one: marked [3, 5]
			// removes at 3, then at 4.
			this.polygon.RemoveAt((int)arrayList[i] - i);
		}
	}

	private ArrayList FindRemovablePoints()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.curveIndices.Count; i++)
		{
			int num = (int)this.curveIndices[i];
			// All tests use original positions, since nothing is removed until the whole list is
			// built.
			if (ShouldRemove(this.polygon.nnu(num - 1).vkv(), this.polygon.nnu(num).vkv(), this.polygon.nnu(num + 1).vkv(), this.polygon.IsClockwise()))
			{
				arrayList.Add(num);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Flipping either the middle point's side of the A_0–A_2 line or the sign of A_0.X - A_2.X
	/// flips the answer, and a clockwise polygon inverts it once more. A chord with equal X counts
	/// the same as one where A_0.X is smaller.
	/// </summary>
	private static bool ShouldRemove(PointF A_0, PointF A_1, PointF A_2, bool A_3)
	{
		LineEquation spr = new LineEquation(A_0, A_2);
		bool flag = !spr.IsAbove(A_1);
		bool flag2 = A_0.X - A_2.X > 0f;
		return A_3 ? flag != flag2 : flag == flag2;
	}

	private void RemoveDuplicatePoints()
	{
		if (this.polygon.Count() < 2)
		{
			return;
		}
		ArrayList arrayList = new ArrayList();
		int count = this.polygon.Count();
		int num;
		// Every point after the first is compared with its predecessor; the first and last are also
		// compared by the wrap-around check below.
		for (num = 1; num < count; num++)
		{
			if (GeometryHelper2.__n5feceb66ffc86f38d952786c(this.polygon.nnu(num - 1).vkv(), this.polygon.nnu(num).vkv()))
			{
				arrayList.Add(num);
			}
		}
		for (int i = 0; i < arrayList.Count; i++)
		{
			// Same shift as in RemoveMarkedPoints: three points that each pass the test with their
			// predecessor mark 1 and 2, leaving only the first.
			this.polygon.RemoveAt((int)arrayList[i] - i);
		}
		// Requiring more than two points keeps the polygon at two or more after the closing
		// removal.
		if (this.polygon.Count() > 2 && GeometryHelper2.__n5feceb66ffc86f38d952786c(this.polygon.nnu(0).vkv(), this.polygon.nnu(this.polygon.Count() - 1).vkv()))
		{
			this.polygon.RemoveAt(this.polygon.Count() - 1);
		}
	}

	private static bool HasVisiblePaint(GraphicsPath2 A_0)
	{
		return (A_0.__n1253e9373e781b7500266caa() != null && PathOutlineBuilder.IsVisible(A_0.__n1253e9373e781b7500266caa().__n6f4b6612125fb3a0daecd279())) || PathOutlineBuilder.IsVisible(A_0.__n16dc368a89b428b248548431());
	}

	private static bool IsVisible(ColorBrush A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		// Any brush that is not a FlaggedNode counts as visible; a FlaggedNode counts only when
		// its nested value is nonzero.
		FlaggedNode spr = A_0 as FlaggedNode;
		return spr == null || spr.__n624b60c58c9d8bfb6ff1886c().__ne629fa6598d732768f7c726b() != 0;
	}

	#region FIELDS
	/// <summary>
	/// Positions in polygon of each curve segment's second point, in ascending order, reset for
	/// every region.
	/// </summary>
	private ArrayList curveIndices;
	private PolygonPath polygon;
	private ClipResult result;
	/// <summary>
	/// Shared by every Prepare call; Wrap replaces its path each time.
	/// </summary>
	private readonly ShapeCollector collector = new ShapeCollector();
	#endregion
}
