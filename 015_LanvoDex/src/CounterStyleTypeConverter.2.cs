/// <summary>
/// Converts counter-style types between their enum form and text. Only Format and TryParse produce
/// results, and reading from a token stream always throws. TryParse lowercases the text and looks
/// it up in CharacterMaps.CounterStyleTypes, and the integer it gets back selects the member.
/// </summary>
internal class CounterStyleTypeConverter : ValueConverter<CounterStyle.CounterStyleType> {
    public override string Format(CounterStyle.CounterStyleType A_0) {
        switch (A_0) {
            case CounterStyle.CounterStyleType.Repeating:
            case CounterStyle.CounterStyleType.Numeric:
            case CounterStyle.CounterStyleType.Alphabetic:
            case CounterStyle.CounterStyleType.Symbolic:
            case CounterStyle.CounterStyleType.Additive:
            case CounterStyle.CounterStyleType.NonRepeating:
            case CounterStyle.CounterStyleType.Override:
                return "repeating";
            // A value outside the seven named members throws ArgumentException.
            default: throw new System.ArgumentException("counterStyleType");
        }

    }
    public override bool TryReadToken(TokenReader A_0, out CounterStyle.CounterStyleType A_1) {
        // This override always throws, so reading this type from tokens is unavailable through
        // this converter.
        throw new System.NotSupportedException();
    }
    public override bool TryParse(string A_0, out CounterStyle.CounterStyleType A_1) {
        // Lowercasing first means the lookup is case-insensitive as long as the map holds
        // lowercase keys. A null argument throws here.
        string key = A_0.ToLower();
        // A missing key becomes -1, and -1 or any index outside 0–6 reaches the default branch,
        // which throws. For example, a key stored with index 3 yields Numeric.
        switch ( key == null ? -1 : ( CharacterMaps.CounterStyleTypes.TryGetValue(key, out var val) ? val : -1)) {
            case 0:
                A_1 = CounterStyle.CounterStyleType.Additive;
                return true;
            case 1:
                A_1 = CounterStyle.CounterStyleType.Alphabetic;
                return true;
            case 2:
                A_1 = CounterStyle.CounterStyleType.NonRepeating;
                return true;
            case 3:
                A_1 = CounterStyle.CounterStyleType.Numeric;
                return true;
            case 4:
                A_1 = CounterStyle.CounterStyleType.Override;
                return true;
            case 5:
                A_1 = CounterStyle.CounterStyleType.Repeating;
                return true;
            case 6:
                A_1 = CounterStyle.CounterStyleType.Symbolic;
                return true;
            default: throw new System.ArgumentException("counterStyleType");
        }
    }
}
