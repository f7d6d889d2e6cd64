/*
 * A FillStyle subclass with no state of its own. Its three constructors accept one color with one
 * chainable, color and chainable arrays, or a color array with one chainable, and hand all
 * arguments unchanged to the matching base constructor.
 */
using System.IO.Compression;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Autoshapes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.CustomGeom;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.Charts;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class SimpleColorSet : FillStyle
{
	internal SimpleColorSet( int A_0, ThemeColor A_1, IChainable A_2 ) : base( A_0, A_1, A_2 )
	{
	}
	internal SimpleColorSet( int A_0, ThemeColor[ ] A_1, IChainable[ ] A_2 ) : base( A_0, A_1, A_2 )
	{
	}
	/// <summary>
	/// No conversion happens here; the base overload that is chosen receives the single chainable
	/// as given.
	/// </summary>
	internal SimpleColorSet( int A_0, ThemeColor[ ] A_1, IChainable A_2 ) : base( A_0, A_1, A_2 )
	{
	}
}
