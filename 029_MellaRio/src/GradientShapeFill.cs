/*
 * Wraps an XlsShapeFill behind IGradient, and each setter that changes a value, plus both
 * TwoColorGradient overloads, runs inside a BeginUpdate/EndUpdate pair. The first BeginUpdate of a
 * nested batch replaces the held fill with a clone under the same parent, so the edits land on
 * that copy. When the outermost EndUpdate finishes, the owning workbook is flagged as changed and
 * the handlers added through AddChanged are raised. Getters read straight from whichever fill is
 * currently held.
 */
using System;
using System.Drawing;
using System.Threading;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class GradientShapeFill : CommonWrapper, IGradient, IOptimizedUpdate
{
	private XlsShapeFill shapeFill;

	private EventHandler changed;

	/// <summary>
	/// Leaves shapeFill null, so any member that reads it fails until a fill is supplied some other
	/// way.
	/// </summary>
	public GradientShapeFill()
	{
	}

	/// <summary>
	/// Rejects a null fill with ArgumentNullException, so an instance built here always starts with
	/// a fill.
	/// </summary>
	public GradientShapeFill(XlsShapeFill A_0)
	{
		int num = 17;
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0\t\u0006\u000eé\0\u001d\u0019\u0001\u0017\u0006\u0006\u0005", num));
		}
		shapeFill = A_0;
	}

	MellaRio.OColor IGradient.BackColorObject
	{
		get
		{
			return shapeFill.BackColorObject;
		}
	}

	Color IGradient.BackColor
	{
		get
		{
			return shapeFill.BackColor;
		}
		set
		{
			// Equal values return early, which skips the clone in BeginUpdate, the workbook change
			// flag and the changed event.
			if (value != shapeFill.BackColor)
			{
				BeginUpdate();
				shapeFill.BackColor = value;
				EndUpdate();
			}
		}
	}

	MellaRio.ExcelColors IGradient.BackKnownColor
	{
		get
		{
			return shapeFill.BackKnownColor;
		}
		set
		{
			if (value != shapeFill.BackKnownColor)
			{
				BeginUpdate();
				shapeFill.BackKnownColor = value;
				EndUpdate();
			}
		}
	}

	MellaRio.OColor IGradient.ForeColorObject
	{
		get
		{
			return shapeFill.ForeColorObject;
		}
	}

	Color IGradient.ForeColor
	{
		get
		{
			return shapeFill.ForeColor;
		}
		set
		{
			if (value != shapeFill.ForeColor)
			{
				BeginUpdate();
				shapeFill.ForeColor = value;
				EndUpdate();
			}
		}
	}

	MellaRio.ExcelColors IGradient.ForeKnownColor
	{
		get
		{
			return shapeFill.ForeKnownColor;
		}
		set
		{
			if (value != shapeFill.ForeKnownColor)
			{
				BeginUpdate();
				shapeFill.ForeKnownColor = value;
				EndUpdate();
			}
		}
	}

	MellaRio.GradientStyleType IGradient.GradientStyle
	{
		get
		{
			return shapeFill.GradientStyle;
		}
		set
		{
			if (value != shapeFill.GradientStyle)
			{
				BeginUpdate();
				shapeFill.GradientStyle = value;
				EndUpdate();
			}
		}
	}

	MellaRio.GradientVariantsType IGradient.GradientVariant
	{
		get
		{
			return shapeFill.GradientVariant;
		}
		set
		{
			// Validation runs before the equality test and uses the current GradientStyle, so even
			// an unchanged but disallowed variant throws.
			CheckGradientVariants(value);
			if (value != shapeFill.GradientVariant)
			{
				BeginUpdate();
				shapeFill.GradientVariant = value;
				EndUpdate();
			}
		}
	}

	public int CompareTo(IGradient A_0)
	{
		return shapeFill.CompareTo(A_0);
	}

	public void TwoColorGradient()
	{
		BeginUpdate();
		shapeFill.TwoColorGradient();
		EndUpdate();
	}

	public void TwoColorGradient(GradientStyleType A_0, GradientVariantsType A_1)
	{
		BeginUpdate();
		shapeFill.TwoColorGradient(A_0, A_1);
		EndUpdate();
	}

	public XlsShapeFill ShapeFill()
	{
		return shapeFill;
	}

	/// <summary>
	/// Lock-free subscribe: if another thread replaces changed between the read and
	/// CompareExchange, the returned value differs from previous and the combine is retried on the
	/// newer delegate.
	/// </summary>
	public void AddChanged(EventHandler A_0)
	{
		EventHandler current = changed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, A_0);
			current = Interlocked.CompareExchange(ref changed, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveChanged(EventHandler A_0)
	{
		EventHandler current = changed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler remaining = (EventHandler)Delegate.Remove(previous, A_0);
			current = Interlocked.CompareExchange(ref changed, remaining, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// The clone is made only when BeginCallsCount reads zero, so nested calls keep editing the
	/// same copy instead of cloning again.
	/// </summary>
	public override void BeginUpdate()
	{
		if (base.BeginCallsCount == 0)
		{
			shapeFill = shapeFill.Clone(shapeFill.Parent);
		}
		base.BeginUpdate();
	}

	public override void EndUpdate()
	{
		// The base call runs first, so the zero test sees the count after this call and reacts
		// only at the outermost end of a batch.
		base.EndUpdate();
		if (base.BeginCallsCount == 0)
		{
			// Parent is cast to ExtendedFormat2 to reach the workbook, so a fill under any other
			// parent type throws InvalidCastException here.
			XlsWorkbook xlsWorkbook = ((ExtendedFormat2)shapeFill.Parent).GetWorkbook();
			xlsWorkbook.SetChanged();
			if (changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// For example, From_Center accepts only ShadingVariants1, while Horizontal refuses only
	/// ShadingVariants4. Styles not listed accept every variant.
	/// </summary>
	private void CheckGradientVariants(GradientVariantsType A_0)
	{
		int num = 18;
		GradientStyleType gradientStyle = shapeFill.GradientStyle;
		switch (gradientStyle)
		{
		case GradientStyleType.Horizontal:
		case GradientStyleType.Vertical:
		case GradientStyleType.Diagonl_Up:
		case GradientStyleType.Diagonl_Down:
			if (A_0 == GradientVariantsType.ShadingVariants4)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", num));
			}
			break;
		case GradientStyleType.From_Center:
			if (A_0 == GradientVariantsType.ShadingVariants2 || A_0 == GradientVariantsType.ShadingVariants3 || A_0 == GradientVariantsType.ShadingVariants4)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", num));
			}
			break;
		}
	}
}
