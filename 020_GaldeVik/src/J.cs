/// <summary>
/// Encodes a digit string as a start pattern, one pattern for each of up to 13 digits, a pattern
/// for a modulo-10 check digit, and a stop pattern. The two sizing overrides each read a
/// measurement and keep it if it lies in a set range, or use a default otherwise. They convert the
/// value with sprᣗ.ᜅ in inches and pass the result to ᜠ(). The static constructor builds all
/// patterns once, and they are indexed by digit value.
/// </summary>
internal class spr᜔ : sprᡄ
{
    private static string startPattern;
    private static string stopPattern;
    private static string[] digitPatterns;

    internal spr᜔(sprb A_0) : base(A_0)
    {
    }

    internal override void ᜂ()
    {
        float value = sprᣗ.ᜀ(nl().ᜮ(), nl().ael().ᜄ(), nl().ᝇ());
        System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Inch;
        // Values outside 0.015 to 0.025 fall back to 0.02. Adding 0.5 rounds the result, because
        // the cast alone would truncate it.
        if (value < 0.015f || value > 0.025f)
        {
            ᜠ().ᜄ((int)(sprᣗ.ᜅ(unit, nl().ael().ᜄ(), 0.02f) + 0.5));
            return;
        }

        ᜠ().ᜄ((int)(sprᣗ.ᜅ(unit, nl().ael().ᜄ(), value) + 0.5));
    }

    internal override void ᜀ()
    {
        float num = sprᣗ.ᜀ(nl().ᜮ(), nl().ael().ᜀ(), nl().aev());
        System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Inch;
        // Unlike ᜂ, both results here are truncated rather than rounded. The first value uses the
        // range 0.115 to 0.135 with a default of 0.125, and the second uses 0.04 to 0.06 with a
        // default of 0.05.
        if (num < 0.115f || num > 0.135f)
        {
            ᜠ().ᜃ((int)sprᣗ.ᜅ(unit, nl().ael().ᜀ(), 0.125f));
        }
        else
        {
            ᜠ().ᜃ((int)sprᣗ.ᜅ(unit, nl().ael().ᜀ(), num));
        }

        float num2 = sprᣗ.ᜀ(nl().ᜮ(), nl().ael().ᜀ(), nl().ard());
        if (num2 < 0.04f || num2 > 0.06f)
        {
            ᜠ().ᜁ((int)sprᣗ.ᜅ(unit, nl().ael().ᜀ(), 0.05f));
            return;
        }

        ᜠ().ᜁ((int)sprᣗ.ᜅ(unit, nl().ael().ᜀ(), num2));
    }

    internal override string ᜀ(string A_0)
    {
        string result;
        try
        {
            A_0 = sprᤗ.ᜀ(A_0, sprᤗ.xb);
            string text = "";
            string text3 = "";
            text += startPattern;
            int num = 0;
            int num6 = 0;
            int count = 0;
            string text2 = A_0;
            for (int i = 0; i < text2.Length; i++)
            {
                char c = text2[i];
                text3 += c;
                // Subtracting 48 maps '0' to '9' onto indexes 0 to 9. Any other character indexes
                // outside digitPatterns, and the catch below handles the exception.
                num6 = c - 48;
                num += num6;
                text += digitPatterns[num6];
                count++;
                if (count >= 13)
                {
                    break;
                }
            }

            // A digit sum of 26 gives (10 - 6) % 10 = 4. A sum of 30 gives 0 rather than 10,
            // because of the outer modulo.
            int num5 = (10 - num % 10) % 10;
            ᜇ(text3);
            ᜆ(num5.ToString());
            text = text + digitPatterns[num5] + stopPattern;
            result = text;
        }
        catch
        {
            // Any exception during encoding returns an empty string rather than a partly built
            // pattern.
            result = "";
        }

        return result;
    }

    static spr᜔()
    {
        int length = 15;
        startPattern = GaldeVik.WebUI.BarCodeHtmlHelper.b("", length);
        stopPattern = GaldeVik.WebUI.BarCodeHtmlHelper.b("", length);
        digitPatterns = new string[]
        {
            GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length), GaldeVik.WebUI.BarCodeHtmlHelper.b("", length)
        };
    }
}
