/*
 * An operator node whose symbol is the context's list separator. It never simplifies: both
 * simplification methods return the node itself. It turns into a range by wrapping itself in a
 * LayoutGroup.
 */
using System.Text;

internal class NameToken : OperatorNode
{
    public override byte Root
    {
        get { return 0x10; }
    }

    public override void AppendSymbol(StringBuilder builder, ParseContext context)
    {
        builder.Append(context.GetListSeparator());
    }

    public override int Precedence
    {
        get { return 6; }
    }

    public override Expression Simplify(ParseContext context)
    {
        return this;
    }

    protected override Expression SimplifyCore(ParseContext context)
    {
        return this;
    }

    public override ArrayRange CreateRange(ParseContext context, ValueKind kind)
    {
        return new LayoutGroup(this, context, kind);
    }

    public NameToken()
    {
    }
}
