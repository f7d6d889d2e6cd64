// The other half of the CSS transform value (its function list and constructors), held by no 015
// copy; the 024 copy of the same class (TransformValueParser) has them.
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal partial class TransformProperty2
{
    private Output output = new Output();

    internal TransformProperty2()
        : base(Token.CreateEmpty())
    {
    }

    // The first argument also supplies the base value; "none" is allowed only there and then adds
    // no function, while "none" in any later position throws.
    internal TransformProperty2(IList<Token> args)
        : base(args[0])
    {
        for (int i = 0; i < args.Count; i++)
        {
            Token arg = args[i];
            if (arg.Kind != TokenType.KeywordNone)
            {
                AddFunction(arg);
            }
            else if (i != 0)
            {
                throw new UnexpectedTokenException(arg);
            }
        }
    }
}
