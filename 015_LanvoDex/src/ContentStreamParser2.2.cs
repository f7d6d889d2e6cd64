/*
 * Splits a layout parent's text into tokens and turns each token into a text piece, returning the
 * pieces as a list in token order.
 */
using System;
using System.Collections;
using TextTokenType = LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType;

internal class ContentStreamParser2
{
    private readonly ArrayList list = new ArrayList();
    private readonly TextTokenizer tokenizer = new TextTokenizer();

    private ContentStreamParser2()
    {
    }

    ArrayList PdfPaginator
    {
        get
        {
            return list;
        }
    }

    /// <summary>
    /// A new parser is made on every call, so the tokenizer and list are never shared between
    /// parses; the caller gets the parser's own list field.
    /// </summary>
    public static ArrayList ParseContent(LayoutParent parent)
    {
        ContentStreamParser2 parse = new ContentStreamParser2();
        parse.InitalParse(parent);

        return parse.PdfPaginator;
    }

    private void InitalParse(LayoutParent parent)
    {
        tokenizer.Initialize(parent.GetText());
        while (tokenizer.NextToken())
        {
            list.Add(CreatePiece(parent));
        }
    }

    private TextPiece CreatePiece(LayoutParent parent)
    {
        switch (tokenizer.Type)
        {
            case TextTokenType.Word:
            case TextTokenType.Space:
                return new TextTokenNode(parent, tokenizer.TokenText, tokenizer.Type);

            case TextTokenType.SpecialSymbols:
                return new SpecialSymbolNode(parent, tokenizer.TokenText, tokenizer.Type);
            default:
                // Any token type other than word, space or special symbols aborts the whole parse
                // with an exception.
                throw new ArgumentOutOfRangeException();
        }
    }
}
