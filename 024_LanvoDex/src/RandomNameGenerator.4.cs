/// <summary>
/// Builds names of six random capital letters, because NextDouble * 26 + 65 truncates to codes 65
/// through 90, followed by a fixed string from PdfNamedAction.b; GenerateNameWithSuffix appends the
/// caller's suffix. One static Random, created once, serves every call.
/// </summary>
internal class RandomNameGenerator {
    private static System.Random random;

    static RandomNameGenerator() {
        random = new System.Random();
    }

    public static string GenerateNameWithSuffix(string suffix) {
        return GenerateName() + suffix;
    }

    public static string GenerateName() {
        System.Text.StringBuilder builder;
        builder = new System.Text.StringBuilder();
        for (int i = 0; i < 6; i++) {
            builder.Append(((char)(((ushort)((random.NextDouble() * 26) + 65)))));
        }
        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        return builder.ToString();
    }
}
