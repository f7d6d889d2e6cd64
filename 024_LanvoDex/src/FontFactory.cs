/*
 * The CreateFont overloads all funnel into the five-argument form, which asks the derived class's
 * CreateBaseFont for an ActionContext and wraps it with size and style in a FontMetrics; a missing
 * variant becomes null and a missing base style reuses the requested style.
 */
using System.Drawing;

/// <summary>
/// Resource providers must derive from this class.
/// </summary>
internal abstract class FontFactory
{
    public abstract ActionContext CreateBaseFont(string name, FontStyle style, string variant);

    public FontMetrics CreateFont(string name, float size, FontStyle style)
    {
        return this.CreateFont(name, size, style, null);
    }

    public FontMetrics CreateFont(string name, float size, FontStyle style, string variant)
    {
        return this.CreateFont(name, size, style, variant, style);
    }

    public FontMetrics CreateFont(string name, float size, FontStyle style, string variant, FontStyle baseStyle)
    {
        return new FontMetrics(size, style, this.CreateBaseFont(name, baseStyle, variant));
    }
}
