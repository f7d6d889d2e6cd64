/*
 * Tracks GDI-style coordinate mapping state for a metafile player: a map mode, window and viewport
 * origins and extents, and a world Transform. It combines them into one matrix that maps points
 * and rectangles. Subclasses supply the per-mode extent presets and the setters for origins and
 * extents. The base routes map-mode changes, origin offsets and extent scaling through those
 * setters. Every Transform* call rebuilds the full matrix from the current state, so a nonzero
 * window extent must be stored before any point is mapped.
 */
using System;
using System.Drawing;
using System.Windows.Forms ;
using System.Drawing.Imaging ;
using System.Drawing.Drawing2D ;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player ;

internal abstract  class MetafilePlayerBase
    {
        #region Fields

        protected GdiMapMode MapMode ;
        
        /// <summary>
        /// GetMappingTransform divides the window extent by the viewport extent per axis, so these
        /// two pairs together set the mapping scale.
        /// </summary>
        protected SizeF      WindowExtent ;
        protected PointF     ViewportOrigin ;
        
        protected SizeF      ViewportExtent ;
        protected PointF     WindowOrigin ;

        /// <summary>
        /// World transform applied ahead of the window-to-viewport mapping. ModifyTransform changes
        /// it in place, which is why CloneState gives each copy its own instance.
        /// </summary>
        protected TransformMatrix Transform ;

        #endregion

        #region Constructors and Destructor

        protected MetafilePlayerBase()
        {
            // Origins start at (0,0) and Transform is a new TransformMatrix, the same value
            // ModifyTransform uses for Identity. Extents stay empty, so GetMappingTransform throws
            // until a nonzero window extent is stored.
            this.WindowOrigin = new PointF() ;
            this.ViewportOrigin = new PointF() ;
        
            this.Transform = new TransformMatrix ();   
        }

        #endregion

        #region Abstract Members

            protected abstract void SetTwipsMode();

            protected abstract void SetHiEnglishMode();

            protected abstract void SetLoEnglishMode();

            protected abstract void SetHiMetricMode();

            protected abstract void SetLoMetricMode();

            protected abstract void SetTextMode();

            public abstract void SetViewportExtent(SizeF extent);

            public abstract void SetWindowExtent(SizeF extent);

            public abstract void SetWindowOrigin(PointF origin);

            public abstract void SetViewportOrigin(PointF origin);

        #endregion
        
        #region Properties

            [System.Runtime.CompilerServices.SpecialName]
            public TransformMatrix GetFullTransform()
            {
                // Prepending puts the world Transform before the mapping in Drawing2D order, so
                // points go through Transform first and then window-to-viewport. The matrix is
                // rebuilt on each call and so always reflects the current state.
                TransformMatrix matrix = this.GetMappingTransform();
                matrix.Multiply(this.Transform, MatrixOrder.Prepend);
                return matrix;
            }

        #endregion

        #region Public Methods and Operators
        
            public MetafilePlayerBase CloneState()
            {
                // MemberwiseClone copies the origins, extents and map mode as values but shares
                // the Transform reference. Cloning the Transform keeps an in-place Multiply on one
                // state from changing the other.
                MetafilePlayerBase clone = (MetafilePlayerBase) this.MemberwiseClone();
                if (TransformMatrix.Inequality(this.Transform, null))
                {
                    clone.Transform = this.Transform.Clone();
                }
                return clone;
            }
        
            public virtual void SetMapMode(GdiMapMode mapMode)
            {
                // Setting the mode already in effect returns early, so its preset extents are not
                // reapplied and any extents set since then are kept.
                if (this.MapMode == mapMode)
                {
                    return;
                }
                this.MapMode = mapMode;
                switch (this.MapMode)
                {
                    case GdiMapMode.Text:
                        this.SetTextMode();
                        return;
                    
                    case GdiMapMode.LoMetric:
                        this.SetLoMetricMode();
                        return;
                    
                    case GdiMapMode.HiMetric:
                        this.SetHiMetricMode();
                        return;
                    
                    case GdiMapMode.LoEnglish:
                        this.SetLoEnglishMode();
                        return;
                    
                    case GdiMapMode.HiEnglish:
                        this.SetHiEnglishMode();
                        return;
                    
                    case GdiMapMode.Twips:
                        this.SetTwipsMode();
                        return;
                    
                    // Isotropic starts from the LoMetric presets. Anisotropic keeps the current
                    // extents unchanged.
                    case GdiMapMode.Isotropic:
                        this.SetLoMetricMode();
                        return;
                    
                    case GdiMapMode.Anisotropic:
                        return;
                }
                // Any value outside the eight listed modes throws.
                throw new InvalidOperationException("assert(false)");
            }

            public virtual void OffsetWindowOrigin(SizeF offset)
            {
                // The new origin goes through the abstract setter rather than the field, so a
                // subclass applies it like a direct origin record; for example, origin (10,20)
                // offset by (5,-5) sets (15,15).
                this.SetWindowOrigin(CommonHelper.AddSize(this.WindowOrigin, offset));
            }

            public virtual void OffsetViewportOrigin(SizeF offset)
            {
                this.SetViewportOrigin(CommonHelper.AddSize(this.ViewportOrigin, offset));
            }

            public virtual void SetViewportOriginFromRect(SizeScaler scaler)
            {
                // This changes the extent, not the origin: the current viewport extent is scaled
                // by the scaler and handed to SetViewportExtent.
                this.SetViewportExtent(scaler.Scale(this.ViewportExtent));
            }

            public virtual void SetWindowOriginFromRect(SizeScaler scaler)
            {
                this.SetWindowExtent(scaler.Scale(this.WindowExtent));
            }

            // The record players' names (062 BoundsCalculator2 WMF, EmfRecordProcessor EMF ScaleWindowExt/ScaleViewportExt) of the two extent scalings above.
            public void ScaleWindowExtent(SizeScaler scaler) => this.SetWindowOriginFromRect(scaler);

            /// <summary>
            /// Alias that forwards to SetViewportOriginFromRect, so callers can use the
            /// extent-scaling name.
            /// </summary>
            public void ScaleViewportExtent(SizeScaler scaler) => this.SetViewportOriginFromRect(scaler);

            /// <summary>
            /// Unknown modes fall through with no change. LeftMultiply and RightMultiply change
            /// Transform in place. Set stores the given matrix object itself, so later multiplies
            /// also change the caller's object.
            /// </summary>
            public void ModifyTransform(TransformMatrix matrix,GdiTransformMode mode)
            {
                GdiTransformMode transformMode = mode ;
                
                switch (transformMode)
                {
                    case GdiTransformMode.LeftMultiply:
                    {
                        this.Transform.Multiply(matrix, MatrixOrder.Prepend);
                        return;
                    }
                    
                    case GdiTransformMode.Identity:
                    {
                        this.Transform = new TransformMatrix();
                        return;
                    }
                    
                    case GdiTransformMode.RightMultiply:
                    {
                        this.Transform.Multiply(matrix, MatrixOrder.Append);
                        return;
                    }
                    
                    case GdiTransformMode.Set:
                    {
                        this.Transform = matrix;
                        return;
                    }
                }
            }

            /// <summary>
            /// Each of these three methods builds the full matrix anew, so each one throws while
            /// either window extent side is zero.
            /// </summary>
            public RectangleF TransformRectangle(RectangleF rectangle)
            {
                return this.GetFullTransform().TransformRectangle(rectangle);
            }
        
            public void TransformPoints(PointF[] points)
            {
                // The points are mapped inside the caller's array and nothing is returned.
                this.GetFullTransform().TransformPoints(points);
            }
            
            public PointF TransformPoint(PointF point)
            {
                return this.GetFullTransform().TransformPoint(point);
            }

            /// <summary>
            /// Translates by the negated window origin, scales by window extent over viewport
            /// extent per axis, then translates by the viewport origin. Example: window origin
            /// (10,0), window extent (200,100), viewport extent (100,100), viewport origin (5,0)
            /// maps point (30,0) to (20,0), then (40,0), then (45,0).
            /// </summary>
            private TransformMatrix GetMappingTransform()
            {
                float scaleX;
                float scaleY;
                this.ValidateWindowExtent();
                // A zero viewport side gives a scale of 0 instead of dividing by zero, which
                // collapses that axis onto the viewport origin.
                if (this.ViewportExtent.Width == 0f)
                {
                    scaleX = 0f;
                }
                else
                {
                    scaleX = this.WindowExtent.Width / this.ViewportExtent.Width;
                }
                if (this.ViewportExtent.Height == 0f)
                {
                    scaleY = 0f;
                }
                else
                {
                    scaleY = this.WindowExtent.Height / this.ViewportExtent.Height;
                }
                TransformMatrix matrix = new TransformMatrix();
                // Append order makes these three steps apply to points in the order written.
                matrix.Translate(-this.WindowOrigin.X, -this.WindowOrigin.Y, MatrixOrder.Append);
                matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
                matrix.Translate(this.ViewportOrigin.X, this.ViewportOrigin.Y, MatrixOrder.Append);
                return matrix;
            }

            private void ValidateWindowExtent()
            {
                // Throws when either window extent side is zero, including the initial empty
                // state, so no mapping matrix is built from an empty window.
                if (this.WindowExtent.Width == 0f)
                {
                    throw new InvalidOperationException("assert(false)");
                }
                if (this.WindowExtent.Height == 0f)
                {
                    throw new InvalidOperationException("assert(false)");
                }
            }

        #endregion
    }
