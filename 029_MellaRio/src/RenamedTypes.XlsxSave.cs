// Type names of the xlsx save path joined to the classes that hold them.
// CollectionBase2: the shapes of a sheet (XlsWorksheetBase.InnerShapes, IWorksheet.Shapes cast by XlsShape), XlsShapesCollection.
global using CollectionBase2 = global::MellaRio.Core.Spreadsheet.Collections.XlsShapesCollection;
