/*
 * Reads one numeric attribute of a shape element, applies shape formatting through ObjectInserter,
 * then passes the parent and the shape to the context.
 */
using WelriTec;
using WelriTec.Fields;

internal class ShapeMeasurer
{
	private ShapeMeasurer()
	{
	}

	internal static double MeasureShape(DocumentContext3 context, DocumentObject parent, ShapeObject shape)
	{
		context.syr((string)null);
		double result = ReadMeasurement(context, shape);
		ApplyShapeFormat(context, shape);
		context.syr(parent, shape);
		return result;
	}

	private static double ReadMeasurement(DocumentContext3 context, ShapeObject shape)
	{
		AttributeReader reader = context.syy();
		// NaN stays the result when the attribute is missing; if the attribute repeats, the last
		// value wins.
		double result = double.NaN;
		while (reader.ecn())
		{
			if (reader.ecd() == WelriTec.Collections.ColumnCollection.b("", 12))
			{
				result = ValueConverter3.aebs(reader.ecf());
			}
		}
		return result;
	}

	internal static void ApplyShapeFormat(DocumentContext3 context, ShapeObject shape)
	{
		ObjectInserter.hxr(context, WelriTec.Collections.ColumnCollection.b("", 5), shape);
	}
}
