/*
 * Draws the compact ribbon variant with the same flow as the full ribbon: integer bounds,
 * temporary antialiasing, adjustment merging, a PathGeometry2 over static tables, and a
 * ShapeRenderer9 draw followed by the base RenderContent. It differs in keeping six adjustment
 * values with their own defaults, and in its vertex and segment tables, while still declaring
 * eight guides.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;


/// <summary>
/// Summary description for RibbonShapeCompact.
/// </summary>
internal class RibbonShapeCompact:ShapeRenderer4
{

		/// <summary>
		/// Holds six values, in order adjust1 to adjust6. An empty adjustment list leaves the last
		/// assigned array in place.
		/// </summary>
		int[] adjustValues=new int[]{-10080,24300,-3600,4050,-1800,4050};

		internal RibbonShapeCompact(Canvas canvas,float offsetX,float offsetY,Shape shape):base(canvas,offsetX,offsetY,shape){}
		internal const int MinimumInt=-2147483648;

		private static readonly Point[] vertices;



		private static readonly ushort[] segmentInfo;



		private static readonly Point[] connectionSites;



		private static readonly ShapeGuide[] guides;



		private static readonly PointPair[] textRectangles;


		internal override void Render()
		{
				int left;
				// The casts truncate, so a width of 99.9 becomes 99.
				left=(int) Shape.getX();
				int top;
				top=(int) Shape.getY();
				int width;
				width=(int) Shape.getWidth();
				int height;
				height=(int) Shape.getHeight();
				RectangleF bounds;
				bounds=new RectangleF((float) left,(float) top,(float) width,(float) height);
				SmoothingMode smoothingMode=Canvas.SmoothingMode();
				// The prior mode is saved first and set back after RenderContent.
				Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
					ArrayList adjustments;
				adjustments=Shape.canvas.Adjustments;
				int adjust1;
				adjust1 = -10080;

int adjust2;
				adjust2 = 24300;

int adjust3;
				adjust3 = -3600;

int adjust4;
				adjust4 = 4050;

int adjust5;
				adjust5 = -1800;

int adjust6;
				adjust6 = 4050;


				// Codes 327 to 332 fill adjust1 to adjust6 whatever their order in the list. Codes
				// 333, 334 and any others are skipped, and a later duplicate overrides an earlier
				// one.
				if (adjustments.Count>0)
				{
					IEnumerator enumerator;
					enumerator=adjustments.GetEnumerator();
					while (enumerator.MoveNext())
					{
						PathToken token;
						token=(PathToken) enumerator.Current;
						if (token.Code==327)
						{
							adjust1=Convert.ToInt32(token.Value);
						}
						else if (token.Code==329)
						{
							adjust3=Convert.ToInt32(token.Value);
						}
						else if (token.Code==328)
						{
							adjust2=Convert.ToInt32(token.Value);
						}
						else if (token.Code==332)
						{
							adjust6=Convert.ToInt32(token.Value);
						}
						else if (token.Code==331)
						{
							adjust5=Convert.ToInt32(token.Value);
						}
						else if (token.Code==330)
						{
							adjust4=Convert.ToInt32(token.Value);
						}
					}
					// Rebuilt on every call that has adjustments, so codes absent from the list
					// fall back to the defaults, not to earlier values.
					adjustValues=new int[]{adjust1,adjust2,adjust3,adjust4,adjust5,adjust6};
				}

				PathGeometry2 geometry=new PathGeometry2(vertices, segmentInfo, guides, adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, connectionSites);

				// This must come before the renderer constructor, which reads OutlineColor as an
				// argument; the change stays on the handler after Render.
				if (Shape.getSelectionHandler().HasFill())
				{
					Shape.getSelectionHandler().OutlineColor = Color.White;
				}
				ShapeRenderer9 renderer;
				renderer=new ShapeRenderer9(ShapeKind3.Type42, left, top, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
				renderer.Rotation = (Shape.getAngle());
				renderer.Draw(Canvas, Shape, bounds);
				base.RenderContent();
				Canvas.SetSmoothingMode(smoothingMode);
		}



		static RibbonShapeCompact()
		{
			// These static tables are shared by every instance and filled once before first use.
			vertices=new Point[]{new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0), new Point(-2147483648, -2147483647), new Point(-2147483646, -2147483645), new Point(-2147483644, -2147483643)};
			segmentInfo=new ushort[]{4, 24576, 32784, 2, 43520, 32768};
			connectionSites=new Point[]{new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800), new Point(-2147483648, -2147483647)};
			guides=new ShapeGuide[]{new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(8192, 328, 0, 0), new ShapeGuide(8192, 329, 0, 0), new ShapeGuide(8192, 330, 0, 0), new ShapeGuide(8192, 331, 0, 0), new ShapeGuide(8192, 332, 0, 0), new ShapeGuide(8192, 333, 0, 0), new ShapeGuide(8192, 334, 0, 0)};
			textRectangles=new PointPair[]{new PointPair(0, 0, 21600, 21600)};
			

}}
