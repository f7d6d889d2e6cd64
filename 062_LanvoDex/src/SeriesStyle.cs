/// <summary>
/// Holds a series' border and fill. Both start null and change only through their setters.
/// DataLabelOptions.Style creates an instance on demand.
/// </summary>
internal class SeriesStyle {
        
    private sprᷧ border;
        
    private spr᯦ fill;
        
    [System.Runtime.CompilerServices.SpecialName]
    public sprᷧ Border() {
        return this.border;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    public void SetBorder(sprᷧ value) {
        this.border = value;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    public spr᯦ Fill() {
        return this.fill;
    }
        
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFill(spr᯦ value) {
        this.fill = value;
    }
}
