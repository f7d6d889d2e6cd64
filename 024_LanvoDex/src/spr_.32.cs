/*
 * A Dublin Core XMP schema class on top of XmpSchema that reads and writes entries through the
 * base helpers GetEntry, CreateSequence and GetBag. Every property name, prefix and exception
 * message comes at run time from Actions.PdfNamedAction.b, called with a key string and an index.
 * Title, Author and Subject read and write the InnerText of the node that GetEntry returns. Their
 * setters reject null before they look up a node. The Create methods return a container built as a
 * Bag or Seq array, or fetched through GetBag.
 */
using System;
using LanvoDex.Xmp;
using Actions = LanvoDex.Actions;

internal class sprᤩ : XmpSchema
{
    /// <summary>
    /// Hands the metadata to the base class and adds no state of its own.
    /// </summary>
    protected internal sprᤩ(XmpMetadata metadata)
        :base(metadata)
    {
    }

    protected override void CreateEntity()
    {
        // Base setup runs first, then the node found under the computed name is given that same
        // name as its text.
        base.CreateEntity();
        string name = Actions.PdfNamedAction.b("ᜰ", 5);
        sprṜ node = GetEntry(name);
        node.InnerText = name;
    }

    public override XmpSchemaType SchemaType
    {
        get 
        {
            // Callers that branch on SchemaType treat this class as the Dublin Core schema.
            return XmpSchemaType.DublinCoreSchema;
        }
    }

    protected override string LocalName
    {
        get 
        {
            return Actions.PdfNamedAction.b("ᜯ", 2);
        }
    }

    protected override string InitialPreffix
    {
        get 
        {
            return Actions.PdfNamedAction.b("ᜯ", 5);
        }
    }

    public sprᬷ CreateTitleAltEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜰ", 8);
        // Builds the container as an unordered Bag, not a Seq.
        sprᬷ sequence = CreateSequence(name, XmpArrayType.Bag);
        return sequence;
    }

    /// <summary>
    /// Gets or sets the document Title.
    /// </summary>
    public string Title
    {
        get 
        {
            string name = Actions.PdfNamedAction.b("ᜰ", 14);
            sprṜ node = GetEntry(name);
            return node.InnerText;
        }
        set 
        {
            string name = Actions.PdfNamedAction.b("ᜰ", 1);
            // The null check comes before GetEntry, so a rejected value leaves the node as it was.
            if (value == null)
            {
                string exceptionMessage = Actions.PdfNamedAction.b("ᜯ", 1);
                throw new ArgumentNullException(exceptionMessage);
            }

            sprṜ node = GetEntry(name);
            node.InnerText = value;
        }
    }

    public sprᬷ CreateCreatorEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜯ", 5);
        sprᬷ sequence;
        // A plain substring test on the schema's current markup picks the array type: a Seq when
        // the name appears nowhere in InnerXml, otherwise a Bag. A match anywhere in the markup
        // counts, not just an element name.
        if (!XmlData.InnerXml.Contains(name))
        {
            sequence = CreateSequence(name, XmpArrayType.Seq);
        }
        else
            sequence = CreateSequence(name, XmpArrayType.Bag);

        return sequence;
    }

    public sprᬷ CreatorSequence
    {
        get 
        {
            string name = Actions.PdfNamedAction.b("ᜯ", 10);
            // Each read calls CreateSequence again with Seq, so no container is cached in this
            // class.
            sprᬷ sequence = CreateSequence(name, XmpArrayType.Seq);
            return sequence;
        }
    }
    public sprᾀ CreateCreatorSequenceEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜯ", 15);
        // Uses GetBag rather than CreateSequence, so the return type differs from the other Create
        // methods.
        sprᾀ entry = GetBag(name);
        return entry;
    }

    /// <summary>
    /// Gets or sets the author of document.
    /// </summary>
    public string Author
    {
        get
        {
            string name = Actions.PdfNamedAction.b("ᜯ", 6);
            sprṜ node = GetEntry(name);
            return node.InnerText;
        }
        set
        {
            string name = Actions.PdfNamedAction.b("ᜯ", 9);
            // The exception message comes from the same b call that gives the entry name.
            if (value == null)
            {
                throw new ArgumentNullException(Actions.PdfNamedAction.b("ᜯ", 9));
            }

            sprṜ entry = GetEntry(name);
            entry.InnerText = value;
        }
    }

    public sprᬷ CreateDescriptionEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜯ", 12);
        sprᬷ sequence = CreateSequence(name, XmpArrayType.Bag);
        return sequence;
    }

    public sprᬷ CreateDateEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜯ", 3);
        // Date entries are built as a Bag, like description and rights.
        sprᬷ sequence = CreateSequence(name, XmpArrayType.Bag);
        return sequence;
    }
    public sprᾀ CreateDateSequenceEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜯ", 11);
        sprᾀ entry = GetBag(name);
        return entry;
    }

    /// <summary>
    /// Gets or sets the subject of description. 
    /// </summary>
    public string Subject
    {
        get 
        {
            string name = Actions.PdfNamedAction.b("ᜯ", 2);
            sprṜ node = GetEntry(name);
            return node.InnerText;
        }
        set 
        {
            string name = Actions.PdfNamedAction.b("ᜯ", 7);
            // A null value throws before any node is read or changed.
            if (value == null)
                throw new ArgumentNullException(Actions.PdfNamedAction.b("ᜯ", 7));

            sprṜ entry = GetEntry(name);
            entry.InnerText = value;
        }
    }

    public sprᬷ CreateSubjectEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜯ", 7);
        sprᬷ sequence = CreateSequence(name, XmpArrayType.Bag);
        return sequence;
    }

    public sprᾀ CreateSubjectSequenceEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜯ", 10);
        sprᾀ entry = GetBag(name);
        return entry;

    }

    public sprᬷ CreateRightsEntry()
    {
        string name = Actions.PdfNamedAction.b("ᜯ", 8);
        // Rights go into a Bag sequence under their own computed name.
        sprᬷ sequence = CreateSequence(name, XmpArrayType.Bag);
        return sequence;
    }


}
