using System.Drawing;
using System.Linq;

// Test data: draws Code 39, Code 93, Code 11, MSI, EAN-8 and Codabar symbols from the bar/space widths their standards give.
static class StandardImages
{
    const string Code39Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%*";
    // Nine elements per character, bit set = wide.
    static readonly int[] Code39Bits = { 0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064, 0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C, 0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016, 0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8, 0x0A2, 0x08A, 0x02A, 0x094 };
    const string Code93Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
    static readonly string[] Code93Widths = "131112 111213 111312 111411 121113 121212 121311 111114 131211 141111 211113 211212 211311 221112 221211 231111 112113 112212 112311 122112 132111 111123 111222 111321 121122 131121 212112 212211 211122 211221 221121 222111 112122 112221 122121 123111 121131 311112 311211 321111 112131 113121 211131".Split(' ');

    internal static Bitmap Code39(string text)
    {
        string widths = string.Join("1", ("*" + text + "*").Select(c =>
            string.Concat(Enumerable.Range(0, 9).Select(b => ((Code39Bits[Code39Chars.IndexOf(c)] >> (8 - b)) & 1) == 1 ? '3' : '1'))));
        return Draw(widths);
    }

    // Start, data, the C and K check characters (weights up to 20 and 15, modulo 47), stop and bar.
    internal static Bitmap Code93(string text)
    {
        var values = text.Select(c => Code93Chars.IndexOf(c)).ToList();
        foreach (int maxWeight in new[] { 20, 15 })
            values.Add(values.Select((v, i) => v * ((values.Count - 1 - i) % maxWeight + 1)).Sum() % 47);
        return Draw("111141" + string.Concat(values.Select(v => Code93Widths[v])) + "1111411");
    }

    // Five elements per character (bit set = wide) and a narrow gap; the C check (weights up to 10,
    // modulo 11), plus K (weights up to 9) from ten characters on. offset spoils the C check.
    internal static Bitmap Code11(string text, int offset = 0)
    {
        var values = text.Select(c => c == '-' ? 10 : c - '0').ToList();
        values.Add((values.Select((v, i) => v * ((values.Count - 1 - i) % 10 + 1)).Sum() + offset) % 11);
        if (text.Length >= 10)
            values.Add(values.Select((v, i) => v * ((values.Count - 1 - i) % 9 + 1)).Sum() % 11);
        var bits = new[] { 1, 17, 9, 24, 5, 20, 12, 3, 18, 16, 4, 6 };
        return Draw(string.Join("1", new[] { 11 }.Concat(values).Concat(new[] { 11 }).Select(v =>
            string.Concat(Enumerable.Range(0, 5).Select(b => ((bits[v] >> (4 - b)) & 1) == 1 ? '2' : '1')))));
    }

    // Start 21, four bits per digit (0 = 12, 1 = 21), stop 121; the check digit is passed in.
    internal static Bitmap Msi(string digits)
    {
        return Draw("21" + string.Concat(digits.Select(d => string.Concat(Enumerable.Range(0, 4).Select(b => (((d - '0') >> (3 - b)) & 1) == 1 ? "21" : "12")))) + "121");
    }

    // Guards 111, 11111, 111 around four left and four right digits (the same widths on both sides).
    internal static Bitmap Ean8(string digits)
    {
        var widths = "3211 2221 2122 1411 1132 1231 1114 1312 1213 3112".Split(' ');
        return Draw("111" + string.Concat(digits.Take(4).Select(d => widths[d - '0'])) + "11111" + string.Concat(digits.Skip(4).Select(d => widths[d - '0'])) + "111");
    }

    // Seven elements per character (bit set = wide), narrow gaps; start and stop are among A B C D.
    internal static Bitmap Codabar(string text)
    {
        const string chars = "0123456789-$:/.+ABCD";
        var bits = "0000011 0000110 0001001 1100000 0010010 1000010 0100001 0100100 0110000 1001000 0001100 0011000 1000101 1010001 1010100 0010101 0011010 0101001 0001011 0001110".Split(' ');
        return Draw(string.Join("1", text.Select(c => string.Concat(bits[chars.IndexOf(c)].Select(b => b == '1' ? '3' : '1')))));
    }

    static Bitmap Draw(string widths)
    {
        var bitmap = new Bitmap((widths.Sum(w => w - '0') + 40) * 2, 60);
        using (var g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);
            int x = 40;
            bool bar = true;
            foreach (char w in widths)
            {
                if (bar) g.FillRectangle(Brushes.Black, x, 5, (w - '0') * 2, 50);
                x += (w - '0') * 2;
                bar = !bar;
            }
        }
        return bitmap;
    }
}
