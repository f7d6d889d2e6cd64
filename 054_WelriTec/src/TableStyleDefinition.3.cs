/*
 * Table style that owns its own paragraph, character, list and sprᜓ formatting containers plus a
 * ConditionalFormattingCode. The constructor creates each container for the document and hands
 * this style to it through OwnerHolder.ᜀ; CloneImpl repeats that for the copy after importing the
 * source's settings, and Close closes and drops every container.
 */
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

internal partial class TableStyleDefinition : Style, IStyle
{
    #region Properties (1) 
    internal ParagraphFormat ParagraphFormatting()
    {
        return hmk;
    }

    internal CharacterFormat CharacterFormatting()
    {
        return hml;
    }

    internal ListFormat ListFormatting()
    {
        return hmm;
    }

    internal sprᜓ TableFormatting()
    {
        return hmn;
    }

    internal ConditionalFormattingCode ConditionalFormat()
    {
        return hmo;
    }

    public override StyleType ᜂ()
    {
        return StyleType.TableStyle;
    }

    #endregion Properties 

    #region Constructors (1) 

    internal TableStyleDefinition(ConditionalFormattingCode code, IDocument doc)
        : base((Document)doc)
    {
        this.hmo = code;
        this.hmk = new ParagraphFormat((IDocument)Document);
        ((OwnerHolder)this.hmk).ᜀ(this);
        this.hml = new CharacterFormat(Document);
        ((OwnerHolder)this.hml).ᜀ(this);
        this.hmm = new ListFormat(Document);
        ((OwnerHolder)this.hmm).ᜀ(this);
        this.hmn = new sprᜓ(Document);
        ((OwnerHolder)this.hmn).ᜀ(this);
    }

    #endregion 

    #region Methods (3) 
    /// <summary>
    /// create a copy of this style
    /// </summary>
    public override IStyle Clone()
    {
        // Goes through CloneImpl, so every copy gets freshly built formatting containers.
        return (TableStyleDefinition)CloneImpl();
    }

    /// <summary>
    /// The explicit IStyle.Clone routes to the public Clone, so both paths produce the same rebuilt
    /// copy.
    /// </summary>
    IStyle IStyle.Clone()
    {
        return Clone();
    }

    protected override object CloneImpl()
    {
        TableStyleDefinition sty = (TableStyleDefinition)base.CloneImpl();
        sty.hmk = new ParagraphFormat((IDocument)Document);
        // A new container filled with ImportContainer gives the copy its own paragraph formatting
        // object instead of one shared with this style; the three blocks below repeat this for
        // character, list and table formatting.
        sty.hmk.ImportContainer(ParagraphFormatting());
        ((OwnerHolder)sty.hmk).ᜀ(sty);
        sty.hml = new CharacterFormat(Document);
        sty.hml.ImportContainer(CharacterFormatting());
        ((OwnerHolder)sty.hml).ᜀ(sty);
        sty.hmm = new ListFormat(Document);
        sty.hmm.ImportContainer(ListFormatting());
        ((OwnerHolder)sty.hmm).ᜀ(sty);
        sty.hmn = new sprᜓ(Document);
        sty.hmn.ImportContainer(TableFormatting());
        ((OwnerHolder)sty.hmn).ᜀ(sty);
        return sty;
    }

    internal override void Close()
    {
        base.Close();
        // Each field is checked first and nulled after closing, so a repeated Close skips
        // containers already closed.
        if (this.hmk != null)
        {
            this.hmk.Close();
            this.hmk = null;
        }
        if (this.hml != null)
        {
            this.hml.Close();
            this.hml = null;
        }
        if (this.hmm != null)
        {
            this.hmm.Close();
            this.hmm = null;
        }
        if (this.hmn != null)
        {
            this.hmn.Close();
            this.hmn = null;
        }
    }
    #endregion 
}
