/// <summary>
/// Keeps an Animator made from a sheet and source, an optional parent style source and a Changed
/// flag, and copies them onto several target types. Each public CopyTo writes the animator state
/// into the target's animator, then attaches Parent to the target's style source. The LayerState,
/// SheetCell and Region2 overloads also pass Changed on.
/// </summary>
internal class RecordEditor
{
	private Animator body;

	internal StyleSource2 Parent;

	internal bool Changed;

	internal RecordEditor(Worksheet2 sheet, object source)
	{
		body = new Animator(sheet, source);
	}

	internal Animator Body
	{
		get
		{
			return body;
		}
		set
		{
			body = value;
		}
	}

	internal LockState Kind
	{
		get
		{
			return body.mur();
		}
		set
		{
			body.muq(value);
		}
	}

	/// <summary>
	/// Only state supl carries more: the sub-object matching the access mode is copied, and any
	/// unlisted mode falls to the ColorKind.zyxn branch.
	/// </summary>
	private void CopyTo(Animator target)
	{
		target.muq(body.mur());
		if (body.mur() != LockState.supl)
		{
			return;
		}
		if (body.mut().ayes() == AccessMode.zyxp)
		{
			target.mut().ayep(AccessMode.zyxp);
			target.mut().ayeu().rvx(body.mut().ayeu());
		}
		else if (body.mut().ayes() == AccessMode.zyxo)
		{
			target.mut().ayep(AccessMode.zyxo);
			target.mut().ayew().yqz(body.mut().ayew());
		}
		else if (body.mut().ayes() == AccessMode.zyxq)
		{
			target.mut().ayep(AccessMode.zyxq);
			target.mut().ayev().adrx(body.mut().ayev());
		}
		else
		{
			target.mut().ayep(ColorKind.zyxn);
			target.mut().ayep().arjq(body.mut().ayep());
		}
	}

	internal void CopyTo(LayerState target)
	{
		CopyTo(target.GetAnimator());
		Attach(target.GetBindingTracker());
		target.SetVisible(Changed);
	}

	internal void CopyTo(SheetCell target)
	{
		CopyTo(target.ChartElement);
		Attach(target.Font);
		target.SetMerged(Changed);
	}

	internal void CopyTo(Region2 target)
	{
		CopyTo(target.yth());
		Attach(target.ytf());
		target.yta(Changed);
	}

	internal void CopyTo(Annotation target)
	{
		CopyTo((Animator)target);
		Attach(target.mvb());
	}

	internal void CopyTo(ShapeFormat target, Workbook3 book)
	{
		CopyTo(target.LineFormat);
		Attach(target.FillFormat);
	}

	/// <summary>
	/// A null Parent leaves the target untouched.
	/// </summary>
	internal void Attach(StyleSource2 target)
	{
		if (Parent != null)
		{
			target.aoie(Parent);
		}
	}

	internal void CopyTo(BookRecord target)
	{
		CopyTo(target.ysg());
		Attach(target.ysd());
	}
}
