internal interface IRuleApplier
{
    /// <summary>
    /// Both flags are ref parameters, so the caller sees any value an implementation assigns to
    /// them, including a change to only one of them.
    /// </summary>
    void Apply(RuleContext context, NamedNode node, ref bool handled, ref bool stop);
    void Apply(RuleContext context, NamedNode node, string value);
}

internal interface IFlushable
{
    void Flush();
}

internal interface ILookupService
{
    IRemoteEntity Lookup(string key);
}

internal interface ITextScanner
{
    /// <summary>
    /// The position is a ref parameter, so the caller's index moves by however much the
    /// implementation advances it.
    /// </summary>
    bool Scan(char current, char[] buffer, ref int position, int length);
    byte[] Scan(out byte marker);
    bool Scan();
    bool Scan(char current);
}
