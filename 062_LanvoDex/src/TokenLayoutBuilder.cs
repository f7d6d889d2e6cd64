/*
 * Turns the owner of an sprỶ into a list of tokens. Build makes a fresh builder, points its
 * TokenStream at the owner and adds one token per successful stream step, so each call gets its
 * own list and stream.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TokenLayoutBuilder
{
    private readonly ArrayList items = new ArrayList();

    private readonly TokenStream stream = new TokenStream();

    private TokenLayoutBuilder()
    {
    }

    private ArrayList GetItems()
    {
        return this.items;
    }

    public static ArrayList Build(sprỶ A_0)
    {
        TokenLayoutBuilder builder = new TokenLayoutBuilder();
        builder.Fill(A_0);
        return builder.GetItems();
    }

    private void Fill(sprỶ A_0)
    {
        this.stream.ᜀ(A_0.GetOwner());
        while (this.stream.ᜀ())
        {
            sprẶ token = this.CreateToken(A_0);
            this.items.Add(token);
        }
    }

    private sprẶ CreateToken(sprỶ A_0)
    {
        // Word and Space both become TextToken and SpecialSymbols becomes an sprᮤ. Any other type
        // throws ArgumentOutOfRangeException, which escapes Build.
        switch (this.stream.ᜂ())
        {
            case TextTokenType.Word:
            case TextTokenType.Space:
                return new TextToken(A_0, this.stream.ᜃ(), this.stream.ᜂ());
            case TextTokenType.SpecialSymbols:
                return new sprᮤ(A_0, this.stream.ᜃ(), this.stream.ᜂ());
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
