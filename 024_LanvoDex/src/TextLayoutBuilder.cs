/*
 * Splits a parent's items into word, space and symbol tokens and wraps each in a layout object,
 * returned in token order.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextLayoutBuilder
{
    private readonly ArrayList ret = new ArrayList();
    private readonly WordTokenizer container = new WordTokenizer();

    /// <summary>
    /// Private, so instances exist only inside BuildTokenLayouts, one per call.
    /// </summary>
    private TextLayoutBuilder()
    {
    }

    private ArrayList Layouts
    {
        get { return ret; }
    }

    public static ArrayList BuildTokenLayouts(IResourceNamed parent)
    {
        TextLayoutBuilder builder = new TextLayoutBuilder();
        builder.visitToken(parent);
        return builder.Layouts;
    }

    private void visitToken(IResourceNamed parent)
    {
        container.SetSource(parent.GetItems());
        // Adds one layout, built from the tokenizer's current token, for each time IsBreak returns
        // true.
        while (container.IsBreak())
        {
            IMutableBounds layout = decompose(parent);
            ret.Add(layout);
        }
    }

    private IMutableBounds decompose(IResourceNamed parent)
    {
        TextTokenType type = container.Kind();
        switch (type)
        {
            // Words and spaces share one layout type and special symbols get SymbolToken; any
            // other kind throws.
            case TextTokenType.Word:
            case TextTokenType.Space:
                return new TextTokenLayout(parent, container.Current(), container.Kind());
            case TextTokenType.SpecialSymbols:
                return new SymbolToken(parent, container.Current(), container.Kind());
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
