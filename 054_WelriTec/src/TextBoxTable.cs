using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Represents a textbox table.
/// </summary>
internal partial class TextBoxTable : Table, IParagraphBase
{
	private TextBox textBox;

	Paragraph IParagraphBase.OwnerParagraph
	{
		get
		{
			return textBox.OwnerParagraph;
		}
	}

	internal override bool IsTextBox
	{
		get
		{
			return true;
		}
	}

	internal override TextBoxFormat TextBoxFormat
	{
		get
		{
			return textBox.Format;
		}
	}

	internal override TextBox TextBox
	{
		get
		{
			return textBox;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TextBoxTable"/> class.
	/// </summary>
	/// <param name="textBox">The text box.</param>
	public TextBoxTable(TextBox textBox)
		: base(textBox.Document)
	{
		this.textBox = textBox;
	}

#if WELRITEC_TEXTBOXTABLE_LAYOUT_UNUSED // no file constructs a TextBoxTable, so these overrides run for nothing built; their layout-data setters (ft, TextBox.aay) are declared nowhere and settled by no twin
	/// <summary>
	/// Creates the layout info.
	/// </summary>
	protected override void CreateLayoutInfo()
	{
		base.CreateLayoutInfo();
		if (!IsTextBox)
		{
			return;
		}
		if (TextBoxFormat.TextWrappingStyle != 0)
		{
			aec.noLineBreaks = true;
		}
		TextWrappingStyle textWrappingStyle = TextBoxFormat.TextWrappingStyle;
		if (textWrappingStyle == TextWrappingStyle.Inline)
		{
			ft.__ne7f6c011776e8db7cd330b54(true);
			return;
		}
		if (textWrappingStyle == TextWrappingStyle.InFrontOfText || textWrappingStyle == TextWrappingStyle.Behind)
		{
			ft.__n19581e27de7ced00ff1ce50b(true);
			ft.__n7902699be42c8a8e46fbbb45(false);
			return;
		}
		ft.__n2c624232cdd221771294dfbb(true);
		ft.__n7902699be42c8a8e46fbbb45(false);
	}

	/// <summary>
	/// Resets the layout info.
	/// </summary>
	internal override void ResetLayoutInfo()
	{
		base.ResetLayoutInfo();
		textBox.LayoutInfo = null;
		textBox.aay = null;
	}
#endif
}
