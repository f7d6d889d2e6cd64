/*
 * Holds the GDI mapping state for metafile playback: map mode, window and viewport origins and
 * extents, and a world transform. Subclasses supply the per-mode setters and the extent and origin
 * setters. GetWorldTransform rebuilds a window-to-viewport matrix from the current fields on every
 * call and combines it with the world transform. The Transform* helpers call it each time, so they
 * always reflect the latest state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal  abstract class  MetafileState 
{

	 protected LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode mapMode;

	 protected SizeF viewportExtent;

	 protected PointF viewportOrigin;

	 protected SizeF windowExtent;

	 protected PointF windowOrigin;

	 protected TransformMatrix worldTransform;

	 protected abstract void  SetTwipsMode ();

	 protected abstract void  SetHiEnglishMode ();

	 protected abstract void  SetLoEnglishMode ();

	 protected abstract void  SetHiMetricMode ();

	 protected abstract void  SetScaleMode ();

	 protected abstract void  SetTextMode ();

	 public abstract void  SetViewportExtent (SizeF extent );

	 public abstract void  SetWindowExtent (SizeF extent );

	 public abstract void  SetWindowOrigin (PointF origin );

	 public abstract void  SetViewportOrigin (PointF origin );

	 protected MetafileState (){
		this.windowOrigin = default(System.Drawing.PointF);
		this.viewportOrigin = default(System.Drawing.PointF);
		this.worldTransform = new TransformMatrix();
	}

	 public TransformMatrix GetWorldTransform (){

		// The mapping matrix is built fresh here, and the world transform is then combined into it
		// in Prepend order. The stored worldTransform is passed in, not changed.
		TransformMatrix obj = this .ComputeMappingTransform ();

		obj .agyn (this .worldTransform ,MatrixOrder .Prepend );
		return obj ;
	}

	 public MetafileState Clone (){
		// MemberwiseClone copies the extents and origins by value but shares the worldTransform
		// reference. The clone gets its own matrix from agyx only when the static agyn check on
		// the current matrix against null passes.
		MetafileState item = (MetafileState)this.MemberwiseClone();
	
		if (TransformMatrix.agyn(this.worldTransform, (TransformMatrix)null))
        {
			item.worldTransform = worldTransform.agyx();
                      }
		return item;
	}

	 public virtual void  SetMapMode ( LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode mode ){

			// Setting the current mode again returns before any per-mode setter runs.
			if (this .mapMode == mode)
			{
				return;
			}
			this.mapMode = mode;
		
			switch (this .mapMode)
				{
				case GdiMapMode.Text :
					this .SetTextMode ();
					return;
				// LoMetric and Isotropic share SetScaleMode. Anisotropic changes only the stored
				// mode and keeps the current extents. Any other value throws, but only after
				// mapMode has already been assigned.
				case GdiMapMode .LoMetric :
					this .SetScaleMode ();
					return ;
				case GdiMapMode .HiMetric :
					this .SetHiMetricMode ();
					return ;
				case GdiMapMode .LoEnglish :
					this .SetLoEnglishMode ();
					return ;
				case GdiMapMode .HiEnglish :
					this .SetHiEnglishMode ();
					return ;
				case GdiMapMode .Twips :
					this .SetTwipsMode ();
					return ;
				case GdiMapMode .Isotropic :
					this .SetScaleMode ();
					return ;
				case GdiMapMode .Anisotropic :
					return ;
				default:
					throw new InvalidOperationException(PdfNamedAction.b("gZclkriXj~YthZhkirwFyaEatk}\x007:?1p5q%8;", 16));
				}
	}

	 public virtual void  OffsetWindowOrigin ( SizeF offset ){
		this.SetWindowOrigin(CommonHelpers.OffsetPoint(this.windowOrigin, offset));
	}

	 public virtual void  OffsetViewportOrigin ( SizeF offset )
	{
		this.SetViewportOrigin(CommonHelpers.OffsetPoint(this.viewportOrigin, offset));
	}

	 public virtual void  SetViewportExtentFromUnit ( SizeScaler scaler ){

		this .SetViewportExtent (scaler .ScaleSize (this .windowExtent ));	}

	 public virtual void  SetWindowExtentFromUnit ( SizeScaler scaler ){

		this .SetWindowExtent (scaler .ScaleSize (this .viewportExtent ));	}

	 public void  ApplyTransform ( TransformMatrix matrix , LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode transformMode ){

		switch (transformMode )
		{
		// Identity installs a new matrix, and Set stores the caller's instance itself. A
		// transformMode matching no case leaves the world transform as it was.
		case GdiTransformMode .Identity :
			this .worldTransform =new TransformMatrix ();return ;
		case GdiTransformMode .LeftMultiply :
			this .worldTransform .agyn (matrix ,MatrixOrder .Prepend );return ;
		case GdiTransformMode .RightMultiply :
			this .worldTransform .agyn (matrix ,MatrixOrder .Append );return ;
		case GdiTransformMode .Set :
			this .worldTransform =matrix ;
			break ;
		}
	}

	 public  RectangleF  TransformRectangle ( RectangleF rectangle ){

		return this .GetWorldTransform ().agyn (rectangle );	}

	 public void  TransformPoints ( PointF[] points ){

				this .GetWorldTransform ().agyn (points );	}

	 public  PointF  TransformPoint ( PointF point ){
		return this .GetWorldTransform ().agyn (point);
	}

	 private  TransformMatrix  ComputeMappingTransform (){
		this .ValidateViewportExtent ();
		// A zero window extent gives a scale of 0 instead of a division by zero. For example,
		// window width 100 and viewport width 50 give scaleX 0.5.
		float scaleX =this .windowExtent .Width ==0f ?0f :this .viewportExtent .Width /this .windowExtent .Width ;
		float scaleY =this .windowExtent .Height ==0f ?0f :this .viewportExtent .Height /this .windowExtent .Height ;
		TransformMatrix matrix =new TransformMatrix ();
		// Order matters: with Append, the negated window origin comes first, then the scale, then
		// the viewport origin. So window point (windowOrigin.X + 100) maps to viewportOrigin.X +
		// 50 in the example above.
		matrix.agyn (-this .windowOrigin .X,-this .windowOrigin .Y,MatrixOrder .Append );
		matrix.agyp (scaleX ,scaleY ,MatrixOrder .Append );
		matrix.agyn (this .viewportOrigin .X ,this .viewportOrigin .Y ,MatrixOrder .Append );
		return matrix;
	}

	 private void  ValidateViewportExtent (){
			// A zero viewport width or height throws, so every transform call fails until both
			// extents are set.
			if (this .viewportExtent .Width==0f)
			{
				throw new InvalidOperationException(PdfNamedAction.b("M\u0001DFCR\\]`VP\u0007@\\D\u0005ODEVH~DCSl", 5));
			}
			if (this .viewportExtent.Height==0f)
			{
				throw new InvalidOperationException(PdfNamedAction.b("M\u0001DFCR\\]`VP\u0007@\\D\u0005ODEVH~DCSl", 5));
			}
	}
}
