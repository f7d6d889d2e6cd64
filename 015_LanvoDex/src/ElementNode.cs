internal class ElementNode : LineEndStyle2 {
    public override void ApplyTo(PenSettings pen) {
        pen.Transform.Append(ToPsLineStyle());
    }
    public override LineEndStyle2 Clone() {
        ElementNode clone = new ElementNode();
        CopyTo(clone);
        return clone;
    }
}
