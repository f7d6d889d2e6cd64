using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// Represents embed object field.
/// </summary>
internal class EmbeddedField : Field, IDocumentObject
{

    protected internal int imageIndex;

    protected internal bool isEmbedded;

    /// <summary>
    /// Gets the type of the object as a readonly value.
    /// </summary>
    /// <value>The type of the object.</value>
    public override DocumentObjectType ObjectType
    {
        get
        {
            return DocumentObjectType.EmbededField;
        }
    }
    /// <summary>
    /// Gets or sets the image index.
    /// </summary>
    internal int ImageIndex
    {
        get
        {
            return imageIndex;
        }
        set
        {
            imageIndex = value;
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the object is embedded.
    /// </summary>
    internal bool IsEmbedded
    {
        get
        {
            return isEmbedded;
        }
        set
        {
            isEmbedded = value;
        }
    }
    /// <summary>
    /// Initializes a new instance of the EmbeddedField class.
    /// </summary>
    internal EmbeddedField(IDocument doc)
           : base(doc)
    {
        this.m_paraItemType = ParagraphItemType.EmbedField;
    }
    /// <summary>
    /// Initializes the XDLS holder.
    /// </summary>
    protected override void InitXDLSHolder()
    {
        base.InitXDLSHolder();
    }
    /// <summary>
    /// Reads the XML attributes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void ReadXmlAttributes(IXDLSAttributeReader reader)
    {
        base.ReadXmlAttributes(reader);
        if (reader.HasAttribute("\u946d砬疻\u17ed腯긱\uf899폳佷䵸揺㱼ᝂ촄"))
        {
            this.imageIndex = reader.ReadInt("\u946d砬疻\u17ed腯긱\uf899폳佷䵸揺㱼ᝂ촄");
            this.isEmbedded = reader.ReadBoolean("\u946d砬疻\u17ed腯긱\uf899폳佷䵸揺㱼ᝂ촄");
        }
    }
    /// <summary>
    /// Writes the XML attributes.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void WriteXmlAttributes(IXDLSAttributeWriter writer)
    {
        base.WriteXmlAttributes(writer);
        if (this.imageIndex > 0)
        {
            writer.WriteValue("\u946d砬疻\u17ed腯긱\uf899폳佷䵸揺㱼ᝂ촄", this.imageIndex);
            writer.WriteValue("\u946d砬疻\u17ed腯긱\uf899폳佷䵸揺㱼ᝂ촄", this.isEmbedded);
        }
    }
    /// <summary>
    /// Creates new instance of this class.
    /// </summary>
    /// <returns>A new instance.</returns>
    protected override object CloneImpl()
    {
        return (EmbeddedField)base.CloneImpl();
    }
}
