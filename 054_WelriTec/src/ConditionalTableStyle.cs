/*
 * Defines a table style tied to one ConditionalFormattingCode, which holds four format objects: a
 * ParagraphFormat, an IStyleFormat, a CellFormatSink and an IStyleProperty. The constructor
 * creates each one against the owning document and passes this style to it through adq. CloneImpl
 * gives the copy four new instances, each importing this style's contents and attached to the
 * copy, so the copy and the original do not share format objects. Close shuts down the base first,
 * then closes and clears each format that is still set.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Class represents a "style" in the document.
/// </summary>
internal class ConditionalTableStyle : Style, IStyle
{
	#region field
	ParagraphFormat paraFormat;
	IStyleFormat charFormat;
	CellFormatSink listFormat;
	IStyleProperty tabFormat;
	/// <summary>
	/// Assigned only in the constructor within this class and returned unchanged by
	/// GetConditionalFormatting.
	/// </summary>
	ConditionalFormattingCode tag;
	#endregion

	#region property
	internal ParagraphFormat GetParagraphFormat()
	{
		return paraFormat;
	}

	internal IStyleFormat GetBorders()
	{
		return charFormat;
	}

	internal CellFormatSink GetShading()
	{
		return listFormat;
	}

	internal IStyleProperty GetFrame()
	{
		return tabFormat;
	}

	internal ConditionalFormattingCode GetConditionalFormatting()
	{
		return tag;
	}

	/// <summary>
	/// Gets code of the type of the style.
	/// </summary>
	public override StyleType GetStyleType()
	{
		// Reports TableStyle whatever conditional code the style carries.
		return StyleType.TableStyle;
	}
	#endregion

	#region constructor
	internal ConditionalTableStyle(ConditionalFormattingCode tag, IDocument doc)
		: base((Document)doc)
	{
		this.tag = tag;

		// Each format is built against the same document and then given this style through adq, in
		// the same two-step order for all four.
		this.paraFormat = new ParagraphFormat(this.Document);
		this.paraFormat.adq(this);
		this.charFormat = new IStyleFormat(this.Document);
		this.charFormat.adq(this);
		this.listFormat = new CellFormatSink(this.Document);
		this.listFormat.adq(this);
		this.tabFormat = new IStyleProperty(this.Document);
		this.tabFormat.adq(this);
	}
	#endregion

	#region methods
	/// <summary>
	/// Returns copy of the object.
	/// </summary>
	/// <returns></returns>
	public override IStyle Clone()
	{
		// The cast depends on CloneImpl below returning a ConditionalTableStyle.
		return (ConditionalTableStyle)this.CloneImpl();
	}

	protected override object CloneImpl()
	{
		// Each format field on the copy is replaced with a new instance that imports this style's
		// contents and is attached to the copy, so later edits to the copy's formats leave this
		// style's objects untouched.
		ConditionalTableStyle style = (ConditionalTableStyle)base.CloneImpl();
		style.paraFormat = new ParagraphFormat(this.Document);
		style.paraFormat.ImportContainer(this.GetParagraphFormat());
		style.paraFormat.adq(style);

		style.charFormat = new IStyleFormat(this.Document);
		style.charFormat.ImportContainer(this.GetBorders());
		style.charFormat.adq(style);

		style.listFormat = new CellFormatSink(this.Document);
		style.listFormat.ImportContainer(this.GetShading());
		style.listFormat.adq(style);

		style.tabFormat = new IStyleProperty(this.Document);
		style.tabFormat.ImportContainer(this.GetFrame());
		style.tabFormat.adq(style);

		return style;
	}

	internal override void Close()
	{
		// Each field is nulled after closing, so a second call skips the formats that are already
		// closed.
		base.Close();

		if (this.paraFormat != null)
		{
			this.paraFormat.Close();
			this.paraFormat = null;
		}

		if (this.charFormat != null)
		{
			this.charFormat.Close();
			this.charFormat = null;
		}

		if (this.listFormat != null)
		{
			this.listFormat.Close();
			this.listFormat = null;
		}

		if (this.tabFormat != null)
		{
			this.tabFormat.Close();
			this.tabFormat = null;
		}
	}
	#endregion
}
