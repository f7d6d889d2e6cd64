/// <summary>
/// Holds arbitrary content and lets a visitor decide whether the base visiting step runs.
/// </summary>
internal class VisitableNode : AnnotationStyle {
    private object content;
    [System.Runtime.CompilerServices.SpecialName]
    public object Content() {
        return content;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Content(object value) {
        content = value;
    }
    public override void Accept(ElementVisitor visitor) {
        // The base call runs only when the visitor's check returns true.
        if (visitor.__n9400f1b21cb527d7fa3d3eab(this))
            base.ihm(visitor);
    }
}
