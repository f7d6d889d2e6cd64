/// <summary>
/// Holds sprite placement values, a position matrix, separate x and y scale and a rotation, in
/// readonly fields set once by a constructor and read back through accessor methods.
/// </summary>
internal class SpriteTransform
{
    private readonly TransformMatrix position;

    private readonly float scaleX;

    private readonly float scaleY;

    private readonly float rotation;

    internal SpriteTransform(TransformMatrix position, float scaleX, float scaleY, float rotation) {
        this.position = position;
        this.scaleX = scaleX;
        this.scaleY = scaleY;
        this.rotation = rotation;
    }

    /// <summary>
    /// Defaults are a new TransformMatrix, scale 1 on both axes and zero rotation, and
    /// CreateDefault builds the same.
    /// </summary>
    internal SpriteTransform()
            : this(new TransformMatrix(), 1f, 1f, 0f) {
    }

    internal static SpriteTransform CreateDefault() {
        return new SpriteTransform();
    }

    internal TransformMatrix Position() {
        return position;
    }

    internal float ScaleX() {
        return scaleX;
    }

    internal float ScaleY() {
        return scaleY;
    }

    internal float Rotation() {
        return rotation;
    }
}
