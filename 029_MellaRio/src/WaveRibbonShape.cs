/*
 * Draws a wave ribbon by the same steps as the other ribbon renderers. Bounds are truncated to
 * integers, antialiasing is switched on, and up to eight canvas adjustments override default
 * values. A PathGeometry2 built from those values and static tables is drawn by a ShapeRenderer9
 * with the shape's rotation. The base RenderContent follows, then the saved smoothing mode is
 * restored. Its vertex and segment tables are longer than the plain ribbon's, while its defaults
 * and adjustment codes are the same.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;


/// <summary>
/// Summary description for WaveRibbonShape.
/// </summary>
internal class WaveRibbonShape:ShapeRenderer4
{

		/// <summary>
		/// Kept between calls; only a non-empty adjustment list replaces it.
		/// </summary>
		int[] adjustValues=new int[]{23400,24400,25200,21600,25200,4050,23400,4050};

		internal WaveRibbonShape(Canvas canvas,float offsetX,float offsetY,Shape shape):base(canvas,offsetX,offsetY,shape){}
		internal const int MinimumInt=-2147483648;

		private static readonly Point[] vertices;



		private static readonly ushort[] segmentInfo;



		private static readonly Point[] connectionSites;



		private static readonly ShapeGuide[] guides;



		private static readonly PointPair[] textRectangles;


		internal override void Render()
		{
				int left;
				left=(int) Shape.getX();
				int top;
				top=(int) Shape.getY();
				int width;
				width=(int) Shape.getWidth();
				int height;
				height=(int) Shape.getHeight();
				RectangleF bounds;
				bounds=new RectangleF((float) left,(float) top,(float) width,(float) height);
				// Captured before switching, so the caller's mode comes back after drawing.
				SmoothingMode smoothingMode=Canvas.SmoothingMode();
				Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
					ArrayList adjustments;
				adjustments=Shape.canvas.Adjustments;
				int adjust1;
				adjust1 = 23400;

int adjust2;
				adjust2 = 24400;

int adjust3;
				adjust3 = 25200;

int adjust4;
				adjust4 = 21600;

int adjust5;
				adjust5 = 25200;

int adjust6;
				adjust6 = 4050;

int adjust7;
				adjust7 = 23400;

int adjust8;
				adjust8 = 4050;

				// Each token is cast to PathToken. Codes 327 to 334 map to adjust1 to adjust8, the
				// last duplicate wins, and other codes are ignored.
				if (adjustments.Count>0)
				{
					IEnumerator enumerator;
					enumerator=adjustments.GetEnumerator();
					while (enumerator.MoveNext())
					{
						PathToken token;
						token=(PathToken) enumerator.Current;
						if (token.Code==334)
						{
							adjust8=Convert.ToInt32(token.Value);
						}
						else if (token.Code==327)
						{
							adjust1=Convert.ToInt32(token.Value);
						}
						else if (token.Code==328)
						{
							adjust2=Convert.ToInt32(token.Value);
						}
						else if (token.Code==329)
						{
							adjust3=Convert.ToInt32(token.Value);
						}
						else if (token.Code==330)
						{
							adjust4=Convert.ToInt32(token.Value);
						}
						else if (token.Code==331)
						{
							adjust5=Convert.ToInt32(token.Value);
						}
						else if (token.Code==332)
						{
							adjust6=Convert.ToInt32(token.Value);
						}
						else if (token.Code==333)
						{
							adjust7=Convert.ToInt32(token.Value);
						}
					}
					// Missing codes take the local defaults here. For example, a list holding only
					// code 330 with value 20000 yields
					// {23400,24400,25200,20000,25200,4050,23400,4050}.
					adjustValues=new int[]{adjust1,adjust2,adjust3,adjust4,adjust5,adjust6,adjust7,adjust8};
				}

				PathGeometry2 geometry=new PathGeometry2(vertices, segmentInfo, guides, adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, connectionSites);

				// Set before the renderer is built, because its constructor takes the colour by
				// value at that point.
				if (Shape.getSelectionHandler().HasFill())
				{
					Shape.getSelectionHandler().OutlineColor = Color.White;
				}
				ShapeRenderer9 renderer;
				renderer=new ShapeRenderer9(ShapeKind3.Type52, left, top, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
				renderer.Rotation = (Shape.getAngle());
				// Rotation is applied before Draw, and the label drawn next by the base class goes
				// on top.
				renderer.Draw(Canvas, Shape, bounds);
				base.RenderContent();
				Canvas.SetSmoothingMode(smoothingMode);
		}



		/// <summary>
		/// Runs once per type. The arrays are shared, so changing an element would affect every
		/// instance.
		/// </summary>
		static WaveRibbonShape()
		{
			vertices=new Point[]{new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0), new Point(-2147483648, -2147483647), new Point(-2147483646, -2147483645), new Point(-2147483644, -2147483643), new Point(-2147483642, -2147483641), new Point(-2147483642, 0), new Point(-2147483642, 21600)};
			segmentInfo=new ushort[]{4, 24576, 32768, 3, 43520, 32768, 1, 43520, 32803};
			connectionSites=new Point[]{new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800), new Point(-2147483648, -2147483647)};
			guides=new ShapeGuide[]{new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(8192, 328, 0, 0), new ShapeGuide(8192, 329, 0, 0), new ShapeGuide(8192, 330, 0, 0), new ShapeGuide(8192, 331, 0, 0), new ShapeGuide(8192, 332, 0, 0), new ShapeGuide(8192, 333, 0, 0), new ShapeGuide(8192, 334, 0, 0)};
			textRectangles=new PointPair[]{new PointPair(0, 0, 21600, 21600)};
			


}}
