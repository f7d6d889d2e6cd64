/// <summary>
/// Text layout item whose IsPlainWord requires method_28().method_34() to equal 1, the inherited
/// string_0 to be longer than one character, and its first character to fail
/// CharClassifier.smethod_5; visitors reach it through vmethod_21.
/// </summary>
internal class LayoutText : LayoutItem
{
    internal LayoutText(GridItem gridItem)
        : base(gridItem)
    {
    }

    internal LayoutText(GridItem gridItem, string text)
        : base(gridItem, text)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsPlainWord()
    {
        return method_28().method_34() == 1 && string_0.Length > 1 && !CharClassifier.smethod_5(string_0[0]);
    }

    internal override void Accept(TokenVisitor visitor)
    {
        visitor.vmethod_21(this);
    }
}
