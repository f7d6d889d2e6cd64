/*
 * Table style tied to one conditional formatting code. It owns four format containers: paragraph
 * kns, text knt, row knu and cell knv. Each container gets its owning style set on creation and
 * again on cloning. Close closes each container and drops it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class TableConditionalStyle : Style, IStyle
{
	internal ParagraphFormat ParagraphFormat
	{
		get
		{
			return kns;
		}
	}

	internal sprᮛ TextFormat
	{
		get
		{
			return knt;
		}
	}

	internal sprᵲ RowFormat
	{
		get
		{
			return knu;
		}
	}

	internal sprᶕ CellFormat
	{
		get
		{
			return knv;
		}
	}

	internal ConditionalFormattingCode ConditionCode
	{
		get
		{
			return knw;
		}
	}

	public override StyleType ᜂ
	{
		get
		{
			return StyleType.TableStyle;
		}
	}

	internal TableConditionalStyle(ConditionalFormattingCode code, IDocument document)
		: base((Document)document)
	{
		knw = code;
		kns = new ParagraphFormat((IDocument)Document);
		((OwnerHolder)kns).ᜀ(this);
		knt = new sprᮛ(Document);
		((OwnerHolder)knt).ᜀ(this);
		knu = new sprᵲ(Document);
		((OwnerHolder)knu).ᜀ(this);
		knv = new sprᶕ(Document);
		((OwnerHolder)knv).ᜀ(this);
	}

	public override IStyle Clone()
	{
		return (TableConditionalStyle)CloneImpl();
	}

	IStyle IStyle.Clone()
	{
		return (this as Style).Clone();
	}

	protected override object CloneImpl()
	{
		// Each container is replaced by a new one, filled via ImportContainer from the source and
		// owned by the clone. The two styles therefore share no container objects.
		TableConditionalStyle obj = (TableConditionalStyle)base.CloneImpl();
		obj.kns = new ParagraphFormat((IDocument)Document);
		obj.kns.ImportContainer(ParagraphFormat);
		((OwnerHolder)obj.kns).ᜀ(obj);
		obj.knt = new sprᮛ(Document);
		obj.knt.ImportContainer(TextFormat);
		((OwnerHolder)obj.knt).ᜀ(obj);
		obj.knu = new sprᵲ(Document);
		obj.knu.ImportContainer(RowFormat);
		((OwnerHolder)obj.knu).ᜀ(obj);
		obj.knv = new sprᶕ(Document);
		obj.knv.ImportContainer(CellFormat);
		((OwnerHolder)obj.knv).ᜀ(obj);
		return obj;
	}

	internal override void Close()
	{
		base.Close();
		// The null checks let Close run more than once. Each field is set to null after it is
		// closed.
		if (kns != null)
		{
			kns.Close();
			kns = null;
		}
		if (knt != null)
		{
			knt.Close();
			knt = null;
		}
		if (knu != null)
		{
			knu.Close();
			knu = null;
		}
		if (knv != null)
		{
			knv.Close();
			knv = null;
		}
	}
}
