/*
 * Defines a PDF tiling pattern whose cell is either a bitmap decoded from a texture's bytes or a
 * GDI+ HatchBrush made from a hatch's style and two colors. Writing the header adds the tiling
 * entries, the bounding box, the steps, the draw state's resources and the matrix. DrawImage draws
 * the cell through the image drawer at full size and hands the result to the base and the draw
 * state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal partial class TexturePattern : PatternResource
{
	internal TexturePattern(ContextWrapper context, IWidthSetter texture) : base(context)
	{
		Bitmap image = new Bitmap(new MemoryStream(texture.wtd));
		this.resource = new BitmapAdapter(image);
		this.imageMatrix = texture.wsw.yla;
	}

	internal TexturePattern(ContextWrapper context, HatchPattern hatch) : base(context)
	{
		HatchBrush hatchBrush = new HatchBrush(hatch.mwh, hatch.mwi.ltt, hatch.mwj.ltt);
		this.resource = new BrushWrapper(hatchBrush);
	}

	internal override void WritePatternHeader(XrefTableWriter writer)
	{
		base.WritePatternHeader(writer);
		writer.qhm(PdfDictionary.Names.TilingType, 1);
		writer.qhm(PdfDictionary.Names.PaintType, 2);
		// The bounding box and the steps both equal the cell size, so tiles sit side by side with
		// no gaps and no overlap.
		writer.qhm(PdfDictionary.Names.BBox, new RectangleF(0f, 0f, (float)this.resource.GetWidth(), (float)this.resource.__nef2d127de37b942baad06145));
		writer.qhm(PdfDictionary.Names.XStep, this.resource.GetWidth());
		writer.qhm(PdfDictionary.Names.YStep, this.resource.__nef2d127de37b942baad06145);
		writer.qhk(PdfDictionary.Names.Resources);
		writer.qhq();
		this.drawState.ihb(writer);
		writer.qho();
		this.WriteTransform(writer);
	}

	public override void DrawImage(XrefTableWriter writer)
	{
		// The current compression setting is saved here so the last line can restore it after
		// drawing.
		PdfImageCompressionCore compression = this.dhj.Primary.ydr;
		
		this.imageDrawer.dje(this.resource, PointF.Empty, new SizeF((float)this.resource.GetWidth(), (float)this.resource.__nef2d127de37b942baad06145));
		base.dhv(writer);
		this.drawState.iha(writer);
		this.dhj.Primary.ydn(compression);
	}

	protected override int GetKind()
	{
		return 1;
	}

	protected override Matrix GetTransform()
	{
		return this.imageMatrix;
	}
}
