// Written from its callers (the VML shape importer ShapeImporter.ShapeProperties/.ShapeOptions/.ImportShape; the other renderings of the importer call the same
// setters SetWidth/SetHeight, ShapeBounds.4, ShapeTransform2): the size setters the importer calls when a
// style gives width/height or a line's end point fixes the extent, and the group coordinate space (coordorigin, coordsize) as a
// point and a size over the model's CoordOriginX/Y and CoordSizeWidth/Height.
using System.Drawing;

namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		internal void SetWidth(double value)
		{
			Width = value;
		}

		internal void SetHeight(double value)
		{
			Height = value;
		}

		internal Point CoordOrigin
		{
			get { return new Point(CoordOriginX, CoordOriginY); }
			set
			{
				CoordOriginX = value.X;
				CoordOriginY = value.Y;
			}
		}

		internal Size CoordSize
		{
			get { return new Size(CoordSizeWidth, CoordSizeHeight); }
			set
			{
				CoordSizeWidth = value.Width;
				CoordSizeHeight = value.Height;
			}
		}
	}
}
