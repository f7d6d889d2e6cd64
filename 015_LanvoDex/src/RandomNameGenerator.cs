/*
 * Builds names of six random letters from 'A' to 'Z' followed by the string from
 * PdfNamedAction.b("", 1), optionally with a caller's suffix; one Random, created once, serves
 * every call.
 */
using System;
using System.Text;

internal class RandomNameGenerator
{
    private static System.Random random;

    static RandomNameGenerator()
    {
        random = new System.Random();
    }

    public static string GenerateNameWithSuffix(string suffix)
    {
        return GenerateRandomName() + suffix;
    }

    public static string GenerateRandomName()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < 6; i++)
        {
            // NextDouble is below 1, so the value falls from 65 to under 91 and truncates to a
            // letter code from 65 to 90.
            builder.Append((char)(ushort)(random.NextDouble() * 26d + 65d));
        }
        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
        return builder.ToString();
    }
}
