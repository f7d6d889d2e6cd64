/*
 * Holds one fixed-layout shape record and converts it between a binary stream and a shape object,
 * in both directions. The reader constructor and Write use the same field order: an int
 * identifier, sixteen unsigned 16-bit values, four signed crop values, a packed flag word, four
 * borders through BorderCodec and three trailing signed values. The shape constructor derives wrap
 * and geometry type, size, borders and a rotation-aware scale from a ShapeBase. ApplyToShape goes
 * the other way and sizes a shape from the stored width, height and scale.
 */
using System;

internal class ShapeRecord2
{
	/// <summary>
	/// The parameterless constructor gives ShapeCode this value.
	/// </summary>
	internal const int DefaultShapeCode = 68;

	/// <summary>
	/// A scale of 1000 means the extent is unchanged, since scales are kept in thousandths.
	/// </summary>
	internal const int DefaultScale = 1000;

	internal int Identifier;

	internal int ShapeCode;

	internal ShapeKind4 WrapType;

	private int reserved1;

	private int reserved2;

	private int reserved3;

	internal PictureKind GeometryType;

	private int textOffsetX;

	private int textOffsetY;

	private int reserved4;

	private int reserved5;

	private int reserved6;

	private int reserved7;

	/// <summary>
	/// This is the shape width times the image width scale, multiplied by 20 more for top-level
	/// shapes, and it is stored in 16 bits.
	/// </summary>
	private int width;

	private int height;

	private int cropLeft;

	private int cropTop;

	private int cropRight;

	private int cropBottom;

	/// <summary>
	/// This holds the low four bits of the packed flag word. Bits 4 to 7 are kept as separate
	/// booleans and bits 8 to 15 in highByte.
	/// </summary>
	private int lowFlags;

	private bool bit4;

	private bool bit5;

	private bool bit6;

	private bool bit7;

	private int highByte;

	private WelriTec.Formatting.Border topBorder;

	private WelriTec.Formatting.Border leftBorder;

	private WelriTec.Formatting.Border bottomBorder;

	private WelriTec.Formatting.Border rightBorder;

	private int trailer1;

	private int trailer2;

	private int trailer3;

	/// <summary>
	/// This is the ratio of the rotated extent to the unrotated extent, in thousandths, so it is
	/// 1000 when rotation swaps nothing.
	/// </summary>
	private int scaleX;

	private int scaleY;

	/// <summary>
	/// When set, the reader constructor formats the fields it has read into a text builder.
	/// </summary>
	internal static bool EmitDebugText;

	/// <summary>
	/// ShapeCode is 68 and both scales are 1000, while every other field stays zero or null, so
	/// borders start null.
	/// </summary>
	internal ShapeRecord2()
	{
		ShapeCode = 68;
		scaleX = 1000;
		scaleY = 1000;
	}

	/// <summary>
	/// Fields must be read in exactly the order Write emits them, because the layout carries no
	/// tags or lengths. Each border is still null when it is passed to BorderCodec.ial.
	/// </summary>
	internal ShapeRecord2(System.IO.BinaryReader reader)
		: this()
	{
		Identifier = reader.ReadInt32();
		ShapeCode = reader.ReadUInt16();
		WrapType = (ShapeKind4)reader.ReadUInt16();
		reserved1 = reader.ReadUInt16();
		reserved2 = reader.ReadUInt16();
		reserved3 = reader.ReadUInt16();
		GeometryType = (PictureKind)reader.ReadUInt16();
		textOffsetX = reader.ReadUInt16();
		textOffsetY = reader.ReadUInt16();
		reserved4 = reader.ReadUInt16();
		reserved5 = reader.ReadUInt16();
		reserved6 = reader.ReadUInt16();
		reserved7 = reader.ReadUInt16();
		width = reader.ReadUInt16();
		height = reader.ReadUInt16();
		scaleX = reader.ReadUInt16();
		scaleY = reader.ReadUInt16();
		cropLeft = reader.ReadInt16();
		cropTop = reader.ReadInt16();
		cropRight = reader.ReadInt16();
		cropBottom = reader.ReadInt16();
		// For example, a flag word of 0x0312 gives lowFlags 2, bit4 true, bits 5 to 7 false and
		// highByte 3.
		int flags = reader.ReadUInt16();
		lowFlags = flags & 0xF;
		bit4 = (flags & 0x10) != 0;
		bit5 = (flags & 0x20) != 0;
		bit6 = (flags & 0x40) != 0;
		bit7 = (flags & 0x80) != 0;
		highByte = (flags & 0xFF00) >> 8;
		topBorder = BorderCodec.ial(reader, topBorder);
		leftBorder = BorderCodec.ial(reader, leftBorder);
		bottomBorder = BorderCodec.ial(reader, bottomBorder);
		rightBorder = BorderCodec.ial(reader, rightBorder);
		trailer1 = reader.ReadInt16();
		trailer2 = reader.ReadInt16();
		trailer3 = reader.ReadInt16();
		if (EmitDebugText)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("  sp.spid\r\n");
			stringBuilder.AppendFormat("  sp.grf = {0}, flipH = {1}, flipV = {2}, {3}\r\n", WrapType, reserved1, reserved2, reserved3);
			stringBuilder.AppendFormat("  spType = {0}, dxTextOff = {1}, dyTextOff = {2}, {3}, {4}, {5}, {6}\r\n", GeometryType, textOffsetX, textOffsetY, reserved4, reserved5, reserved6, reserved7);
			stringBuilder.AppendFormat("  xa = {0}, ya = {1}, xb = {2}, yb = {3}\r\n", width, height, scaleX, scaleY);
			stringBuilder.AppendFormat("  xa = {0}, ya = {1}, xb = {2}, yb = {3}\r\n", width, height, cropRight, cropBottom);
			stringBuilder.AppendFormat("  shadowD = {0}, {1}, {2}\r\n", trailer1, trailer2, trailer3);
		}
	}

	/// <summary>
	/// The size is swapped only when the normalized angle, truncated to whole degrees, is exactly
	/// 90 or 270. For example, -90 becomes 270 and 450.5 becomes 90, so both swap, while 89.9 does
	/// not.
	/// </summary>
	internal static System.Drawing.SizeF RotateSize(System.Drawing.SizeF size, double rotation)
	{
		System.Drawing.SizeF result = size;
		int angle = (int)NormalizeAngle(rotation);
		if (angle == 90 || angle == 270)
		{
			result = new System.Drawing.SizeF(size.Height, size.Width);
		}
		return result;
	}

	/// <summary>
	/// The remainder keeps the sign of the input, so negative results get 360 added, and -30
	/// becomes 330.
	/// </summary>
	private static double NormalizeAngle(double angle)
	{
		double normalized = angle % 360.0;
		if (normalized < 0.0)
		{
			return 360.0 + normalized;
		}
		return normalized;
	}

	/// <summary>
	/// Wrap type is Embedded in every case except an image whose data is a link with no stored
	/// bytes, which becomes Linked.
	/// </summary>
	internal ShapeRecord2(WelriTec.Fields.Shape.ShapeBase shape)
		: this()
	{
		// Horizontal rules and WordArt are tested before the shape type, so they take precedence
		// over it.
		if (shape.IsHorizontalRule)
		{
			WrapType = ShapeKind4.Embedded;
			GeometryType = ((shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Image) ? PictureKind.HorizontalRulePicture : PictureKind.HorizontalRule);
		}
		else if (shape.IsWordArt)
		{
			WrapType = ShapeKind4.Embedded;
			GeometryType = PictureKind.WordArt;
		}
		else
		{
			switch (shape.ShapeType)
			{
			default:
				WrapType = ShapeKind4.Embedded;
				GeometryType = PictureKind.Drawing;
				break;
			case WelriTec.Fields.Shape.ShapeType.OleObject:
			case WelriTec.Fields.Shape.ShapeType.OleControl:
				WrapType = ShapeKind4.Embedded;
				GeometryType = PictureKind.OleObject;
				break;
			case WelriTec.Fields.Shape.ShapeType.Image:
			{
				global::ShapeObject shapeObject = (global::ShapeObject)shape;
				WrapType = ((!shapeObject.ImageData.IsLink || shapeObject.HasImageBytes) ? ShapeKind4.Embedded : ShapeKind4.Linked);
				GeometryType = PictureKind.Picture;
				break;
			}
			}
		}
		float widthScale = 1f;
		float heightScale = 1f;
		// Only images and OLE objects supply image scales, which are percentages: a scale of 150
		// becomes a factor of 1.5.
		if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Image || shape.ShapeType == WelriTec.Fields.Shape.ShapeType.OleObject)
		{
			WelriTec.Fields.DocPicture imageData = ((global::ShapeObject)shape).ImageData;
			widthScale = (float)imageData.WidthScale / 100f;
			heightScale = (float)imageData.HeightScale / 100f;
		}
		// Top-level shapes store their size multiplied by 20. A shape 72 wide at a 100 percent
		// scale stores 1440, while a nested shape stores 72.
		if (shape.IsTopLevel)
		{
			width = (int)System.Math.Round(shape.Width * (double)widthScale * 20.0);
			height = (int)System.Math.Round(shape.Height * (double)heightScale * 20.0);
		}
		else
		{
			width = (int)System.Math.Round(shape.Width * (double)widthScale);
			height = (int)System.Math.Round(shape.Height * (double)heightScale);
		}
		topBorder = shape.ShapePr.GetBorders().Top;
		leftBorder = shape.ShapePr.GetBorders().Left;
		bottomBorder = shape.ShapePr.GetBorders().Bottom;
		rightBorder = shape.ShapePr.GetBorders().Right;
		// The scale records how rotation changes the extent. With a rotation of 90, a Size of 100
		// by 50 and a Width and Height of 100 and 50, the rotated size is 50 by 100, so scaleX is
		// 500 and scaleY is 2000.
		System.Drawing.SizeF sizeF = RotateSize(shape.Size, shape.Rotation);
		scaleX = (int)System.Math.Round((double)(sizeF.Width / shape.Width) * 1000.0);
		scaleY = (int)System.Math.Round((double)(sizeF.Height / shape.Height) * 1000.0);
	}

	/// <summary>
	/// The argument must be a BorderSettings2, because the cast throws for any other type.
	/// </summary>
	internal WelriTec.Formatting.Border ReadBorder(object source)
	{
		BorderSettings2 settings = (BorderSettings2)source;
		WelriTec.Formatting.Border border = new WelriTec.Formatting.Border();
		border.BorderType = settings.LineStyle;
		border.LineWidth = settings.GetRenderedWidth();
		border.Color = settings.ResolveLineColor();
		border.Space = settings.DistanceFromTextRaw;
		border.Shadow = settings.Shadow;
		border.ShadeTheme = settings.StyleLabel;
		return border;
	}

	/// <summary>
	/// Integer fields are narrowed to 16 bits in the same sequence the reader constructor consumes
	/// them.
	/// </summary>
	internal void Write(System.IO.BinaryWriter writer)
	{
		writer.Write(Identifier);
		writer.Write((ushort)ShapeCode);
		writer.Write((ushort)WrapType);
		writer.Write((ushort)reserved1);
		writer.Write((ushort)reserved2);
		writer.Write((ushort)reserved3);
		writer.Write((ushort)GeometryType);
		writer.Write((ushort)textOffsetX);
		writer.Write((ushort)textOffsetY);
		writer.Write((ushort)reserved4);
		writer.Write((ushort)reserved5);
		writer.Write((ushort)reserved6);
		writer.Write((ushort)reserved7);
		writer.Write((ushort)width);
		writer.Write((ushort)height);
		writer.Write((ushort)scaleX);
		writer.Write((ushort)scaleY);
		writer.Write((short)cropLeft);
		writer.Write((short)cropTop);
		writer.Write((short)cropRight);
		writer.Write((short)cropBottom);
		// The flag word is packed again from the split fields, so it equals the word that was read
		// when those fields are unchanged.
		int flags = 0;
		flags |= lowFlags;
		flags |= (bit4 ? 16 : 0);
		flags |= (bit5 ? 32 : 0);
		flags |= (bit6 ? 64 : 0);
		flags |= (bit7 ? 128 : 0);
		flags |= highByte << 8;
		writer.Write((ushort)flags);
		// Borders go to BorderCodec.iam with false and 8 as extra arguments, in top, left, bottom,
		// right order to match the reader.
		BorderCodec.iam(topBorder, writer, false, 8f);
		BorderCodec.iam(leftBorder, writer, false, 8f);
		BorderCodec.iam(bottomBorder, writer, false, 8f);
		BorderCodec.iam(rightBorder, writer, false, 8f);
		writer.Write((short)trailer1);
		writer.Write((short)trailer2);
		writer.Write((short)trailer3);
	}

	/// <summary>
	/// The scale expected for the shape's current rotation is divided out of the stored scale,
	/// leaving a plain resize factor. For example, width 1440, height 720, rotation 90 and stored
	/// scales of 500 and 2000 give a rotated size of 720 by 1440 and the same expected scales. Both
	/// factors are then 1, and 720 and 1440 are passed on divided by 20.
	/// </summary>
	internal void ApplyToShape(WelriTec.Fields.Shape.ShapeBase shape)
	{
		System.Drawing.SizeF sizeF = RotateSize(new System.Drawing.SizeF(width, height), shape.Rotation);
		double rotatedScaleX = sizeF.Width / width * 1000f;
		double rotatedScaleY = sizeF.Height / height * 1000f;
		double factorX = scaleX / rotatedScaleX;
		double factorY = scaleY / rotatedScaleY;
		// A stored scale of zero gives a factor of zero, which falls back to 1 so the stored size
		// is kept.
		if (Math.Abs(factorX) < double.Epsilon)
		{
			factorX = 1.0;
		}
		if (Math.Abs(factorY) < double.Epsilon)
		{
			factorY = 1.0;
		}
		double newWidth = width * factorX;
		double newHeight = height * factorY;
		shape.up(newHeight / 20.0);
		shape.uo(newWidth / 20.0);
		shape.uv();
		// Each non-null stored border calls ajpz with the shape's border on the same side, and
		// null borders are skipped.
		if (leftBorder != null)
		{
			leftBorder.ajpz(shape.ShapePr.GetBorders().Left);
		}
		if (topBorder != null)
		{
			topBorder.ajpz(shape.ShapePr.GetBorders().Top);
		}
		if (rightBorder != null)
		{
			rightBorder.ajpz(shape.ShapePr.GetBorders().Right);
		}
		if (bottomBorder != null)
		{
			bottomBorder.ajpz(shape.ShapePr.GetBorders().Bottom);
		}
	}

	internal bool HasExtent
	{
		get
		{
			return width != 0 || height != 0;
		}
	}
}
