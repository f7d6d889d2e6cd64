/*
 * Produces names made of six random letters A through Z followed by a fixed decoded suffix.
 * GenerateNameWithSuffix appends the caller's text after that. Both use one shared Random created
 * at type initialization.
 */
using System.Text;

internal class RandomNameGenerator
{
    private static System.Random random;

    static RandomNameGenerator()
    {
        random = new System.Random();
    }

    public static string GenerateNameWithSuffix(string A_0)
    {
        return (GenerateRandomName() + A_0);
    }

    public static string GenerateRandomName()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < 6; i++)
        {
            // NextDouble is below 1, so the value lies in [65, 91) and the cast truncates it to
            // 'A' through 'Z'.
            builder.Append((char) ((random.NextDouble() * 26.0) + 65.0));
        }
        builder.Append(LanvoDex.Actions.PdfNamedAction.b("9\x0013\x0007\x0014~l~", 0x12));
        return builder.ToString();
    }
}
