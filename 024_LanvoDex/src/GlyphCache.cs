/*
 * Supplies a base IGridSampler whose samples, noise and name default to zero or empty, and whose
 * Height returns the stored LineHeight. The static BuildGlyph first checks the GlyphFont that is
 * stored in the shared FontCache under key 0. On a miss it builds a CachedGlyph from the source's
 * outline and run bounds, then stores it in that font when one is present.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GlyphCache : IGridSampler
{
  public Hashtable Entries = new Hashtable();
  public Hashtable Lookup = new Hashtable();
  internal Hashtable Outlines = new Hashtable();
  internal Hashtable Bounds = new Hashtable();
  /// <summary>
  /// Stays at -1 until something assigns it, and Height returns this value unchanged.
  /// </summary>
  internal float LineHeight = -1f;
  internal float Baseline = -1f;
  public string FontName = "";
  public string Title = "";
  public const float DefaultSize = 8f;
  /// <summary>
  /// Shared by all instances and created once in the static constructor. BuildGlyph reads only the
  /// entry under the boxed int key 0.
  /// </summary>
  internal static readonly IDictionary FontCache;

  public virtual IGridSampler CreateBlank(float size) => new GlyphCache();

  public virtual string Name() => "";

  public virtual float Height() => this.LineHeight;

  public virtual float Sample(int x, int y) => 0.0f;

  float IGridSampler.GetSample(int x, int y) => this.Sample(x, y);

  public virtual float SampleNoise(int x, int y) => 0.0f;

  float IGridSampler.GetNoise(int x, int y) => this.SampleNoise(x, y);

  public static GlyphFont.CachedGlyph BuildGlyph(GlyphCache owner, char ch, GlyphSource source, int index, PointF origin)
  {
    // A missing key makes the Hashtable indexer return null, so glyphs are then built each time
    // and never stored.
    GlyphFont cache = (GlyphFont) GlyphCache.FontCache[(object) 0];
    GlyphFont.CachedGlyph glyph = null;
    if (cache != null)
      glyph = cache.Find(ch);
    if (glyph != null)
      return glyph;
    GraphicsPath outline = source.GetOutline(index);
    TextRun run = source.GetRun(index);
    // Without a run there are no bounds to pair with the outline, so the method returns null here.
    if (run == null)
      return glyph;
    RectangleF bounds = run.Bounds();
    // When the flag is on, the outline is moved in place by minus origin, so (origin.X, origin.Y)
    // becomes (0, 0) before the glyph is built and cached.
    if (FeatureFlags.IsEnabled())
    {
      using (Matrix matrix = new Matrix())
      {
        matrix.Translate(-origin.X, -origin.Y);
        outline.Transform(matrix);
      }
    }
    glyph = new GlyphFont.CachedGlyph(outline, bounds);
    if (cache != null)
      cache.Add(ch, glyph);
    return glyph;
  }

  static GlyphCache()
  {
    GlyphCache.FontCache = new Hashtable();
  }
}
