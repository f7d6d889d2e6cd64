/*
 * Abstract drawing target for metafile playback. Subclasses implement the primitive operations for
 * shapes, text, bitmaps, paths, clipping, fill mode, antialiasing and saved state. The constructor
 * creates a MetafilePlaybackState that is bound both to the metafile and to this renderer, and
 * Player exposes it.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal abstract class MetafileRenderer
{
    private readonly MetafilePlaybackState player;

    internal abstract void DrawArc(RectangleF A_0, PointF A_1, PointF A_2);

    internal abstract void DrawPie(RectangleF A_0, PointF A_1, PointF A_2);

    internal abstract void FillEllipse(RectangleF A_0);

    /// <summary>
    /// Takes a start point, the text, an array of sizes, a graphics mode and two float values.
    /// </summary>
    internal abstract void DrawString(PointF A_0, string A_1, SizeF[] A_2, GdiGraphicsMode A_3, float A_4, float A_5);

    internal abstract void FillRectangle(RectangleF A_0);

    internal abstract void DrawImage(RegionObject A_0, PenOptions A_1, PsBrush A_2);

    internal abstract void MoveTo(PointF A_0);

    internal abstract void DrawChord(RectangleF A_0, PointF A_1, PointF A_2);

    internal abstract void DrawPolygon(PointF[] A_0);

    internal abstract void DrawLines(PointF[] A_0);

    internal abstract void FillPolygon(PointF[] A_0);

    internal abstract void DrawPaths(PointF[][] A_0);

    internal abstract void FillPaths(PointF[][] A_0);

    internal abstract void DrawEllipse(RectangleF A_0);

    internal abstract void DrawRoundRect(RectangleF A_0, SizeF A_1);

    internal abstract void DrawText(PointF A_0, ArgbColor A_1);

    internal abstract void DrawBitmap(RectangleF A_0, RectangleF A_1, byte[] A_2);

    internal abstract void DrawRectangle(RectangleF A_0);

    /// <summary>
    /// Takes the same rectangles and bytes as DrawBitmap, plus a TransformMatrix.
    /// </summary>
    internal abstract void DrawBitmapBrush(RectangleF A_0, RectangleF A_1, TransformMatrix A_2, byte[] A_3);

    internal abstract void SaveState();

    internal abstract void RestoreState();

    internal abstract void BeginPath();

    internal abstract void ResetTransform();

    internal abstract void ClosePath();

    internal abstract void StrokePath();

    internal abstract void FillPath();

    internal abstract void SetClipRegion(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode A_0);

    internal abstract void SetFillMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode A_0);

    public abstract void SetAntiAlias(bool A_0);

    /// <summary>
    /// C# runs this base constructor before the derived constructor body. If the playback state
    /// calls back into this renderer while it is being built, the subclass's fields are still
    /// unset.
    /// </summary>
    protected MetafileRenderer(MetafileImage A_0, bool A_1)
    {
        player = new MetafilePlaybackState(A_0, this, A_1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MetafilePlaybackState Player()
    {
        return player;
    }

    /// <summary>
    /// This Dispose does nothing here, and the class does not implement IDisposable, so a using
    /// block cannot call it.
    /// </summary>
    internal virtual void Dispose()
    {
    }
}
