/*
 * Reads the children of the named element from the writer's current tokenizer into a new
 * OutputTarget. Children with one fixed local name are applied to the target through
 * ShapeHelper.ApplyShapeExtents, and every other child is skipped.
 */
using System.Text;
using WelriTec;

internal class NamedTargetReader
{
	private NamedTargetReader()
	{
	}

	internal static OutputTarget FindNamed(DocumentWriter writer, string name)
	{
		OutputTarget obj = new OutputTarget();
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.ReadNextElement(name))
		{
			string text = reader.LocalName();
			if (text != null && text == BookmarkStart.GetString("", 9))
			{
				// The last argument is true only when the enclosing element name equals that same
				// fixed string.
				ShapeHelper.ApplyShapeExtents(writer, obj, name == BookmarkStart.GetString("", 9));
			}
			else
			{
				reader.SkipElement();
			}
		}
		return obj;
	}
}
