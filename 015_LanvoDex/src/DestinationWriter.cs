/*
 * A DestinationWriter handles DestinationObject values and records them in a ShapeHolder outline.
 * The constructor fills hpl and hpk with the ASCII bytes of strings from PdfNamedAction.b, using
 * seed 10, and registers one child DestinationObject through hpz. __n0e17daca5f3e175f448bacac
 * creates the buffer before calling base.hqe. Until it or the Buffer setter has run, buffer is
 * null. WriteEntry then fails on a DestinationObject, because it calls Outline() on that null
 * buffer.
 */
using System;
using System.Runtime.CompilerServices;

internal class DestinationWriter : ActionNode, IObjectParser {
    public DestinationWriter(ActionHost host, ActionNode parent):
        base(host, parent) {
        int seed = 10;
        this.hpl = new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", seed)), };
        this.hpk = new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", seed)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", seed)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", seed)), };
        this.hpz(new ActionBase[] {new DestinationObject(host, this), });
    }
    private ShapeHolder buffer;

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeHolder Buffer() {
        return buffer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Buffer(ShapeHolder value) {
        buffer = value;
    }

    public override void __n0e17daca5f3e175f448bacac() {
        buffer = new ShapeHolder();
        base.hqe();
    }

    /// <summary>
    /// This overload passes the int offset to base.hpz, unlike the constructor's call, which passes
    /// an array of child nodes.
    /// </summary>
    protected override void ApplyOffset(int offset) {
        base.hpz(offset);
    }

    /// <summary>
    /// A DestinationObject adds a String-typed ParsedObject holding aded() to the outline. The
    /// value reaches the base handler in every case, whatever its type.
    /// </summary>
    public override void WriteEntry(object value) {
        DestinationObject destination = value as DestinationObject;
        if (destination != null) {
            ParsedObject item = new ParsedObject();
            item.SetValue(destination.aded());
            item.SetObjectType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
            this.Buffer().Outline().rwi(item);
        }
        base.__n5feceb66ffc86f38d952786c(value);
    }

}
