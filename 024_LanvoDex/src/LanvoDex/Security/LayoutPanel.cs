/*
 * Sorts line segments into three box layouts by orientation: horizontal, vertical (held in the
 * left layout) and all others (center), while growing one bounding rectangle around everything
 * added. Every segment enters through AddSegment, which picks its layout and then widens the
 * bounds, so the layouts and bounds stay in step. Drawing, linking and resetting then act on the
 * layouts, and ContainsRegion tests segments against the accumulated bounds.
 */
namespace LanvoDex.Security
{
    using LanvoDex;
    using LanvoDex.Graphics;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class LayoutPanel : ElementBase3
    {
        internal Color HighlightColor;
        /// <summary>
        /// Starts empty and changes only in UpdateBounds.
        /// </summary>
        private RectangleF bounds;
        private BoxLayout leftPanel;
        private BoxLayout horizontalPanel;
        private BoxLayout centerPanel;

        internal LayoutPanel()
        {
            this.HighlightColor = Color.OrangeRed;
            this.bounds = RectangleF.Empty;
            this.leftPanel = new BoxLayout(this);
            this.horizontalPanel = new BoxLayout(this);
            this.centerPanel = new BoxLayout(this);
        }

        /// <summary>
        /// Draws the labels of the vertical, horizontal and other layouts, in that order, at the
        /// same offset.
        /// </summary>
        internal override void __n5feceb66ffc86f38d952786c(Graphics graphics, PointF offset)
        {
            this.LeftPanel().DrawLabels(graphics, offset);
            this.HorizontalPanel().DrawLabels(graphics, offset);
            this.CenterPanel().DrawLabels(graphics, offset);
        }

        internal void AddPanel(LayoutPanel panel)
        {
            // Each copied segment goes through AddSegment, so it is re-sorted here and widens this
            // panel's bounds.
            this.AddLayout(panel.HorizontalPanel());
            this.AddLayout(panel.LeftPanel());
            this.AddLayout(panel.CenterPanel());
        }

        internal void AddLayout(BoxLayout layout)
        {
            for (int i = 0; i < layout.BoxCount(); i++)
            {
                this.AddSegment(layout.agnp(i));
            }
        }

        internal bool ContainsRegion(LineSegment segment)
        {
            // A panel whose bounds have zero width or height, such as one with no segments yet,
            // accepts every segment.
            if ((this.Bounds().Width == 0f) || (this.Bounds().Height == 0f))
            {
                return true;
            }
            return segment.__n5feceb66ffc86f38d952786c(this.Bounds());
        }

        internal void AddSegment(LineSegment segment)
        {
            if (segment.IsHorizontal())
            {
                this.HorizontalPanel().AddBox(segment);
            }
            else if (segment.IsVertical())
            {
                this.LeftPanel().AddBox(segment);
            }
            else
            {
                this.CenterPanel().AddBox(segment);
            }
            this.UpdateBounds(segment);
        }

        internal void UpdateBounds(LineSegment segment)
        {
            RectangleF area;
            if (segment.IsHorizontal())
            {
                // The box reaches one width left of and above the segment. For example, from
                // (10,5) to (30,5) with width 2, it gives left 8, top 3, width 22 and height 2.
                float left = segment.LeftPoint().X - segment.Width();
                float top = segment.TopPoint().Y - segment.Width();
                float width = segment.RightPoint().X - segment.LeftPoint().X + segment.Width();
                area = new RectangleF(left, top, width, segment.Width());
            }
            else if (segment.IsVertical())
            {
                float left = segment.LeftPoint().X - segment.Width();
                float top = segment.TopPoint().Y - segment.Width();
                float height = segment.BottomPoint().Y - segment.TopPoint().Y + segment.Width();
                area = new RectangleF(left, top, segment.Width(), height);
            }
            else
            {
                // For segments that are neither horizontal nor vertical, the box is grown by the
                // width on all four sides.
                float left = segment.LeftPoint().X - segment.Width();
                float top = segment.TopPoint().Y - segment.Width();
                float right = segment.RightPoint().X + segment.Width();
                float bottom = segment.BottomPoint().Y + segment.Width();
                area = RectangleF.FromLTRB(left, top, right, bottom);
            }
            // The first area replaces the bounds outright, and later areas are merged in by union.
            this.bounds = ((this.bounds.Width == 0f) && (this.bounds.Height == 0f)) ? area : RectangleF.Union(this.bounds, area);
        }

        internal void LinkPanels()
        {
            // Only the horizontal and vertical layouts are linked to each other, and the center
            // layout is left out. The flag is true for the horizontal side.
            this.horizontalPanel.MergeInto(true, this.leftPanel);
            this.leftPanel.MergeInto(false, this.horizontalPanel);
        }

        internal void ResetPanels()
        {
            this.horizontalPanel.BuildBoxes(true);
            this.leftPanel.BuildBoxes(false);
        }

        internal BoxLayout LeftPanel()
        {
            return this.leftPanel;
        }

        internal BoxLayout HorizontalPanel()
        {
            return this.horizontalPanel;
        }

        internal BoxLayout CenterPanel()
        {
            return this.centerPanel;
        }

        internal RectangleF Bounds()
        {
            return this.bounds;
        }
    }
}
