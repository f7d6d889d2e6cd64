/*
 * A style of table type that owns four formatting containers: paragraph format, list styles, table
 * alignment and vertical text alignment. It also keeps a conditional formatting code supplied when
 * it is built. Each container is created for the style's document and given this style as its
 * owner. Cloning rebuilds all four containers, and Close releases them.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class TableStyle : Style, IStyle
{
	private ParagraphFormat paragraphFormat;

	private ListStyleContainer listStyles;

	private TableAlignment alignment;

	private VerticalTextAlignment verticalAlignment;

	private ConditionalFormattingCode conditionalCode;

	internal ParagraphFormat GetParagraphFormat()
	{
		return paragraphFormat;
	}

	internal ListStyleContainer GetListStyles()
	{
		return listStyles;
	}

	internal TableAlignment GetAlignment()
	{
		return alignment;
	}

	internal VerticalTextAlignment GetVerticalAlignment()
	{
		return verticalAlignment;
	}

	internal ConditionalFormattingCode GetConditionalCode()
	{
		return conditionalCode;
	}

	public override StyleType GetStyleType()
	{
		return StyleType.TableStyle;
	}

	internal TableStyle(ConditionalFormattingCode conditionalCode, IDocument document)
		: base((Document)document)
	{
		this.conditionalCode = conditionalCode;
		paragraphFormat = new ParagraphFormat(Document);
		paragraphFormat.SetOwner(this);
		listStyles = new ListStyleContainer(Document);
		listStyles.SetOwner(this);
		alignment = new TableAlignment(Document);
		alignment.SetOwner(this);
		verticalAlignment = new VerticalTextAlignment(Document);
		verticalAlignment.SetOwner(this);
	}

	public override IStyle Clone()
	{
		// The cast requires CloneImpl to return a TableStyle. The explicit IStyle.Clone forwards
		// to this method, so both paths produce the same copy.
		return (TableStyle)CloneImpl();
	}

	IStyle IStyle.Clone()
	{
		return Clone();
	}

	protected override object CloneImpl()
	{
		// Each container is replaced with a new one that imports this style's values through
		// ImportContainer and is owned by the copy. As a result, the clone does not hold
		// references to this style's containers.
		TableStyle tableStyle = (TableStyle)base.CloneImpl();
		tableStyle.paragraphFormat = new ParagraphFormat(Document);
		tableStyle.paragraphFormat.ImportContainer(GetParagraphFormat());
		tableStyle.paragraphFormat.SetOwner(tableStyle);
		tableStyle.listStyles = new ListStyleContainer(Document);
		tableStyle.listStyles.ImportContainer(GetListStyles());
		tableStyle.listStyles.SetOwner(tableStyle);
		tableStyle.alignment = new TableAlignment(Document);
		tableStyle.alignment.ImportContainer(GetAlignment());
		tableStyle.alignment.SetOwner(tableStyle);
		tableStyle.verticalAlignment = new VerticalTextAlignment(Document);
		tableStyle.verticalAlignment.ImportContainer(GetVerticalAlignment());
		tableStyle.verticalAlignment.SetOwner(tableStyle);
		return tableStyle;
	}

	internal override void Close()
	{
		// Base cleanup runs first. Each container is then closed and set to null, and the null
		// checks skip any container that an earlier call has already released.
		base.Close();
		if (paragraphFormat != null)
		{
			paragraphFormat.Close();
			paragraphFormat = null;
		}
		if (listStyles != null)
		{
			listStyles.Close();
			listStyles = null;
		}
		if (alignment != null)
		{
			alignment.Close();
			alignment = null;
		}
		if (verticalAlignment != null)
		{
			verticalAlignment.Close();
			verticalAlignment = null;
		}
	}
}
