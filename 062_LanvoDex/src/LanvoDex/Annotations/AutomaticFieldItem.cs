// The entry a loaded page's annotation collection keeps for a /Widget annotation (the widget of a form field; the
// field itself is read and changed through the document's form). Held by no folder; written from its caller (024
// PdfAnnotationWidgetCollection.CreateFieldAnnotationWidget: new AutomaticFieldItem(), then SetPage), made like the
// collection's entries for the other kinds it does not read (watermark, trap network, printer mark: a new annotation
// of that kind).
namespace LanvoDex.Annotations
{
    internal class AutomaticFieldItem : PdfAnnotation
    {
        internal AutomaticFieldItem()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.SetName("Subtype", "Widget");
        }
    }
}
