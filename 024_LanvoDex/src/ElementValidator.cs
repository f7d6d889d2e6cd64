/// <summary>
/// Accepts a layout element only when it is a FrameElement. It turns off upy on its shape element's
/// result and asks a new ElementFilter, built from parentContext and ldf, to accept that shape. If
/// the shape is refused, it asks again with the ChildCollection that ElementFactory.nme builds from
/// the frame. parentContext stays null until SetParentContext is called.
/// </summary>
internal class ElementValidator : ElementContext    {
    private ElementContext parentContext;
    private ElementFilter filter;

    public ElementValidator(PageLayoutContext context) : base((ElementContext) null, context) {}

    internal override bool __n5feceb66ffc86f38d952786c(LayoutElement element) {
      bool accepted = false;
      this.filter = new ElementFilter(this.parentContext, this.ldf);
      FrameElement frameElement = element as FrameElement;
      if (frameElement != null) {
        ShapeElement shapeElement = frameElement.lcv();
        shapeElement.__n5feceb66ffc86f38d952786c().upy(false);
        accepted = this.filter.ldg((LayoutElement) shapeElement);
        if (!accepted) {
          ChildCollection childCollection = ElementFactory.nme(frameElement);
          accepted = this.filter.ldg((LayoutElement) childCollection);
        }
      }
      return accepted;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetParentContext(ElementContext context) {this.parentContext = context;}
  }
