using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Entities;
using LanvoDex.General.Paper.Drawing.Rendering.Entities;
using LanvoDex.General.Paper.Drawing.Rendering.Presentation;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Common
{
	internal abstract class ShapeRendererBase : ShapeBase2, IDrawingStyle
	{
		private ActionDictionary actions;

		private IChainable effects;

		private TextBodyStyle textBodyStyle;

		private GraphicElement source;

		private bool isScaledDown;

		private FillStyle2 geometry;

		private MaterialSettings layout;

		private DmlBWMode bwMode;

		[SpecialName]
		public FillStyle2 get_Geometry()
		{
			return geometry;
		}

		[SpecialName]
		public void set_Geometry(FillStyle2 value)
		{
			geometry = value;
		}

		[SpecialName]
		public MaterialSettings get_Layout()
		{
			return layout;
		}

		[SpecialName]
		public void SetOutline(MaterialSettings value)
		{
			layout = value;
		}

		[SpecialName]
		public ActionDictionary get_Source()
		{
			if (actions == null)
			{
				actions = new ActionDictionary();
			}
			return actions;
		}

		[SpecialName]
		public void SetGeometry(ActionDictionary value)
		{
			actions = value;
		}

		[SpecialName]
		public DmlBWMode GetBwMode()
		{
			return bwMode;
		}

		[SpecialName]
		public void SetBwMode(DmlBWMode value)
		{
			bwMode = value;
		}

		[SpecialName]
		public IChainable get_Outline()
		{
			if (effects == null)
			{
				effects = new ContextFactory();
			}
			return effects;
		}

		[SpecialName]
		public void SetEffects(IChainable value)
		{
			effects = value;
		}

		[SpecialName]
		public TextBodyStyle GetTextBodyStyle()
		{
			if (textBodyStyle == null)
			{
				textBodyStyle = new TextBodyStyle();
			}
			return textBodyStyle;
		}

		[SpecialName]
		public void SetTextBodyStyle(TextBodyStyle value)
		{
			textBodyStyle = value;
		}

		public override GraphicElement GetSource()
		{
			if (source == null)
			{
				source = new GraphicElement();
			}
			return source;
		}

		public void SetSource(GraphicElement value)
		{
			source = value;
		}

		/// <summary>
		/// Builds the layout options from the shape's scaled size, its lazily created effects
		/// chain, the style and a text style context seeded from the source bounds and the render
		/// context.
		/// </summary>
		protected ChartLayoutOptions2 CreateRenderResult(RenderContext2 context)
		{
			StyleContext styleContext = new StyleContext(this, context.aavx(), GetTextBodyStyle());
			styleContext.alac(GetSource().GetBounds());
			styleContext.alaf(context.aavz());
			styleContext.alac(context.aawa());
			styleContext.akzz(context.aawb());
			SizeF sizeF = GetScaledSize();
			return new ChartLayoutOptions2(sizeF.Width, sizeF.Height, get_Outline(), get_Style(), styleContext, get_Source().usp());
		}

		/// <summary>
		/// Call this before RenderChildren, because it sets the flag that GetInverseScale reads.
		/// </summary>
		private SizeF GetScaledSize()
		{
			GraphicElement element = GetSource();
			double width = element.get_Width();
			double height = element.get_Height();
			if (jdk() != null)
			{
				double scaleX = jdk().GetSource().GetScaleX();
				double scaleY = jdk().GetSource().GetScaleY();
				// A parent scale below one on either axis marks the shape as scaled down, even
				// when ShouldScale stays false and the size is left unscaled.
				if (scaleX < 1.0 || scaleY < 1.0)
				{
					isScaledDown = true;
					if (ShouldScale())
					{
						// With a parent scale of 0.5 by 0.25, a 200 by 100 shape becomes 100 by
						// 25.
						width *= scaleX;
						height *= scaleY;
					}
				}
			}
			return new SizeF((float)width, (float)height);
		}

		/// <summary>
		/// The base class never scales, so only an override that returns true shrinks the size or
		/// inverts the scale.
		/// </summary>
		protected virtual bool ShouldScale()
		{
			return false;
		}

		protected void RenderChildren(GraphicsStateStack state, LayoutElement2 element)
		{
			// Undoes the parent's shrink so children are not scaled down twice.
			SizeF sizeF = GetInverseScale();
			Brush2 brush = state.TransformPoint(sizeF.Width, sizeF.Height);
			for (int num = 0; num < element.Count(); num++)
			{
				TreeNode node = element.izg(num);
				// Null entries are skipped. Line shapes get the image fill, and every other node
				// goes to the overridable hook.
				if (node != null)
				{
					LineShape lineShape = node as LineShape;
					if (lineShape != null)
					{
						ApplyImageFill(lineShape, brush);
					}
					else
					{
						ApplyNodeBrush(node, brush);
					}
				}
			}
			// The clip region is set after all children, from the same brush.
			element.SetClipRegion(brush.rpi());
		}

		private SizeF GetInverseScale()
		{
			if (isScaledDown && ShouldScale())
			{
				float num = jdk().GetSource().GetScaleX();
				float num2 = jdk().GetSource().GetScaleY();
				// A zero scale falls back to 1 rather than dividing by zero. A scale of 0.5 gives
				// 2.
				float width = (num != 0f) ? (1f / num) : 1f;
				float height = (num2 != 0f) ? (1f / num2) : 1f;
				return new SizeF(width, height);
			}
			return new SizeF(1f, 1f);
		}

		protected void ApplyImageFill(LineShape shape, Brush2 brush)
		{
			shape.izr(brush.rpg());
		}

		/// <summary>
		/// Does nothing unless a subclass overrides it.
		/// </summary>
		protected virtual void ApplyNodeBrush(TreeNode node, Brush2 brush)
		{
		}
	}
}
