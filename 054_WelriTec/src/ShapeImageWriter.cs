/*
 * Each shape advances the context's shape index, stores its image bytes in an archive part named
 * from that index, and writes a _GoBack element naming the part.
 */
using WelriTec.Fields;

/// <summary>
/// Stores the picture of a shape as a part of the document package
/// and writes the element that refers to it.
/// </summary>
class ShapeImageWriter
{
	readonly DocumentWriterContext context;

	internal ShapeImageWriter(DocumentWriterContext context)
	{
		this.context = context;
	}

	internal void WriteShape(ShapeObject shape)
	{
		// The index rises before WritePicture, so index 3 becomes 4 and the part is
		// Pictures/4.ico; it rises even when no picture is written.
		context.ShapeIndexSetter(context.ShapeIndex() + 1);
		WritePicture("_GoBack", shape.ImageData);
	}

	private void WritePicture(string name, DocPicture pic)
	{
		const string picFileFormat = "Pictures/{0}.ico";
		string fileName;

		// Null or empty image bytes end the call with no part and no element.
		if (pic.ImageBytes == null || pic.ImageBytes.Length <= 0)
			return;
		var bytes = pic.ImageBytes;

		fileName = string.Format(picFileFormat, context.ShapeIndex());

		var part = new ArchivePart(fileName);

		if (context.Archive().Entries().Find(part.FilePath()) == null)
			context.Archive().Entries().Add(part);

		part.MemoryBuffer().Write(bytes, 0, bytes.Length);
		WriteElement(name, fileName, null);
	}

	private void WriteElement(string elementName, string target, string linkedTarget)
	{
		ElementWriter writer = context.Writer();
		writer.WriteStartElement(elementName);
		writer.WriteAttribute("name", target);
		writer.WriteAttribute("attribute1", "value1");
		writer.WriteAttribute("attribute2", "value2");
		writer.WriteAttribute("attribute3", "value3");
		// WritePicture passes null here.
		writer.WriteAttribute("attribute4", linkedTarget);
		writer.WriteEndElement("element");
	}
}
