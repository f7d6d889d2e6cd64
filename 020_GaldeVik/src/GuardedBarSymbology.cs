/*
 * Builds a shared ChecksumSymbology. The constructor copies seven fixed int rows into the
 * BarPatternList that Elements returns, one sprᤷ per row, and passes the first entry with three
 * floats to ᜀ. It then refills pw, px, ᜑ, ᜋ, ᜏ and py, the last with ten six-width patterns. The
 * size overrides return fixed values, with ExtraWidth and TrailerWidth giving -1.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GaldeVik.WebUI;

internal partial class GuardedBarSymbology : ChecksumSymbology
{
    /// <summary>
    /// The first call builds the object, and later calls return that same object while instance
    /// stays set.
    /// </summary>
    internal static GuardedBarSymbology GetInstance()
    {
        if (instance == null)
        {
            instance = new GuardedBarSymbology();
        }
        return instance;
    }

    [SpecialName]
    internal override BarPatternList Elements()
    {
        return elements;
    }

    private GuardedBarSymbology()
    {
        int[][] source;
        int i;
        // The array length 7 and the loop bound below must agree. A row added without raising the
        // bound never reaches elements, and shortening the array makes source[i] throw
        // IndexOutOfRangeException.
        int[][] table = new int[7][];
        table[0] = new int[] { 0x11, 5, 2, 2, 1, 1, 1, 1 };
        // table[1] and table[2] each hold ten values, the same count as the py patterns below, and
        // table[3] and table[5] hold the same value.
        table[1] = new int[] { -1523264250, -1521101789, -1521101561, 42819464, 42819692, 44982151, 435213574, 1999134827, 2001297288, 2001297516 };
        int[] row = new int[10];
        row[0] = 0x36;
        row[1] = 0x35;
        row[2] = 0x34;
        row[3] = 0x33;
        row[4] = 50;
        row[5] = 0x31;
        row[6] = 0x30;
        row[7] = 0x39;
        row[8] = 0x38;
        row[9] = 0x37;
        table[2] = row;
        table[3] = new int[] { 44982152 };
        table[4] = new int[] { 0x80 };
        table[5] = new int[] { 44982152 };
        table[6] = new int[] { 0x81 };
        source = table;
        elements = new BarPatternList();
        for (i = 0; i < 7; i++)
        {
            elements.Add(new sprᤷ());
            elements.ᜀ(i).AddRange(source[i]);
        }
        ᜀ(elements.ᜀ(0), 6f, 2f, 6f);
        pw().Clear();
        // pw and px get the same pattern, six widths summing to 8.
        pw().Add(new sprᤷ(new int[] { 3, 1, 1, 1, 1, 1 }));
        px().Clear();
        px().Add(new sprᤷ(new int[] { 3, 1, 1, 1, 1, 1 }));
        ᜑ().Clear();
        ᜑ().Add(BarCodeHtmlHelper.b("", 0));
        ᜋ().Clear();
        ᜋ().Add(BarCodeHtmlHelper.b("", 0));
        // ᜏ gets ten entries, the same count as py, each built by the same call with the same
        // arguments.
        ᜏ().Clear();
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        ᜏ().Add(BarCodeHtmlHelper.b("", 0));
        py().Clear();
        // Each pattern has six widths, four 1s and two 3s, summing to 10 and ending in 1. Six is
        // the value both BarCount and CharacterWidth return.
        py().Add(new sprᤷ(new int[] { 1, 1, 3, 3, 1, 1 }));
        py().Add(new sprᤷ(new int[] { 3, 1, 1, 1, 3, 1 }));
        py().Add(new sprᤷ(new int[] { 1, 3, 1, 1, 3, 1 }));
        py().Add(new sprᤷ(new int[] { 3, 3, 1, 1, 1, 1 }));
        py().Add(new sprᤷ(new int[] { 1, 1, 3, 1, 3, 1 }));
        py().Add(new sprᤷ(new int[] { 3, 1, 3, 1, 1, 1 }));
        py().Add(new sprᤷ(new int[] { 1, 3, 3, 1, 1, 1 }));
        py().Add(new sprᤷ(new int[] { 1, 1, 1, 3, 3, 1 }));
        py().Add(new sprᤷ(new int[] { 3, 1, 1, 3, 1, 1 }));
        py().Add(new sprᤷ(new int[] { 1, 3, 1, 3, 1, 1 }));
    }

    [SpecialName]
    internal override int BarCount()
    {
        return 6;
    }

    [SpecialName]
    internal override int GuardWidth()
    {
        return 5;
    }

    [SpecialName]
    internal override int CharacterWidth()
    {
        return 6;
    }

    [SpecialName]
    internal override int ExtraWidth()
    {
        return -1;
    }

    [SpecialName]
    internal override int TrailerWidth()
    {
        return -1;
    }

    [SpecialName]
    internal override SymbolFlag Mode()
    {
        return SymbolFlag.Matrix2of5;
    }
}
