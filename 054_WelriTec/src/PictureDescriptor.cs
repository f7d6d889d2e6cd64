using System;
using System.Drawing;
using System.IO;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal partial class PictureDescriptor
{
	internal const int DefaultHeaderSize = 68;

	internal const int DefaultScale = 1000;

	internal int TotalSize;

	internal int HeaderSize;

	internal PicfType PictureType;

	private int extentX;

	private int extentY;

	private int metafileHandle;

	internal PicfSubType PictureSubType;

	private int reserved1;

	private int reserved2;

	private int reserved3;

	private int reserved4;

	private int reserved5;

	private int reserved6;

	private int goalWidth;

	private int goalHeight;

	private int cropLeft;

	private int cropTop;

	private int cropRight;

	private int cropBottom;

	private int borderLineStyle;

	private bool frameEmpty;

	private bool isBitmap;

	private bool drawHatch;

	private bool hasError;

	private int bitsPerPixel;

	private Border topBorder;

	private Border leftBorder;

	private Border bottomBorder;

	private Border rightBorder;

	private int originX;

	private int originY;

	private int propertyCount;

	private int scaleX;

	private int scaleY;

	internal PictureDescriptor()
	{
		HeaderSize = 68;
		scaleX = 1000;
		scaleY = 1000;
	}

	internal PictureDescriptor(BinaryReader reader)
		: this()
	{
		TotalSize = reader.ReadInt32();
		HeaderSize = reader.ReadUInt16();
		PictureType = (PicfType)reader.ReadUInt16();
		extentX = reader.ReadUInt16();
		extentY = reader.ReadUInt16();
		metafileHandle = reader.ReadUInt16();
		PictureSubType = (PicfSubType)reader.ReadUInt16();
		reserved1 = reader.ReadUInt16();
		reserved2 = reader.ReadUInt16();
		reserved3 = reader.ReadUInt16();
		reserved4 = reader.ReadUInt16();
		reserved5 = reader.ReadUInt16();
		reserved6 = reader.ReadUInt16();
		goalWidth = reader.ReadUInt16();
		goalHeight = reader.ReadUInt16();
		scaleX = reader.ReadUInt16();
		scaleY = reader.ReadUInt16();
		cropLeft = reader.ReadInt16();
		cropTop = reader.ReadInt16();
		cropRight = reader.ReadInt16();
		cropBottom = reader.ReadInt16();
		int flags = reader.ReadUInt16();
		borderLineStyle = flags & 15;
		frameEmpty = (flags & 16) != 0;
		isBitmap = (flags & 32) != 0;
		drawHatch = (flags & 64) != 0;
		hasError = (flags & 0x80) != 0;
		bitsPerPixel = (flags & 0xFF00) >> 8;
		topBorder = fz.ᜁ(reader, topBorder);
		leftBorder = fz.ᜁ(reader, leftBorder);
		bottomBorder = fz.ᜁ(reader, bottomBorder);
		rightBorder = fz.ᜁ(reader, rightBorder);
		originX = reader.ReadInt16();
		originY = reader.ReadInt16();
		propertyCount = reader.ReadInt16();
	}

	internal static SizeF GetRotatedSize(SizeF size, double rotation)
	{
		SizeF result = size;
		int angle = (int)NormalizeAngle(rotation);
		if (angle == 90 || angle == 270)
		{
			result = new SizeF(size.Height, size.Width);
		}
		return result;
	}

	private static double NormalizeAngle(double angle)
	{
		double normalized = angle % 360.0;
		if (!(normalized < 0.0))
		{
			return normalized;
		}
		return 360.0 + normalized;
	}

#if PICTUREDESCRIPTOR_FROMSHAPE_UNUSED // the constructor from a shape: named by nothing (the built writers use the empty one); its PicfSubType values have no source
	internal PictureDescriptor(ShapeBase shape)
		: this()
	{
		if (shape.IsHorizontalRule)
		{
			PictureType = PicfType.InlineEscher;
			PictureSubType = ((shape.ShapeType == ShapeType.Image) ? PicfSubType.HorzRuleImage : PicfSubType.HorzRuleNoImage);
		}
		else if (shape.IsWordArt)
		{
			PictureType = PicfType.InlineEscher;
			PictureSubType = PicfSubType.InlineWordArt;
		}
		else
		{
			switch (shape.ShapeType)
			{
			default:
				PictureType = PicfType.InlineEscher;
				PictureSubType = PicfSubType.InlineShape;
				break;
			case ShapeType.Image:
			{
				ShapeObject shapeObject = (ShapeObject)shape;
				PictureType = ((shapeObject.ImageData.IsLink && !shapeObject.HasImageBytes) ? PicfType.LinkedImage : PicfType.LinkedImage8Byte);
				PictureSubType = PicfSubType.InlineImage8;
				break;
			}
			case ShapeType.OleObject:
				PictureType = PicfType.InlineEscher;
				PictureSubType = PicfSubType.InlineOleObject;
				break;
			case ShapeType.OleControl:
				PictureType = PicfType.InlineEscher;
				PictureSubType = PicfSubType.InlineOleObject;
				break;
			}
		}
		float widthScale = 1f;
		float heightScale = 1f;
		if (shape.ShapeType == ShapeType.Image || shape.ShapeType == ShapeType.OleObject)
		{
			DocPicture imageData = (shape as ShapeObject).ImageData;
			widthScale = (float)imageData.WidthScale / 100f;
			heightScale = (float)imageData.HeightScale / 100f;
		}
		if (shape.IsTopLevel)
		{
			goalWidth = (int)Math.Round(shape.Width * (double)widthScale * 20.0);
			goalHeight = (int)Math.Round(shape.Height * (double)heightScale * 20.0);
		}
		else
		{
			goalWidth = (int)Math.Round(shape.Width * (double)widthScale);
			goalHeight = (int)Math.Round(shape.Height * (double)heightScale);
		}
		topBorder = shape.ShapePr.GetBorders().Top;
		leftBorder = shape.ShapePr.GetBorders().Left;
		bottomBorder = shape.ShapePr.GetBorders().Bottom;
		rightBorder = shape.ShapePr.GetBorders().Right;
		SizeF sizeF = GetRotatedSize(shape.Size, shape.Rotation);
		scaleX = (int)Math.Round(sizeF.Width / shape.Width * 1000.0);
		scaleY = (int)Math.Round(sizeF.Height / shape.Height * 1000.0);
	}
#endif

#if WELRITEC_PICF_TOBORDER // ToBorder: named by no file (its twin sprm_AUTOLNUMLVL.ToBorder likewise); over aar, declared nowhere
	internal Border ToBorder(object value)
	{
		aar source = (aar)value;
		Border border = new Border();
		border.BorderType = source.ᜈ();
		border.LineWidth = source.kkt();
		border.Color = source.kku();
		border.Space = source.kkx();
		border.Shadow = source.kkv();
		border.ShadeTheme = source.ᜎ();
		return border;
	}
#endif

	internal void Write(BinaryWriter writer)
	{
		writer.Write(TotalSize);
		writer.Write((ushort)HeaderSize);
		writer.Write((ushort)PictureType);
		writer.Write((ushort)extentX);
		writer.Write((ushort)extentY);
		writer.Write((ushort)metafileHandle);
		writer.Write((ushort)PictureSubType);
		writer.Write((ushort)reserved1);
		writer.Write((ushort)reserved2);
		writer.Write((ushort)reserved3);
		writer.Write((ushort)reserved4);
		writer.Write((ushort)reserved5);
		writer.Write((ushort)reserved6);
		writer.Write((ushort)goalWidth);
		writer.Write((ushort)goalHeight);
		writer.Write((ushort)scaleX);
		writer.Write((ushort)scaleY);
		writer.Write((short)cropLeft);
		writer.Write((short)cropTop);
		writer.Write((short)cropRight);
		writer.Write((short)cropBottom);
		int flags = 0;
		flags |= borderLineStyle;
		flags |= (frameEmpty ? 16 : 0);
		flags |= (isBitmap ? 32 : 0);
		flags |= (drawHatch ? 64 : 0);
		flags |= (hasError ? 128 : 0);
		flags |= bitsPerPixel << 8;
		writer.Write((ushort)flags);
		fz.ᜀ(topBorder, writer, false, 8f);
		fz.ᜀ(leftBorder, writer, false, 8f);
		fz.ᜀ(bottomBorder, writer, false, 8f);
		fz.ᜀ(rightBorder, writer, false, 8f);
		writer.Write((short)originX);
		writer.Write((short)originY);
		writer.Write((short)propertyCount);
	}

#if PICTUREDESCRIPTOR_APPLYTO_UNUSED // ApplyTo: named only by SubDocumentWriter (out of the build)
	internal void ApplyTo(ShapeBase shape)
	{
		SizeF sizeF = GetRotatedSize(new SizeF(goalWidth, goalHeight), shape.Rotation);
		double rotatedScaleX = sizeF.Width / goalWidth * 1000f;
		double rotatedScaleY = sizeF.Height / goalHeight * 1000f;
		double factorX = scaleX / rotatedScaleX;
		double factorY = scaleY / rotatedScaleY;
		if (Math.Abs(factorX) < double.Epsilon)
		{
			factorX = 1.0;
		}
		if (Math.Abs(factorY) < double.Epsilon)
		{
			factorY = 1.0;
		}
		double width = goalWidth * factorX;
		double height = goalHeight * factorY;
		shape.SetHeight(height / 20.0);
		shape.SetWidth(width / 20.0);
		shape.agb();
		if (leftBorder != null)
		{
			leftBorder.ᜀ(shape.ShapePr.GetBorders().Left);
		}
		if (topBorder != null)
		{
			topBorder.ᜀ(shape.ShapePr.GetBorders().Top);
		}
		if (rightBorder != null)
		{
			rightBorder.ᜀ(shape.ShapePr.GetBorders().Right);
		}
		if (bottomBorder != null)
		{
			bottomBorder.ᜀ(shape.ShapePr.GetBorders().Bottom);
		}
	}
#endif

	internal bool HasSize
	{
		get
		{
			return goalWidth != 0 || goalHeight != 0;
		}
	}
}
