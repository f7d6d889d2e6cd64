/*
 * Reduces each color to pure black or white by comparing its luminance with a threshold derived
 * from Parameters, keeping the original alpha. Export and Render both apply a BareAction first and
 * then add this threshold step.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class EffectElement : EffectBase, ActionResult
{
	private FixedDecimal parameters = new FixedDecimal();

	public EffectElement(IThemeResolver resolver)
		: base(resolver)
	{
	}

	public FixedDecimal Parameters
	{
		get
		{
			return parameters;
		}
		set
		{
			parameters = value;
		}
	}

	public override void Export(ImageEditor editor, FileFormat format, ChartAxis2 axis)
	{
		ActionResult action = new BareAction(Resolver);
		action.Apply(editor, format, axis);
		// The render-state threshold is set just below the parameter value; for example, 0.5
		// becomes 0.49.
		editor.RenderState.SetThreshold((float)Parameters.Value - 0.01f);
	}

	public override void Render(LineShape shape, ChartAxis2 axis)
	{
		ActionResult action = new BareAction(Resolver);
		action.Apply(shape, axis);
		base.Apply(shape, axis);
	}

	DmlEffectOrder ActionResult.EffectOrder
	{
		get
		{
			return DmlEffectOrder.BiLevelEffect;
		}
	}

	protected override ChildInfo ApplyEffect(ChildInfo info, ChartAxis2 axis)
	{
		// Scales the parameter by 255 before rounding, so 0.5 gives 127.5. Colors whose luminance
		// is at or above the result become white, and all others become black.
		int threshold = MathUtil2.Round(255.0 * Parameters.Value);
		ArgbColor color = info.GetColor();
		ArgbColor result;
		if (color.GetLuminance() >= threshold)
		{
			result = new ArgbColor(color.GetAlpha(), 255, 255, 255);
		}
		else
		{
			result = new ArgbColor(color.GetAlpha(), 0, 0, 0);
		}
		return new ChildInfo(result);
	}
}
