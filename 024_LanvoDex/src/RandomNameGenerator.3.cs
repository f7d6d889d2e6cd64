/*
 * Builds names from six random uppercase letters plus a fixed string from PdfNamedAction.b,
 * optionally followed by a suffix; one static Random serves every call.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class RandomNameGenerator
{
    private static Random random;

    static RandomNameGenerator()
    {
        random = new Random();
    }

    public static string GenerateName(string suffix)
    {
        return (GenerateName() + suffix);
    }

    public static string GenerateName()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < 6; i++)
        {
            // NextDouble is below 1, so the product truncates to 0 through 25 and adding 0x41
            // gives 'A' through 'Z'.
            builder.Append((char) (((ushort) (random.NextDouble() * 26.0)) + 0x41));
        }
        builder.Append(PdfNamedAction.b("", 9));
        return builder.ToString();
    }
}
