/*
 * Builds a shared ChecksumSymbology. The constructor copies seven fixed int rows into the
 * BarPatternList that Elements returns, passes its first entry and three floats to ᜀ, and sets one
 * pattern each in pw and px plus ten eight-width patterns in py. ResolveWidth gives the characters
 * \x80 and \x81 fixed widths and leaves every other character to ps. The other overrides return
 * fixed sizes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal partial class TwoWidthSymbology : ChecksumSymbology
{
    /// <summary>
    /// The first call builds the object, and later calls return that same object while instance
    /// stays set.
    /// </summary>
    internal static TwoWidthSymbology GetInstance()
    {
        if (instance == null)
        {
            instance = new TwoWidthSymbology();
        }
        return instance;
    }

    [SpecialName]
    internal override BarPatternList Elements()
    {
        return elements;
    }

    private TwoWidthSymbology()
    {
        int[][] source;
        int i;
        // This uses the same seven-row layout as GuardedBarSymbology with other values. The loop
        // bound 7 must stay equal to the array length.
        int[][] table = new int[7][];
        table[0] = new int[] { 13, 8, 4, 4, 1, 1, 1, 1 };
        table[1] = new int[] { -1098453424, -1096487116, -1096421581, -325885205, -323918897, -323853362, 1173539136, 1173604671, 1181433307, 1181498842 };
        int[] row = new int[10];
        row[0] = 0x39;
        row[1] = 0x33;
        row[2] = 0x31;
        row[3] = 0x38;
        row[4] = 50;
        row[5] = 0x30;
        row[6] = 0x36;
        row[7] = 0x34;
        row[8] = 0x37;
        row[9] = 0x35;
        table[2] = row;
        table[3] = new int[] { -839272498 };
        // table[4] and table[6] hold 0x80 and 0x81, the two characters ResolveWidth treats
        // specially.
        table[4] = new int[] { 0x80 };
        table[5] = new int[] { -1337219772 };
        table[6] = new int[] { 0x81 };
        source = table;
        elements = new BarPatternList();
        for (i = 0; i < 7; i++)
        {
            elements.Add(new sprᤷ());
            elements.ᜀ(i).AddRange(source[i]);
        }
        ᜀ(elements.ᜀ(0), 6f, 1.8f, 3.2f);
        pw().Clear();
        pw().Add(new sprᤷ(new int[] { 2, 1 }));
        px().Clear();
        px().Add(new sprᤷ(new int[] { 1, 2, 1 }));
        py().Clear();
        // Each pattern is four pairs, each pair either 1,2 or 2,1, so every pattern has eight
        // widths summing to 12. Eight is the value CharacterWidth returns.
        py().Add(new sprᤷ(new int[] { 1, 2, 1, 2, 1, 2, 1, 2 }));
        py().Add(new sprᤷ(new int[] { 1, 2, 1, 2, 1, 2, 2, 1 }));
        py().Add(new sprᤷ(new int[] { 1, 2, 1, 2, 2, 1, 1, 2 }));
        py().Add(new sprᤷ(new int[] { 1, 2, 1, 2, 2, 1, 2, 1 }));
        py().Add(new sprᤷ(new int[] { 1, 2, 2, 1, 1, 2, 1, 2 }));
        py().Add(new sprᤷ(new int[] { 1, 2, 2, 1, 1, 2, 2, 1 }));
        py().Add(new sprᤷ(new int[] { 1, 2, 2, 1, 2, 1, 1, 2 }));
        py().Add(new sprᤷ(new int[] { 1, 2, 2, 1, 2, 1, 2, 1 }));
        py().Add(new sprᤷ(new int[] { 2, 1, 1, 2, 1, 2, 1, 2 }));
        py().Add(new sprᤷ(new int[] { 2, 1, 1, 2, 1, 2, 2, 1 }));
    }

    [SpecialName]
    internal override int BarCount()
    {
        return 2;
    }

    [SpecialName]
    internal override int GuardWidth()
    {
        return 3;
    }

    [SpecialName]
    internal override int CharacterWidth()
    {
        return 8;
    }

    [SpecialName]
    internal override SymbolFlag Mode()
    {
        return SymbolFlag.Msi;
    }

    [SpecialName]
    internal override int Offset()
    {
        return 0;
    }

    /// <summary>
    /// '\x0080' returns 2 and '\x0081' returns 3, while '7' or any other character returns whatever
    /// ps gives. The values 2 and 3 equal the number of widths in the pw and px patterns.
    /// </summary>
    internal override int ResolveWidth(char character)
    {
        switch (character)
        {
            case '\x0080':
                return 2;

            case '\x0081':
                return 3;
        }
        return ps();
    }

    [SpecialName]
    internal override int LeadingWidth()
    {
        return 3;
    }

    [SpecialName]
    internal override int SpaceWidth()
    {
        return 2;
    }
}
