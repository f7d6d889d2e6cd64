/*
 * Stores a shape's picture bytes as a numbered file in the output package's pictures folder and
 * registers it in the manifest with a MIME type taken from the detected format. It then writes a
 * relationship element that points to the file. Nothing is written during the MathML stage or when
 * the picture has no bytes.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;

internal class ShapeImageWriter
{
   private readonly OpenDocumentWriter writer;
   
   internal ShapeImageWriter(OpenDocumentWriter writer)
   {
      this.writer = writer;
   }
   
   internal void WriteImage(string elementName, ShapeObject shape)
   {
      if (writer.GetWritingStage() == OpenDocumentWritingStage.MathML)
         return;
      this.WriteImage(elementName, shape.ImageData);
   }
   
   private void WriteImage(string elementName, DocPicture picture)
   {
      byte[] imageBytes = picture.ImageBytes;
      if (imageBytes == null || imageBytes.Length <= 0)
         return;
      string extension = ImageFormatNames.GetExtension(ImageFormatDetector.Detect(imageBytes));
      OpenDocumentWriter documentWriter = writer;
      // The shared image count is raised before the name is formatted, so the first image written
      // gets number 1 and later images get higher numbers.
      documentWriter.SetImageCount(documentWriter.GetImageCount() + 1);
      string fileName = string.Format(ColumnCollection.b("", 17), (object)writer.GetImageCount(), (object)extension);
      PackageFile file = new PackageFile(fileName);
      writer.GetArchive().GetPicturesFolder().AddFile(file);
      file.GetStream().Write(imageBytes, 0, imageBytes.Length);
      // The format is detected a second time from the same bytes to get the MIME type.
      writer.GetManifestEntries().Add(new ManifestEntry(ImageFormatNames.GetMimeType((FileFormat)ImageFormatDetector.Detect(imageBytes)), fileName, ""));
      this.WriteLink(elementName, fileName);
   }
   
   private void WriteLink(string elementName, string fileName)
   {
      XmlElementWriter elementWriter = this.writer.GetRelationshipWriter();
      // For this one element name, only the four relationship fields are written, as separate
      // elements; any other name gets a single element that carries its attributes.
      if (elementName == ColumnCollection.b("", 9))
      {
         elementWriter.WriteElement("wrelId", fileName);
         elementWriter.WriteElement("wcanvasX", ColumnCollection.b("", 9));
         elementWriter.WriteElement("wcanvasY", ColumnCollection.b("", 9));
         elementWriter.WriteElement("wcanvasWidth", ColumnCollection.b("", 9));
         return;
      }
      elementWriter.WriteStartElement(elementName);
      elementWriter.WriteAttribute("wurl", fileName);
      elementWriter.WriteAttribute("wTargetMode", "External");
      elementWriter.WriteAttribute("wrelationshipType", ColumnCollection.b("", 9));
      elementWriter.WriteAttribute("winternal", ColumnCollection.b("", 9));
      if (elementName == ColumnCollection.b("", 9))
         elementWriter.WriteAttribute(ColumnCollection.b("", 9), ColumnCollection.b("", 9));
      elementWriter.WriteEndElement(ColumnCollection.b("", 9));
   }
}
