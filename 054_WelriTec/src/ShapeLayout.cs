/// <summary>
/// Applies a shape's layout from the reader's current token. ApplyShapeLayout clears the reader's
/// LastText, reads a size from the token's attributes, inserts a section holding the shape's
/// properties, and then adds the shape's paragraph to its owner, returning the size it read.
/// </summary>
internal class ShapeLayout
{
	private ShapeLayout()
	{
	}

	internal static double ApplyShapeLayout(RtfDocumentReader reader, WelriTec.DocumentObject owner, WelriTec.Fields.ShapeObject shape)
	{
		reader.LastText = null;
		double result = ReadShapeSize(reader, shape);
		ApplyShapeProperties(reader, shape);
		reader.AddShapeParagraph(owner, shape);
		return result;
	}

	private static double ReadShapeSize(RtfDocumentReader reader, WelriTec.Fields.ShapeObject shape)
	{
		int key = 2;
		NodeCursor cursor = reader.CurrentToken;
		// NaN is returned when no size attribute appears; if several match, the last one read is
		// kept.
		double size = double.NaN;
		while (cursor.MoveToNextAttribute())
		{
			string name = cursor.AttributeName;
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecodeString("", key) || name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				size = DocumentFormatHelper.ParseMeasurementToInches(cursor.Value);
			}
		}
		return size;
	}

	internal static void ApplyShapeProperties(RtfDocumentReader reader, WelriTec.Fields.ShapeObject shape)
	{
		int key = 12;
		SectionHelper.InsertSection(reader, WelriTec.BookmarkStart.DecodeString("", key), (WelriTec.DocumentObject)shape);
	}
}
