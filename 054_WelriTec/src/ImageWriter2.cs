/*
 * Turns a picture's image bytes into a sprἫ object whose file name is formatted from context.ᜐ().
 * It adds that object through context.jfb().ᜀ() when nothing is found for its FilePath, and writes
 * the bytes into its ContentStream. It then emits an element carrying the file name through the
 * context's ElementWriter.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ImageWriter2
{
	private readonly spr᜔ context;

	internal ImageWriter2(spr᜔ writerContext)
	{
		context = writerContext;
	}

	internal void InsertShapeImage(ShapeObject shape)
	{
		int key = 17;
		spr᜔ state = context;
		// Calls ᜄ with ᜐ() plus one before writing, so any file name formatted from ᜐ() during
		// this call sees the new value.
		state.ᜄ(state.ᜐ() + 1);
		WriteImage(WelriTec.BookmarkStart.b("潡㥣௥\u0d8f⍙㭛뱝䩟渱搳嵵沷쭹\ua90b皍跏䁑Ó':㛥覧놩紫灭䑯", key), shape.ImageData);
	}

	private void WriteImage(string elementName, ShapeObject shape)
	{
	}

	private void WriteImage(string elementName, DocPicture picture)
	{
		// Null or empty image bytes write nothing: no part and no element.
		if (picture.ImageBytes == null)
		{
			return;
		}
		if (picture.ImageBytes.Length <= 0)
		{
			return;
		}
		int key = 13;
		byte[] imageBytes = picture.ImageBytes;
		string fileName = string.Format(WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯氱搳湵椷役", key), context.ᜐ());
		sprἫ part = new sprἫ(fileName);
		if (context.jfb().ᜀ().ᜀ(part.FilePath) == null)
		{
			context.jfb().ᜀ().ᜀ(part);
		}
		part.ContentStream.Write(imageBytes, 0, imageBytes.Length);
		WriteImageElement(elementName, fileName, null);
	}

	private void WriteImageElement(string elementName, string fileName, string title)
	{
		int key = 11;
		ElementWriter imageRelationCollection = context.jfc();
		imageRelationCollection.ᜀ(elementName);
		imageRelationCollection.ᜀ(WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key), fileName);
		imageRelationCollection.ᜀ(WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key), WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key));
		imageRelationCollection.ᜀ(WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key), WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key));
		imageRelationCollection.ᜀ(WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key), WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key));
		imageRelationCollection.ᜀ(WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key), title);
		imageRelationCollection.ᜋ(WelriTec.BookmarkStart.b("潡楣襥洧愩搫训獯", key));
	}
}
