/*
 * Holds one fill choice for a styled element (a gradient, hatch, texture or tiled image, set by
 * whichever Set method ran last) and turns it into GDI+ brushes on request. Each Set method
 * records the kind and builds the data for it. The CreateBrush overloads and CreatePathBrush then
 * branch on that kind. They return the stored hatch, texture or tiled brush, or ask a builder for
 * a gradient brush sized to the given bounds or path. Paint fills an area inside a saved and
 * restored graphics state: it draws corner gradients itself as two triangles and sends every other
 * case through CreateBrush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BrushProvider
{
		/// <summary>
		/// Gradient settings from the latest SetGradient call, read by the gradient branches and by
		/// Paint.
		/// </summary>
		private GradientBuilder gradient;
		/// <summary>
		/// Selects which field the brush methods read; each Set method overwrites it, so only the
		/// latest choice takes effect.
		/// </summary>
		private BrushKind kind;
		private TileWrap tileWrap;

		/// <summary>
		/// Created in the constructor, so SetTexture can use it without first calling
		/// GetTextureBuilder.
		/// </summary>
		private TextureFill textureFill;

		private HatchBrush hatchBrush;

		private TextureBrush textureBrush;

		private TextureBrush tiledBrush;

		/// <summary>
		/// Created on the first GetPathBrushFactory call and reused after that.
		/// </summary>
		private GradientBrushBuilder pathBrushFactory;

		private ElementStyle2 host;

		private GradientFill renderState;

		public BrushProvider(ElementStyle2 host)
	    {
			this.host = host;
			textureFill = new TextureFill();
		}

		/// <summary>
		/// Returns the shared TextureFill, creating one only when the field is null.
		/// </summary>
		internal TextureFill GetTextureBuilder()
		{
			if (textureFill == null)
			{
				textureFill = new TextureFill();
			}
			return textureFill;
		}

		internal GradientBrushBuilder GetPathBrushFactory()
		{
			if (pathBrushFactory == null)
			{
				pathBrushFactory = new GradientBrushBuilder();
			}
			return pathBrushFactory;
		}

		internal object GetHost()
		{
			return host;
		}

		internal GradientFill GetRenderState()
		{
			return renderState;
		}

		/// <summary>
		/// Both SetGradient overloads switch the kind to Gradient and replace any earlier gradient;
		/// a hatch or texture brush stored before stays in its field but is no longer returned.
		/// </summary>
		internal void SetGradient(Color color1, Color color2, GradientMode mode, GradientDirection direction, ColorBlend blend)
		{
			kind = BrushKind.Gradient;
			gradient = new GradientBuilder(color1, color2, mode, direction, blend);
		}

		internal void SetGradient(Color color1, Color color2, int variant, float angle, float focus, ColorBlend blend)
		{
			kind = BrushKind.Gradient;
			gradient = new GradientBuilder(color1, color2, variant, angle, focus, blend);
		}

		internal void SetHatch(Color foreColor, Color backColor, HatchStyle style)
		{
			kind = BrushKind.Hatch;
			hatchBrush = new HatchBrush(style, foreColor, backColor);
		}

		/// <summary>
		/// The cast throws InvalidCastException if TextureFill.CreateBrush returns a brush of
		/// another type.
		/// </summary>
		internal void SetTexture(Image image, GraphicsPath path)
		{
			kind = BrushKind.Texture;
			textureBrush = (TextureBrush)textureFill.CreateBrush(image, path);
		}

		internal void SetTiledImage(Image image, RectangleF bounds)
		{
			kind = BrushKind.TiledImage;
			tiledBrush = new TextureBrush(image);
		}

		/// <summary>
		/// For the hatch, texture and tiled kinds the stored brush object itself is returned, so
		/// repeated calls share one instance. The white fallback is a new SolidBrush on each call,
		/// and gradients come from the builder's akck with reversed set to false.
		/// </summary>
		public Brush CreateBrush(RectangleF bounds)
		{
			BrushKind currentKind = kind;
			if (currentKind != BrushKind.Gradient)
			{
				if (currentKind != BrushKind.Texture)
				{
					if (currentKind != BrushKind.Hatch)
					{
						if (currentKind != BrushKind.TiledImage)
						{
							return new SolidBrush(Color.White);
						}
						return tiledBrush;
					}
					else
					{
						return hatchBrush;
					}
				}
				else
				{
					return textureBrush;
				}
			}
			else
			{
				return gradient.akck(bounds, false);
			}
		}

		/// <summary>
		/// Same branching as CreateBrush, except that the gradient case passes the path, pen,
		/// reversal flag and factor on to the path brush factory.
		/// </summary>
		public Brush CreatePathBrush(GraphicsPath path, Pen pen, bool reversed, float factor)
		{
			BrushKind currentKind = kind;
			if (currentKind != BrushKind.Gradient)
			{
				if (currentKind != BrushKind.Texture)
				{
					if (currentKind != BrushKind.Hatch)
					{
						if (currentKind != BrushKind.TiledImage)
						{
							return new SolidBrush(Color.White);
						}
						return tiledBrush;
					}
					else
					{
						return hatchBrush;
					}
				}
				else
				{
					return textureBrush;
				}
			}
			else
			{
				return pathBrushFactory.CreateBrush(path, pen, reversed, factor);
			}
		}

		/// <summary>
		/// Like CreateBrush(bounds) but forwards the reversed flag to akck; Paint uses this
		/// overload for every fill that is not a corner gradient.
		/// </summary>
		public Brush CreateBrush(RectangleF bounds, bool reversed)
		{
			BrushKind currentKind = kind;
			if (currentKind != BrushKind.Gradient)
			{
				if (currentKind != BrushKind.Texture)
				{
					if (currentKind != BrushKind.Hatch)
					{
						if (currentKind != BrushKind.TiledImage)
						{
							return new SolidBrush(Color.White);
						}
						return tiledBrush;
					}
					else
					{
						return hatchBrush;
					}
				}
				else
				{
					return textureBrush;
				}
			}
			else
			{
				return gradient.akck(bounds, reversed);
			}
		}

		/// <summary>
		/// For hatch, each RGB channel is multiplied by factor and truncated, so a foreground of
		/// (200, 100, 51) with factor 0.5 becomes (100, 50, 25). The three-argument FromArgb gives
		/// these colors full alpha.
		/// </summary>
		public Brush CreateBrush(RectangleF bounds, float factor)
		{
			BrushKind currentKind = kind;
			if (currentKind != BrushKind.Gradient)
			{
				if (currentKind != BrushKind.Texture)
				{
					if (currentKind != BrushKind.Hatch)
					{
						if (currentKind != BrushKind.TiledImage)
						{
							return new SolidBrush(Color.White);
						}
						return tiledBrush;
					}
					else
					{
						Color foregroundColor = hatchBrush.ForegroundColor;
						Color c = Color.FromArgb((int)((float)foregroundColor.R * factor), (int)((float)foregroundColor.G * factor), (int)((float)foregroundColor.B * factor));
						Color backgroundColor = hatchBrush.BackgroundColor;
						Color c2 = Color.FromArgb((int)((float)backgroundColor.R * factor), (int)((float)backgroundColor.G * factor), (int)((float)backgroundColor.B * factor));
						return new HatchBrush(hatchBrush.HatchStyle, c, c2);
					}
				}
				else
				{
					return textureBrush;
				}
			}
			else
			{
				return gradient.akck(bounds, factor);
			}
		}

		/// <summary>
		/// Saves the graphics state first and restores it last, so the clip set here does not stay
		/// on the canvas after the fill.
		/// </summary>
		public void Paint(Canvas context, GraphicsPath clipPath, RectangleF bounds, bool reversed)
		{
			GraphicsState gstate = context.Save();
			context.ClipBounds();
			if (clipPath != null)
			{
				context.SetClip(clipPath);
			}
			bool useBrush = false;
			if (kind == BrushKind.Gradient)
			{
				Color startColor = gradient.akcj();
				Color endColor = gradient.akck();
				// Reversal swaps the two colors before any brush is built, so both triangles below
				// flip together.
				if (reversed)
				{
					startColor = gradient.akck();
					endColor = gradient.akcj();
				}
				LinearGradientBrush linearGradientBrush = null;
				PointF topLeft = new PointF(bounds.X, bounds.Y);
				PointF topRight = new PointF(bounds.Right, bounds.Y);
				PointF bottomLeft = new PointF(bounds.X, bounds.Bottom);
				PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
				// A corner gradient is drawn as two triangles split along a diagonal, each with
				// its own linear brush at 0 degrees (left to right) or 90 degrees (top to bottom).
				// Focus 1 and scale 1 on the sigma bell shape put the end color at the far edge,
				// and TileFlipXY mirrors the pattern outside the bounds.
				if (gradient.akci() == GradientMode.FromCorner)
				{
					switch (gradient.akcl())
					{
					// The lower-left triangle runs start to end downward and the upper-right one
					// runs start to end rightward, so the start color gathers at the top-left
					// corner. With bounds (0, 0, 100, 50) the split is the diagonal from (0, 0) to
					// (100, 50).
					case GradientDirection.TopLeft:
						linearGradientBrush = new LinearGradientBrush(bounds, startColor, endColor, 90f, true);
						linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
						linearGradientBrush.SetSigmaBellShape(1f, 1f);
						context.FillPolygon(linearGradientBrush, new PointF[]
						{
							topLeft,
							bottomLeft,
							bottomRight
						});
						linearGradientBrush = new LinearGradientBrush(bounds, startColor, endColor, 0f, true);
						linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
						linearGradientBrush.SetSigmaBellShape(1f, 1f);
						context.FillPolygon(linearGradientBrush, new PointF[]
						{
							topLeft,
							topRight,
							bottomRight
						});
						break;
					// Here the upper-left triangle runs end to start left to right and the
					// lower-right one runs start to end downward, so the start color gathers at
					// the top-right corner.
					case GradientDirection.TopRight:
						linearGradientBrush = new LinearGradientBrush(bounds, endColor, startColor, 0f, true);
						linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
						linearGradientBrush.SetSigmaBellShape(1f, 1f);
						context.FillPolygon(linearGradientBrush, new PointF[]
						{
							topLeft,
							topRight,
							bottomLeft
						});
						linearGradientBrush = new LinearGradientBrush(bounds, startColor, endColor, 90f, true);
						linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
						linearGradientBrush.SetSigmaBellShape(1f, 1f);
						context.FillPolygon(linearGradientBrush, new PointF[]
						{
							topRight,
							bottomLeft,
							bottomRight
						});
						break;
					case GradientDirection.BottomLeft:
						linearGradientBrush = new LinearGradientBrush(bounds, endColor, startColor, 90f, true);
						linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
						linearGradientBrush.SetSigmaBellShape(1f, 1f);
						context.FillPolygon(linearGradientBrush, new PointF[]
						{
							topLeft,
							topRight,
							bottomLeft
						});
						linearGradientBrush = new LinearGradientBrush(bounds, startColor, endColor, 0f, true);
						linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
						linearGradientBrush.SetSigmaBellShape(1f, 1f);
						context.FillPolygon(linearGradientBrush, new PointF[]
						{
							topRight,
							bottomLeft,
							bottomRight
						});
						break;
					case GradientDirection.BottomRight:
						linearGradientBrush = new LinearGradientBrush(bounds, endColor, startColor, 0f, true);
						linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
						linearGradientBrush.SetSigmaBellShape(1f, 1f);
						context.FillPolygon(linearGradientBrush, new PointF[]
						{
							topLeft,
							bottomLeft,
							bottomRight
						});
						linearGradientBrush = new LinearGradientBrush(bounds, endColor, startColor, 90f, true);
						linearGradientBrush.WrapMode = WrapMode.TileFlipXY;
						linearGradientBrush.SetSigmaBellShape(1f, 1f);
						context.FillPolygon(linearGradientBrush, new PointF[]
						{
							topLeft,
							topRight,
							bottomRight
						});
						break;
					}
				}
				else
				{
					useBrush = true;
				}
			}
			else
			{
				useBrush = true;
			}
			// Fills the clip path, or the full bounds when no path is given, with a brush from
			// CreateBrush(bounds, reversed).
			if (useBrush)
			{
				Brush value = CreateBrush(bounds, reversed);
				if (clipPath != null)
				{
					context.FillPath(value, clipPath);
				}
				else
				{
					context.FillRectangle(value, bounds);
				}
			}
			context.Restore(gstate);
		}

		/// <summary>
		/// Unlike the other overloads, this one sends gradients through a new OutlineBrushBuilder
		/// built on the render state and the owner's fill style. Scaled hatch colors keep their
		/// alpha, so (128, 200, 100, 50) with factor 0.5 gives (128, 100, 50, 25).
		/// </summary>
		public Brush CreateBrush(GraphicsPath path, bool reversed, float factor)
		{
			BrushKind currentKind = kind;
			if (currentKind == BrushKind.Gradient)
			{
				OutlineBrushBuilder outlineBrushBuilder = new OutlineBrushBuilder(GetRenderState());
				return outlineBrushBuilder.fsv(path, null, host.Owner().FillStyle(), reversed, factor);
			}
			if (currentKind != BrushKind.Texture)
			{
				if (currentKind != BrushKind.Hatch)
				{
					if (currentKind != BrushKind.TiledImage)
					{
						return new SolidBrush(Color.White);
					}
					return tiledBrush;
				}
				else
				{
					Color foregroundColor = hatchBrush.ForegroundColor;
					Color c = Color.FromArgb((int)foregroundColor.A, (int)((float)foregroundColor.R * factor), (int)((float)foregroundColor.G * factor), (int)((float)foregroundColor.B * factor));
					Color backgroundColor = hatchBrush.BackgroundColor;
					Color c2 = Color.FromArgb((int)backgroundColor.A, (int)((float)backgroundColor.R * factor), (int)((float)backgroundColor.G * factor), (int)((float)backgroundColor.B * factor));
					return new HatchBrush(hatchBrush.HatchStyle, c, c2);
				}
			}
			else
			{
				return textureBrush;
			}
		}
}
