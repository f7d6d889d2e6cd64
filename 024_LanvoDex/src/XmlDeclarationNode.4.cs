/*
 * Holds the version, encoding and standalone strings of an XML declaration belonging to an owner
 * document. The constructor routes each value through its own setter. CloneNode rebuilds the
 * declaration through the owner document from the current values. Name and Label both return the
 * string that DecryptString gives for key 14.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

internal partial class XmlDeclarationNode : LinkedNode
{
    protected internal XmlDeclarationNode(string encoding, string version, string standalone,
        DocumentNode document)
        : base(document)
    {
        // The version stored is an empty string when null is passed. The standalone argument is
        // validated by SetEncoding and can throw, while the encoding is stored as given.
        this.SetVersion(version);
        this.SetEncoding(standalone);
        this.AssignEncoding(encoding);
    }

    public string Version()
    {
        return this.version;
    }

    public void SetVersion(string value)
    {
        this.version = value ?? string.Empty;
    }

    public override LinkedNode CloneNode(bool deep)
    {
        // The deep flag is not used, because a declaration has no children to copy.
        return this.GetOwnerDocument()
            .CreateXmlDeclaration(this.Encoding(), this.Version(), this.Standalone());
    }

    public override string Label()
    {
        return this.Name();
    }

    public override string Name()
    {
        int key = 14;
        return PdfNamedAction.DecryptString("", key);
    }

    public override NodeType Kind()
    {
        return NodeType.Declaration;
    }

    public string Standalone()
    {
        return this.standalone;
    }

    /// <summary>
    /// Stores into the standalone field. Null becomes an empty string, and an empty string or the
    /// string DecryptString gives for key 3 is kept. Any other value throws ArgumentException.
    /// </summary>
    public void SetEncoding(string value)
    {
        int key = 3;
        if (value == null)
        {
            this.standalone = string.Empty;
            return;
        }

        if (value.Length == 0
            || value == PdfNamedAction.DecryptString("", key)
            || value == PdfNamedAction.DecryptString("", key))
        {
            this.standalone = value;
            return;
        }

        throw new System.ArgumentException();
    }

    public string Encoding()
    {
        return this.encoding;
    }

    /// <summary>
    /// Stores the value without any check, so null is kept as null.
    /// </summary>
    internal void AssignEncoding(string value)
    {
        this.encoding = value;
    }
}
