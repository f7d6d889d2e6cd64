/// <summary>
/// Measures a text run's width with metrics reached through the run and multiplies it by a fixed
/// scale. GetExtraCharSpacing divides the added width, width × (scale − 1), by the count from
/// sprᰡ.ᜀ. It returns 0 when arj.ᜋ rejects the text.
/// </summary>
internal class TextScaleMeasurer : sprℨ
{
    private readonly double scale;

    public TextScaleMeasurer(double value)
    {
        scale = value;
    }

    public double GetScaledWidth(sprᾱ textRun)
    {
        string text = textRun.ToString();
        sprᲯ metrics = textRun.ᜏ().ᜀ().ᜃ();
        double result = metrics.ᜁ(text);
        result *= scale;
        return result;
    }

    double sprℨ.ᜀ(sprᾱ textRun)
    {
        return GetScaledWidth(textRun);
    }

    public double GetExtraCharSpacing(sprᾱ textRun)
    {
        string text = textRun.ToString();
        if (!arj.ᜋ(text))
        {
            return 0.0;
        }
        sprᲯ metrics = textRun.ᜏ().ᜀ().ᜃ();
        double width = metrics.ᜁ(text);
        int count = sprᰡ.ᜀ(text);
        return width * (scale - 1.0) / count;
    }
}
