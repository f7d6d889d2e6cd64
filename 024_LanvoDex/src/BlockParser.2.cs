/*
 * Parses a block from a token stream: it checks the stream with aonx, requires the token after it
 * to be a left curly bracket, reads declarations with a BlockReader, stores them in a
 * StyleCollection2 and wraps that in a FontFaceRule2.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class BlockParser {
    private ParseContext2 context;
    public BlockParser(ParseContext2 context) {
        this.context = context;
    }
    public ComponentValue ParseBlock(TokenStream tokens) {
        // This token is kept only so the exception thrown when aonx fails can point at it.
        ComponentValue2 start = tokens.__ne7f6c011776e8db7cd330b54();
        if (!tokens.aonx(true))
            throw new TokenException(start);
        if (tokens.__ne7f6c011776e8db7cd330b54().yla() != TokenType.LeftCurlyBracket)
            throw new TokenException(tokens.__ne7f6c011776e8db7cd330b54());
        BlockReader reader = new BlockReader(this.context, true);
        IList<Declaration2> declarations = reader.aoon(tokens);
        StyleCollection2 styles = new StyleCollection2();
        styles.PutAll(declarations);
        return new FontFaceRule2(styles);
    }
}
