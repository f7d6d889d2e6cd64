/*
 * A table style that owns four formatting containers: paragraph, character, list and table. It
 * also stores a conditional formatting code. The constructor creates the containers and ties each
 * one to the style. Cloning rebuilds the containers for the copy, and Close releases them.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Reporting;

internal partial class TableStyle2 : Style, IStyle
{
    /// <summary>
    /// Returns the same container as ParagraphFormatting.
    /// </summary>
    internal override ParagraphFormat ParagraphPr()
    {
        return m_ParaPr;
    }

    internal ParagraphFormat ParagraphFormatting()
    {
        return m_ParaPr;
    }

    internal aah CharacterFormatting()
    {
        return drd;
    }

    internal cx ListFormatting()
    {
        return dre;
    }

    internal spr᩶ TableFormatting()
    {
        return drf;
    }

    internal ConditionalFormattingCode ConditionalCode()
    {
        return drg;
    }

    public override StyleType StyleKind()
    {
        return StyleType.TableStyle;
    }

    /// <summary>
    /// Each container is created for the style's document and then passed this style through
    /// OwnerHolder.ᜀ.
    /// </summary>
    internal TableStyle2(ConditionalFormattingCode conditionalCode, IDocument document)
        : base((Document)document)
    {
        drg = conditionalCode;
        m_ParaPr = new ParagraphFormat(Document);
        ((OwnerHolder)(object)m_ParaPr).ᜀ((OwnerHolder)(object)this);
        drd = new aah(Document);
        ((OwnerHolder)(object)drd).ᜀ((OwnerHolder)(object)this);
        dre = new cx(Document);
        ((OwnerHolder)(object)dre).ᜀ((OwnerHolder)(object)this);
        drf = new spr᩶(Document);
        ((OwnerHolder)(object)drf).ᜀ((OwnerHolder)(object)this);
    }

    public override IStyle Clone()
    {
        return (TableStyle2)CloneImpl();
    }

    /// <summary>
    /// Routes through the virtual Clone so that overrides in derived styles still apply.
    /// </summary>
    IStyle IStyle.Clone()
    {
        return ((Style)this).Clone();
    }

    /// <summary>
    /// The base clone is followed by four fresh containers for the copy. Each one is filled via
    /// ImportContainer from this style's matching container and tied to the copy, so the copy does
    /// not reuse this style's container objects.
    /// </summary>
    protected override object CloneImpl()
    {
        TableStyle2 obj = (TableStyle2)base.CloneImpl();
        obj.m_ParaPr = new ParagraphFormat(base.Document);
        obj.m_ParaPr.ImportContainer(ParagraphFormatting());
        ((OwnerHolder)(object)obj.m_ParaPr).ᜀ((OwnerHolder)obj);
        obj.drd = new aah(Document);
        obj.drd.ImportContainer(CharacterFormatting());
        ((OwnerHolder)(object)obj.drd).ᜀ((OwnerHolder)obj);
        obj.dre = new cx(Document);
        obj.dre.ImportContainer(ListFormatting());
        ((OwnerHolder)(object)obj.dre).ᜀ((OwnerHolder)obj);
        obj.drf = new spr᩶(Document);
        obj.drf.ImportContainer(TableFormatting());
        ((OwnerHolder)(object)obj.drf).ᜀ((OwnerHolder)obj);
        return obj;
    }
    
	/// <summary>
	/// The base part is closed first, then each container is closed and cleared. The null checks
	/// skip any container that has already been released.
	/// </summary>
	internal override void Close()
	{
		base.Close();
		if (m_ParaPr != null)
		{
			m_ParaPr.Close();
			m_ParaPr = null;
		}
        if (drd != null)
        {
            drd.Close();
            drd = null;
        }
        if (dre != null)
        {
            dre.Close();
            dre = null;
        }
        if (drf != null)
        {
            drf.Close();
            drf = null;
        }
	}
}
