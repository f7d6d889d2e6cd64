/*
 * Public mutable layout fields. The point list, both four-element arrays and Options are allocated
 * per instance, and StartPage and PageCount start at 1.
 */
using System.Collections.Generic;
using System.Drawing;

internal class PageCache {
	public float Width;
	public float Height;
	public float Scale;
	public int Columns;
	public bool Visible;
	public bool Enabled;
	public List<Point> Points = new List<Point>();
	public Rectangle Bounds = default(Rectangle);
	public float[] Margins = new float[4];
	public float[] Padding = new float[4];
	public int StartPage = 1;
	public int PageCount = 1;
	public sprᡥ Options = new sprᡥ();
}
