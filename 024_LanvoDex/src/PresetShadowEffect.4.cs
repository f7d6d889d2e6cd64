internal partial class PresetShadowEffect : ShapeEffect
{
	/// <summary>
	/// Defaults the unit system to PsUnits.Emu by delegating to the two-argument constructor below.
	/// </summary>
	internal PresetShadowEffect(DocumentContext context)
		: this(context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
	{
	}

	/// <summary>
	/// Passes context and units to ShapeEffect. Every ShadowEffect built in BuildShadowStack reuses
	/// this same Context and Units.
	/// </summary>
	internal PresetShadowEffect(DocumentContext context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
		: base(context, units)
	{
	}

	/// <summary>
	/// Expands the preset into one or more plain ShadowEffect instances and gathers each one's
	/// output for target into a single new AxisLabel.
	/// </summary>
	public override AxisLabel ApplyShadows(AxisLabel target)
	{
		System.Collections.Stack stack = BuildShadowStack();
		AxisLabel result = new AxisLabel();
		// Popping reverses the push order, so a secondary shadow pushed in BuildShadowStack is
		// added to result before the primary one. The stack is never empty on entry because the
		// primary shadow is always pushed.
		while (stack.Count > 0)
		{
			// Each shadow receives the same original target, not the output of the previous
			// shadow, so the results are independent rather than chained.
			ShadowEffect shadow = (ShadowEffect)stack.Pop();
			result.Add((IElement)shadow.ApplyShadows(target));
		}
		return result;
	}

	public override bool IsAdjustable
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Reads ShadowColor, ShadowOffset, ShadowScale and PresetShadow at call time, so property
	/// changes take effect on the next ApplyShadows. The returned stack holds the primary shadow at
	/// the bottom and, for the box and double presets only, one extra shadow on top.
	/// </summary>
	private System.Collections.Stack BuildShadowStack()
	{
		ShadowEffect shadow = new ShadowEffect(Context, Units);
		shadow.SetColor(ShadowColor);
		shadow.SetDirection(ShadowOffset);
		shadow.SetDistance(ShadowScale);
		System.Collections.Stack stack = new System.Collections.Stack();
		stack.Push(shadow);
		// Presets without a case here keep only the primary shadow, with just color, direction and
		// distance set.
		switch (PresetShadow)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.OuterBoxShadow3D:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.InnerBoxShadow3D:
		{
			// The shadow is pushed before it is configured. This works because the stack holds the
			// same reference that the following calls modify.
			ShadowEffect backShadow = new ShadowEffect(Context, Units);
			stack.Push(backShadow);
			backShadow.SetColor(CreateLightShadowColor());
			// Points the lighter shadow the opposite way: an offset of 45 degrees gives 225. No
			// wrap to 0-360 happens here, so 270 becomes 450.
			backShadow.SetDirection(Measure.FromDegrees(ShadowOffset.Degrees() + 180.0));
			backShadow.SetDistance(ShadowScale);
			break;
		}
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontLeftPerspectiveShadow:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontLeftLongPerspectiveShadow:
			// Front-left presets anchor at the bottom, skew by +40.89 degrees and use a vertical
			// factor of -0.5, where the back-left presets use +0.5.
			shadow.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.SetSkew(Measure.FromDegrees(40.89));
			shadow.SetScaleY(TransformSettings.FromFactor(-0.5));
			break;
		// The large variant scales the copy to 125% from the bottom-right anchor; the small
		// variant below scales it to 75% from the top-left.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftLargeDropShadow:
			shadow.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight);
			shadow.SetScaleX(TransformSettings.FromFactor(1.25));
			shadow.SetScaleY(TransformSettings.FromFactor(1.25));
			break;
		// A factor of -1.0 keeps the full height with the sign inverted, anchored at the bottom.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontBottomShadow:
			shadow.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.SetScaleY(TransformSettings.FromFactor(-1.0));
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftDoubleDropShadow:
		{
			ShadowEffect doubleShadow = new ShadowEffect(Context, Units);
			stack.Push(doubleShadow);
			doubleShadow.SetColor(CreateLightShadowColor());
			doubleShadow.SetDirection(ShadowOffset);
			// The second shadow shares the primary direction but lies twice as far away, so a
			// scale of 4.0 puts it at 8.0. It uses the lightened color.
			doubleShadow.SetDistance(2.0 * ShadowScale);
			break;
		}
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackCenterPerspectiveShadow:
			shadow.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.SetScaleY(TransformSettings.FromFactor(0.5));
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftSmallDropShadow:
			shadow.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft);
			shadow.SetScaleX(TransformSettings.FromFactor(0.75));
			shadow.SetScaleY(TransformSettings.FromFactor(0.75));
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackLeftLongPerspectiveShadow:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackLeftPerspectiveShadow:
			shadow.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.SetSkew(Measure.FromDegrees(40.89));
			shadow.SetScaleY(TransformSettings.FromFactor(0.5));
			break;
		// Right-hand presets differ from the left-hand ones only by a skew of -40.89 degrees.
		// Front and back again differ only in the sign of the vertical factor.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontRightLongPerspectiveShadow:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontRightPerspectiveShadow:
			shadow.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.SetSkew(Measure.FromDegrees(-40.89));
			shadow.SetScaleY(TransformSettings.FromFactor(-0.5));
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackRightLongPerspectiveShadow:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackRightPerspectiveShadow:
			shadow.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.SetSkew(Measure.FromDegrees(-40.89));
			shadow.SetScaleY(TransformSettings.FromFactor(0.5));
			break;
		}
		return stack;
	}

	/// <summary>
	/// Builds a lighter variant of ShadowColor by adding 102 to each 0-255 channel, clamped at 255,
	/// then scaling to 0-1. For example, red 200 becomes 255 (1.0), and red 50 becomes 152 (about
	/// 0.596).
	/// </summary>
	private ShadowOptions CreateLightShadowColor()
	{
		ColorValue baseColor = ShadowColor.Resolve(Context.GetColorScheme(), null);
		int red = System.Math.Min(255, baseColor.Red() + 102);
		int green = System.Math.Min(255, baseColor.Green() + 102);
		int blue = System.Math.Min(255, baseColor.Blue() + 102);
		RgbColorOptions lightColor = new RgbColorOptions();
		lightColor.SetRed(new ColorChannel((double)red / 255.0));
		lightColor.SetGreen(new ColorChannel((double)green / 255.0));
		lightColor.SetBlue(new ColorChannel((double)blue / 255.0));
		// Adds the original color's transforms to the new color, so the adjustments carried by
		// ShadowColor also apply to the lighter color.
		foreach (ColorTransform item in ShadowColor.GetTransforms())
		{
			lightColor.Transforms().Add(item);
		}
		return lightColor;
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.PresetShadow;
		}
	}

	/// <summary>
	/// ShadowColor, ShadowOffset, ShadowScale and PresetShadow are plain field accessors with no
	/// validation. BuildShadowStack reads them each time it runs.
	/// </summary>
	internal ShadowOptions ShadowColor
	{
		get
		{
			return shadowColor;
		}
		set
		{
			shadowColor = value;
		}
	}

	internal Measure ShadowOffset
	{
		get
		{
			return shadowOffset;
		}
		set
		{
			shadowOffset = value;
		}
	}

	internal double ShadowScale
	{
		get
		{
			return shadowScale;
		}
		set
		{
			shadowScale = value;
		}
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow PresetShadow
	{
		get
		{
			return presetShadow;
		}
		set
		{
			presetShadow = value;
		}
	}
}
