internal partial class FrameLayoutEngine : TableLayoutBase
{

	#region Methods

	#region Protected
	/// <summary>
	/// Falls back to LayoutBreak unless hyg.cvx() is true and the owner from csy.cwv() is a Section
	/// or a CellWrapper around one; otherwise it lays out hyg, removes the matched tail of
	/// csy.cvr() and passes the computed bounds to ctt.
	/// </summary>
	protected void 
		LayoutFloats(
		TableLayoutBase layout)
	{
		if (!hyg.cvx())
		{
			LayoutBreak(layout);
			return;
		}

		object owner = csy.cwv();
		CellWrapper wrapper = owner as CellWrapper;
		if (!(owner is WelriTec.Section)
			&& !(wrapper != null && wrapper.lzc() is WelriTec.Section))
		{
			LayoutBreak(layout);
			return;
		}

		// Collect the child blocks that overlap a reserved area, last one first.
		System.Collections.Generic.List<LayoutElement> elements =
			new System.Collections.Generic.List<LayoutElement>();
		for (int i = csy.cvr().Count - 1; i >= 0; i--)
		{
			if (ctm().lei().ogs(csy.cvr()[i].cwu()))
			{
				elements.Add(csy.cvr()[i]);
			}
		}

		System.Collections.Generic.List<System.Drawing.RectangleF> covered;

		// With no match, a non-empty csy.cvr() clears hyg.cvr and breaks instead, while an empty
		// one gets bounds at the container origin with ctl's sizes.
		if (elements.Count <= 0)
		{
			if (csy.cvr().Count != 0)
			{
				hyg.cvr(false);
				LayoutBreak(layout);
				return;
			}

			csv = global::LayoutState.Unknown;
			covered = new System.Collections.Generic.List<System.Drawing.RectangleF>();
			// Matching rectangles are gathered first and removed afterwards, so the index loop
			// over hyi never sees the list shrink.
			for (int i = hyi.Count - 1; i >= 0; i--)
			{
				if (ctm().lei().ogs(hyi[i]))
				{
					covered.Add(hyi[i]);
				}
			}

			foreach (System.Drawing.RectangleF rect in covered)
			{
				hyi.Remove(rect);
			}

			csy.cvv(true);
			ctt(new System.Drawing.RectangleF(
				csy.cwu().X,
				csy.cwu().Y,
				(float)ctl().smz(),
				(float)ctl().smy()));
			return;
		}

		int first = csy.cvr().IndexOf(elements[0]);
		int last = csy.cvr().IndexOf(elements[elements.Count - 1]);
		// The range always runs from the last element down to the lowest match: with 5 elements
		// and matches at 3 and 1, elements becomes indices 4, 3, 2, 1.
		int start = first == csy.cvr().Count - 1
			? first
			: csy.cvr().Count - 1;

		elements.Clear();
		for (int i = start; i >= last; i--)
		{
			elements.Add(csy.cvr()[i]);
		}

		// Distance from the container bottom to the top of the lowest-index element in the range.
		float offset = csy.cwu().Bottom - elements[elements.Count - 1].cwu().Top;
		LayoutChildren(hyg, true);

		foreach (LayoutElement element in elements)
		{
			csy.cvr().Remove(element);
		}

		// Moves the position back by one for each removed element.
		SetPosition(GetPosition() - elements.Count);

		System.Drawing.PointF elementLocation = elements[elements.Count - 1].cwu().Location;
		System.Drawing.PointF containerLocation = csy.cwu().Location;
		// When no elements remain, a top above the container is raised to the container's Y.
		float top = csy.cvr().Count == 0 && elementLocation.Y < containerLocation.Y
			? containerLocation.Y
			: elementLocation.Y;

		// For example, height 100 and offset 30 give 70, so with sna() 500 the bounds are 430
		// tall; a negative result becomes zero.
		float usedHeight = csy.cwg()
			? 0f
			: csy.cwu().Height - offset;
		if (usedHeight <= 0f)
		{
			usedHeight = 0f;
		}

		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(
			new System.Drawing.PointF(containerLocation.X, top),
			new System.Drawing.SizeF(
				(float)ctl().smz(),
				(float)(ctl().sna() - usedHeight)));

		csv = global::LayoutState.Unknown;
		covered = new System.Collections.Generic.List<System.Drawing.RectangleF>();
		for (int i = hyi.Count - 1; i >= 0; i--)
		{
			if (ctm().lei().ogs(hyi[i]))
			{
				covered.Add(hyi[i]);
			}
		}

		foreach (System.Drawing.RectangleF rect in covered)
		{
			hyi.Remove(rect);
		}

		csy.cvv(true);
		this.ctt(bounds);
	}
	#endregion

	#region Private
	private void 
		LayoutBreak(
		TableLayoutBase layout)
	{
		object owner = hyg.cwv();
		WelriTec.Section section = owner as WelriTec.Section;
		CellWrapper wrapper = owner as CellWrapper;

		bool relayout = section != null && section.ReLayout;
		if (!relayout && wrapper != null)
		{
			WelriTec.Section wrappedSection = wrapper.lzc() as WelriTec.Section;
			relayout = wrappedSection != null && wrappedSection.ReLayout;
		}

		// A ReLayout section, direct or inside a CellWrapper, resets csy.cwj to an empty rectangle
		// at hyg's location first.
		if (relayout)
		{
			csy.cwj(new System.Drawing.RectangleF(
				hyg.cwu().Location,
				default(System.Drawing.SizeF)));
		}

		csy.cvr().cxf(hyg);
		csy.cvx(hyg.cwe());
		LayoutContent();
		LayoutFrame(layout);
	}

	/// <summary>
	/// Returns true for anything that is not a text-box table; a text-box table counts only when
	/// its wrapping style is Inline.
	/// </summary>
	private bool 
		IsTextBoxTable()
	{
		WelriTec.Table table = hyg.cwv() as WelriTec.Table;
		if (table == null || !table.IsTextBox)
		{
			return true;
		}

		WelriTec.Formatting.TextBoxFormat format = table.TextBoxFormat;
		return format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline;
	}
	#endregion

	#endregion
}
