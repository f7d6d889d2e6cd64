/*
 * Sets up an SvgNode whose string lists are filled at construction and whose clip state is held in
 * its own fields. Each inherited list (Segments, Gradients, Patterns, Shapes, Texts, Images,
 * Links, Masks, Fonts, Symbols) becomes an ArrayList of strings returned by PdfNamedAction.b for
 * key 13. The two clip accessors return this instance's fields.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Svg;
using LanvoDex.General.Paper.Svg.Rendering;

internal class SvgPathState : SvgNode
{
    /// <summary>
    /// Backs ClipRule. The constructor leaves it at the enum's default value, and no code in this
    /// class writes it.
    /// </summary>
    private SvgClipRule clipRule;

    /// <summary>
    /// Created once per instance, so every ClipPath2 call returns the same GraphicsPath. Anything a
    /// caller adds to it stays there for later callers.
    /// </summary>
    private GraphicsPath clipPath = new GraphicsPath();

    public SvgPathState()
    {
        // Every call below passes an empty first argument and this key, so the arguments are the
        // same in every call. As far as this code shows, the lists differ only in their lengths.
        var num = 13;

        // Segments gets 5 entries. Like every list here, it is a new ArrayList copied from a
        // temporary array, so a later Add or Remove on it affects only this instance.
        Segments = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        Gradients = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        Patterns = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        Shapes = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        // Texts is the shortest list, with 2 entries.
        Texts = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        Images = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        Links = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        // Masks holds 10 entries.
        Masks = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        // Fonts is by far the longest list, with 59 entries, each produced by the same call as the
        // entries of the other lists.
        Fonts = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
        // Symbols gets 7 entries, the same count as Patterns.
        Symbols = new ArrayList(new[]
        {
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num),
            PdfNamedAction.b("", num)
        });
    }

    /// <summary>
    /// Returns clipRule unchanged. Since this class never assigns it, the result is the field's
    /// default.
    /// </summary>
    public override SvgClipRule ClipRule()
    {
        return clipRule;
    }

    /// <summary>
    /// Returns the live path, not a copy, so a caller that transforms or resets it changes this
    /// node's clip for everyone.
    /// </summary>
    public override GraphicsPath ClipPath2()
    {
        return clipPath;
    }
}
