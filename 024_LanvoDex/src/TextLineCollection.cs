internal partial class TextLineCollection : ContentBlock {
	internal TextLineCollection() {
		// xtp (-1) is the sentinel meaning no baseline Y has been taken yet, and every constructor
		// resets xto to it.
		xto = xtp;
	}
	internal TextLineCollection(System.Collections.ArrayList items) {
		xto = xtp;
		kvf.asew(items);
	}
	internal TextLineCollection(ContainerNode node) {
		xto = xtp;
		// Another collection is unpacked child by child through Add, so each group is aligned to
		// this collection's baseline rather than nested.
		TextLineCollection other = node as TextLineCollection;
		if (other != null)
		{
			for (int i = 0; i < other.TotalCount(); i++)
			{
				Add(other[i]);
			}
			return;
		}
		Add(node);
	}
	internal Fragment GetEntry(int index) {
		return new Fragment(0, index, kvf);
	}
	internal override bool Add(ContainerNode node) {
		GroupElement group = node as GroupElement;
		if (group != null)
		{
			AlignToBaseline(group);
		}
		return base.Add(node);
	}
	private void AlignToBaseline(GroupElement element) {
		// The first group added fixes the baseline; later groups keep their X but move to that Y,
		// e.g. a group at (5, 15) after a baseline of 12 goes to (5, 12).
		if (xto == xtp)
		{
			xto = element.GetLocation().Y;
			return;
		}
		System.Drawing.PointF location = element.GetLocation();
		if (location.Y != xto)
		{
			element.SetLocation(new System.Drawing.PointF(location.X, xto));
		}
	}
	internal void Translate(System.Drawing.PointF offset) {
		for (int i = 0; i < TotalCount(); i++)
		{
			System.Drawing.PointF location = this[i].GetLocation();
			this[i].SetLocation(new System.Drawing.PointF(location.X + offset.X, location.Y + offset.Y));
		}
	}
	internal override float AverageSpacing() {
		// Averages N-1 neighbour gaps and N child spacings over 2N-1 values; e.g. three children
		// give two gaps plus three spacings divided by 5, and an empty collection returns 0.
		float total = TotalCount() > 0 ? this[TotalCount() - 1].AverageSpacing() : 0f;
		for (int i = 0; i < TotalCount() - 1; i++)
		{
			total += (float)GeometryUtil.anre(this[i], this[i + 1]);
			total += this[i].AverageSpacing();
		}
		if (TotalCount() > 0)
		{
			return total / (2 * TotalCount() - 1);
		}
		return 0f;
	}
	internal System.Drawing.RectangleF Bounds() {
		return base.kvl();
	}
	internal ContainerNode this[int index] {
		get {
			int key = 17;
			// Indexing is flat across rows: each row's count is subtracted until the index fits,
			// e.g. rows of 3 and 2 map index 4 to row 1, item 1. Negative or too-large indexes
			// throw InvalidOperationException.
			if (RowCount() == 1)
			{
				if (index >= 0 && index < kvf.asew(0).Count)
				{
					return (ContainerNode)kvf.asew(0)[index];
				}
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			if (RowCount() > 1)
			{
				for (int row = 0; row < kvf.asff(); row++)
				{
					if (index < 0)
					{
						throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
					}
					if (index < kvf.asew(row).Count)
					{
						return (ContainerNode)kvf.asew(row)[index];
					}
					index -= kvf.asew(row).Count;
				}
			}
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
	}
	internal override float ContentHeight() {
		float height = 0f;
		foreach (Fragment fragment in this)
		{
			// Heights are summed, stacking the children, whereas ComputeMaxHeight takes only the
			// tallest.
			height += fragment.nkl().ContentHeight();
		}
		return height;
	}
	internal int RowCount() {
		return kvz();
	}
	internal override System.Drawing.PointF GetLocation() {
		// Takes the first child's location, so an empty collection throws through the indexer.
		return this[0].GetLocation();
	}
	internal override void SetLocation(System.Drawing.PointF location) {
		base.kvi(location);
	}
	internal int TotalCount() {
		if (kvf.asff() == 1)
		{
			return kvf.asew(0).Count;
		}
		int total = 0;
		for (int row = 0; row < kvf.asff(); row++)
		{
			total += kvf.asew(row).Count;
		}
		return total;
	}
	internal float ComputeMaxHeight() {
		float height = 0f;
		foreach (Fragment fragment in this)
		{
			// Only GroupElement text is measured; for a StyledRun, both its enumerated fragments
			// and its Children are checked, and other fragments are ignored.
			GroupElement group = fragment.nkl() as GroupElement;
			if (group != null)
			{
				System.Drawing.SizeF size = group.apjm().ypj(group.Text());
				height = System.Math.Max(height, size.Height);
			}
			else
			{
				StyledRun run = fragment.nkl() as StyledRun;
				if (run != null)
				{
					foreach (Fragment child in run)
					{
						height = MaxGroupHeight(height, child);
					}
					ElementCollection children = run.Children();
					foreach (Fragment child in children)
					{
						height = MaxGroupHeight(height, child);
					}
				}
			}
		}
		return height;
	}
	private static float MaxGroupHeight(float current, Fragment fragment) {
		GroupElement group = fragment.nkl() as GroupElement;
		if (group == null)
		{
			return current;
		}
		System.Drawing.SizeF size = group.apjm().ypj(group.Text());
		return System.Math.Max(current, size.Height);
	}
	static TextLineCollection() {
		xtp = -1f;
	}
}
