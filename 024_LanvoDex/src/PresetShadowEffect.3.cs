internal partial class PresetShadowEffect : ShapeImageRenderer, IShapeEffect {
	/// <summary>
	/// Uses Emu as the units when none are given.
	/// </summary>
	internal PresetShadowEffect(ActionContext owner) : this(owner, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu) {
	}
	internal PresetShadowEffect(ActionContext owner, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units) : base(owner, units) {
	}
	/// <summary>
	/// Shadows come off the stack in reverse push order, so a second shadow pushed by a preset is
	/// applied to parent and added to the result before the base shadow. Each popped node's output
	/// is cast to TreeNode before it is added.
	/// </summary>
	public override LayoutElement2 BuildGroup(LayoutElement2 parent) {
		System.Collections.Stack shadows = CreateShadows();
		LayoutElement2 result = new LayoutElement2();
		while(shadows.Count > 0)
		{
			EffectNode shadow = (EffectNode)shadows.Pop();
			result.__n454f63ac30c8322997ef025e((TreeNode)shadow.Apply(parent));
		}
		return result;
	}
	/// <summary>
	/// Always true, so this property never stops this effect from rendering.
	/// </summary>
	public override bool ShouldRender {
		get { return true; }
	}
	/// <summary>
	/// Builds the base shadow from ColorScheme, Direction and Distance, then lets PresetKind adjust
	/// it or push a second node. Presets with no case here yield only the base shadow, unchanged.
	/// </summary>
	private System.Collections.Stack CreateShadows() {
		EffectNode shadow = new EffectNode(this.model, this.units);
		shadow.__n4523540f1504cd17100c4835(this.ColorScheme);
		shadow.ury(this.Direction);
		shadow.ury(this.Distance);
		System.Collections.Stack stack = new System.Collections.Stack();
		stack.Push(shadow);
		LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow presetShadow = this.PresetKind;
		switch(presetShadow)
		{
		// Large top-left drop uses bottom-right alignment and two 1.25 values; the small variant
		// at the end uses top-left alignment and 0.75.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftLargeDropShadow:
			shadow.__n4523540f1504cd17100c4835(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight);
			shadow.ury(FixedDecimal.FromDouble(1.25));
			shadow.__n4523540f1504cd17100c4835(FixedDecimal.FromDouble(1.25));
			break;
		// Long and plain perspective variants share one case and get identical settings; left uses
		// +40.89 and right -40.89, while back uses 0.5 and front -0.5.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackLeftLongPerspectiveShadow:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackLeftPerspectiveShadow:
			shadow.__n4523540f1504cd17100c4835(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.__n9400f1b21cb527d7fa3d3eab(AffineTransform.FromRadians(40.89));
			shadow.__n4523540f1504cd17100c4835(FixedDecimal.FromDouble(0.5));
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackRightLongPerspectiveShadow:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackRightPerspectiveShadow:
			shadow.__n4523540f1504cd17100c4835(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.__n9400f1b21cb527d7fa3d3eab(AffineTransform.FromRadians(-40.89));
			shadow.__n4523540f1504cd17100c4835(FixedDecimal.FromDouble(0.5));
			break;
		// Double drop adds a second node with the lighter color, the same direction and twice the
		// distance, e.g. a Distance of 4.0 gives 8.0. It is pushed last, so BuildGroup applies it
		// first.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftDoubleDropShadow:
			EffectNode shadow3 = new EffectNode(this.model, this.units);
			stack.Push(shadow3);
			shadow3.__n4523540f1504cd17100c4835(this.CreateLighterColor());
			shadow3.ury(this.Direction);
			shadow3.ury(2.0 * this.Distance);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontLeftLongPerspectiveShadow:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontLeftPerspectiveShadow:
			shadow.__n4523540f1504cd17100c4835(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.__n9400f1b21cb527d7fa3d3eab(AffineTransform.FromRadians(40.89));
			shadow.__n4523540f1504cd17100c4835(FixedDecimal.FromDouble(-0.5));
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontRightLongPerspectiveShadow:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontRightPerspectiveShadow:
			shadow.__n4523540f1504cd17100c4835(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.__n9400f1b21cb527d7fa3d3eab(AffineTransform.FromRadians(-40.89));
			shadow.__n4523540f1504cd17100c4835(FixedDecimal.FromDouble(-0.5));
			break;
		// Both box presets add a second node with the lighter color and the same distance; its
		// direction is built from the current Gradians value plus 180.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.OuterBoxShadow3D:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.InnerBoxShadow3D:
			EffectNode shadow2 = new EffectNode(this.model, this.units);
			stack.Push(shadow2);
			shadow2.__n4523540f1504cd17100c4835(this.CreateLighterColor());
			shadow2.ury(AffineTransform.FromRadians(this.Direction.Gradians + 180.0));
			shadow2.ury(this.Distance);
			break;
		// Center perspective sets bottom alignment and 0.5 with no angle; front-bottom below uses
		// bottom alignment and -1.0.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackCenterPerspectiveShadow:
			shadow.__n4523540f1504cd17100c4835(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.__n4523540f1504cd17100c4835(FixedDecimal.FromDouble(0.5));
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontBottomShadow:
			shadow.__n4523540f1504cd17100c4835(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom);
			shadow.__n4523540f1504cd17100c4835(FixedDecimal.FromDouble(-1.0));
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftSmallDropShadow:
			shadow.__n4523540f1504cd17100c4835(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft);
			shadow.ury(FixedDecimal.FromDouble(0.75));
			shadow.__n4523540f1504cd17100c4835(FixedDecimal.FromDouble(0.75));
			break;
		}
		return stack;
	}
	/// <summary>
	/// Resolves ColorScheme to a concrete color through the model, raises each of three channels by
	/// 102 with a cap of 255, then stores each one as a fraction of 255. For example, 100 becomes
	/// 202/255 ≈ 0.79, and 200 hits the cap at 255, which is 1.0.
	/// </summary>
	private AxisCollection CreateLighterColor() {
		ArgbColor rgba = this.ColorScheme.__n6b86b273ff34fce19d6b804e(this.model.__ne7f6c011776e8db7cd330b54(), (ChartAxis2)null);
		int num = System.Math.Min(255, rgba.abhe() + 102);
		int num2 = System.Math.Min(255, rgba.abhf() + 102);
		int num3 = System.Math.Min(255, rgba.abhg() + 102);
		LaunchAction pdfColor = new LaunchAction();
		pdfColor.aezg(new Percentage2(num / 255.0));
		pdfColor.aezh(new Percentage2(num2 / 255.0));
		pdfColor.aezi(new Percentage2(num3 / 255.0));
		// Every entry of the source's collection is copied onto the new color, so those entries
		// carry over unchanged.
		foreach(ChartAxis2 current in this.ColorScheme.__n6b86b273ff34fce19d6b804e())
		{
			pdfColor.__n6b86b273ff34fce19d6b804e().Add(current);
		}
		return pdfColor;
	}
	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType {
		get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.PresetShadow; }
	}
	/// <summary>
	/// CreateShadows reads these values when BuildGroup runs, so the shadows use whatever values
	/// are set before that call.
	/// </summary>
	internal AxisCollection ColorScheme {
		get { return akyy; }
		set { akyy = value; }
	}
	internal AffineTransform Direction {
		get { return akyz; }
		set { akyz = value; }
	}
	internal double Distance {
		get { return akza; }
		set { akza = value; }
	}
	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow PresetKind {
		get { return akzb; }
		set { akzb = value; }
	}
}
