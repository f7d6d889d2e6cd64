/*
 * Reads and writes a fixed-order binary picture record, builds one from a shape, and applies one
 * back onto a shape. The reader constructor and Write process the fields in the same order and
 * widths, so a record written by Write can be read back field for field. Sizes mx and my are
 * stored multiplied by 20, while scaleX and scaleY hold per-thousand ratios that absorb a 90 or
 * 270 degree rotation. ScaleRotated is shared by the shape constructor and ApplyToSpireObject so
 * that the two directions cancel out.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;
using WelriTec.Formatting;

internal class sprm_AUTOLNUMLVL
{
	internal const int sprmCFDStrike = 68;

	internal const int ANLDescriptorSize = 1000;

	internal int lid;

	internal int rsid;

	internal PicfType mfp;

	private int xaExtra;

	private int yaExtra;

	private int dxaGoal;

	internal PicfSubType mfpf;

	private int dyaGoal;

	private int mx;

	private int my;

	private int dxaCropLeft;

	private int dyaCropTop;

	private int dxaCropRight;

	private int dyaCropBottom;

	private int brcTop;

	private int brcLeft;

	private int brcBottom;

	private int brcRight;

	private int blwHeader;

	private int bmcProcessed;

	private int dxaOrigin;

	private int dyaOrigin;

	private int cProps;

	private bool bFlipH;

	private bool bFlipV;

	private bool bSizeRelH;

	private bool bSizeRelV;

	private int reserved;

	private Border mBrcTop;

	private Border mBrcLeft;

	private Border mBrcBottom;

	private Border mBrcRight;

	private int scaleX;

	private int scaleY;

	internal static bool enableLogs;

	/// <summary>
	/// Defaults are rsid 68 and both scales 1000, so an unscaled record stands for a ratio of 1.
	/// </summary>
	internal sprm_AUTOLNUMLVL()
	{
		rsid = sprmCFDStrike;
		scaleX = ANLDescriptorSize;
		scaleY = ANLDescriptorSize;
	}

	/// <summary>
	/// Calls the default constructor first, but every defaulted field is then overwritten by what
	/// is read.
	/// </summary>
	internal sprm_AUTOLNUMLVL(BinaryReader reader)
		: this()
	{
		lid = reader.ReadInt32();
		rsid = reader.ReadUInt16();
		mfp = (PicfType)reader.ReadUInt16();
		xaExtra = reader.ReadUInt16();
		yaExtra = reader.ReadUInt16();
		dxaGoal = reader.ReadUInt16();
		mfpf = (PicfSubType)reader.ReadUInt16();
		dyaGoal = reader.ReadUInt16();
		dxaCropLeft = reader.ReadUInt16();
		dyaCropTop = reader.ReadUInt16();
		dxaCropRight = reader.ReadUInt16();
		dyaCropBottom = reader.ReadUInt16();
		blwHeader = reader.ReadUInt16();
		mx = reader.ReadUInt16();
		my = reader.ReadUInt16();
		scaleX = reader.ReadUInt16();
		scaleY = reader.ReadUInt16();
		brcTop = reader.ReadInt16();
		brcLeft = reader.ReadInt16();
		brcBottom = reader.ReadInt16();
		brcRight = reader.ReadInt16();
		// Packs several values into one word: the low 4 bits are bmcProcessed, bits 0x10 to 0x80
		// are the four flags, and the high byte is reserved; for example 0x0135 gives bmcProcessed
		// 5, both flips set and reserved 1.
		int num = reader.ReadUInt16();
		bmcProcessed = num & 0xF;
		bFlipH = (num & 0x10) != 0;
		bFlipV = (num & 0x20) != 0;
		bSizeRelH = (num & 0x40) != 0;
		bSizeRelV = (num & 0x80) != 0;
		reserved = (num & 0xFF00) >> 8;
		mBrcTop = SectionConverter.ReadBorder(reader, mBrcTop);
		mBrcLeft = SectionConverter.ReadBorder(reader, mBrcLeft);
		mBrcBottom = SectionConverter.ReadBorder(reader, mBrcBottom);
		mBrcRight = SectionConverter.ReadBorder(reader, mBrcRight);
		dxaOrigin = reader.ReadInt16();
		dyaOrigin = reader.ReadInt16();
		cProps = reader.ReadInt16();
	}

	/// <summary>
	/// Width and height are swapped only when the normalized angle, truncated to an integer, is
	/// exactly 90 or 270; for example -90 becomes 270 and is swapped, while 45 is not.
	/// </summary>
	internal static SizeF ScaleRotated(SizeF sz, double degrees)
	{
		SizeF result = sz;
		int angle = (int)Rotation(degrees);
		if (angle == 90 || angle == 270)
		{
			result = new SizeF(sz.Height, sz.Width);
		}
		return result;
	}

	/// <summary>
	/// Maps any angle into 0 up to 360, because C# % keeps the sign of the dividend: -90 % 360 is
	/// -90, which becomes 270.
	/// </summary>
	private static double Rotation(double degrees)
	{
		double num = degrees % 360.0;
		if (num < 0.0)
		{
			return 360.0 + num;
		}
		return num;
	}

	internal sprm_AUTOLNUMLVL(WelriTec.Fields.Shape.ShapeBase shapeBase)
		: this()
	{
		// The order of the checks decides the subtype: a horizontal rule wins over WordArt, which
		// wins over OLE types, then images.
		if (shapeBase.IsHorizontalRule)
		{
			mfp = PicfType.InlineEscher;
			mfpf = ((shapeBase.ShapeType != WelriTec.Documents.ShapeType.Image) ? PicfSubType.InlineShape : PicfSubType.InlineImage9);
		}
		else if (shapeBase.IsWordArt)
		{
			mfp = PicfType.InlineEscher;
			mfpf = PicfSubType.InlineWordArt;
		}
		else if (shapeBase.ShapeType == WelriTec.Documents.ShapeType.OleObject || shapeBase.ShapeType == WelriTec.Documents.ShapeType.OleControl)
		{
			mfp = PicfType.InlineEscher;
			mfpf = PicfSubType.InlineOleObject;
		}
		else if (shapeBase.ShapeType == WelriTec.Documents.ShapeType.Image)
		{
			WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)shapeBase;
			// A linked image with no stored bytes gets ShapeFile; an image that has bytes gets
			// Shape.
			mfp = ((shapeObject.ImageData.IsLink && !shapeObject.HasImageBytes) ? PicfType.ShapeFile : PicfType.Shape);
			mfpf = PicfSubType.InlineImage8;
		}
		else
		{
			mfp = PicfType.InlineEscher;
			mfpf = PicfSubType.InlineShape;
		}
		float num = 1f;
		float num2 = 1f;
		// Image scales are percentages, so a WidthScale of 150 becomes a factor of 1.5; every
		// other shape keeps 1.
		if (shapeBase.ShapeType == WelriTec.Documents.ShapeType.Image || shapeBase.ShapeType == WelriTec.Documents.ShapeType.OleObject)
		{
			WelriTec.Fields.DocPicture imageData = (shapeBase as WelriTec.Fields.ShapeObject).ImageData;
			num = (float)imageData.WidthScale / 100f;
			num2 = (float)imageData.HeightScale / 100f;
		}
		// Only top-level shapes have their size multiplied by 20; nested shapes store width and
		// height as they are.
		if (shapeBase.IsTopLevel)
		{
			mx = (int)Math.Round(shapeBase.Width * (double)num * 20.0);
			my = (int)Math.Round(shapeBase.Height * (double)num2 * 20.0);
		}
		else
		{
			mx = (int)Math.Round(shapeBase.Width * (double)num);
			my = (int)Math.Round(shapeBase.Height * (double)num2);
		}
		mBrcTop = shapeBase.ShapePr.Border.Top;
		mBrcLeft = shapeBase.ShapePr.Border.Left;
		mBrcBottom = shapeBase.ShapePr.Border.Bottom;
		mBrcRight = shapeBase.ShapePr.Border.Right;
		// For a rotation of 90 on a 200 by 100 shape, the swapped size gives scaleX 100/200*1000 =
		// 500 and scaleY 2000; with no swap both stay 1000.
		SizeF sizeF = ScaleRotated(shapeBase.Size, shapeBase.Rotation);
		this.scaleX = (int)Math.Round(sizeF.Width / shapeBase.Width * 1000.0);
		this.scaleY = (int)Math.Round(sizeF.Height / shapeBase.Height * 1000.0);
	}

	/// <summary>
	/// Throws InvalidCastException unless brc is a BorderInfoRecord; copies type, width, colour,
	/// padding, shadow and theme into a new Border.
	/// </summary>
	internal Border ToBorder(object brc)
	{
		BorderInfoRecord borderInfoRecord = (BorderInfoRecord)brc;
		Border border = new Border();
		border.BorderType = borderInfoRecord.BorderType;
		border.LineWidth = borderInfoRecord.LineWidth;
		border.Color = borderInfoRecord.BorderColor;
		border.Space = borderInfoRecord.Padding;
		border.Shadow = borderInfoRecord.Shadow;
		border.ShadeTheme = borderInfoRecord.ShadeTheme;
		return border;
	}

	/// <summary>
	/// Writes the fields in the same order and widths the reader constructor expects; the casts
	/// keep only the low 16 bits of each int.
	/// </summary>
	internal void Write(BinaryWriter writer)
	{
		writer.Write(lid);
		writer.Write((ushort)rsid);
		writer.Write((ushort)mfp);
		writer.Write((ushort)xaExtra);
		writer.Write((ushort)yaExtra);
		writer.Write((ushort)dxaGoal);
		writer.Write((ushort)mfpf);
		writer.Write((ushort)dyaGoal);
		writer.Write((ushort)dxaCropLeft);
		writer.Write((ushort)dyaCropTop);
		writer.Write((ushort)dxaCropRight);
		writer.Write((ushort)dyaCropBottom);
		writer.Write((ushort)blwHeader);
		writer.Write((ushort)mx);
		writer.Write((ushort)my);
		writer.Write((ushort)scaleX);
		writer.Write((ushort)scaleY);
		writer.Write((short)brcTop);
		writer.Write((short)brcLeft);
		writer.Write((short)brcBottom);
		writer.Write((short)brcRight);
		// Rebuilds the flags word with the same bit layout the reader constructor takes apart.
		int num = 0;
		num |= bmcProcessed;
		num |= (bFlipH ? 16 : 0);
		num |= (bFlipV ? 32 : 0);
		num |= (bSizeRelH ? 64 : 0);
		num |= (bSizeRelV ? 128 : 0);
		num |= reserved << 8;
		writer.Write((ushort)num);
		SectionConverter.WriteBorder(mBrcTop, writer, false, 8f);
		SectionConverter.WriteBorder(mBrcLeft, writer, false, 8f);
		SectionConverter.WriteBorder(mBrcBottom, writer, false, 8f);
		SectionConverter.WriteBorder(mBrcRight, writer, false, 8f);
		writer.Write((short)dxaOrigin);
		writer.Write((short)dyaOrigin);
		writer.Write((short)cProps);
	}

	/// <summary>
	/// Reverses the shape constructor: the rotated ratio is recomputed and divided out of the
	/// stored scale, and the size is then divided by 20 and pushed to the shape.
	/// </summary>
	internal void ApplyToSpireObject(WelriTec.Fields.Shape.ShapeBase shapeBase)
	{
		SizeF sizeF = ScaleRotated(new SizeF(mx, my), shapeBase.Rotation);
		// With mx 200, my 100 and rotation 90, this gives 500, so a stored scaleX of 500 yields
		// factor 1 and a width of 200/20 = 10.
		double num2 = sizeF.Width / mx * 1000f;
		double num3 = sizeF.Height / my * 1000f;
		double num4 = (double)this.scaleX / num2;
		double num5 = (double)this.scaleY / num3;
		// A zero stored scale would collapse the size to zero, so a factor of 1 is used instead.
		if (Math.Abs(num4) < double.Epsilon)
		{
			num4 = 1.0;
		}
		if (Math.Abs(num5) < double.Epsilon)
		{
			num5 = 1.0;
		}
		double width = (double)mx * num4;
		double height = (double)my * num5;
		shapeBase.ApplysizeShape(height / 20.0);
		shapeBase.ApplyWidthShape(width / 20.0);
		// Height and width are set first, then RefreshSize is called.
		shapeBase.RefreshSize();
		// Borders that are null, for example ones never set on this record, leave the shape's
		// matching border unchanged.
		if (mBrcLeft != null)
		{
			mBrcLeft.ApplyToSpireObject(shapeBase.ShapePr.Border.Left);
		}
		if (mBrcTop != null)
		{
			mBrcTop.ApplyToSpireObject(shapeBase.ShapePr.Border.Top);
		}
		if (mBrcRight != null)
		{
			mBrcRight.ApplyToSpireObject(shapeBase.ShapePr.Border.Right);
		}
		if (mBrcBottom != null)
		{
			mBrcBottom.ApplyToSpireObject(shapeBase.ShapePr.Border.Bottom);
		}
	}

	/// <summary>
	/// True when either stored dimension is nonzero.
	/// </summary>
	internal bool HasExtent
	{
		get
		{
			return mx != 0 || my != 0;
		}
	}
}
