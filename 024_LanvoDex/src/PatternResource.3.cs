/*
 * Abstract base for tiling patterns that are written as PDF pattern resources. The constructor
 * creates the pattern's draw state, an image drawer bound to this object, and a copy of the
 * adapter's current matrix. CreatePattern chooses the concrete pattern from the element type, and
 * WriteTransform combines the subclass's matrix with that stored copy.
 */
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal abstract partial class PatternResource : ContentBuilder
{
	internal PatternResource(ContextWrapper context) : base(context, false)
	{
		this.drawState = new PatternDrawState(context);
		this.imageDrawer = new ImageDrawer(this.dhj, this.drawState, this);
		// Cloning keeps later changes to the adapter's matrix out of this pattern.
		this.baseTransform = this.dhj.Adapter.jyb.ood.Clone();
	}

	internal override void WritePatternHeader(XrefTableWriter writer)
	{
		writer.qhp(PdfDictionary.Names.PatternType, "1");
		writer.qhm(PdfDictionary.Names.PaintType, this.GetKind());
	}

	internal static PatternResource CreatePattern(ElementNode element, ContextWrapper context)
	{
		HatchPattern hatch = element as HatchPattern;
		
		IWidthSetter texture = element as IWidthSetter;
		
		// Texture is tested before hatch, so an element that is both becomes a texture pattern,
		// and an element that is neither gives null.
		if (texture != null)
		{
			return new TexturePattern(context, texture);
		}
		if (hatch != null)
		{
			return new TexturePattern(context, hatch);
		}
		return null;
	}

	protected void WriteTransform(XrefTableWriter writer)
	{
		Matrix matrix;
		float num;
		
		if (this.rhz() == null)
		{
			// Without a subclass matrix, a uniform scale of MathUtil.qrd(1.0) with no translation
			// is used.
			num = (float)MathUtil.qrd(1.0);
			matrix = new Matrix(num, 0f, 0f, num, 0f, 0f);
		}
		else
		{
			matrix = this.rhz().Clone();
			// Append applies the pattern's own matrix first and the stored base transform after
			// it.
			matrix.Multiply(this.baseTransform, MatrixOrder.Append);
		}
		writer.qhk(PdfDictionary.Names.Matrix, ColorFormatter.qhm(matrix.Elements));
	}

	internal override PdfResourceType GetResourceType()
	{
		return PdfResourceType.Pattern;
	}
}
