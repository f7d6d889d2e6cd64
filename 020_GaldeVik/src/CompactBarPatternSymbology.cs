/*
 * Takes every pattern list and size from ExtendedBarPatternSymbology through its constructor,
 * which runs before the empty body here, and overrides only Mode. GetInstance hands out one lazily
 * built shared instance.
 */
using System.Runtime.CompilerServices;

internal partial class CompactBarPatternSymbology : ExtendedBarPatternSymbology
{
    [SpecialName]
    internal override SymbolFlag Mode()
    {
        return SymbolFlag.ModeC;
    }

    internal static CompactBarPatternSymbology GetInstance()
    {
        if (instance == null)
        {
            instance = new CompactBarPatternSymbology();
        }
        return instance;
    }

    protected internal CompactBarPatternSymbology()
    {
    }
}
