using System.Collections.Generic;
using System.Drawing;

// Test data: draws a Code 128 (set B) symbol from the widths the standard gives for each code.
static class Code128Image
{
    static readonly string[] Widths = ("212222 222122 222221 121223 121322 131222 122213 122312 132212 221213 221312 231212 112232 122132 122231 113222 123122 123221 223211 221132 221231 213212 223112 312131 311222 321122 321221 312212 322112 322211 212123 212321 232121 111323 131123 131321 112313 132113 132311 211313 231113 231311 112133 112331 132131 113123 113321 133121 313121 211331 231131 213113 213311 213131 311123 311321 331121 312113 312311 332111 314111 221411 431111 111224 111422 121124 121421 141122 141221 112214 112412 122114 122411 142112 142211 241211 221114 413111 241112 134111 111242 121142 121241 114212 124112 124211 411212 421112 421211 212141 214121 412121 111143 111341 131141 114113 114311 411113 411311 113141 114131 311141 411131 211412 211214 211232 2331112").Split(' ');

    internal static Bitmap Draw(string text)
    {
        var codes = new List<int> { 104 };
        foreach (char c in text) codes.Add(c - 32);
        int sum = 104;
        for (int i = 1; i < codes.Count; i++) sum += codes[i] * i;
        codes.Add(sum % 103);
        codes.Add(106);
        string widths = string.Concat(codes.ConvertAll(c => Widths[c]));
        int total = 0;
        foreach (char w in widths) total += w - '0';
        var bitmap = new Bitmap((total + 20) * 2, 60);
        using (var g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);
            int x = 20;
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
