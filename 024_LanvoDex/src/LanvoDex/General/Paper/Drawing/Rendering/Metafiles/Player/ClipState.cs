/*
 * Tracks clipping as two layers: a current clip built by combine and translate calls, and a saved
 * clip into which SaveClip folds the current clip by intersection. ᜀ reports the effective clip as
 * the intersection of both layers. ResetClip, CombineClip and TranslateClip call ᜄ after changing
 * the current clip. A null field means that layer adds no clipping.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    class ClipState : RectangleBase
    {

        /// <summary>
        /// Stays null until a combine seeds it. ResetClip and SaveClip set it back to null.
        /// </summary>
        private Region clipRegion;
        /// <summary>
        /// Only narrowed by later SaveClip calls; ResetClip leaves it as it is.
        /// </summary>
        private Region savedClip;

        public ClipState(RectangleF rectangleF) : base(rectangleF)
        {
        }

        public void ResetClip()
        {
            clipRegion = null;
            ᜄ();
        }
        public void CombineClip(Region region, GdiRegionMode gdiRegionMode)
        {
            // Seeds a null clip so the operators below have a region to act on. Copy needs no seed
            // because it replaces the field.
            EnsureClipRegion(gdiRegionMode);
            switch (gdiRegionMode)
            {
                case GdiRegionMode.And:
                    clipRegion.Intersect(region);
                    break;
                case GdiRegionMode.Or:
                    clipRegion.Union(region);
                    break;
                case GdiRegionMode.Xor:
                    clipRegion.Xor(region);
                    break;
                case GdiRegionMode.Diff:
                    clipRegion.Exclude(region);
                    break;
                case GdiRegionMode.Copy:
                    // Cloned so later in-place combines don't change the caller's region.
                    clipRegion = region.Clone();
                    break;
            }
            ᜄ();
        }
        private void EnsureClipRegion(GdiRegionMode gdiRegionMode)
        {
            if (clipRegion == null)
            {
                switch (gdiRegionMode)
                {
                    case GdiRegionMode.And:
                        // The parameterless Region is infinite, so a first And leaves just the
                        // argument.
                        clipRegion = new Region();
                        return;
                    case GdiRegionMode.Or:
                    case GdiRegionMode.Xor:
                    case GdiRegionMode.Diff:
                        // Or, Xor and Diff start from lpa; a first Diff, for example, cuts the
                        // argument out of it.
                        clipRegion = new Region(lpa);
                        break;
                }
            }
        }

        public void TranslateClip(PointF point)
        {
            if (point.IsEmpty)
            {
                return;
            }
            if (clipRegion == null)
            {
                return;
            }
            clipRegion.Translate(point.X, point.Y);
            ᜄ();
        }
        public void SaveClip()
        {
            if (savedClip != null)
            {
                // A null current clip leaves the saved clip as it is.
                if (clipRegion != null)
                {
                    savedClip.Intersect(clipRegion);
                }
            }
            else
            {
                // The first save keeps the current instance itself. Nulling clipRegion below stops
                // the two fields from sharing it.
                savedClip = clipRegion;
            }
            clipRegion = null;
        }

        public ClipState Copy()
        {
            ClipState clipState = new ClipState(lpa);
            if (clipRegion != null)
            {
                // Clones keep the copy unaffected by later in-place changes to this instance.
                clipState.clipRegion = clipRegion.Clone();
            }
            if (savedClip != null)
            {
                clipState.savedClip = savedClip.Clone();
            }
            return clipState;
        }

        protected override Region ᜀ()
        {
            // Returns null when neither layer is set. When only one layer is set, that field's own
            // instance is returned, not a copy.
            if (savedClip == null)
            {
                return clipRegion;
            }
            if (clipRegion != null)
            {
                // Cloned so the intersection doesn't narrow the stored saved clip.
                Region region = savedClip.Clone();
                region.Intersect(clipRegion);
                return region;
            }
            return savedClip;
        }

    }

}
