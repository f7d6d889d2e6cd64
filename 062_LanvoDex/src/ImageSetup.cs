// Written from its callers (015 PdfPagePainter.DrawImage, EmbeddedImage) and its 015 twin ProcessingVisitor: runs an image's rewrite visitors over its data.
internal static class ImageSetup
{
	internal static void Prepare(EmbeddedImage image, ElementVisitor[] visitors)
	{
		if (visitors == null || visitors.Length == 0)
		{
			return;
		}
		using (PngImage png = new PngImage(image.GetData()))
		{
			for (int i = 0; i < visitors.Length; i++)
			{
				visitors[i].Visit(png);
			}
			png.FlushOverlay();
			image.SetData(png.ToPngBytes());
		}
	}
}
