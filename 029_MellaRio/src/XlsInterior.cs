/*
 * Exposes the fill of an ExtendedFormat2 through IInterior. Colour and pattern setters write into
 * the format inside a BeginUpdate and EndUpdate pair. The first BeginUpdate of a batch replaces
 * the held format with a clone of itself. The closing EndUpdate marks the workbook changed and
 * raises the changed event. While the pattern is Gradient, a GradientShapeFill wraps the format's
 * shape fill and copies every change back into the format.
 */
using System;
using System.Drawing;
using System.Threading;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using SR = MellaRio.Core.Spreadsheet.Extensions.StringRes;

internal partial class XlsInterior : CommonWrapper, IInterior, IOptimizedUpdate
{
	/// <summary>
	/// Set only by CreateGradient and cleared by a non-gradient FillPattern; colour setters test it
	/// to see whether a gradient fill is in place.
	/// </summary>
	private GradientShapeFill gradient;

	private EventHandler changed;

	public XlsInterior()
	{
	}

	public XlsInterior(ExtendedFormat2 format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(SR.annotation);
		}
		this.format = format;
		// A format that already uses a gradient gets its wrapper at construction, before any
		// setter runs.
		if (format.GetFillPattern() == ExcelPatternType.Gradient)
		{
			this.CreateGradient();
		}
	}

	ExcelColors IInterior.PatternKnownColor
	{
		get
		{
			return this.format.GetPatternKnownColor();
		}
		set
		{
			this.BeginUpdate();
			// Setting a colour while a gradient is active first calls SetPattern with Solid,
			// inside the same update batch.
			if (this.gradient != null)
			{
				this.SetPattern(ExcelPatternType.Solid);
			}
			this.format.SetPatternKnownColor(value);
			this.EndUpdate();
		}
	}

	Color IInterior.PatternColor
	{
		get
		{
			return this.format.PatternColor;
		}
		set
		{
			this.BeginUpdate();
			if (this.gradient != null)
			{
				this.SetPattern(ExcelPatternType.Solid);
			}
			this.format.SetPatternColor(value);
			this.EndUpdate();
		}
	}

	ExcelColors IInterior.KnownColor
	{
		get
		{
			return this.format.KnownColor;
		}
		set
		{
			this.BeginUpdate();
			if (this.gradient != null)
			{
				this.SetPattern(ExcelPatternType.Solid);
			}
			this.format.KnownColor = value;
			this.EndUpdate();
		}
	}

	Color IInterior.Color
	{
		get
		{
			return this.format.Color;
		}
		set
		{
			this.BeginUpdate();
			if (this.gradient != null)
			{
				this.SetPattern(ExcelPatternType.Solid);
			}
			this.format.SetFillColor(value);
			this.EndUpdate();
		}
	}

	ExcelGradient IInterior.Gradient
	{
		get
		{
			return new ExcelGradient(this.gradient);
		}
	}

	ExcelPatternType IInterior.FillPattern
	{
		get
		{
			return this.format.GetFillPattern();
		}
		set
		{
			XlsWorkbook xlsWorkbook = this.format.GetWorkbook();
			// Gradient is rejected for 97-2003 workbooks before any update begins, so the format
			// stays untouched.
			if (xlsWorkbook.Version == ExcelVersion.Version97to2003)
			{
				if (value == ExcelPatternType.Gradient)
				{
					throw new ArgumentException(SR.value);
				}
			}
			this.BeginUpdate();
			this.format.SetFillPattern(value);
			if (value == ExcelPatternType.Gradient)
			{
				this.CreateGradient();
			}
			else
			{
				// Any other pattern discards both the wrapper and the gradient stored in the
				// format.
				this.gradient = null;
				this.format.SetFillGradient(null);
			}
			this.EndUpdate();
		}
	}

	public void AddChanged(EventHandler handler)
	{
		// Lock-free add: the combined delegate is stored only if the field still holds the value
		// read. Otherwise the loop retries with the newer value, so concurrent adds are not lost.
		EventHandler eventHandler = this.changed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.changed, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveChanged(EventHandler handler)
	{
		// Uses the same compare-and-swap retry as AddChanged, removing the handler instead of
		// combining it.
		EventHandler eventHandler = this.changed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.changed, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	private void OnGradientChanged(object sender, EventArgs e)
	{
		this.BeginUpdate();
		// Copies the edited gradient into the format inside an update, so the workbook is marked
		// changed and listeners are notified.
		this.format.SetFillGradient(this.gradient.ShapeFill());
		this.EndUpdate();
	}

	private void CreateGradient()
	{
		XlsWorkbook xlsWorkbook = this.format.GetWorkbook();
		// Reuses a gradient the format already holds; a new fill of type Gradient is built only
		// when there is none.
		XlsShapeFill shapeFill = (XlsShapeFill)this.format.GetFillGradient();
		if (shapeFill == null)
		{
			shapeFill = new XlsShapeFill(xlsWorkbook.AppImplementation, this.format);
			shapeFill.FillType = ShapeFillType.Gradient;
		}
		this.gradient = new GradientShapeFill(shapeFill);
		this.gradient.AddChanged(new EventHandler(this.OnGradientChanged));
		this.BeginUpdate();
		this.format.SetFillGradient(this.gradient.ShapeFill());
		this.EndUpdate();
	}

	public ExtendedFormat2 GetFillFormat()
	{
		return this.format;
	}

	public override void BeginUpdate()
	{
		// Only the outermost call clones the format, so nested calls share one copy. For example,
		// Begin, Begin, End, End clones once and notifies once.
		if (this.BeginCallsCount == 0)
		{
			this.format = (ExtendedFormat2)this.GetFillFormat().CloneSelf();
		}
		base.BeginUpdate();
	}

	public override void EndUpdate()
	{
		// The base call runs first so that BeginCallsCount reflects the decrement; only a count of
		// zero triggers the workbook change and the event.
		base.EndUpdate();
		if (this.BeginCallsCount == 0)
		{
			XlsWorkbook xlsWorkbook = this.format.GetWorkbook();
			xlsWorkbook.SetChanged();
			if (this.changed != null)
			{
				this.changed(this, EventArgs.Empty);
			}
		}
	}
}
