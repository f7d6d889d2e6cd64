/*
 * Holds GDI-style mapping state (map mode, window and viewport origins and extents) and a world
 * transform. GetWorldTransform rebuilds the mapping transform on every call, so window extents
 * must be set before any point or rectangle is transformed. Subclasses set extents for each map
 * mode. Clone copies the transform rather than sharing it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

namespace LanvoDex.Fonts
{
	internal abstract class GraphicsStateBase
	{
		protected GdiMapMode MapMode;

		protected SizeF WindowExtent;

		protected PointF WindowOrigin;

		protected SizeF ViewportExtent;

		protected PointF ViewportOrigin;

		protected AxisTransform Transform;

		protected abstract void SetTwips();

		protected abstract void SetHiEnglish();

		protected abstract void SetLoEnglish();

		protected abstract void SetHiMetric();

		protected abstract void SetLoMetric();

		protected abstract void SetText();

		public abstract void SetViewportExtent(SizeF extent);

		public abstract void SetWindowExtent(SizeF extent);

		public abstract void SetWindowOrigin(PointF origin);

		public abstract void SetViewportOrigin(PointF origin);

		protected GraphicsStateBase()
		{
			this.ViewportOrigin = default(PointF);
			this.WindowOrigin = default(PointF);
			this.Transform = new AxisTransform();
		}

		public AxisTransform GetWorldTransform()
		{
			AxisTransform transform = this.BuildMappingTransform();
			// Prepend makes points go through the world Transform first and the mapping transform
			// second.
			transform.Multiply(this.Transform, MatrixOrder.Prepend);
			return transform;
		}

		public GraphicsStateBase Clone()
		{
			// MemberwiseClone copies the struct fields. The transform is cloned so changes to the
			// clone leave the original's transform unchanged.
			GraphicsStateBase clone = (GraphicsStateBase)base.MemberwiseClone();
			if (this.Transform != null)
			{
				clone.Transform = this.Transform.Clone();
			}
			return clone;
		}

		public virtual void SetMapMode(GdiMapMode mode)
		{
			// Setting the current mode again does nothing, so the subclass setters are not rerun.
			if (this.MapMode != mode)
			{
				this.MapMode = mode;
				GdiMapMode mapMode = this.MapMode;
				switch (mapMode)
				{
				case GdiMapMode.Text:
					this.SetText();
					return;
				case GdiMapMode.LoMetric:
					this.SetLoMetric();
					return;
				case GdiMapMode.HiMetric:
					this.SetHiMetric();
					return;
				case GdiMapMode.LoEnglish:
					this.SetLoEnglish();
					return;
				case GdiMapMode.HiEnglish:
					this.SetHiEnglish();
					return;
				case GdiMapMode.Twips:
					this.SetTwips();
					return;
				// Isotropic reuses the LoMetric setup. Anisotropic leaves the extents as they are.
				case GdiMapMode.Isotropic:
					this.SetLoMetric();
					return;
				case GdiMapMode.Anisotropic:
					return;
				}
				// Any mode not listed above throws.
				throw new InvalidOperationException("Undefined map mode: ");
			}
		}

		public virtual void ScaleWindowOrigin(SizeF size)
		{
			this.SetWindowOrigin(DrawingUtils.Combine(this.ViewportOrigin, size));
		}

		public virtual void ScaleViewportOrigin(SizeF size)
		{
			this.SetViewportOrigin(DrawingUtils.Combine(this.WindowOrigin, size));
		}

		public virtual void MapViewportExtent(CoordinateMapper mapper)
		{
			this.SetViewportExtent(mapper.Map(this.ViewportExtent));
		}

		public virtual void MapWindowExtent(CoordinateMapper mapper)
		{
			this.SetWindowExtent(mapper.Map(this.WindowExtent));
		}

		public void ApplyTransform(AxisTransform transform, GdiTransformMode mode)
		{
			GdiTransformMode gdiTransformMode = mode;
			switch (gdiTransformMode)
			{
			case GdiTransformMode.LeftMultiply:
				this.Transform.Multiply(transform, MatrixOrder.Prepend);
				return;
			case GdiTransformMode.RightMultiply:
				this.Transform.Multiply(transform, MatrixOrder.Append);
				return;
			case GdiTransformMode.Set:
				// Set keeps the caller's object itself, so later multiplies change that same
				// instance.
				this.Transform = transform;
				return;
			case GdiTransformMode.Identity:
				this.Transform = new AxisTransform();
				return;
			}
		}

		public RectangleF TransformRectangle(RectangleF rect)
		{
			return this.GetWorldTransform().TransformRectangle(rect);
		}

		public void TransformPoints(PointF[] points)
		{
			this.GetWorldTransform().TransformPoints(points);
		}

		public PointF TransformPoint(PointF point)
		{
			return this.GetWorldTransform().TransformPoint(point);
		}

		private AxisTransform BuildMappingTransform()
		{
			this.ValidateExtents();
			// The scale is the window extent divided by the viewport extent. A window of 1000 over
			// a viewport of 500 gives 2, and a zero viewport extent gives a scale of 0.
			float width = (this.ViewportExtent.Width == 0f) ? 0f : (this.WindowExtent.Width / this.ViewportExtent.Width);
			float height = (this.ViewportExtent.Height == 0f) ? 0f : (this.WindowExtent.Height / this.ViewportExtent.Height);
			AxisTransform transform = new AxisTransform();
			// The order is: subtract the viewport origin, scale, then add the window origin. With
			// viewport origin 10, window origin 100 and scale 2, x = 20 becomes (20 - 10) * 2 +
			// 100 = 120.
			transform.Translate(-this.ViewportOrigin.X, -this.ViewportOrigin.Y, MatrixOrder.Append);
			transform.Scale(width, height, MatrixOrder.Append);
			transform.Translate(this.WindowOrigin.X, this.WindowOrigin.Y, MatrixOrder.Append);
			return transform;
		}

		/// <summary>
		/// A zero width or height throws, because every transform is built through here.
		/// </summary>
		private void ValidateExtents()
		{
			if (this.WindowExtent.Width == 0f)
			{
				throw new InvalidOperationException("Source extents are not defined");
			}
			if (this.WindowExtent.Height == 0f)
			{
				throw new InvalidOperationException("Source extents are not defined");
			}
		}
	}
}
