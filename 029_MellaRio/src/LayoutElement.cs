/*
 * Sizes and offsets a laid-out element from the font of its CellViewport, and owns two item sets
 * whose entries are read as CellTextStyle. The padding, label width and offset methods all scale
 * the viewport's font height and return 0 when it has no font. GetWidth, and through it
 * GetPreferredSize, picks a wider 36 over 27 when HasStyledItems finds a qualifying entry in the
 * second set. Dispose releases the viewport and every item in both sets, while the finalizer only
 * marks the element as disposed.
 */
using System;
using System.Collections;

internal partial class LayoutElement : IPropertyHolder
{
	internal LayoutElement(PagePreview app, object parent, AreaKind kind)
	{
		// The kind argument is not used here; the viewport is always built with AreaKind.Text and
		// BrushStyle.None.
		this.metrics = new CellViewport(app, parent, AreaKind.Text, BrushStyle.None);
		this.mode = LayoutMode2.Center;
		this.firstSet = new ItemCollection2(app);
		this.secondSet = new ItemCollection2(app);
	}

	internal CellViewport Metrics()
	{
			return this.metrics;
		}

	public ITextLayout MetricsView
	{
		get
		{
			return this.metrics;
		}
	}

	public LayoutMode2 Mode()
	{
			return this.mode;
		}

	public void Mode(LayoutMode2 value)
	{
			this.mode = value;
		}

	/// <summary>
	/// Exposes the same first set that FirstSet returns, typed as IElementSet.
	/// </summary>
	public IElementSet Frame()
	{
			return this.firstSet;
		}

	internal ItemCollection2 FirstSet()
	{
			return this.firstSet;
		}

	internal ItemCollection2 SecondSet()
	{
			return this.secondSet;
		}

	internal bool IsVisible()
	{
			return this.isVisible;
		}

	internal void IsVisible(bool value)
	{
			this.isVisible = value;
		}

	public bool Visible()
	{
			return this.visible;
		}

	public void Visible(bool value)
	{
			this.visible = value;
		}

	internal int GetInnerPadding()
	{
			// Font height is scaled by 0.2 and rounded up, with a floor of 4: height 15 gives 3,
			// raised to 4, and height 30 gives 6.
			if (this.metrics.Font() == null)
			{
				return 0;
			}
			int num = (int)Math.Ceiling((double)this.metrics.GetFontHeight() * 0.2);
			if (num < 4)
			{
				return 4;
			}
			return num;
		}

	internal int GetOuterPadding()
	{
			int num = (int)Math.Ceiling((double)this.metrics.GetFontHeight() * 0.2);
			// Returns 0 when the viewport has no font.
			if (this.metrics.Font() == null)
			{
				return 0;
			}
			if (num < 3)
			{
				return 4;
			}
			return num;
		}

	internal int GetLabelWidth()
	{
			float num;
			if (this.metrics.Font() == null)
			{
				return 0;
			}
			// The factor is 0.465 up to size 6 and otherwise 0.6 plus 0.02 per point: size 10
			// gives 0.8, so height 16 gives ceil(12.8) = 13, with a floor of 3.
			if (this.metrics.Font().Size <= 6.0)
			{
				num = 0.465f;
			}
			else
			{
				num = 0.6f;
				num += this.metrics.Font().Size * 0.02f;
			}
			int num2 = (int)Math.Ceiling((double)this.metrics.GetFontHeight() * (double)num);
			if (num2 < 3)
			{
				return 3;
			}
			return num2;
		}

	/// <summary>
	/// Chosen by HasStyledItems, which walks the whole second set on each read.
	/// </summary>
	internal int GetWidth
	{
		get
		{
			if (this.HasStyledItems())
			{
				return 36;
			}
			return 27;
		}
	}

	/// <summary>
	/// Width comes from GetWidth and height from the viewport's font height.
	/// </summary>
	internal System.Drawing.SizeF GetPreferredSize()
	{
			return new System.Drawing.SizeF(this.GetWidth, this.metrics.GetFontHeight());
		}

	internal float GetOffsetX()
	{
			if (this.metrics.Font() == null)
			{
				return 0f;
			}
			// Shifts left by a quarter of the font height, so height 16 gives -4.
			return -(this.metrics.GetFontHeight() * 0.25f);
		}

	internal float GetOffsetY()
	{
			float num;
			if (this.metrics.Font() == null)
			{
				return 0f;
			}
			// Same computation as GetLabelWidth, returned as a float.
			if (this.metrics.Font().Size <= 6.0)
			{
				num = 0.465f;
			}
			else
			{
				num = 0.6f;
				num += this.metrics.Font().Size * 0.02f;
			}
			int num2 = (int)Math.Ceiling((double)this.metrics.GetFontHeight() * (double)num);
			if (num2 < 3)
			{
				return 3f;
			}
			return num2;
		}

	private bool HasStyledItems()
	{
		// Each entry is cast to CellTextStyle, so any other item type throws InvalidCastException.
		foreach (object obj in this.SecondSet())
		{
			CellTextStyle item = (CellTextStyle)obj;
			// Chart entries qualify through their series, which must exist and pass
			// IsArithmeticOperator; other entries use their DataBinding drawing. In both cases the
			// entry must be inactive and its end theme not None.
			if (item.Layout() == BorderKind2.Chart)
			{
				ChartSeries2 series = item.Series();
				if (series != null && !item.Active() && series.IsArithmeticOperator() && series.MarkerFormat().Ends().Theme() != ItemStyle.None)
				{
					return true;
				}
			}
			else
			{
				DrawingItem drawing = item.DataBinding();
				if (drawing != null && !item.Active() && drawing.Style.Ends().Theme() != ItemStyle.None)
				{
					return true;
				}
			}
		}
		return false;
	}

	~LayoutElement()
	{
		// Runs only the flag-setting path, leaving the viewport and items untouched.
		this.Dispose9(false);
	}

	public void Dispose()
	{
		this.Dispose9(true);
		// After a full dispose the finalizer has nothing to do, so it is suppressed.
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose9(bool disposing)
	{
		// Repeated calls are no-zalnenor, so the sets are never disposed twice.
		if (this.disposed)
		{
			return;
		}
		if (disposing)
		{
			if (this.metrics != null)
			{
				this.metrics.Dispose();
			}
			if (this.secondSet != null)
			{
				IEnumerator enumerator = this.secondSet.GetEnumerator();
				// The cast yields null when the enumerator is not IDisposable, and using skips
				// null.
				using (enumerator as IDisposable)
				{
					while (enumerator.MoveNext())
					{
						object obj = enumerator.Current;
						((CellTextStyle)obj).Dispose();
					}
				}
			}
			if (this.firstSet != null)
			{
				IEnumerator enumerator2 = this.firstSet.GetEnumerator();
				using (enumerator2 as IDisposable)
				{
					while (enumerator2.MoveNext())
					{
						object obj2 = enumerator2.Current;
						((CellTextStyle)obj2).Dispose();
					}
				}
			}
		}
		this.disposed = true;
	}

	private CellViewport metrics;

	private LayoutMode2 mode;

	private ItemCollection2 firstSet;

	private ItemCollection2 secondSet;

	internal ArrayList children = new ArrayList();

	internal bool isDirty;

	/// <summary>
	/// Both flags start true and are read and set separately by IsVisible and Visible.
	/// </summary>
	private bool isVisible = true;

	private bool visible = true;

	internal bool isLocked;

	private bool disposed;
}
