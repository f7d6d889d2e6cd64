/*
 * Serializes a shape's picture. WriteShape passes zsm() plus one to zsn on the shared
 * DocumentContext2. WriteImage then stores the picture bytes in a BookmarkRecord named from zsm().
 * WriteImageEntry finally writes a signature and key/value pairs naming that record through the
 * context's DocumentWriter.
 */
using WelriTec.Fields;


internal class ShapeImageWriter
{
	private readonly DocumentContext2 context;

	internal ShapeImageWriter(DocumentContext2 documentContext)
	{
		context = documentContext;
	}

	internal void WriteShape(ShapeObject shape)
	{
		// This must run before WriteImage, because the entry name there is formatted from zsm()
		// and must use the value left by this step.
		context.zsn(context.zsm() + 1);
		WriteImage(WelriTec.BookmarkStart.b("", 17), shape.ImageData);
	}

	private void WriteImage(string shapeName, DocPicture picture)
	{
		// Null or empty bytes stop here with no record and no entry written, although WriteShape
		// has already called zsn.
		if (picture.ImageBytes == null)
		{
			return;
		}
		if (picture.ImageBytes.Length <= 0)
		{
			return;
		}
		byte[] imageBytes = picture.ImageBytes;
		string entryName = string.Format(WelriTec.BookmarkStart.b("", 18), context.zsm());
		BookmarkRecord record = new BookmarkRecord(entryName);
		// The record is added only when the lookup by dho() returns null, so a name already
		// present is not added a second time.
		if (context.zsb().ksi().qst(record.dho()) == null)
		{
			context.zsb().ksi().Add(record);
		}
		record.dhp().Write(imageBytes, 0, imageBytes.Length);
		WriteImageEntry(shapeName, entryName, null);
	}

	private void WriteImageEntry(string shapeName, string entryName, string extra)
	{
		DocumentWriter writer = context.zsf();
		writer.WriteSignature(shapeName);
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", 6), entryName);
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
		// WriteImage always passes null for extra.
		writer.WriteKeyValue(WelriTec.BookmarkStart.b("", 6), extra);
		writer.jhs(WelriTec.BookmarkStart.b("", 6));
	}
}
