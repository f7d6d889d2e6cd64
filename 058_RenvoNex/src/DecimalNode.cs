/// <summary>
/// A parse element with start and end positions that also stores a double, which it returns from
/// Scale.
/// </summary>
internal class DecimalNode : Element {
    private double scale;
    public DecimalNode(int start, int end, double value) :
        base(start, end) {
        scale = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double Scale() {return scale; }
}
