/// <summary>
/// Two conditions compare the base's value, as a number, for exact equality with the width of a
/// layout item's first or second size.
/// </summary>
internal class FirstWidthMatch : WidthMatchBase, ICondition {
    public FirstWidthMatch(CssToken first, CssToken second) : base(first, second) {
    }
    public override bool Matches(LayoutItem item) {
        return GetValue().ToNumber() == item.GetFirstSize().Width;
    }
}
internal class SecondWidthMatch : WidthMatchBase, ICondition {
    public SecondWidthMatch(CssToken first, CssToken second) : base(first, second) {
    }
    public override bool Matches(LayoutItem item) {
        // Only the second size's width counts here.
        return GetValue().ToNumber() == item.GetSecondSize().Width;
    }
}
