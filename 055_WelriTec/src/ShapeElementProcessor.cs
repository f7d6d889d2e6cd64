/// <summary>
/// Runs the base processing on a context, splitting each element into children with its owner's
/// style, or a null style when the element has no owner.
/// </summary>
internal class ShapeElementProcessor : ElementProcessorBase {
    internal static void Process(ProcessingContext context) {
        ShapeElementProcessor processor = new ShapeElementProcessor();
        processor.Execute(context);
    }

    protected override LayoutElement[] GetChildElements(LayoutElement element) {
        ElementStyle style = element.GetOwner() == null ? null : element.GetOwner().GetStyle();
        return LayoutElementSplitter.Split(element, style);
    }

    public ShapeElementProcessor() {
    }
}
