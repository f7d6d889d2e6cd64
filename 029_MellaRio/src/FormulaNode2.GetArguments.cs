// Rest of FormulaNode2 (src/FormulaNode2.cs): further names under which the formula evaluators and encoders reach the
// node's child list, token bytes and name text.
using System.Collections;

internal partial class FormulaNode2
{
    internal ArrayList GetArguments() => children;

    internal ArrayList GetChildren() => children;

    internal ArrayList Children() => children;

    internal byte[] Tokens() => data;

    internal byte[] GetTokens() => data;

    internal byte[] TokenBytes() => data;

    internal byte[] GetTokenBytes() => data;

    internal byte[] GetTokenData() => data;

    internal byte[] GetTokenCodes() => data;

    internal byte[] GetData() => data;

    internal void SetData(byte[] value) => data = value;

    internal string Name() => pcz;

    internal string GetName() => pcz;
}
