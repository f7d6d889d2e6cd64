/*
 * Holds an ordered group of layout items kept as a single component of gep, read back through
 * GetItem and Count. Every item added through Add or the constructors passes through
 * AlignToBaseline when it is a GuideName, which moves it onto the start Y of the first GuideName
 * seen. baselineY holds that Y, with UnsetY meaning none yet. GetItem and StartPoint throw unless
 * ComponentCount is exactly 1, while Count returns 0 in that case.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Drawing;

[DefaultMember("Item")]
internal partial class CurveList : ElementCollection2 {
	 
	internal CurveList() {
		baselineY = UnsetY;
	}

	internal CurveList(ArrayList items) {
		baselineY = UnsetY;
		gep.adgf(items);
	}

	internal CurveList(LayoutItem2 item) {
		baselineY = UnsetY;
		// Items of a CurveList are copied one by one through Add so each GuideName gets aligned;
		// any other item is added as a single element.
		CurveList list = item as CurveList;
		if (list != null) {
			int index = 0;
			while (index < list.Count()) {
				Add(list.GetItem(index));
				index += 1;
			}
		} else {
			Add(item);
		}
	}

	internal LayoutItem GetSegment(int index) {
		return new LayoutItem(0, index, gep);
	}

	internal override bool Add(LayoutItem2 item) {
		GuideName guide = item as GuideName;
		if (guide != null) {
			// Runs before base.Add, so the item is already moved when it is stored.
			AlignToBaseline(guide);
		}
		return base.Add(item);
	}

	private void AlignToBaseline(GuideName guide) {
		if (baselineY == UnsetY) {
			PointF first = guide.StartPoint();
			baselineY = first.Y;
			return;
		}
		PointF start = guide.StartPoint();
		// Only Y changes and X is kept: with baseline 10, a guide starting at (4, 12) is moved to
		// (4, 10).
		if (start.Y != baselineY) {
			PointF point = guide.StartPoint();
			guide.__n5feceb66ffc86f38d952786c(new PointF(point.X, baselineY));
		}
	}

	internal void OffsetBy(PointF offset) {
		for (int index = 0; index < Count(); index += 1) {
			PointF start = GetItem(index).StartPoint();
			GetItem(index).__n5feceb66ffc86f38d952786c(new PointF(start.X + offset.X, start.Y + offset.Y));
		}
	}

	[SpecialName]
	internal override float __nef2d127de37b942baad06145() {
		// Averages Count item values with the Count - 1 gap ratios between neighbours: values a,
		// b, c and gaps g1, g2 give (c + g1 + a + g2 + b) / 5. One item returns its own value, and
		// an empty list returns 0.
		float total = 0.0F;
		if (Count() > 0) {
			float last = GetItem(Count() - 1).__nef2d127de37b942baad06145();
			total = last;
			int index = 0;
			while (index < Count() - 1) {
				total += (float) LayoutGeometry.HorizontalGapRatio(GetItem(index), GetItem(index + 1));
				total += GetItem(index).__nef2d127de37b942baad06145();
				index += 1;
			}
			return (total) / ((float)(2 * Count() - 1));
		}
		return 0.0F;
	}

	[SpecialName]
	internal LayoutItem2 GetItem(int index) {
		int stringKey = 5;
		if (ComponentCount() != 1) {
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
		// Both checks throw InvalidOperationException, so an empty list or one without exactly one
		// component has no valid index.
		if (index < 0 || index >= gep.adgf(0).Count) {
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
		return (LayoutItem2) (gep.adgf(0)[index]);
	}

	[SpecialName]
	internal override float TotalLength() {
		float total = 0.0F;
		// Sums hlx().TotalLength() over every LayoutItem that the base enumerator yields.
		foreach (LayoutItem segment in this) {
			total += segment.hlx().TotalLength();
		}
		return total;
	}

	[SpecialName]
	internal int ComponentCount() {
		int stringKey = 12;
		// Values above 1 throw ArgumentException, so a non-negative gfj() comes back only as 0 or
		// 1.
		if (gfj() <= 1) {
			return gfj();
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
	}

	[SpecialName]
	internal override PointF StartPoint() {
		return GetItem(0).StartPoint();
	}

	[SpecialName]
	internal override void __n5feceb66ffc86f38d952786c(PointF point) {
		base.ges(point);
	}

	[SpecialName]
	internal int Count() {
		int count;
		if (gep.adgo() == 1) {
			count = gep.adgf(0).Count;
		} else {
			count = 0;
		}
		return count;
	}
	static CurveList() {
		UnsetY = -1.0F;
	}
}
