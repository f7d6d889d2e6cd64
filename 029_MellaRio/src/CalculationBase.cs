/// <summary>
/// Measures text against an available width supplied by a subclass, using one of two lazily created
/// operands: the primary one when NeedsPreparation() is true, built by PrepareOperands(), and
/// otherwise the secondary one, built by Prepare(). Results are scaled or divided by primaryResult
/// or secondaryResult, which CalcPrimary and CalcSecondary fill, and ignoreScale, fixed at
/// construction, picks between the formulas.
/// </summary>
internal abstract class CalculationBase : Formula3
{
	private readonly bool ignoreScale;

	protected FontCacheKey primaryOperand;

	protected FontCacheKey secondaryOperand;

	protected double primaryResult;

	protected double secondaryResult;

	protected void CalcPrimary()
	{
		primaryResult = __n5feceb66ffc86f38d952786c(primaryOperand);
	}

	protected void CalcSecondary()
	{
		secondaryResult = __n5feceb66ffc86f38d952786c(secondaryOperand);
	}

	public int Evaluate(string text)
	{
		if (NeedsPreparation())
		{
			if (primaryOperand == null)
			{
				PrepareOperands();
			}
			return primaryOperand.MeasureText(text);
		}
		if (secondaryOperand == null)
		{
			Prepare();
		}
		return secondaryOperand.MeasureText(text);
	}

	public virtual int CountFitting(string text, char character)
	{
		if (NeedsPreparation())
		{
			if (primaryOperand == null)
			{
				PrepareOperands();
			}
			// Each formula truncates (width - text width) / one character's width toward zero;
			// e.g. AvailableWidth 100, primaryResult 1.5, text 30, character 12 gives (150 - 30) /
			// 12 = 10, or with ignoreScale (100 - 30) / 12 = 5.
			if (ignoreScale)
			{
				return (int)((AvailableWidth() - ((text == null || text.Equals("")) ? 0 : primaryOperand.MeasureText(text))) / (double)primaryOperand.MeasureChar(character));
			}
			return (int)((AvailableWidth() * primaryResult - ((text == null || text.Equals("")) ? 0 : primaryOperand.MeasureText(text))) / (double)primaryOperand.MeasureChar(character));
		}
		if (secondaryOperand == null)
		{
			Prepare();
		}
		if (ignoreScale)
		{
			// Unlike the primary branch, only null counts as no text here; an empty string still
			// goes to MeasureText.
			return (int)((AvailableWidth() - ((text == null) ? 0.0 : secondaryOperand.MeasureText(text))) / (double)secondaryOperand.MeasureChar(character));
		}
		// The scaled formula below reads primaryResult, so the primary operand is prepared even on
		// this path.
		if (primaryOperand == null)
		{
			PrepareOperands();
		}
		return (int)((AvailableWidth() * primaryResult - ((text == null) ? 0.0 : secondaryOperand.MeasureText(text))) / (double)secondaryOperand.MeasureChar(character));
	}

	protected override int __n5feceb66ffc86f38d952786c(string text)
	{
		if (NeedsPreparation())
		{
			// Null or empty text returns the whole available width, truncated, with no division.
			if (text == null)
			{
				return (int)AvailableWidth();
			}
			if (text.Equals(""))
			{
				return (int)AvailableWidth();
			}
			if (primaryOperand == null)
			{
				PrepareOperands();
			}
			if (ignoreScale)
			{
				return (int)((AvailableWidth() - primaryOperand.MeasureText(text)) / primaryResult);
			}
			return (int)(AvailableWidth() - primaryOperand.MeasureText(text) / primaryResult);
		}
		if (secondaryOperand == null)
		{
			Prepare();
		}
		if (ignoreScale)
		{
			return (int)((AvailableWidth() - ((text == null) ? 0.0 : secondaryOperand.MeasureText(text))) / secondaryResult);
		}
		if (primaryOperand == null)
		{
			PrepareOperands();
		}
		return (int)((AvailableWidth() * primaryResult - ((text == null) ? 0.0 : secondaryOperand.MeasureText(text))) / secondaryResult);
	}

	public abstract double AvailableWidth();

	protected abstract void Prepare();

	protected abstract void PrepareOperands();

	protected abstract bool NeedsPreparation();

	internal CalculationBase(bool ignoreScale)
	{
		this.ignoreScale = ignoreScale;
	}
}
