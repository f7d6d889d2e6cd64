// The writers (RTF, HTML, docx, doc) name a body's item list BodyRegionCollection and its items BodyRegion; they pass
// Body.Items, HeaderFooter.Items, cell and text box items, which the model holds as DocumentObjectCollection.
global using BodyRegionCollection = WelriTec.Collections.DocumentObjectCollection;
global using BodyRegion = WelriTec.DocumentObject;
