/// <summary>
/// Implements IBatchRenderer by forwarding each call to the held IGraphicsContext, casting each
/// value to float. A MutablePoint calls __n6b51d431df5d7f141cbececc and then Translate. A Vector2
/// becomes MoveTo. A CompoundGlyph's six values go to ApplyMatrix. The no-argument overload calls
/// __n6b51d431df5d7f141cbececc alone.
/// </summary>
class PathSegmentWriter : IBatchRenderer {
    private IGraphicsContext graphics;
    public PathSegmentWriter(IGraphicsContext context) {
        graphics = context;
    }
    public void __n5feceb66ffc86f38d952786c(MutablePoint point) {
        graphics.__n6b51d431df5d7f141cbececc();
        graphics.Translate((float)point.X(), (float)point.Y());
    }
    public void __n5feceb66ffc86f38d952786c(Vector2 vector) {
        graphics.MoveTo((float)vector.X(), (float)vector.Y());
    }
    public void __n5feceb66ffc86f38d952786c(CompoundGlyph glyph) {
        graphics.ApplyMatrix((float)glyph.ryn(), (float)glyph.ryp(), (float)glyph.ryr(), (float)glyph.ryo(), (float)glyph.ryu(), (float)glyph.ryv());
    }
    public void __n5feceb66ffc86f38d952786c() {
        graphics.__n6b51d431df5d7f141cbececc();
    }
}
