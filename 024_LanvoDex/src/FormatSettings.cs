/*
 * An EffectList with no members of its own, created empty by a parameterless constructor.
 */
using spr༵;

internal class FormatSettings : EffectList
{
    // Methods
    public FormatSettings()
    {
    }
}
