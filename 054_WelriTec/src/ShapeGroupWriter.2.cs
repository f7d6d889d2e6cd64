/*
 * Builds a ShapeGroup from the element at the reader's current position and attaches it to a
 * parent. WriteShapeGroup reads the element's attributes into the group's shape properties, then
 * applies a format from a factory-made field element and the caller's character format. It then
 * reads child elements through GroupReader and sizes the group to its children in FinalizeShape.
 * The order matters: FinalizeShape can only measure children that GroupReader has already added.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class ShapeGroupWriter
{
	private ShapeGroupWriter()
	{
	}

	internal static void WriteShapeGroup(DocumentWriter writer, DocumentObject parent, CharacterFormat charFormat)
	{
		ShapeGroup group = new ShapeGroup(writer.TargetDocument);
		ReadGroupAttributes(writer, group);

		// The factory may return null or a field without a format; either way this step is
		// skipped.
		FieldElement field = (FieldElement)writer.Factory.CreateElement(writer.TextValue, BookmarkStart.b("", 17), writer.IsSkipping, true);
		if (field != null && field.GetFormat() != null)
			field.GetFormat().ApplyTo(group.ShapePr);

		if (charFormat != null)
			charFormat.ApplyTo(group.CharacterFormat);

		GroupReader(writer, group, charFormat);

		// An empty group nested inside another group is dropped, but an empty top-level group is
		// still added.
		if (group.ChildObjects.Count == 0 && parent is ShapeGroup)
			return;

		FinalizeShape(group);

		parent.AddChild(group);
	}

	private static void FinalizeShape(ShapeBase shape)
	{
		if (shape.ChildObjects.Count <= 0)
			return;

		// Seeding with the extremes lets the first child set all four bounds.
		double l = double.MaxValue;
		double t = double.MaxValue;
		double r = double.MinValue;
		double b = double.MinValue;
		IEnumerator ir = shape.ChildObjects.GetEnumerator();
		try
		{
			while (ir.MoveNext())
			{
				// This cast throws if a child is not a ShapeBase.
				ShapeBase childShape = (ShapeBase)ir.Current;
				l = Math.Min(childShape.Left, l);
				t = Math.Min(childShape.Top, t);
				r = Math.Max(childShape.Right, r);
				b = Math.Max(childShape.Bottom, b);
			}
		}
		finally
		{
			IDisposable disposable = ir as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		// Example: children spanning (10,20)-(50,60) and (30,5)-(80,40) give l=10, t=5, r=80, b=60
		// and a size of 70x55. Fractions are truncated.
		Size size = new Size((int)(r - l), (int)(b - t));
		// A zero-area extent leaves the existing size untouched, but the origin below is still
		// moved.
		if (size.Height > 0 && size.Width > 0)
		{
			shape.CoordSize = size;
			shape.Width = size.Width;
			shape.Height = size.Height;
		}
		// The group's origin and position move to its children's top-left corner, so the
		// children's own coordinates fall inside the group's coordinate space.
		shape.CoordOriginX = (int)l;
		shape.CoordOriginY = (int)t;
		shape.Left = shape.CoordOriginX;
		shape.Top = shape.CoordOriginY;
	}

	private static void ReadGroupAttributes(DocumentWriter writer, ShapeGroup group)
	{
		StreamContentReader reader = writer.CurrentTokenizer;
		string sizeSpec = "";
		while (reader.MoveToNextAttribute())
		{
			// An attribute consumed by the text-run or positioning handler skips the name checks.
			if (writer.ReadTextRun(reader))
				continue;

			if (DocumentWriter.ApplyShapePositioning(writer, group.ShapePr))
				continue;

			string name = reader.GetLocalName();
			if (name == null)
				continue;

			if (name == BookmarkStart.b("", 12))
				group.ShapePr.SetAttr(4154, (long)reader.GetIntValue());
			else if (name == BookmarkStart.b("", 12))
				sizeSpec = reader.GetValue();
		}
		// This runs once after every attribute, so it sees the last size value read.
		DocumentWriter.ParseSizeSpec(group.ShapePr, sizeSpec);
	}

	private static void GroupReader(DocumentWriter writer, ShapeGroup group, CharacterFormat charFormat)
	{
		StreamContentReader reader = writer.CurrentTokenizer;
		while (reader.ReadToNextChild(BookmarkStart.b("", 17), FormatKind.Element))
		{
			// A child handled by ApplyObjectFormat is marked handled; any other child is read as a
			// frame attribute of the group.
			if (!DocumentWriter.ApplyObjectFormat(writer, group, charFormat, null))
				writer.ApplyFrameAttribute(group.ShapePr);
			else
				writer.SetHandled(true);
		}
	}
}
