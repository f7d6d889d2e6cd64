// The docx and HTML/field writers name the document's image record (bytes, image index, stored flag, format; made over the
// image bytes) ImageReference or ImageEntry and key it by part name; the record the model builds is ImageData.
global using ImageReference = ImageData;
global using ImageEntry = ImageData;
