using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Interface;

/// <summary>
/// Represents a formatting style of a table (an instance of <see cref="P:WelriTec.Documents.Style.StyleType" /> = <see cref="F:WelriTec.Documents.StyleType.TableStyle" />)
/// </summary>
internal partial class TableStyleDefinition : Style, IStyle
{
	/// <summary>
	/// Gets the formatting properties of a "whole table" conditional formatting.
	/// </summary>
	internal ParagraphFormat GetParagraphFormat() => this.paragraphFormat;

	/// <summary>
	/// Gets the 'Character' formatting properties of a "whole table" conditional formatting.
	/// </summary>
	internal StyleCharacterFormat GetCharacterFormat() => this.characterFormat;

	/// <summary>
	/// Gets the 'Row' formatting properties of a "whole table" conditional formatting.
	/// </summary>
	internal TableFormat GetTableFormat() => this.tableFormat;

	/// <summary>
	/// Gets the list formatting properties of a "whole table" conditional formatting.
	/// </summary>
	internal ListFormat GetListFormat() => this.listFormat;

	/// <summary>
	/// Gets the conditional formatting code of the style.
	/// </summary>
	internal ConditionalFormattingCode GetConditionalFormatting() => this.conditionalFormatting;

	/// <summary>
	/// Gets style type.
	/// </summary>
	public override StyleType GetStyleType() => StyleType.TableStyle;

	internal TableStyleDefinition(ConditionalFormattingCode code, IDocument document) : base((Document)document)
	{
		this.conditionalFormatting = code;
		// Each whole-table format is created for this document and then owned by this style, so
		// edits to it are traced back to this style.
		this.paragraphFormat = new ParagraphFormat(this.Document);
		((OwnerHolder)this.paragraphFormat).SetOwner(this);
		this.characterFormat = new StyleCharacterFormat(this.Document);
		this.characterFormat.SetOwner(this);
		this.tableFormat = new TableFormat(this.Document);
		this.tableFormat.SetOwner(this);
		this.listFormat = new ListFormat(this.Document);
		this.listFormat.SetOwner(this);
	}

	/// <summary>
	/// Creates a copy of this style.
	/// </summary>
	public override IStyle Clone() => (TableStyleDefinition)this.CloneImpl();

	IStyle IStyle.Clone() => ((Style)this).Clone();

	/// <summary>
	/// Creates a copy of this style.
	/// </summary>
	protected override object CloneImpl()
	{
		// The base clone still holds this style's format objects; each is replaced with a new
		// container that imports the values and is re-owned by the copy, so the two styles never
		// share or edit the same format.
		TableStyleDefinition style = (TableStyleDefinition)base.CloneImpl();
		style.paragraphFormat = new ParagraphFormat(this.Document);
		style.paragraphFormat.ImportContainer(this.GetParagraphFormat());
		((OwnerHolder)style.paragraphFormat).SetOwner(style);
		style.characterFormat = new StyleCharacterFormat(this.Document);
		style.characterFormat.ImportContainer(this.GetCharacterFormat());
		style.characterFormat.SetOwner(style);
		style.tableFormat = new TableFormat(this.Document);
		style.tableFormat.ImportContainer(this.GetTableFormat());
		style.tableFormat.SetOwner(style);
		style.listFormat = new ListFormat(this.Document);
		style.listFormat.ImportContainer(this.GetListFormat());
		style.listFormat.SetOwner(style);
		return style;
	}

	/// <summary>
	/// Closes this instance
	/// </summary>
	internal override void Close()
	{
		// Each format is closed once and nulled, so calling Close again, or closing a clone whose
		// formats were already dropped, skips them.
		base.Close();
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
		if (this.tableFormat != null)
		{
			this.tableFormat.Close();
			this.tableFormat = null;
		}
		if (this.listFormat != null)
		{
			this.listFormat.Close();
			this.listFormat = null;
		}
	}
}
