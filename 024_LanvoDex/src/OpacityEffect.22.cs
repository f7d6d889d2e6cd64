/// <summary>
/// Replaces the third component of each StatePair with the current opacity scaled to a byte, keeps
/// the other three components, and clones as a fresh instance.
/// </summary>
internal class OpacityEffect : LayoutTransform {
    /// <summary>填充最终颜色分量。</summary>
    /// <param name="state">等候输出的颜色分量。</param>
    /// <returns>返回具有透明度的颜色分量</returns>
    public override StatePair Transform(StatePair state) {
        while (true) {
            // An opacity of 1 gives 255 and 0 gives 0; ByteConverter.ToByte converts the scaled
            // double.
            return new StatePair(state.GetFirst(), state.GetSecond(), ByteConverter.ToByte(255d * GetOpacity().GetValue()), state.GetFourth());
        }
    }

    protected override LayoutTransform Clone() {
        while (true) {
            // Builds a new OpacityEffect instead of copying this instance's fields.
            return new OpacityEffect();
        }
    }}
