/*
 * Renders a styled element into a brush. Render builds a ShapeGroup for the element, puts content
 * from CreateContent at index 0 and converts the group into the final brush. CreateContent turns
 * Emf and Wmf sources into images and everything else into paint. Metafile images and clamped
 * textures both go through CreateClippedImage, which nests a scaled image group inside a clip
 * group. ApplyBrush later recognises that nesting to append the draw context's matrix. Each helper
 * reads activeContext, so SetActiveContext must run before Render.
 */
using System.Linq;
using LanvoDex.General.Paper.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.macro;
namespace LanvoDex.General.Paper.Css.Parser.Filter
{
	internal class BrushPainter : RenderBase
	{
		/// <summary>
		/// Read by CreateContent, CreateMetafileImage, CreateClippedImage and CreatePaint; nothing
		/// in this class assigns it except SetActiveContext.
		/// </summary>
		private TransformContext activeContext;

		public TransformContext ActiveContext()
		{
			return this.activeContext;
		}

		public void SetActiveContext(TransformContext context)
		{
			this.activeContext = context;
		}

		public override Brush Render(RenderTarget target)
		{
			// Paired with target.ᜁ().ᜁ() in the finally block, so the second call runs even when
			// building the brush throws.
			target.ᜁ().ᜀ(this.ᜃ());
			Brush result;
			try
			{
				sprή paperContext = this.ᜁ(target);
				paperContext.ᜀ(true);
				ShapeGroup paperGroup = this.ᜆ().ᜀ((IStyledElement)paperContext);
				Brush paperParent = this.CreateContent(paperContext);
				// A TextElement may hold a clamped texture, which ExpandTexture swaps for a
				// clipped image group.
				if (paperParent is TextElement)
				{
					paperParent = this.ExpandTexture(paperContext, (TextElement)paperParent);
				}
				// CreatePaint returns null when the element has no paint; the group is then passed
				// on with nothing inserted.
				if (paperParent != null)
				{
					((sprἙ)paperGroup).ᜀ(0, paperParent);
				}
				this.ᜀ(target.ᜁ(), paperGroup);
				result = this.ᜂ().ᜀ((sprἙ)paperGroup, target.ᜃ());
			}
			finally
			{
				target.ᜁ().ᜁ();
			}
			return result;
		}

		protected override void ApplyBrush(Brush brush, DrawContext context)
		{
			if (!(brush is ShapeGroup))
			{
				return;
			}
			ShapeGroup paperShape = (ShapeGroup)brush;
			// Only the shape CreateClippedImage produces qualifies: an outer group with exactly
			// one child that is itself a ShapeGroup; any other brush returns unchanged.
			if (paperShape.ᜋ() != 1 || !(paperShape.ᜀ(0) is ShapeGroup))
			{
				return;
			}
			// Any brush held by paperShape.ᜃ() is handled first by the same rules, recursively.
			if (paperShape.ᜃ() != null)
			{
				this.ApplyBrush(paperShape.ᜃ(), context);
			}
			ShapeGroup paperClipPart = (ShapeGroup)paperShape.ᜀ(0);
			// The matrix from context.ᜂ() is appended only when the inner group holds exactly one
			// sprὌ image, so it applies after transforms already set.
			if (paperClipPart.ᜋ() == 1 && paperClipPart.ᜀ(0) is sprὌ)
			{
				paperClipPart.ᜀ().ᜀ(context.ᜂ(), MatrixOrder.Append);
			}
		}

		private Brush CreateContent(sprή paperContext)
		{
			sprἒ providerType = paperContext.ᜇ();
			LanvoDex.General.Paper.Base.FileFormat fileFormat = this.ActiveContext().ᜆ().ᜀ(providerType.ᜉ());
			// Only Emf and Wmf become metafile images; every other format value falls through to
			// CreatePaint.
			switch (fileFormat)
			{
			case LanvoDex.General.Paper.Base.FileFormat.Emf:
			case LanvoDex.General.Paper.Base.FileFormat.Wmf:
				return this.CreateMetafileImage(paperContext);
			}
			return this.CreatePaint(paperContext);
		}

		private Brush CreateMetafileImage(sprή paperContext)
		{
			sprἒ providerType = paperContext.ᜇ();
			byte[] data = this.ActiveContext().ᜆ().ᜁ(providerType.ᜉ());
			PageMetrics boundary = this.ᜃ();
			System.Drawing.RectangleF shapeRect = boundary.tlw();
			// The image starts at the origin and takes the size of the boundary rectangle from
			// this.ᜃ().tlw().
			sprὌ paperImage = new sprὌ(new System.Drawing.PointF(0f, 0f), shapeRect.Size, data);
			md.ᜀ(paperImage, this.ActiveContext().ᜆ().ᜁ(), paperContext.ᜇ());
			return this.CreateClippedImage(paperImage, shapeRect, TextElement.ᜂ(paperImage.ᜂ()));
		}

		private ShapeGroup CreateClippedImage(sprὌ paperImage, System.Drawing.RectangleF clipRect, TextElement paperPaint)
		{
			ShapeGroup paperShape = new ShapeGroup();
			paperShape.ᜁ((Brush)paperImage);
			paperShape.ᜀ(new Matrix2());
			ShapeGroup paperClipPart = new ShapeGroup();
			paperClipPart.ᜀ(paperPaint);
			paperClipPart.ᜁ((Brush)paperShape);
			TransformContext transformContext = this.ActiveContext();
			System.Drawing.RectangleF imageRect = transformContext.ᜀ(paperImage.ᜋ().Width, paperImage.ᜋ().Height);
			// Scaling is skipped only when both sides are zero: a 0×0 image rect gets no
			// transform, while 0×10 still gets one.
			if (imageRect.Width != 0f || imageRect.Height != 0f)
			{
				Matrix2 paperTransform = Matrix2.ᜀ(imageRect, new System.Drawing.RectangleF(new System.Drawing.PointF(0f, 0f), clipRect.Size));
				paperShape.ᜀ().ᜀ(paperTransform, MatrixOrder.Append);
			}
			return paperClipPart;
		}

		private Brush ExpandTexture(sprή paperContext, TextElement paperBrush)
		{
			// Only texture brushes with WrapMode.Clamp are expanded; tiled textures and other
			// brush types return unchanged.
			if (paperBrush.ᜈ() != null && paperBrush.ᜈ().ᜍ() == PsBrushType.Texture)
			{
				xq textureBrush = (xq)paperBrush.ᜈ();
				if (textureBrush.ᜌ() == WrapMode.Clamp)
				{
					System.Drawing.RectangleF providerRect = paperContext.ᜇ().ᜀ();
					sprὌ brushImage = new sprὌ(new System.Drawing.PointF(0f, 0f), providerRect.Size, textureBrush.ᜁ(), (sprᤦ)null);
					// The brush is cleared from paperBrush, which then serves as the clip paint
					// around the new image.
					paperBrush.ᜀ((xo)null);
					return this.CreateClippedImage(brushImage, providerRect, paperBrush);
				}
			}
			return paperBrush;
		}

		private TextElement CreatePaint(sprή paperContext)
		{
			sprἒ providerType = paperContext.ᜇ();
			TextElement paperPaint = this.ᜆ().ᜁ((IStyledElement)paperContext);
			if (paperPaint == null)
			{
				return null;
			}
			// The context flag is saved, forced to true while ᜁ(providerType) runs and restored in
			// finally, even if that call throws.
			bool reference = this.ActiveContext().ᜃ();
			try
			{
				this.ActiveContext().ᜀ(true);
				paperPaint.ᜀ(this.ActiveContext().ᜁ(providerType));
			}
			finally
			{
				this.ActiveContext().ᜀ(reference);
			}
			return paperPaint;
		}
	}
}
