/*
 * Replaces one color with another in rendered output. Source and target colors are resolved
 * against the effects passed in at call time. Render applies the swap to an image editor, using a
 * tolerance-based color key for JPEG and an exact color map for other formats. Transform applies
 * the same swap to a single color.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using System.Linq;

internal class ColorChangeEffectRenderer : EffectBase, ActionResult
{
    private const int ColorTolerance = 10;

    private AxisCollection sourceColor = null;

    private AxisCollection targetColor = null;

    private bool enabled = false;

    public ColorChangeEffectRenderer(IThemeResolver themeResolver)
        : base(themeResolver)
    {
    }

    public AxisCollection SourceColor()
    {
        return this.sourceColor;
    }

    public void SetSourceColor(AxisCollection value)
    {
        this.sourceColor = value;
    }

    public AxisCollection TargetColor()
    {
        return this.targetColor;
    }

    public void SetTargetColor(AxisCollection value)
    {
        this.targetColor = value;
    }

    public bool Enabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public override void Render(ImageEditor editor, FileFormat format, ChartAxis2 effects)
    {
        ArgbColor from = ResolveSourceColor(effects);
        ArgbColor to = this.ResolveTargetColor(effects);
        // JPEG takes the color-key path and returns early; every other format gets a one-entry
        // color map from the source color to the target color.
        if (format == FileFormat.Jpeg)
        {
            ApplyColorKey(editor, from, to);
            return;
        }

        ColorMapEntry[] map = new ColorMapEntry[]
        {
            new ColorMapEntry(from, to)
        };
        editor.RenderState.aqpe(map);
    }

    protected override ChildInfo Transform(ChildInfo info, ChartAxis2 effects)
    {
        ArgbColor current = info.abaz();
        ArgbColor result = null;
        // A color is swapped only when abhh reports that it matches the resolved source; any other
        // color passes through unchanged.
        if (ArgbColor.abhh(current, this.ResolveSourceColor(effects)))
        {
            result = this.ResolveTargetColor(effects);
        }
        else
        {
            result = current;
        }

        return new ChildInfo(result);
    }

    private void ApplyColorKey(ImageEditor editor, ArgbColor from, ArgbColor to)
    {
        // The tolerance of 10 passed here is the same value as ColorTolerance; the color key is
        // set before the target color is drawn.
        editor.RenderState.aqpb(new ColorKeyMask(from, 10));
        editor.DrawImage(to);
    }

    private ArgbColor ResolveSourceColor(ChartAxis2 effects)
    {
        ArgbColor color = this.SourceColor().__n6b86b273ff34fce19d6b804e(jdg, effects);
        // When disabled, the source is rebuilt through the (255, color) constructor before use, so
        // both Render and Transform see that form.
        if (!this.Enabled())
        {
            color = new ArgbColor(255, color);
        }

        return color;
    }

    private ArgbColor ResolveTargetColor(ChartAxis2 effects)
    {
        ArgbColor color = this.TargetColor().__n6b86b273ff34fce19d6b804e(jdg, effects);
        return color;
    }

    DmlEffectOrder ActionResult.__n6b86b273ff34fce19d6b804e()
    {
        return DmlEffectOrder.ColorChangeEffect;
    }
}
