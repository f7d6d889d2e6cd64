/*
 * Effect renderer carrying a single scaled offset, which starts at 0.0 until the setter replaces
 * it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml;

internal class OffsetSpec : EffectRenderer {
    private ScaledValue offset = new ScaledValue(0.0);

    public OffsetSpec(IThemeResolver themeResolver)
        : base(themeResolver) {
    }

    public ScaledValue Offset() {
        return offset;
    }

    public void Offset(ScaledValue value) {
        offset = value;
    }
}
