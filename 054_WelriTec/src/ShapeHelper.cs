/*
 * Walks the current element's attributes. ReadShapeSizeAttribute gets the first chance to consume
 * each one into the target's shape properties; a remaining match is parsed by
 * UnitConverter3.ParseLength into the target's height or width.
 */
using WelriTec;

internal class ShapeHelper
{
	private ShapeHelper()
	{
	}

	#region Methods
	internal static void ApplyShapeExtents(DocumentWriter writer, OutputTarget target, bool flag)
	{
		StreamContentReader reader = writer.CurrentTokenizer;
		while (reader.MoveToNextAttribute())
		{
			if (DocumentWriter.ReadShapeSizeAttribute(reader, target.GetShapeProperties()))
				continue;

			string name = reader.GetLocalName();
			if (name == null)
				continue;

			// The parsed length is narrowed to float.
			if (name == BookmarkStart.b("", 8))
				target.SetHeight((float)UnitConverter3.ParseLength(reader.GetValue()));
			else if (name == BookmarkStart.b("", 8))
				target.SetWidth((float)UnitConverter3.ParseLength(reader.GetValue()));
		}
	}
	#endregion
}
