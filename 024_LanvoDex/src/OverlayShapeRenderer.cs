/*
 * Renders a shape by laying out its text, adding an optional overlay, applying state and composing
 * the block. The frame is pushed on the context's state first and popped in a finally block, so
 * the state stack stays balanced even if a step throws.
 */
using System.Drawing;
using LanvoDex.Actions;

internal partial class OverlayShapeRenderer : ShapeRendererBase
	{
		public ShapeOverlay GetOverlay()
		{
			return this.overlay;
		}

		public void SetOverlay(ShapeOverlay A_0)
		{
			this.overlay = A_0;
		}

		public override ContentElement Render(RenderContext A_0)
		{
			ContentElement result;
			A_0.GetState().Push(this.GetFrame());
			try
			{
				ShapeText shapeText = this.CreateText(A_0);
				ShapeGroup2 shapeBlock = this.GetLayout().Build(shapeText);
				if (this.GetOverlay() != null)
				{
					RectangleF rectangleF = this.GetFrame().GetBounds();
					// By default the overlay covers the whole frame in frame-local coordinates,
					// with the origin at zero.
					RectangleF rectangleF2 = new RectangleF(0f, 0f, rectangleF.Width, rectangleF.Height);
					RectangleF rectangleF3 = this.GetOverlay().GetFrame().GetBounds();
					if (!rectangleF3.IsEmpty)
					{
						// A non-empty overlay frame is moved into frame-local coordinates: a frame
						// at (10,20) and an overlay at (15,30) give an origin of (5,10).
						rectangleF2 = new RectangleF(rectangleF3.X - rectangleF.X, rectangleF3.Y - rectangleF.Y, rectangleF3.Width, rectangleF3.Height);
					}
					shapeBlock.Add(this.GetOverlay().Render(A_0, rectangleF2, shapeText, true));
				}
				this.ApplyState(A_0.GetState(), shapeBlock);
				result = this.GetCompositor().Compose(shapeBlock, A_0.GetOptions());
			}
			finally
			{
				A_0.GetState().Pop();
			}
			return result;
		}

		protected override bool UsesNamedLayout()
		{
			int index = 8;
			return this.GetLayout().GetName() == PdfNamedAction.GetString(string.Empty, index);
		}
	}
