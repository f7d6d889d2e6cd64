// Property-style names the readers and writers use on a shape's fill (shape.Fill.FillType, .Color, .ImageBytes ...), over ShapeFill2's Get/Set members.
using System.Drawing;
using FillType = WelriTec.Fields.Shape.FillType;

internal partial class ShapeFill2
{
	internal FillType FillType
	{
		get { return GetFillType(); }
		set { SetFillType(value); }
	}

	internal Color Color
	{
		get { return GetForeColor(); }
		set { SetForeColor(value); }
	}

	// fillBackColor (387), the second colour of a gradient.
	internal Color Color2
	{
		get { return GetBackColor(); }
		set { SetBackColor(value); }
	}

	internal Color ColorInternal
	{
		get { return GetForeColorValue(); }
	}

	internal byte[] ImageBytes
	{
		get { return GetPictureData(); }
	}

	internal double Angle
	{
		get { return GetAngle(); }
		set { SetAngle(value); }
	}

	// fillFocus (396), a percentage from -100 to 100: the value GetRotation/SetRotation keep.
	internal int Focus
	{
		get { return GetRotation(); }
		set { SetRotation(value); }
	}

	internal byte[] GetImageData()
	{
		return GetPictureData();
	}

	internal void SetImageData(byte[] data)
	{
		SavePicture(data);
	}

	internal void SetImageBytes(byte[] data)
	{
		SavePicture(data);
	}
}
