/*
 * Holds named entries, either MemoryStreams or nested bundles, in a SortedList ordered by
 * LengthThenOrdinalComparer, and tags the bundle with a Guid id. The typed Add overloads fix what
 * is stored through them. The Get methods return null when a name has no entry of the expected
 * kind, and the Require methods wrap them and throw InvalidOperationException with the name
 * formatted into the message.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class ResourceBundle : SortedList
{
    public ResourceBundle() : this(Guid.Empty)
    {
    }

    private Guid id = Guid.Empty;

    public ResourceBundle(Guid id) : base(new LengthThenOrdinalComparer())
    {
        this.id = id;
    }

    public Guid Id
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    /// <summary>
    /// SortedList.Add throws ArgumentException for a name already present, in both overloads.
    /// </summary>
    public void Add(string name, MemoryStream stream)
    {
        base.Add(name, stream);
    }

    public void Add(string name, ResourceBundle bundle)
    {
        base.Add(name, bundle);
    }

    public MemoryStream GetStream(string name)
    {
        // The indexer yields null for an absent name and the as-cast yields null for a non-stream
        // value; a found stream is rewound so each caller reads it from the start.
        MemoryStream stream = this[name] as MemoryStream;
        if (stream != null)
        {
            stream.Position = 0L;
        }
        return stream;
    }

    public MemoryStream RequireStream(string name)
    {
        MemoryStream stream = this.GetStream(name);
        if (stream == null)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString(@"ѳͶѤ͵ͺ᧽ѿϺԹҸՊөͿΣϳ", 6), name));
        }
        return stream;
    }

    public ResourceBundle GetGroup(string name)
    {
        // A direct cast, so a name holding a stream throws InvalidCastException while an absent
        // name returns null.
        return (ResourceBundle) this[name];
    }

    public ResourceBundle RequireGroup(string name)
    {
        ResourceBundle bundle = this.GetGroup(name);
        if (bundle == null)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString(@"ѶΤϱҮωٺ۾ֶέУϱҰΫҶ֧ͺԭ", 18), name));
        }
        return bundle;
    }
}
