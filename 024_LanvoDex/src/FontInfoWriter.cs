/*
 * Collects values emitted by a single AsciiTokenWriter child into a FontDictionary. The
 * constructor builds its byte prefixes, its suffixes and that child. __n0e17daca5f3e175f448bacac
 * swaps in a fresh dictionary before base.ResetState. EmitNameObject wraps each AsciiTokenWriter's
 * Text() as a String-typed Type1ParsedObject, hands it to ActiveState.adeo().uew, and then passes
 * the value on to the base handler.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class FontInfoWriter : ContainerBase, IObjectVisitor
{
    /// <summary>
    /// Null until __n0e17daca5f3e175f448bacac runs or the setter assigns it, so one of them must
    /// happen before an AsciiTokenWriter reaches EmitNameObject.
    /// </summary>
    private FontDictionary activeState;

    public FontInfoWriter(DocumentContext context, ContainerBase parent): base(context, parent)
    {
        int key = 19;
        prefixes = new byte[][]
        {
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key))
        };
        suffixes = new byte[][]
        {
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key))
        };
        SetChildren(new PatternNode[]
        {
            new AsciiTokenWriter(context, this)
        });
    }

    public FontDictionary ActiveState
    {
        get { return activeState; }
        set { activeState = value; }
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        activeState = new FontDictionary();
        base.ResetState();
    }

    protected override void HandleIndex(int index)
    {
        base.AdvanceCursor(index);
    }

    public override void EmitNameObject(object value)
    {
        AsciiTokenWriter discardPoint = value as AsciiTokenWriter;
        if (discardPoint != null)
        {
            var context = new Type1ParsedObject();
            context.ObjectValue((object)discardPoint.Text());
            context.ObjectType(ObjectTypeEnum.String);
            this.ActiveState.adeo().uew(context);
        }
        // Runs for every value, matched or not, so base handling continues after the dictionary
        // update.
        base.__n5feceb66ffc86f38d952786c(value);
    }
}
