/// <summary>
/// Line end style that applies itself as the start setting of the pen's transform; Clone copies its
/// state into a new ElementNode.
/// </summary>
internal class ElementNode : LineEndStyle2 {
    public override void ApplyTo(PenSettings pen) {
        pen.Transform.SetStart(ToPsLineStyle());
    }
    public override LineEndStyle2 Clone() {
        ElementNode clone = new ElementNode();
        CopyTo(clone);
        return clone;
    }
}
