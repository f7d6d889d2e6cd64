/*
 * Replaces one color with another when a chart element is drawn, taking the source color from
 * PrimaryEffect and the target from SecondaryEffect, both resolved against the current
 * ColorModifier. ApplyEffects writes the substitution to the page builder: a JPEG target gets an
 * alpha effect on the source plus the target color, and any other format gets a single
 * source-target pair. MergeSolidFill applies the same rule to a solid brush, swapping its color
 * only when it matches the source. Unless UseAlpha is set, the source color is made fully opaque
 * first.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

/// <summary>
/// Представляет спецификацию ColorChange, определяющую использование
/// фильтров в DrawingML.
/// </summary>
internal class EffectRenderer : ChartElementBase, IEffectOrderProvider
{
	/// <summary>
	/// Alpha level that ApplyJpegFade passes with the source color to AlphaEffect.
	/// </summary>
	private const int AlphaLevel = 10;

	private IItemList mType;
	private IItemList mNewColor;
	private bool mUseA;

	public EffectRenderer(ChartHost host) : base(host) {}

	#region Internal properties

	public IItemList PrimaryEffect
	{
		get { return mType; }
		set { mType = value; }
	}

	public IItemList SecondaryEffect
	{
		get { return mNewColor; }
		set { mNewColor = value; }
	}

	public bool UseAlpha
	{
		get { return mUseA; }
		set { mUseA = value; }
	}

	#endregion

	#region ChartElementBase Members

	public override void ApplyEffects(PageBuilder builder, FileFormat format, ColorModifier modifier)
	{
		ColorValue source = GetSourceColor(modifier);
		ColorValue target = GetTargetColor(modifier);
		if (format == FileFormat.Jpeg)
		{
			ApplyJpegFade(builder, source, target);
		}
		else
		{
			ColorPair[] pairs = new ColorPair[]{ new ColorPair(source, target) };
			builder.vzy().apxf(pairs);
		}
	}

	#endregion

	#region IEffectOrderProvider Members

	DmlEffectOrder IEffectOrderProvider.GetEffectOrder()
	{
		return DmlEffectOrder.ColorChangeEffect;
	}

	#endregion

	#region Protected methods

	protected override Brush2 MergeSolidFill(Brush2 fill, ColorModifier modifier)
	{
		ColorValue current = fill.aajg();
		ColorValue result = current;
		if (ColorValue.aapr(current, GetSourceColor(modifier)))
		{
			result = GetTargetColor(modifier);
		}
		// A new brush is returned even without a match, carrying the original color.
		return new Brush2(result);
	}

	#endregion

	#region Private methods

	private void ApplyJpegFade(PageBuilder builder, ColorValue source,
		ColorValue target)
	{
		builder.vzy().apxf(new AlphaEffect(source, AlphaLevel));
		builder.vzz(target);
	}

	/// <summary>
	/// Выполняет подстановку фона.
	/// </summary>
	/// <param name="modifier">Контекст рисования.</param>
	/// <returns>Преобразованный цвет фона элемента.</returns>
	private ColorValue GetSourceColor(ColorModifier modifier)
	{
		ColorValue color = PrimaryEffect.Resolve(ilo, modifier);
		if (!UseAlpha)
		{
			// Alpha 255 yields an opaque copy of the resolved color.
			color = new ColorValue(255, color);
		}
		return color;
	}

	private ColorValue GetTargetColor(ColorModifier modifier)
	{
		return SecondaryEffect.Resolve(ilo, modifier);
	}

	#endregion
}
