/// <summary>
/// Picks a readable text color when a run's own color is unset. Callers Push the fill of each
/// nested element on entering it and Pop on leaving it. Resolve returns an explicit color
/// unchanged; otherwise it returns black or white, chosen against the nearest enclosing fill. The
/// contrast test compares one threshold with the fill's luminance or, for shaded textures, with a
/// blend of foreground and background luminance.
/// </summary>
internal class ColorResolver
{
    /// <summary>
    /// Luminance cutoff on a 0 to 1 scale: above it text becomes black, at or below it white. Pure
    /// red scores 0.3 and gets black; pure blue scores 0.11 and gets white.
    /// </summary>
    private const float DarkThreshold = 0.238f;
    private static readonly System.Drawing.Color defaultBackground;
    private readonly System.Collections.Stack shadings = new System.Collections.Stack();
    static ColorResolver()
    {
        ColorResolver.defaultBackground = System.Drawing.Color.White;
    }
    internal ColorResolver()
    {
        // The null bottom entry gives Peek something to return while Pops match Pushes, and
        // Resolve falls back to black when it reaches it.
        this.shadings.Push(null);
    }
    internal void Push(FillSource2 A_0)
    {
           // Without a fill the current top is pushed again, so an unfilled element inherits its
           // parent's fill and the matching Pop stays balanced.
           this.shadings.Push(HasFill(A_0) ? A_0 : this.shadings.Peek());
    }
    internal void Pop()
    {
        this.shadings.Pop();
    }
    internal System.Drawing.Color Resolve(System.Drawing.Color A_0)
    {
        if (!A_0.IsEmpty)
        {
            return A_0;
        }
        FillSource2 a = (FillSource2) this.shadings.Peek();
        if (a != null)
        {
            return ContrastColor(a);
        }
        return System.Drawing.Color.Black;
    }
    internal static System.Drawing.Color ValueOrWhite(System.Drawing.Color A_0)
    {
        return ((A_0.IsEmpty) ? ColorResolver.defaultBackground : A_0);
    }
    internal static System.Drawing.Color ValueOrBlack(System.Drawing.Color A_0)
    {
        return ((A_0.IsEmpty) ? System.Drawing.Color.Black : A_0);
    }
    private static System.Drawing.Color ContrastColor(FillSource2 A_0)
    {
        WelriTec.TextureStyle texture = A_0.Texture;
        if (texture == WelriTec.TextureStyle.TextureNone || texture == WelriTec.TextureStyle.TextureNil)
        {
            System.Drawing.Color background = A_0.BackColor;
            if (background.IsEmpty)
            {
                return System.Drawing.Color.Black;
            }
            if (Luminance(A_0.BackColor) > DarkThreshold)
            {
                return System.Drawing.Color.Black;
            }
            return System.Drawing.Color.White;
        }
        // Patterned textures get black text without any luminance test.
        if (FieldFormatter.IsPattern(texture))
        {
            return System.Drawing.Color.Black;
        }
        // The shade is used as the foreground fraction. With shade 0.25, black foreground and
        // white background the blend is 0 * 0.25 + 1.0 * 0.75 = 0.75, which is above the
        // threshold, so the result is black.
        float shade = (float) FieldFormatter.GetShadePercent(texture);
        System.Drawing.Color foreground = ValueOrBlack(A_0.ForeColor);
        float foregroundPart = Luminance(foreground) * shade;
        float rest = 1f - shade;
        System.Drawing.Color backColor = ValueOrWhite(A_0.BackColor);
        float backgroundPart = Luminance(backColor) * rest;
        if ((foregroundPart + backgroundPart) > DarkThreshold)
        {
            return System.Drawing.Color.Black;
        }
        return System.Drawing.Color.White;
    }
    private static bool HasFill(FillSource2 A_0)
    {
        if (A_0 == null)
        {
            return false;
        }
        return A_0.HasFill;
    }
    private static float Luminance(System.Drawing.Color A_0)
    {
        // The weights 0.3, 0.59 and 0.11 sum to 1, so white scores 1.0 and black 0.
        float red = (float) ((0.3f * A_0.R) / ((float) 0xff));
        float green = (float) ((0.59f * A_0.G) / ((float) 0xff));
        return (red + green + ((float) ((0.11f * A_0.B) / ((float) 0xff))));
    }
}
