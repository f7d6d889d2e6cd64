/*
 * Abstract drawing surface whose subclasses supply outline drawing and filling of rectangles and
 * shapes, translate, rotate, scale and skew transforms, and state handling through GetState,
 * SetState and Restore.
 */
using System.Runtime.CompilerServices;
internal abstract class PdfCanvasBase {

    /// <summary>
    /// Draw is overloaded on either NullState or NullContext, each taking either a rectangle or an
    /// UnusedPlaceholder shape.
    /// </summary>
    public abstract void Draw(NullState state, float x, float y, float width, float height);

    public abstract void Draw(NullState state, UnusedPlaceholder shape);

    public abstract void Fill(NullState state, float x, float y, float width, float height);

    public abstract void Draw(NullContext context, UnusedPlaceholder shape);

    public abstract void Draw(NullContext context, float x, float y, float width, float height);

    public abstract void Translate(float dx, float dy);

    public abstract void Restore();

    public abstract void SetState(ValueHolder state);

    public abstract void Rotate(float angle);

    public abstract ValueHolder GetState();

    public abstract void Scale(float sx, float sy);

    public abstract void Skew(float sx, float sy);

    protected PdfCanvasBase() {
    }
}
