/// <summary>
/// Subclasses supply the mode, start and stop bar counts, and Encode. The helpers here derive
/// element counts, check quiet zones and reduce patterns to N and W.
/// </summary>
internal abstract class SymbologyBase
{
    protected SymbologyBase()
    {
    }

    internal abstract EncodingMode Mode { get; }

    internal abstract int StartBarCount { get; }

    internal abstract int StopBarCount { get; }

    internal abstract string Encode(string text);

    internal virtual int StartElementCount
    {
        // For example, two start bars give three elements.
        get { return StartBarCount * 2 - 1; }
    }

    internal virtual int StopElementCount
    {
        get { return StopBarCount * 2 - 1; }
    }

    internal virtual int QuietZoneModules
    {
        get { return 0; }
    }

    protected internal virtual bool HasQuietZones(int leftSpace, int rightSpace, int moduleWidth)
    {
        if (QuietZoneModules <= 0)
            return true;
        // With zero modules the check always passes. Otherwise each side needs QuietZoneModules
        // times the module width, so 10 modules of width 2 need 20 on both sides.
        if (leftSpace < QuietZoneModules * moduleWidth)
            return false;
        return rightSpace >= QuietZoneModules * moduleWidth;
    }

    protected string FilterPattern(string pattern)
    {
        if (pattern == null)
            return null;

        string result = "";
        foreach (char character in pattern)
        {
            // Other characters are dropped rather than rejected, so "n-w" becomes "NW".
            char c = char.ToUpper(character);
            if (c == 'N' || c == 'W')
                result = result + c;
        }
        return result;
    }
}
