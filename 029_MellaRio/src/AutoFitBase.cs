/// <summary>
/// Works out how many characters fit in the width left after a piece of text, using one of two font
/// ranges chosen by IsPrimary and created lazily by the Initialize methods, which must assign the
/// matching range field before it is dereferenced. MeasurePrimary and MeasureSecondary store widths
/// from the base class in PrimaryWidth and SecondaryWidth. When isPixelWidth is false,
/// AvailableWidth is multiplied by PrimaryWidth, even on the secondary path. The public overload
/// subtracts the text's measured width and divides the rest by the fill character's width,
/// truncating: 10 at PrimaryWidth 7, text 20, fill 5 gives (70−20)/5 = 10.
/// </summary>
internal abstract class AutoFitBase : DimensionCalculatorBase
{
	private readonly bool isPixelWidth;

	protected FontCacheKey PrimaryRange;
	protected FontCacheKey SecondaryRange;
	protected double PrimaryWidth;
	protected double SecondaryWidth;

	internal AutoFitBase(bool isPixelWidth)
	{
		this.isPixelWidth = isPixelWidth;
	}

	public abstract double AvailableWidth { get; }

	protected abstract bool IsPrimary { get; }

	protected abstract void InitializeSecondary();

	protected abstract void InitializePrimary();

	protected void MeasurePrimary()
	{
		PrimaryWidth = MeasureCharWidth(PrimaryRange);
	}

	protected void MeasureSecondary()
	{
		SecondaryWidth = MeasureCharWidth(SecondaryRange);
	}

	public int GetTextLength(string text)
	{
		if (IsPrimary)
		{
			if (PrimaryRange == null)
			{
				InitializePrimary();
			}
			return PrimaryRange.GetFont(text);
		}
		if (SecondaryRange == null)
		{
			InitializeSecondary();
		}
		return SecondaryRange.GetFont(text);
	}

	public virtual int GetAvailableCharCount(string text, char fillChar)
	{
		if (IsPrimary)
		{
			if (PrimaryRange == null)
			{
				InitializePrimary();
			}
			if (isPixelWidth)
			{
				return (int)((AvailableWidth - (text == null || text.Equals("") ? 0 : PrimaryRange.GetFont(text))) / PrimaryRange.GetCharWidth(fillChar));
			}
			return (int)((AvailableWidth * PrimaryWidth - (text == null || text.Equals("") ? 0 : PrimaryRange.GetFont(text))) / PrimaryRange.GetCharWidth(fillChar));
		}
		if (SecondaryRange == null)
		{
			InitializeSecondary();
		}
		if (isPixelWidth)
		{
			return (int)((AvailableWidth - (text == null ? 0d : SecondaryRange.GetFont(text))) / SecondaryRange.GetCharWidth(fillChar));
		}
		if (PrimaryRange == null)
		{
			InitializePrimary();
		}
		return (int)((AvailableWidth * PrimaryWidth - (text == null ? 0d : SecondaryRange.GetFont(text))) / SecondaryRange.GetCharWidth(fillChar));
	}

	protected override int GetAvailableCharCount(string text)
	{
		if (IsPrimary)
		{
			if (text == null || text.Equals(""))
			{
				return (int)AvailableWidth;
			}
			if (PrimaryRange == null)
			{
				InitializePrimary();
			}
			if (isPixelWidth)
			{
				return (int)((AvailableWidth - PrimaryRange.GetFont(text)) / PrimaryWidth);
			}
			return (int)(AvailableWidth - PrimaryRange.GetFont(text) / PrimaryWidth);
		}
		if (SecondaryRange == null)
		{
			InitializeSecondary();
		}
		if (isPixelWidth)
		{
			return (int)((AvailableWidth - (text == null ? 0d : SecondaryRange.GetFont(text))) / SecondaryWidth);
		}
		if (PrimaryRange == null)
		{
			InitializePrimary();
		}
		return (int)((AvailableWidth * PrimaryWidth - (text == null ? 0d : SecondaryRange.GetFont(text))) / SecondaryWidth);
	}
}
