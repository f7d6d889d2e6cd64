/// <summary>
/// Holds an entry's horizontal alignment, kept to Left, Center or Right, and copies itself by
/// shallow member-wise clone.
/// </summary>
internal class ListEntry {
    internal ListEntry Clone() {
        return (ListEntry)MemberwiseClone();
    }

    internal WelriTec.Documents.HorizontalAlignment Alignment {
        get {
            return alignment;
        }
        set {
            switch (value) {
            case WelriTec.Documents.HorizontalAlignment.Left:
            case WelriTec.Documents.HorizontalAlignment.Center:
            case WelriTec.Documents.HorizontalAlignment.Right:
                alignment = value;
                return;
            }

            // Any other value, including an out-of-range enum cast, falls back to Center, the
            // field's default.
            alignment = WelriTec.Documents.HorizontalAlignment.Center;
        }
    }

    private WelriTec.Documents.HorizontalAlignment alignment = WelriTec.Documents.HorizontalAlignment.Center;
}
