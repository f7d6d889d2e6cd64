/*
 * Exposes an XlsShapeFill through IGradient and forwards each read to it. Each setter returns
 * early when the new value equals the current one; otherwise the write is wrapped in BeginUpdate
 * and EndUpdate. The outermost BeginUpdate swaps the field for a clone on the same parent, so
 * edits land on that copy. The matching EndUpdate marks the parent workbook as changed and raises
 * the changed event.
 */
using System;

internal partial class ShapeFillGradient : MellaRio.Core.Spreadsheet.CommonWrapper, MellaRio.Core.IGradient, MellaRio.Core.Interfaces.IOptimizedUpdate
{
	/// <summary>
	/// The fill that every member reads and writes; the outermost BeginUpdate replaces it with a
	/// clone.
	/// </summary>
	private MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill shapeFill;

	/// <summary>
	/// Backing delegate for the changed notification, which is raised only when the outermost
	/// update ends.
	/// </summary>
	private EventHandler changed;

	public ShapeFillGradient()
	{
	}

	public ShapeFillGradient(MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill fill)
	{
		if (fill == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		shapeFill = fill;
	}

	MellaRio.OColor MellaRio.Core.IGradient.BackColorObject
	{
		get
		{
			return shapeFill.BackColorObject;
		}
	}

	System.Drawing.Color MellaRio.Core.IGradient.BackColor
	{
		get
		{
			return shapeFill.BackColor;
		}
		set
		{
			// Equal values return here, so no clone, workbook flag or event is produced.
			if (value != this.GetBackColor())
			{
				BeginUpdate();
				shapeFill.BackColor = value;
				EndUpdate();
			}
		}
	}

	MellaRio.ExcelColors MellaRio.Core.IGradient.BackKnownColor
	{
		get
		{
			return shapeFill.BackKnownColor;
		}
		set
		{
			if (value != this.GetBackKnownColor())
			{
				BeginUpdate();
				shapeFill.BackKnownColor = value;
				EndUpdate();
			}
		}
	}

	MellaRio.OColor MellaRio.Core.IGradient.ForeColorObject
	{
		get
		{
			return shapeFill.ForeColorObject;
		}
	}

	System.Drawing.Color MellaRio.Core.IGradient.ForeColor
	{
		get
		{
			return shapeFill.ForeColor;
		}
		set
		{
			if (value != this.GetForeColor())
			{
				BeginUpdate();
				shapeFill.ForeColor = value;
				EndUpdate();
			}
		}
	}

	MellaRio.ExcelColors MellaRio.Core.IGradient.ForeKnownColor
	{
		get
		{
			return shapeFill.ForeKnownColor;
		}
		set
		{
			if (value != this.GetForeKnownColor())
			{
				BeginUpdate();
				shapeFill.ForeKnownColor = value;
				EndUpdate();
			}
		}
	}

	MellaRio.GradientStyleType MellaRio.Core.IGradient.GradientStyle
	{
		get
		{
			return shapeFill.GradientStyle;
		}
		set
		{
			if (value != this.GetGradientStyle())
			{
				BeginUpdate();
				shapeFill.GradientStyle = value;
				EndUpdate();
			}
		}
	}

	MellaRio.GradientVariantsType MellaRio.Core.IGradient.GradientVariant
	{
		get
		{
			return shapeFill.GradientVariant;
		}
		set
		{
			// Validation runs before the equality check, so an invalid variant throws even when it
			// matches the current value.
			this.ValidateGradientVariant(value);
			if (value != this.GetGradientVariant())
			{
				BeginUpdate();
				shapeFill.GradientVariant = value;
				EndUpdate();
			}
		}
	}

	/// <summary>
	/// The comparison is delegated to whichever fill is current, which may be a clone.
	/// </summary>
	public int CompareTo(MellaRio.Core.IGradient gradient)
	{
		return shapeFill.CompareTo(gradient);
	}

	public void TwoColorGradient()
	{
		// The update wrapper makes the preset apply to a clone and notify once.
		BeginUpdate();
		shapeFill.TwoColorGradient();
		EndUpdate();
	}

	public void TwoColorGradient(MellaRio.GradientStyleType style, MellaRio.GradientVariantsType variant)
	{
		BeginUpdate();
		shapeFill.TwoColorGradient(style, variant);
		EndUpdate();
	}

	/// <summary>
	/// After any update this is the clone, not the instance passed to the constructor.
	/// </summary>
	public MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill GetShapeFill()
	{
		return shapeFill;
	}

	public void AddChanged(System.EventHandler handler)
	{
		// This is a lock-free add: if another thread replaced the field between the read and the
		// CompareExchange, the loop retries with the newer delegate.
		System.EventHandler current = changed;
		System.EventHandler previous;
		do
		{
			previous = current;
			System.EventHandler value = (System.EventHandler)System.Delegate.Combine(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref changed, value, previous);
		}
		while (current != previous);
	}

	public void RemoveChanged(System.EventHandler handler)
	{
		System.EventHandler current = changed;
		System.EventHandler previous;
		do
		{
			previous = current;
			System.EventHandler value = (System.EventHandler)System.Delegate.Remove(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref changed, value, previous);
		}
		while (current != previous);
	}

	public override void BeginUpdate()
	{
		// The count is read before the base call, so only the outermost call clones and nested
		// calls keep editing the same copy.
		if (BeginCallsCount == 0)
		{
			shapeFill = shapeFill.Clone(shapeFill.Parent);
		}
		base.BeginUpdate();
	}

	public override void EndUpdate()
	{
		// The base call runs first, so the check below sees the count after this level closes.
		base.EndUpdate();
		if (BeginCallsCount == 0)
		{
			// The cast requires the fill's parent to be an ExtendedFormat2; any other parent
			// throws InvalidCastException.
			MellaRio.Core.Spreadsheet.XlsWorkbook xlsWorkbook = ((ExtendedFormat2)shapeFill.Parent).GetParentWorkbook();
			xlsWorkbook.SetChanged();
			if (changed != null)
			{
				changed(this, System.EventArgs.Empty);
			}
		}
	}

	private void ValidateGradientVariant(MellaRio.GradientVariantsType variant)
	{
		// For example, Horizontal with ShadingVariants4 throws, and From_Center rejects variants
		// 2, 3 and 4. Styles not listed accept any variant.
		switch (this.GetGradientStyle())
		{
		case MellaRio.GradientStyleType.Horizontal:
		case MellaRio.GradientStyleType.Vertical:
		case MellaRio.GradientStyleType.Diagonl_Up:
		case MellaRio.GradientStyleType.Diagonl_Down:
			if (variant == MellaRio.GradientVariantsType.ShadingVariants4)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			break;
		case MellaRio.GradientStyleType.From_Center:
			if (variant == MellaRio.GradientVariantsType.ShadingVariants2 || variant == MellaRio.GradientVariantsType.ShadingVariants3 || variant == MellaRio.GradientVariantsType.ShadingVariants4)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			break;
		}
	}
}
