/// <summary>
/// Holds four BorderLine sides and a shared shadow state that the side checks feed into.
/// CompareSides must run before Write, because each side check can switch Visible on and raise
/// shadowWidth to the widest shadowed line. Write reads both to decide whether to emit the extra
/// attribute, which is built from shadowWidth. These methods only ever raise Visible and
/// shadowWidth and never reset them, so both accumulate across repeated CompareSides calls.
/// </summary>
internal class BorderFormat {
    internal BorderFormat() {
        this.Top = new BorderLine();
        this.Bottom = new BorderLine();
        this.Left = new BorderLine();
        this.Right = new BorderLine();
    }

    internal void Write(OdtContentWriter writer) {
        this.Top.ᜀ(writer, WelriTec.BookmarkStart.b("bUi", 0));
        this.Bottom.ᜀ(writer, WelriTec.BookmarkStart.b("bUi", 0));
        this.Left.ᜀ(writer, WelriTec.BookmarkStart.b("bUi", 0));
        this.Right.ᜀ(writer, WelriTec.BookmarkStart.b("bUi", 0));
        if (this.Visible) {
            writer.ᜃ(WelriTec.BookmarkStart.b("b\\}", 0), string.Format(WelriTec.BookmarkStart.b("b\\}", 0), ArrowStyleFactory.ᜉ((double)this.shadowWidth), ArrowStyleFactory.ᜉ((double)this.shadowWidth)));
        }
    }

    /// <summary>
    /// Each side is checked in turn with no early exit, so all four can update the shadow state,
    /// and the result is true if any side reports true. Once one side sets Visible, every later
    /// side in the same call also returns true.
    /// </summary>
    internal bool CompareSides(bool firstFlag, bool secondFlag) {
        bool result = false;
        if (this.CompareSide(this.Top, firstFlag, secondFlag)) {
            result = true;
        }

        if (this.CompareSide(this.Bottom, firstFlag, secondFlag)) {
            result = true;
        }

        if (this.CompareSide(this.Left, firstFlag, secondFlag)) {
            result = true;
        }

        if (this.CompareSide(this.Right, firstFlag, secondFlag)) {
            result = true;
        }

        return result;
    }

    private bool CompareSide(BorderLine line, bool firstFlag, bool secondFlag) {
        if (line.ᜇ != null && line.ᜇ.Shadow) {
            this.Visible = true;
            if (line.ᜇ.LineWidth > this.shadowWidth) {
                this.shadowWidth = line.ᜇ.LineWidth;
            }
        }

        // HasShadow is copied onto the line before the line's own check runs, so that check sees
        // the current setting.
        line.ᜈ = this.HasShadow;
        if (line.ᜀ(firstFlag, secondFlag)) {
            return true;
        }

        return this.Visible;
    }

    internal bool Visible;

    private float shadowWidth;

    internal readonly BorderLine Top;

    internal readonly BorderLine Bottom;

    internal readonly BorderLine Left;

    internal readonly BorderLine Right;

    internal bool HasShadow;
}
