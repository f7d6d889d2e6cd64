/// <summary>
/// Holds one ColorFormat built from a sheet context and an object, and copies its color settings
/// onto parts of other elements. The public Apply overloads hand parts of their target to other
/// overloads. The private ColorFormat overload copies the session's color type and, only when that
/// type is 2, the fill detail that matches the session's fill kind. Several overloads then write
/// IsReversed onto a flag of the target. SetSession replaces the source for every later call.
/// </summary>
internal class SessionHolder
{
	private ColorFormat session;

	internal ElementRecord Parent;

	/// <summary>
	/// Flag written onto the target by the ViewNode, CellEntry and TabState overloads.
	/// </summary>
	internal bool IsReversed;

	internal SessionHolder(SheetContext A_0, object A_1)
	{
		session = new ColorFormat(A_0, A_1);
	}

	internal ColorFormat Session()
	{
		return session;
	}

	internal void SetSession(ColorFormat A_0)
	{
		session = A_0;
	}

	internal Alignment4 State()
	{
		return session.ColorType();
	}

	internal void Apply(Alignment4 A_0)
	{
		session.ColorType(A_0);
	}

	/// <summary>
	/// The color type is copied first; for any type other than 2 the method returns there and
	/// leaves the target's fill detail as it was.
	/// </summary>
	private void Apply(ColorFormat A_0)
	{
		A_0.ColorType(session.ColorType());
		if (session.ColorType() != (Alignment4)2)
		{
			return;
		}
		if (session.ColorInfo().ayha() == (FillKind4)1)
		{
			A_0.ColorInfo().aygx((FillKind4)1);
			A_0.ColorInfo().ayhc().rym(session.ColorInfo().ayhc());
		}
		else if (session.ColorInfo().ayha() == (FillKind4)3)
		{
			A_0.ColorInfo().aygx((FillKind4)3);
			A_0.ColorInfo().ayhe().yto(session.ColorInfo().ayhe());
		}
		else if (session.ColorInfo().ayha() == (FillKind4)2)
		{
			A_0.ColorInfo().aygx((FillKind4)2);
			A_0.ColorInfo().ayhd().adun(session.ColorInfo().ayhd());
		}
		else
		{
			// Any fill kind other than 1, 2 or 3 lands here and copies the aygx detail.
			A_0.ColorInfo().aygx((FillKind)2);
			A_0.ColorInfo().aygx().armb(session.ColorInfo().aygx());
		}
	}

	internal void Apply(ViewNode A_0)
	{
		Apply(A_0.GetLayer());
		Apply(A_0.GetSurface());
		// Set only after both parts have been updated.
		A_0.SetIsHidden(IsReversed);
	}

	internal void Apply(CellEntry A_0)
	{
		Apply(A_0.FormatData());
		Apply(A_0.MinBound());
		A_0.IsLocked(IsReversed);
	}

	internal void Apply(TabState A_0)
	{
		Apply(A_0.Anchor());
		Apply(A_0.Bounds());
		A_0.SetEnabled(IsReversed);
	}

	internal void Apply(ControlHost A_0)
	{
		Apply((ColorFormat)A_0);
		Apply(A_0.GetSurface());
	}

	internal void ApplyPair(ShapeStyle7 A_0, Workbook2 A_1)
	{
		Apply(A_0.Line);
		Apply(A_0.Fill);
	}

	internal void Apply(ElementRecord A_0)
	{
		// With no Parent set, the record is left unchanged.
		if (Parent != null)
		{
			A_0.aoko(Parent);
		}
	}

	internal void Apply(WorkbookPartHost A_0)
	{
		Apply(A_0.FontPart());
		Apply(A_0.FillPart());
	}
}
