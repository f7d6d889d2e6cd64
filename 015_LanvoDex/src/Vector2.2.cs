/*
 * A mutable 2D point with double coordinates and a ParsedElementList tag. The getter Bounds and
 * the setter Tag both use that tag field. Clone and CloneTyped each return a new point with the
 * same x and y, but the tag is not copied, so it is null in the copy. TransformBy gives rzy the
 * current x and y by value and writes the results back into the fields through out. Passing a null
 * transform throws NullReferenceException.
 */
using System.Runtime.CompilerServices;

internal class Vector2 : IMatrixCloneable {
    private double x;
    private double y;
    private ParsedElementList tag;
    public Vector2(double x, double y) {
        this.x = x;
        this.y = y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double X() {
        return x;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void X(double value) {
        x = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Y() {
        return y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Y(double value) {
        y = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ParsedElementList Bounds() {
        return tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(ParsedElementList value) {
        tag = value;
    }

    public IMatrixCloneable CloneTyped() {
        return new Vector2(x, y);
    }

    public void Offset(double dx, double dy) {
        x += dx;
        y += dy;
    }

    public void TransformBy(AffineTransform transform) {
        transform.rzy(x, y, out x, out y);
    }

    public object Clone() {
        return new Vector2(x, y);
    }

}
