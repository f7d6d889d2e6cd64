/// <summary>
/// Themed shape whose effects are built from a sized style for the context's series count.
/// </summary>
internal class SizedStyleShape : ThemedShapeBase {
        
    public SizedStyleShape(ChartContext2 context) : 
            base(context) {
        Effects(new sprἪ(sprỜ.CreateSizedStyle(context.SeriesCount()),null,null));
    }
    internal override sprḧ GetFillStyle(int index) {
        // The fill is picked by index from those effects.
        return ThemedShapeBase.PickStyle(index,Effects().ᜀ().ᜂ());
    }
}
