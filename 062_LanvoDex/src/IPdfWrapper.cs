// The interface of the public objects that stand over a PDF primitive (actions, annotations, bookmarks,
// templates, ...): 062's implementers give `PdfObject IPdfWrapper.Element`, 062's callers read it as
// Element or GetElement(). 015's IProvider2 (Content) is that rendering's form and stays its own interface.
internal interface IPdfWrapper
{
    PdfObject Element { get; }
}

internal static class IPdfWrapperExtensions
{
    internal static PdfObject GetElement(this IPdfWrapper wrapper)
    {
        return wrapper.Element;
    }
}
