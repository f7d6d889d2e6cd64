/*
 * A NamedActionWriter handles NamedAction2 values and records them in a ShapeHolder outline. The
 * constructor fills hpl and hpk with the ASCII bytes of strings from PdfNamedAction.b, using seed
 * 4, and registers one child NamedAction2 through hpz. __n0e17daca5f3e175f448bacac creates the
 * context before calling base.hqe. The getter is named Context2 and the setter Context, and both
 * use the same field. While that field is null, WriteValue throws on any NamedAction2.
 */
using System;
using System.Runtime.CompilerServices;

internal class NamedActionWriter : ActionNode, IObjectParser {
    public NamedActionWriter(ActionHost host, ActionNode parent):
        base(host, parent) {
        int seed = 4;
        this.hpl = new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", seed)), };
        this.hpk = new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", seed)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", seed)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", seed)), };
        this.hpz(new ActionBase[] {new NamedAction2(host, this), });
    }
    private ShapeHolder context;

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeHolder Context2() {
        return context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Context(ShapeHolder value) {
        context = value;
    }

    public override void __n0e17daca5f3e175f448bacac() {
        context = new ShapeHolder();
        base.hqe();
    }

    /// <summary>
    /// The level is passed to base.hpz's int overload, not the array overload the constructor uses.
    /// </summary>
    protected override void ApplyLevel(int level) {
        base.hpz(level);
    }

    /// <summary>
    /// Only NamedAction2 values add a String-typed ParsedObject holding hqn() to the outline. Every
    /// value, including null, still goes to the base handler.
    /// </summary>
    public override void WriteValue(object value) {
        NamedAction2 action = value as NamedAction2;
        if (action != null) {
            ParsedObject item = new ParsedObject();
            item.SetValue(action.hqn());
            item.SetObjectType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
            this.Context2().Outline().rwi(item);
        }
        base.__n5feceb66ffc86f38d952786c(value);
    }

}
