/*
 * Holds a width and height and lets listeners subscribe to Painted, which OnPainted raises with
 * this object as sender.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
internal class PaintSurface {

    private int width;

    private int height;

    public event PaintEventHandler Painted;

    public int Width {
        get {
            return this.width;
        }
        set {
            this.width = value;
        }
    }

    public int Height {
        get {
            return this.height;
        }
        set {
            this.height = value;
        }
    }

    public void OnPainted(PaintEventArgs arg) {
        // Copying to a local first means a handler removed between the null check and the call
        // cannot cause a null reference.
        PaintEventHandler handler = this.Painted;
        if (handler != null) {
            handler(this, arg);
        }
    }
}
