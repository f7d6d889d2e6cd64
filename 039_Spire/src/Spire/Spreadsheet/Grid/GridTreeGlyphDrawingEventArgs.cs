/*
 * Event data for drawing one tree glyph. It carries the path geometry, the start point, the hot
 * and opened flags and the DrawingContext to draw into, and none of these can be changed after
 * construction.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    internal class GridTreeGlyphDrawingEventArgs : EventArgs
    {
        PathGeometry geometry;
        Point startPoint;
        bool isHot;
        bool opened;
        DrawingContext dc;

        public PathGeometry Geometry
        {
            get
            {
                return geometry;
            }
        }
        public Point StartPoint
        {
            get
            {
                return startPoint;
            }
        }
        public bool IsHot
        {
            get
            {
                return isHot;
            }
        }
        public bool Opened
        {
            get
            {
                return opened;
            }
        }
        public DrawingContext Context
        {
            get
            {
                return dc;
            }
        }
        /// <summary>
        /// Stores the arguments as given with no checks, so a null geometry or context reaches the
        /// handler unchanged.
        /// </summary>
        public GridTreeGlyphDrawingEventArgs(PathGeometry geometry, Point startPoint,
            bool isHot, bool opened, DrawingContext dc)
        {
            this.geometry = geometry;
            this.startPoint = startPoint;
            this.isHot = isHot;
            this.opened = opened;
            this.dc = dc;
        }
    }

}
