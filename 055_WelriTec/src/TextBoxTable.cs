/*
 * Adapts a table placed inside a text box, taking its document, format, text box and owner
 * paragraph from the wrapped TextBox and always reporting itself as floating.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal class TextBoxTable : Table, IParagraphBase
{
    private TextBox textBox;

    /// <summary>
    /// The text box is dereferenced in the base call, so it must not be null.
    /// </summary>
    public TextBoxTable(TextBox textBox) : base(textBox.Document)
    {
        this.textBox = textBox;
    }

    protected override void CreateLayoutInfo()
    {
        base.CreateLayoutInfo();
        // Outside a text box, or when wrapping is inline, layout skips this table entirely;
        // otherwise only the bottom is skipped.
        if (!base.IsTextBox || (TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline))
        {
            base.LayoutInfo.IsSkip = true;
        }
        else
        {
            base.LayoutInfo.IsSkipBottom = true;
        }
    }

    [SpecialName]
    internal override bool IsFloatingObject()
    {
        return true;
    }

    [SpecialName]
    internal override TextBoxFormat GetFormat()
    {
        return this.textBox.Format;
    }

    [SpecialName]
    internal override ITextBox GetTextBox()
    {
        return this.textBox;
    }

    Paragraph IParagraphBase.OwnerParagraph
    {
        get
        {
            return this.textBox.OwnerParagraph;
        }
    }
}
