/*
 * Holds a table style's paragraph, character, table and shading formats, along with a map of
 * conditional formats keyed by formatting code. The constructor creates the four formats and
 * passes this style to each one through a(). The IStyleFormats members forward to the public
 * getters. ApplyBaseStyle layers each format over the matching format of a base that is itself a
 * ConditionalTableStyle. CloneImpl gives a clone new format objects filled from the source, and
 * Close closes all four formats and clears them.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Collections.Generic;

internal partial class ConditionalTableStyle : Style, IStyleFormats
{
	public ParagraphFormat ParagraphFormat()
	{
		return bbz;
	}

	ParagraphFormat IStyleFormats.a()
	{
		return this.ParagraphFormat();
	}

	public CharacterFormat CharacterFormat()
	{
		return bca;
	}

	CharacterFormat IStyleFormats.b()
	{
		return this.CharacterFormat();
	}

	public TableFormat TableFormat()
	{
		return bcb;
	}

	TableFormat IStyleFormats.c()
	{
		return this.TableFormat();
	}

	public ShadingFormat ShadingFormat()
	{
		return bcc;
	}

	internal ConditionalTableStyle BaseConditionalStyle()
	{
		// The `as` cast yields null when the base style is missing or is some other kind of style,
		// and ApplyBaseStyle relies on that null.
		return BaseStyle as ConditionalTableStyle;
	}

	public override StyleType GetStyleType()
	{
		return StyleType.TableStyle;
	}

	internal Dictionary<ConditionalFormattingCode, ConditionalFormat> ConditionalFormats()
	{
		return bcd;
	}

	internal ConditionalTableStyle(IDocument document) : base((Document)document)
	{
		bcd = new Dictionary<ConditionalFormattingCode, ConditionalFormat>();
		bbz = new ParagraphFormat((IDocument)Document);
		((OwnerHolder)bbz).a(this);
		bca = new CharacterFormat(Document);
		bca.a(this);
		bcb = new TableFormat(Document);
		bcb.a(this);
		bcc = new ShadingFormat(Document);
		bcc.a(this);
	}

	internal ConditionalFormat AddConditionalFormat(ConditionalFormattingCode code)
	{
		ConditionalFormat k = new ConditionalFormat(code, Document);
		// Dictionary.Add throws ArgumentException when a format for this code is already present,
		// so each code can be added only once.
		bcd.Add(code, k);
		return k;
	}

	public override void ApplyBaseStyle(string styleName)
	{
		base.ApplyBaseStyle(styleName);
		// A base that is not a conditional table style leaves the four formats as they are, after
		// the base class has done its part.
		if (BaseConditionalStyle() == null)
		{
			return;
		}
		bbz.ApplyBase(BaseConditionalStyle().ParagraphFormat());
		bca.ApplyBase(BaseConditionalStyle().CharacterFormat());
		bcb.ApplyBase(BaseConditionalStyle().TableFormat());
		bcc.ApplyBase(BaseConditionalStyle().ShadingFormat());
	}

	public override IStyle Clone()
	{
		return (ConditionalTableStyle)CloneImpl();
	}

	IStyle IStyle.Clone()
	{
		return ((Style)this).Clone();
	}

	protected override object CloneImpl()
	{
		ConditionalTableStyle k = (ConditionalTableStyle)base.CloneImpl();
		// Replaces the formats the clone received from base.CloneImpl with newly built ones filled
		// from this style, so the clone and this style do not hold the same format objects.
		k.bbz = new ParagraphFormat((IDocument)Document);
		k.bbz.ImportContainer(this.ParagraphFormat());
		((OwnerHolder)k.bbz).a(k);
		k.bca = new CharacterFormat(Document);
		k.bca.ImportContainer(this.CharacterFormat());
		k.bca.a(k);
		k.bcb = new TableFormat(Document);
		k.bcb.ImportContainer(TableFormat());
		k.bcb.a(k);
		k.bcc = new ShadingFormat(Document);
		k.bcc.ImportContainer(ShadingFormat());
		k.bcc.a(k);
		return k;
	}

	internal override void Close()
	{
		base.Close();
		// Each field is set to null after it is closed, so a second call to Close skips formats
		// that are already closed.
		if (bbz != null)
		{
			bbz.Close();
			bbz = null;
		}
		if (bca != null)
		{
			bca.Close();
			bca = null;
		}
		if (bcb != null)
		{
			bcb.Close();
			bcb = null;
		}
		if (bcc != null)
		{
			bcc.Close();
			bcc = null;
		}
	}
}
