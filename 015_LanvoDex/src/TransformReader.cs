/*
 * Reads transform elements from an ActionContext3 reader into new transform objects. Each public
 * method first checks the reader's current element name and returns null on a mismatch. Otherwise
 * it adopts the reader as the shared writer field and fills a fresh object: ᜀ builds a group, ᜁ a
 * plain transform. Attributes are read first, then child elements until the element ends, and
 * unknown children go to ClosePartAndFlush. The group object is passed to the same box helpers
 * used for plain transforms.
 */
using LanvoDex.Actions;

internal class TransformReader : ChartPartBase, sprᷦ
{
    public TransformReader(ParserContext context) : base(context)
    {
    }

    public sprό ᜀ(ActionContext3 reader)
    {
        if (reader.ᜎ() != PdfNamedAction.b("", 19))
        {
            return null;
        }

        // Replaces the writer the base held, so later reads on this instance use this reader.
        writer = reader;
        sprό group = new sprό();
        ReadGroupTransform(group);
        return group;
    }

    public box ᜁ(ActionContext3 reader)
    {
        // Either of two element names is accepted here.
        if (reader.ᜎ() != PdfNamedAction.b("", 2) && reader.ᜎ() != PdfNamedAction.b("", 2))
        {
            return null;
        }

        writer = reader;
        box transform = new box();
        ReadTransform(transform);
        return transform;
    }

    private void ReadGroupTransform(sprό group)
    {
        ReadAttributes(group);
        while (writer.ᜁ(PdfNamedAction.b("", 0)))
        {
            string name = writer.ᜎ();
            if (name == null)
            {
                ClosePartAndFlush();
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                ReadExtents(group);
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                ReadOffset(group);
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                // Two attribute values, each with 0 as the fallback, are passed to ᜂ and ᜃ.
                group.ᜂ(writer.ᜀ(PdfNamedAction.b("", 0), 0d));
                group.ᜃ(writer.ᜀ(PdfNamedAction.b("", 0), 0d));
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                // Same pattern: two values with a fallback of 0, passed to ᜀ and ᜁ.
                group.ᜀ(writer.ᜀ(PdfNamedAction.b("", 0), 0d));
                group.ᜁ(writer.ᜀ(PdfNamedAction.b("", 0), 0d));
            }
            else
            {
                ClosePartAndFlush();
            }
        }
    }

    private void ReadTransform(box transform)
    {
        // The name is saved so the loop ends at this element, whichever of the two accepted names
        // it was.
        string elementName = writer.ᜎ();
        ReadAttributes(transform);
        while (writer.ᜁ(elementName))
        {
            string name = writer.ᜎ();
            if (name != null && name == PdfNamedAction.b("", 14))
            {
                ReadExtents(transform);
            }
            else if (name != null && name == PdfNamedAction.b("", 14))
            {
                ReadOffset(transform);
            }
            else
            {
                ClosePartAndFlush();
            }
        }
    }

    private void ReadAttributes(box transform)
    {
        // Two flags fall back to false; the third value falls back to 0 and goes through bsu.ᜁ
        // before it is stored.
        transform.ᜁ(writer.ᜀ(PdfNamedAction.b("", 0), false));
        transform.ᜀ(writer.ᜀ(PdfNamedAction.b("", 0), false));
        transform.ᜀ(bsu.ᜁ(writer.ᜀ(PdfNamedAction.b("", 0), 0d)));
    }

    private void ReadOffset(box transform)
    {
        // Both offset values fall back to 0 when their attributes are absent.
        transform.ᜆ(writer.ᜀ(PdfNamedAction.b("", 10), 0d));
        transform.ᜄ(writer.ᜀ(PdfNamedAction.b("", 10), 0d));
    }

    private void ReadExtents(box transform)
    {
        // Both extent values fall back to 0 when their attributes are absent.
        transform.ᜇ(writer.ᜀ(PdfNamedAction.b("", 14), 0d));
        transform.ᜅ(writer.ᜀ(PdfNamedAction.b("", 14), 0d));
    }
}
