/// <summary>
/// Lays out child elements within a fixed width. AddChild accepts only StyledContainer children and
/// throws ArgumentException for any other kind. WriteTo sets the renderer's width together with
/// this group's format, writes each child in the order it was added, and then calls EndGroup, so
/// every child's output falls between those two calls.
/// </summary>
internal class FlowGroup : ElementList3 {
    private readonly float width;
    internal FlowGroup(float width) {
        this.width = width;
    }
    internal override void AddChild(ElementList3 child) {
        int a = 8;
        if ((object)child is StyledContainer) {
        }
        else {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("  T      ", a));
        }
        base.AddChild(child);
    }
    internal override void WriteTo(PageRenderer renderer) {
        renderer.SetWidth(width, Format());
        ElementList3 child;
        System.Collections.IEnumerator enumerator = GetEnumerator();
        System.IDisposable disposable;
        try {
            while (enumerator.MoveNext()) {
                child = (ElementList3)enumerator.Current;
                child.WriteTo(renderer);
            }
        } finally {
            disposable = enumerator as System.IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        renderer.EndGroup();
    }
}
