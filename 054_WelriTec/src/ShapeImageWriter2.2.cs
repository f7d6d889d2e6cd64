/// <summary>
/// Writes a shape's picture into the output and does nothing when the context's channel is Text.
/// The image bytes are hashed, and a per-context cache keyed by that hash lets repeated pictures
/// reuse one stored target name, so their bytes are stored once. A new picture gets a name from an
/// incremented counter plus an extension derived from its bytes. It is then added as a record
/// holding those bytes and cached. Last, the target is written as a reference through the context's
/// writer, using one of two write sequences depending on the element name.
/// </summary>
internal class ShapeImageWriter2
{
	private readonly DocumentContext2 context;

	internal ShapeImageWriter2(DocumentContext2 documentContext)
	{
		context = documentContext;
	}

	internal void WriteShapeImage(string elementName, WelriTec.Fields.ShapeObject shape)
	{
		if (context.zsj() == Channel.Text)
		{
			return;
		}
		WritePictureImage(elementName, shape.ImageData);
	}

	private void WritePictureImage(string elementName, WelriTec.Fields.DocPicture picture)
	{
		int stringKey = 5;
		byte[] imageBytes = picture.ImageBytes;
		// Null or empty image data writes nothing, not even a reference.
		if (imageBytes == null || imageBytes.Length <= 0)
		{
			return;
		}
		System.Guid hash = HashCalculator.abmg(imageBytes);
		string target = string.Empty;
		if (context.zth().ContainsKey(hash))
		{
			TripleValue entry = (TripleValue)context.zth()[hash];
			target = entry.SecondPart;
		}
		else
		{
			string extension = ImageEncoder.fga(BlobCodec.jli(imageBytes));
			DocumentContext2 documentContext = context;
			// The counter is raised before the name is formatted, so a counter at 3 yields a name
			// built from 4.
			documentContext.zsl(documentContext.zsk() + 1);
			target = string.Format(WelriTec.BookmarkStart.b("", stringKey), context.zsk(), extension);
			BookmarkRecord record = new BookmarkRecord(target);
			context.zsb().ksi().Add(record);
			record.dhp().Write(imageBytes, 0, imageBytes.Length);
			// Caching only after the record is filled means a later call with the same bytes takes
			// the lookup branch above.
			context.zth().Add(hash, new TripleValue(ImageEncoder.fgc(BlobCodec.jli(imageBytes)), target, ""));
		}
		WriteImageReference(elementName, target);
	}

	private void WriteImageReference(string elementName, string target)
	{
		DocumentWriter writer = context.zsf();
		int stringKey = 7;
		// For this element name only the pvq writes are made, with no signature or closing jhs
		// call.
		if (elementName == WelriTec.BookmarkStart.b("", stringKey))
		{
			writer.pvq(WelriTec.BookmarkStart.b("", stringKey), target);
			writer.pvq(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
			writer.pvq(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
			writer.pvq(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
			return;
		}
		writer.WriteSignature(elementName);
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", stringKey), target);
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
		// The general path writes one extra key-value pair only for this particular element name.
		if (elementName == WelriTec.BookmarkStart.b("", stringKey))
		{
			writer.WriteKeyValue(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
		}
		writer.jhs(WelriTec.BookmarkStart.b("", stringKey));
	}
}
