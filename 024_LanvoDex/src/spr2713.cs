using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Web;
using LanvoDex.General.Paper.Drawing;

/// <summary>
/// Brushes of PathGradient type describe how colors in path are gradated; so colors is a central
/// part of this brushtype. This contains set of colors from which gradation could be build.
/// </summary>
internal partial class spr2713 : spr3082 
{
	/// <summary>
	/// Initializes new instance of path gradient brush.
	/// Default wrap mode is Clamp.
	/// </summary>
	public spr2713(GraphicsPath2 surfacePath, PointF centerPoint) : base(PsBrushType.PathGradient)
	{
		Path = surfacePath;
		CenterPoint = centerPoint;
		qir(WrapMode.Clamp);
	}


	/// <summary>
	/// Surface path of gradation
	/// </summary>
	public GraphicsPath2 Path
	{
		get { return path; }
		set { path = value; }
	}


	/// <summary>
	/// Center point of path gradient
	/// </summary>
	public PointF CenterPoint
	{
		get {	return centerPoint; }
		set { centerPoint = value; }
	}


	/// <summary>
	/// Colors correspond to the points in path; 
	/// if we have 4 colors - we will have 4 points to use as path points...
	/// </summary>
	public PagePosition[] SurroundColors
	{
		get { return surroundColors; }
		set { surroundColors = value; }
	}

	
	/// <summary>
	/// Surround color of path gradient
	/// </summary>
	public PagePosition SurroundColor
	{
		get { return surroundColor; }
		set { surroundColor = value; }
	}


	/// <summary>
	/// Focus point of path gradient
	/// </summary>
	public PointF FocusPoint
	{
		get { return focusPoint; }
		set { focusPoint = value; }
	}
}
