/// <summary>
/// Builds and prints condition objects from one or two parser tokens: a keyword alone, or a name
/// paired with a value. The two static Create factories choose which concrete subclass to build
/// from the lowercased text of the first token, and throw UnexpectedTokenException for any text
/// they do not map. The subclasses keep both tokens in the base fields, and ToString rebuilds a
/// parenthesised form from them.
/// </summary>
internal abstract class CssActionBase : CssCondition
{
    /// <summary>
    /// The first token. ToString always prints its text, and the Create factories use it to choose
    /// the subclass.
    /// </summary>
    private Token name;

    /// <summary>
    /// The second token. It stays null when the one-token constructor is used, and ToString then
    /// prints the name alone.
    /// </summary>
    private Token value;

    public CssActionBase(Token A_0)
    {
        name = A_0;
    }

    public CssActionBase(Token A_0, Token A_1)
    {
        name = A_0;
        value = A_1;
    }

    /// <summary>
    /// Produces "(name)" for a one-token instance, or "(name value)" when a value token is present;
    /// for example, name "width" with value "100px" prints "(width 100px)".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("(");
        stringBuilder.Append(name.Value);
        if (value != null)
        {
            stringBuilder.AppendFormat(" {0}", value.Value);
        }
        stringBuilder.Append(")");
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Matches the lowercased keyword against "any", "aural", "print" and "projection", so "PRINT"
    /// and "print" build the same instance. Any other text throws, carrying the offending token.
    /// </summary>
    public static CssActionBase Create(Token A_0)
    {
        string text;
        if ((text = A_0.Value.ToLower()) != null)
        {
            if (text == "any")
            {
                return new CountCondition(A_0);
            }
            if (text == "aural")
            {
                return new ValueCondition(A_0);
            }
            if (text == "print")
            {
                return new ValueEqualityRule(A_0);
            }
            if (text == "projection")
            {
                return new ValueMatcher(A_0);
            }
        }
        throw new UnexpectedTokenException(A_0);
    }

    /// <summary>
    /// Looks up the lowercased name in SymbolTables.MediaFeatureIndex, and a switch over indexes 0
    /// to 24 turns the result into a subclass. A name missing from the table, or an index outside 0
    /// to 24, falls through to the throw below. Several classes here, such as CountCondition and
    /// ValueMatcher, are also built by the one-token factory, using their two-token constructors.
    /// </summary>
    public static CssActionBase Create(Token A_0, Token A_1)
    {
        string text;
        int value;
        if ((text = A_0.Value.ToLower()) != null && SymbolTables.MediaFeatureIndex.TryGetValue(text, out value))
        {
            switch (value)
            {
                case 0:
                    return new WidthEqualCondition(A_0, A_1);
                case 1:
                    return new WidthMaxCondition(A_0, A_1);
                case 2:
                    return new WidthMinCondition(A_0, A_1);
                case 3:
                    return new FitsWidthCondition(A_0, A_1);
                case 4:
                    return new MinimumValueRule(A_0, A_1);
                case 5:
                    return new MinWidthCondition2(A_0, A_1);
                case 6:
                    return new MinWidthCondition(A_0, A_1);
                case 7:
                    return new FitsPrintWidthCondition(A_0, A_1);
                case 8:
                    return new DeviceWidthMinCondition(A_0, A_1);
                case 9:
                    return new ValueCondition(A_0, A_1);
                case 10:
                    return new ValueEqualityRule(A_0, A_1);
                case 11:
                    return new FitsViewWidthCondition(A_0, A_1);
                case 12:
                    return new OrientationMatcher(A_0, A_1);
                case 13:
                    return new AspectRatioCondition(A_0, A_1);
                case 14:
                    return new AspectRatioMatcher(A_0, A_1);
                case 15:
                    return new CssEqualityCondition(A_0, A_1);
                case 16:
                    return new MinimumWidthCondition(A_0, A_1);
                case 17:
                    return new AltWidthEqualsCondition(A_0, A_1);
                case 18:
                    return new MaximumValueRule(A_0, A_1);
                case 19:
                    return new WidthCondition(A_0, A_1);
                case 20:
                    return new WidthEqualsCondition(A_0, A_1);
                case 21:
                    return new CountCondition(A_0, A_1);
                case 22:
                    return new ValueMatcher(A_0, A_1);
                case 23:
                    return new MaximumWidthCondition(A_0, A_1);
                case 24:
                    return new ScanTypeCondition(A_0, A_1);
            }
        }
        throw new UnexpectedTokenException(A_0);
    }
}
