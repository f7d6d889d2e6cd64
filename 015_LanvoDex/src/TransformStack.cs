/*
 * Stack of element transforms in which each push derives a new entry from the current top and the
 * given element.
 */
using System.Collections;
using System.Drawing;

internal class TransformStack {
    private readonly Stack transforms = new Stack();

    public ElementTransform Current() {
        // With an empty stack, a fresh ElementTransform is returned but not stored; Pop on an
        // empty stack does nothing.
        return transforms.Count != 0 ? (ElementTransform) transforms.Peek() : new ElementTransform();
    }

    public void Push(Element2 element) {
        var transform = Current().CloneWithShape(element);
        transforms.Push(transform);
    }

    public void Pop() {
        if (transforms.Count > 0) {
            transforms.Pop();
        }
    }

    public CoordinatePair GetRange(RectangleF bounds) {
        var transform = Current();
        var matrix = transform.BuildTransformMatrix();
        var offset = transform.ComputeOffset();
        return new CoordinatePair(matrix, offset);
    }
}
