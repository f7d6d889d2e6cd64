internal
partial class EnumTextConverter2
{
/// <summary>
/// Matches by exact, case-sensitive equality against three literals; null or any unmatched text
/// returns Default rather than throwing.
/// </summary>
internal static ConverterMode ParseKind3(string value)
{
    if (value == "拥ࢮ؈͊怒賰ࡲᔴቶ")
    {
        return
        ConverterMode
        .
        Standard
        ;
    }
    if (value == "拥ࢮ戨賒ᅴ")
    {
        return
        ConverterMode
        .
        Extended
        ;
    }
    // The previous literal is a prefix of this one, but since comparison is whole-string equality,
    // test order does not affect the result.
    if (value == "拥ࢮ戨賒ᅴ؜ِ")
    {
        return
        ConverterMode
        .
        Default
        ;
    }
    return ConverterMode.Default;
}

/// <summary>
/// Casts of undefined integers to ConverterMode miss every case and reach the final return.
/// </summary>
internal static string DescribeOutcome(ConverterMode mode)
{
    switch(mode)
    {
    case ConverterMode.Default:
    
        return "뢨";
    
    case ConverterMode.Standard:
    
        return "拥ࢮ؈͊怒賰ࡲᔴቶ";
    
    case ConverterMode.Extended:
    
        return "戨賒ᅴ";
    
    }
    return "뢨";
}
/// <summary>
/// Same exact matching; null or unknown text yields None.
/// </summary>
internal static LookupOutcome ResolveLookup(string value)
{
    if (value == "Ⴐ㳒਌")
    {
        return LookupOutcome.Matched;
    }
    if (value == "Ⴐ㳒⯔赶")
    {
        return LookupOutcome.MatchedAll;
    }
    return LookupOutcome.None;
}
internal static string DescribeLookup(LookupOutcome outcome)
{
    switch(outcome)
    {
    case LookupOutcome.None:
    
        return "뢨";
    
    // Matched and MatchedAll return exactly the strings ResolveLookup accepts, so those two
    // outcomes round-trip.
    case LookupOutcome.Matched:
    
        return "Ⴐ㳒਌";
    
    case LookupOutcome.MatchedAll:
    
        return "Ⴐ㳒⯔赶";
    
    }
    return "뢨";
}
}
