/*
 * Holds a path gradient brush's settings: source brush context, center point, vertex colors,
 * anchor color and focus point, with wrapping set to clamp at construction.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using LanvoDex.General.Paper.Drawing;

    internal class PathGradientFill : GradientBrushBase
    {
		public PathGradientFill(BrushContext source, PointF centerPoint)
			: base(PsBrushType.PathGradient)
		{
			Source = source;
			CenterPoint = centerPoint;
			SetWrapMode(WrapMode.Clamp);
		}

		public BrushContext Source { get; set; }

		public PointF CenterPoint { get; set; }

		public Color2[] Vertices { get; set; }

		public Color2 Anchor { get; set; }

		public PointF FocusPoint { get; set; }
    }
