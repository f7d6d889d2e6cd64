/*
 * Two static layout helpers: one appends a straight line shape to the context's output, the other
 * picks a border width from the border style.
 */
using System;


using System.Drawing;


using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Base;
using WelriTec.Documents;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;

internal class ShapeHelper
{
	internal static void AddLineShape(LayoutContext context, PointF start, PointF end)
	{
		// Builds the node from context.rvj() and passes it context.rvk(). It then attaches a
		// PathElement given the start and end points and adds the node to context.rve().
		ChildNode node = new ChildNode(context.rvj());
		node.__nd6d824abba4afde81129c71d(context.rvk());
		PathElement path = new PathElement();
		((DocumentWriter3)node).__nd6d824abba4afde81129c71d((Drawable)path);
		path.__n29db0c6782dbd5000559ef4d(start, end);
		((DocumentWriter3)context.rve()).__nd6d824abba4afde81129c71d((Drawable)node);
	}

	internal static float GetBorderWidth(AttributeValue value)
	{
		switch (value.uit())
		{
		// These four styles always give 1, whatever widths the value itself holds.
		case BorderStyle.Thick:
		case BorderStyle.Hairline:
		case BorderStyle.Outset:
		case BorderStyle.Inset:
			return 1f;
		// The multi-line and 3D styles take uiv(), converted to float.
		case BorderStyle.Double:
		case BorderStyle.Triple:
		case BorderStyle.ThinThickSmallGap:
		case BorderStyle.ThinThinSmallGap:
		case BorderStyle.ThinThickThinSmallGap:
		case BorderStyle.ThinThickMediumGap:
		case BorderStyle.ThickThinMediumGap:
		case BorderStyle.ThickThickThinMediumGap:
		case BorderStyle.ThinThickLargeGap:
		case BorderStyle.ThickThinLargeGap:
		case BorderStyle.ThinThickThinLargeGap:
		case BorderStyle.Emboss3D:
		case BorderStyle.Engrave3D:
			return (float)value.uiv();
		// These listed styles and any style not named above share the default, ujb().
		case BorderStyle.Single:
		case BorderStyle.Dot:
		case BorderStyle.DashLargeGap:
		case BorderStyle.DotDash:
		case BorderStyle.DotDotDash:
		case BorderStyle.Wave:
		case BorderStyle.DoubleWave:
		case BorderStyle.DashSmallGap:
		case BorderStyle.DashDotStroker:
		default:
			return value.ujb();
		}
	}
}
