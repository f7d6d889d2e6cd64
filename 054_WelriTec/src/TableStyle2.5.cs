/*
 * Defines a table style that owns four format containers (paragraph, character, shading and
 * border) and a conditional formatting code. The constructor creates each container for the
 * style's document and makes this style its owner. CloneImpl builds fresh containers for the copy,
 * imports this style's values into them and makes the clone their owner, so the copy and the
 * original share no containers. Close closes and releases each container after the base close.
 */
using WelriTec;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Documents;


partial class TableStyle2 : Style,IStyle
{
    internal ParagraphFormat Paragraph
    {
        get
        {
            return this.paragraphFormat;
        }
    }

    internal CharacterFormatProps CharacterFormat
    {
        get
        {
            return this.characterFormat;
        }
    }

    internal ShadingFormatProps ShadingFormat
    {
        get
        {
            return this.shadingFormat;
        }
    }

    internal BorderFormatProps BorderFormat
    {
        get
        {
            return this.borderFormat;
        }
    }

    /// <summary>
    /// Set only by the constructor; CloneImpl does not replace it, so the clone keeps whatever
    /// value the base copy holds.
    /// </summary>
    internal ConditionalFormattingCode ConditionalCode
    {
        get
        {
            return this.conditionalCode;
        }
    }

    public override StyleType StyleType
    {
        get
        {
            return StyleType.TableStyle;
        }
    }

    /// <summary>
    /// The cast requires the passed IDocument to be a Document; any other implementation throws
    /// InvalidCastException.
    /// </summary>
    internal TableStyle2(ConditionalFormattingCode code, IDocument doc)
        : base((Document)doc)
    {
        this.conditionalCode = code;
   
        // this.Document is available here because the base constructor has already run with the
        // document.
        this.paragraphFormat = new ParagraphFormat(this.Document);
        this.paragraphFormat.SetOwner(this);
        
        this.characterFormat = new CharacterFormatProps(this.Document);
        this.characterFormat.SetOwner(this);
        
        this.shadingFormat = new ShadingFormatProps(this.Document);
        this.shadingFormat.SetOwner(this);
        
        this.borderFormat = new BorderFormatProps(this.Document);
        this.borderFormat.SetOwner(this);
    }

    /// <summary>
    /// Dispatches to the CloneImpl override below, so the result carries its own format containers.
    /// </summary>
    public override IStyle Clone()
    {
        return  (TableStyle2)CloneImpl();
    }

    IStyle IStyle.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Creates a copy of this object.
    /// </summary>
    /// <returns>Copy of this object.</returns>
    protected override object CloneImpl()
    {
        // The containers on the base copy are replaced next, one by one, so the clone never uses
        // this style's instances.
        TableStyle2 cloneObject = (TableStyle2)base.CloneImpl();
        cloneObject.paragraphFormat = new ParagraphFormat(this.Document);
        cloneObject.paragraphFormat.ImportContainer(this.Paragraph);
        // Ownership is set after ImportContainer, so the imported values end up on a container
        // owned by the clone.
        cloneObject.paragraphFormat.SetOwner(cloneObject);

        cloneObject.characterFormat = new CharacterFormatProps(this.Document);
        cloneObject.characterFormat.ImportContainer(this.CharacterFormat);
        cloneObject.characterFormat.SetOwner(cloneObject);

        cloneObject.shadingFormat = new ShadingFormatProps(this.Document);
        cloneObject.shadingFormat.ImportContainer(this.ShadingFormat);
        cloneObject.shadingFormat.SetOwner(cloneObject);

        cloneObject.borderFormat = new BorderFormatProps(this.Document);
        cloneObject.borderFormat.ImportContainer(this.BorderFormat);
        cloneObject.borderFormat.SetOwner(cloneObject);

        return cloneObject;
    }

    internal override void Close()
    {
        base.Close();

        // The null checks let Close run more than once; after it runs, the four format properties
        // return null.
        if (this.paragraphFormat != null)
        {
            this.paragraphFormat.Close();
            this.paragraphFormat = null;
        }

        if (this.characterFormat != null)
        {
            this.characterFormat.Close();
            this.characterFormat = null;
        }

        if (this.shadingFormat != null)
        {
            this.shadingFormat.Close();
            this.shadingFormat = null;
        }

        if (this.borderFormat != null)
        {
            this.borderFormat.Close();
            this.borderFormat = null;
        }
    }

}
