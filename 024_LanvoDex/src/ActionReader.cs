/*
 * Builds NamedAction and DestinationAction objects from an IActionSource. Each public reader first
 * compares the source's current name with an expected key and returns null if they differ.
 * Otherwise it stores the source in jit, creates an empty action and fills it. The filling methods
 * read shared attributes first, then loop over children, sending each recognised name to a
 * coordinate helper and any other name to jiy. The helpers read only from jit, so it must be set
 * before they run.
 */
using LanvoDex.Actions;

internal class ActionReader : ActionParserBase, sprḃ
{
    public ActionReader(sprᴃ context) : base(context)
    {
    }

    public NamedAction ReadNamedAction(IActionSource source)
    {
        // On a mismatch null is returned before jit is assigned, so the stored source is left as
        // it was.
        if (source.ᜎ() != PdfNamedAction.b("", 19))
        {
            return null;
        }

        // The private helpers take no source parameter and read from this field instead.
        this.jit = source;
        NamedAction namedAction = new NamedAction();
        this.ReadNamedActionContent(namedAction);
        return namedAction;
    }

    public DestinationAction ReadDestination(IActionSource source)
    {
        if (source.ᜎ() != PdfNamedAction.b("", 0))
        {
            return null;
        }

        this.jit = source;
        DestinationAction destination = new DestinationAction();
        this.ReadDestinationContent(destination);
        return destination;
    }

    private void ReadNamedActionContent(NamedAction action)
    {
        // Attributes are read once, before the child loop, and each read passes false or 0.0 as
        // its second argument.
        this.ReadDestinationAttributes(action);
        while (this.jit.ᜁ(PdfNamedAction.b("", 6)))
        {
            string name = this.jit.ᜎ();
            if (name == PdfNamedAction.b("", 6))
            {
                this.ReadFirstCoordinates(action);
            }
            else if (name == PdfNamedAction.b("", 6))
            {
                this.ReadSecondCoordinates(action);
            }
            else if (name == PdfNamedAction.b("", 6))
            {
                action.ᜂ(this.jit.ᜀ(PdfNamedAction.b("", 6), 0.0));
                action.ᜃ(this.jit.ᜀ(PdfNamedAction.b("", 6), 0.0));
            }
            else if (name == PdfNamedAction.b("", 6))
            {
                action.ᜀ(this.jit.ᜀ(PdfNamedAction.b("", 6), 0.0));
                action.ᜁ(this.jit.ᜀ(PdfNamedAction.b("", 6), 0.0));
            }
            else
            {
                // Any child name matched by none of the branches above goes to jiy.
                this.jiy();
            }
        }
    }

    private void ReadDestinationContent(DestinationAction destination)
    {
        // The name is captured before the attributes and children are read, and the loop condition
        // uses this same name on every pass.
        string elementName = this.jit.ᜎ();
        this.ReadDestinationAttributes(destination);
        while (this.jit.ᜁ(elementName))
        {
            string name = this.jit.ᜎ();
            if (name == PdfNamedAction.b("", 11))
            {
                this.ReadFirstCoordinates(destination);
            }
            else if (name == PdfNamedAction.b("", 11))
            {
                this.ReadSecondCoordinates(destination);
            }
            else
            {
                this.jiy();
            }
        }
    }

    private void ReadDestinationAttributes(DestinationAction destination)
    {
        destination.ᜁ(this.jit.ᜀ(PdfNamedAction.b("", 3), false));
        destination.ᜀ(this.jit.ᜀ(PdfNamedAction.b("", 3), false));
        // The third value goes through ActionChain.ᜁ before it is stored. ReadNamedActionContent
        // also calls this method, which compiles only because a NamedAction is accepted where a
        // DestinationAction is expected.
        destination.ᜀ(ActionChain.ᜁ(this.jit.ᜀ(PdfNamedAction.b("", 3), 0.0)));
    }

    private void ReadSecondCoordinates(DestinationAction destination)
    {
        destination.ᜆ(this.jit.ᜀ(PdfNamedAction.b("", 11), 0.0));
        destination.ᜄ(this.jit.ᜀ(PdfNamedAction.b("", 11), 0.0));
    }

    private void ReadFirstCoordinates(DestinationAction destination)
    {
        destination.ᜇ(this.jit.ᜀ(PdfNamedAction.b("", 13), 0.0));
        destination.ᜅ(this.jit.ᜀ(PdfNamedAction.b("", 13), 0.0));
    }
}
