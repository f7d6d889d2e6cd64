/*
 * Adds nothing to AbstractPageLayout beyond passing the context to its constructor.
 */
using LanvoDex;

internal class StubElementVisitor : AbstractPageLayout
{
    internal StubElementVisitor(DocumentContext2 context) : base(context)
    {
    }
}
