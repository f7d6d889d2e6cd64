/*
 * Read-only reference pairing an index with a source frame and a destination target, each taken
 * from the given object through its own method.
 */
using System.Drawing.Drawing2D;

internal class ElementRef {
    private readonly Frame source;

    private readonly Destination target;

    private readonly int index;

    public ElementRef(Frame frame, Destination destination, int index) {
        // A null frame or destination leaves Source or Target null.
        if (frame != null) {
            source = frame.ᜂ();
        }
        if (destination != null) {
            target = destination.ᜁ();
        }
        this.index = index;
    }

    public int Index {
        get { return index; }
    }

    public Destination Target {
        get { return target; }
    }

    public Frame Source {
        get { return source; }
    }
}
