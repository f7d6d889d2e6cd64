/*
 * Exposes four actions and no targets through INode, with each explicit interface member
 * forwarding to the public method that builds its result.
 */
using LanvoDex.Actions;

internal class ActionGroup : INode
{
    private sprệ keyStrokeAction;
    private sprệ formatAction;
    private sprệ validateAction;
    private sprệ calculateAction;

    sprḾ[] INode.ᜀ()
    {
        return EmptyTargets();
    }

    public sprḾ[] EmptyTargets()
    {
        // A new zero-length array is returned on every call.
        return new sprḾ[0];
    }

    spr᷌[] INode.ᜁ()
    {
        return Actions();
    }

    public spr᷌[] Actions()
    {
        // Adds one entry per action field in a fixed order (keystroke, format, validate,
        // calculate), each paired with a name from PdfNamedAction.b, then copies the list into a
        // typed array.
        System.Collections.ArrayList results = new System.Collections.ArrayList();

        results.Add(new spr᷌(PdfNamedAction.b("", 15), keyStrokeAction));
        results.Add(new spr᷌(PdfNamedAction.b("", 15), formatAction));
        results.Add(new spr᷌(PdfNamedAction.b("", 15), validateAction));
        results.Add(new spr᷌(PdfNamedAction.b("", 15), calculateAction));

        return (spr᷌[])results.ToArray(typeof(spr᷌));
    }
}
