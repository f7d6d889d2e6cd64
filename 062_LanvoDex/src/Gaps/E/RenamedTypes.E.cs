// Type-name joins of session 19 LX1b (global using aliases), each onto the compiled copy of the same interface.
// ReaderContext: 062's name (InternalInterfaces.cs, under #if) for 015 ActionContext, the document loader and theme of a
// chart/shape read (its Outline is ActionContext.Data, its Fill ActionContext.ThemeResolver).
global using ReaderContext = global::ActionContext;
// ConversionOptions: 062's name (InternalInterfaces.cs, under #if) for 024 IDocumentLoader, the same seven members in the
// same order (base uri, reset, text, bytes, xml, image, font).
global using ConversionOptions = global::IDocumentLoader;
