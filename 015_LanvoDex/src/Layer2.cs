/*
 * Holds a layer's opacity, element array and target matrix; the Elements and Target getters create
 * empty defaults on demand, so they never return null.
 */
using System;

internal class Layer2
{
    /// <summary>
    /// Minus one marks the opacity as unset; IsOpacityValid accepts only 0 to 1, so -1 or 1.2 give
    /// false and 0.5 gives true.
    /// </summary>
    private float position = -1f;
    private NodePair[] rects;
    private ColorMatrix3 pos;
    private ColorRange handler;

    public bool IsOpacityValid {
        get {
            if (position >= 0f) {
                return position <= 1f;
            }
            return false;
        }
    }

    public float Opacity {
        get {
            return position;
        }
        set {
            position = value;
        }
    }

    public NodePair[] Elements {
        get {
            if (rects == null) {
                rects = new NodePair[0];
            }
            return rects;
        }
        set {
            this.rects = value;
        }
    }

    public ColorMatrix3 Target {
        get {
            if (pos == null) {
                pos = new ColorMatrix3();
            }
            return pos;
        }
        set {
            this.pos = value;
        }
    }

    public ColorRange Handler {
        get {
            return handler;
        }
        set {
            this.handler = value;
        }
    }

    public void AppendElements(NodePair[] sources) {
        if (sources == null) {
            throw new ArgumentNullException();
        }
        if (sources.Length == 0) {
            return;
        }
        // When the current array is empty, the caller's array is adopted as is rather than copied,
        // so later changes to sources also show here.
        if (Elements.Length == 0) {
            Elements = sources;
            return;
        }
        // Example: 2 existing plus 3 new elements give 5 slots, and the sources land from index 2,
        // because Elements is reassigned only after both copies.
        NodePair[] newSources = new NodePair[this.Elements.Length + sources.Length];
        Elements.CopyTo(newSources, 0);
        sources.CopyTo(newSources, Elements.Length);
        Elements = newSources;
    }

    public void MergeTarget(ColorMatrix3 pageTransform) {
        if (pageTransform == null) {
            throw new ArgumentNullException();
        }
        Target = ColorMatrix3.Multiply(Target, pageTransform);
    }

    public void ResetOpacity() {
       position = -1.0f;
    }
}
