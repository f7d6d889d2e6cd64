/// <summary>
/// Line-end style that applies its PS line style to a pen; cloning fills a fresh instance through a
/// base-class helper.
/// </summary>
internal class CloneableNode : LineEndStyleBase
{
    public override void ApplyTo(Pen2 pen)
    {
        pen.yzt().apbn(this.ToPsLineStyle());
    }

    public override LineEndStyleBase Clone()
    {
        CloneableNode clone = new CloneableNode();
        this.__n4e07408562bedb8b60ce05c1(clone);
        return clone;
    }
}
