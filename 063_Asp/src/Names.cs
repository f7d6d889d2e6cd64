// The names the ASP controls use for 064's attachment icon, LanvoDex's document and 064's bookmark tree walk.
global using PdfDocumentAttachmentIcon = Spire.PdfViewer.Forms.PdfDocumentAttachmentIcon;
global using PdfDocument2 = LanvoDex.PdfDocument;
global using static Spire.PdfViewer.Forms.PdfBookmarkTree;
