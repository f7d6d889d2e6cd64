/*
 * Builds a shared symbology whose protected constructor hands BarSymbology a fixed int array and
 * three floats. It then fills the pw, ᜍ, px, ᜏ and ᜑ lists and appends ᜏ and then ᜑ to py.
 * CompactBarPatternSymbology and StandardBarSymbology run this constructor before their own
 * bodies, so whatever it leaves in the lists is their starting state. The remaining overrides
 * return fixed sizes.
 */
using System.Runtime.CompilerServices;

internal partial class ExtendedBarPatternSymbology : BarSymbology
{
    [SpecialName]
    internal override SymbolFlag Mode()
    {
        return SymbolFlag.ModeB;
    }

    /// <summary>
    /// The first call builds the object, and later calls return that same object while instance
    /// stays set.
    /// </summary>
    internal static ExtendedBarPatternSymbology GetInstance()
    {
        if (instance == null)
        {
            instance = new ExtendedBarPatternSymbology();
        }
        return instance;
    }

    /// <summary>
    /// This int array differs from the one BasicBarPatternSymbology passes only in its first value,
    /// 0x3b instead of 0x2b.
    /// </summary>
    protected internal ExtendedBarPatternSymbology() : base(new int[] { 
        0x3b, 4, 1, 3, 3, 3, 3, 3
     }, 4f, 1.7f, 5.2f)
    {
        pw().Clear();
        pw().Add(new sprᤷ(new int[] { 1, 1, 1 }));
        ᜍ().Clear();
        ᜍ().Add(new sprᤷ(new int[] { 1, 1, 1, 1, 1 }));
        px().Clear();
        px().Add(new sprᤷ(new int[] { 1, 1, 1 }));
        // Each of these twenty patterns has four widths summing to 7. The first ten are the same,
        // in the same order, as the ten that ᜑ gets.
        ᜏ().Clear();
        ᜏ().Add(new sprᤷ(new int[] { 3, 2, 1, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 2, 2, 2, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 2, 1, 2, 2 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 4, 1, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 1, 3, 2 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 2, 3, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 1, 1, 4 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 3, 1, 2 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 2, 1, 3 }));
        ᜏ().Add(new sprᤷ(new int[] { 3, 1, 1, 2 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 1, 2, 3 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 2, 2, 2 }));
        ᜏ().Add(new sprᤷ(new int[] { 2, 2, 1, 2 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 1, 4, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 2, 3, 1, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 1, 3, 2, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 4, 1, 1, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 2, 1, 3, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 3, 1, 2, 1 }));
        ᜏ().Add(new sprᤷ(new int[] { 2, 1, 1, 3 }));
        ᜑ().Clear();
        ᜑ().Add(new sprᤷ(new int[] { 3, 2, 1, 1 }));
        ᜑ().Add(new sprᤷ(new int[] { 2, 2, 2, 1 }));
        ᜑ().Add(new sprᤷ(new int[] { 2, 1, 2, 2 }));
        ᜑ().Add(new sprᤷ(new int[] { 1, 4, 1, 1 }));
        ᜑ().Add(new sprᤷ(new int[] { 1, 1, 3, 2 }));
        ᜑ().Add(new sprᤷ(new int[] { 1, 2, 3, 1 }));
        ᜑ().Add(new sprᤷ(new int[] { 1, 1, 1, 4 }));
        ᜑ().Add(new sprᤷ(new int[] { 1, 3, 1, 2 }));
        ᜑ().Add(new sprᤷ(new int[] { 1, 2, 1, 3 }));
        ᜑ().Add(new sprᤷ(new int[] { 3, 1, 1, 2 }));
        // The entries are appended in order, ᜏ's twenty before ᜑ's ten, so changing either list or
        // the loop order shifts which pattern sits at each position.
        foreach (sprᤷ pattern2 in ᜏ())
        {
            py().Add(pattern2);
        }
        foreach (sprᤷ pattern2 in ᜑ())
        {
            py().Add(pattern2);
        }
    }

    [SpecialName]
    internal override int BarCount()
    {
        return 3;
    }

    [SpecialName]
    internal override int ElementCount()
    {
        return 5;
    }

    [SpecialName]
    internal override int GuardWidth()
    {
        return 3;
    }

    [SpecialName]
    internal override int CharacterWidth()
    {
        // Equals the four widths in every ᜏ and ᜑ pattern.
        return 4;
    }

    [SpecialName]
    internal override int ExtraWidth()
    {
        return 7;
    }

    [SpecialName]
    internal override int TrailerWidth()
    {
        return 4;
    }
}
