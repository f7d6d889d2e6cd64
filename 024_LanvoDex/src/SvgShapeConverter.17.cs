/*
 * Part of SvgShapeConverter that sets the converter's shared defaults and declares its nested path
 * types. PathSegmentInfo pairs a text piece with its numeric values. ArcParameters pairs a
 * PathCommand with two hashtables of parameters and attributes. PathCommand lists the path
 * commands, mostly as absolute and relative pairs.
 */
using System.Collections;
using LanvoDex.Actions;

#pragma warning disable

internal partial class SvgShapeConverter
{
	/// <summary>
	/// Runs once, before the type's first use, so every instance shares these default size, label
	/// and scale values.
	/// </summary>
	static SvgShapeConverter()
	{
		DefaultFontSize = 10f;
		DefaultLabel = PdfNamedAction.b("", 0);
		DefaultScale = 0.8f;
	}

	private class PathSegmentInfo
	{
		internal string Text = "";

		internal float[] Values = new float[0];

		public PathSegmentInfo(string A_0, float[] A_1)
		{
			this.Text = A_0;
			this.Values = A_1;
		}
	}

	internal class ArcParameters
	{
		/// <summary>
		/// Stays None unless the two-argument constructor supplies a command.
		/// </summary>
		internal SvgShapeConverter.PathCommand Command = SvgShapeConverter.PathCommand.None;

		internal Hashtable Parameters = new Hashtable();

		internal Hashtable Attributes = new Hashtable();

		public ArcParameters(SvgShapeConverter.PathCommand A_0, Hashtable A_1)
		{
			this.Command = A_0;
			this.Parameters = A_1;
		}

		/// <summary>
		/// Leaves Command at None and both hashtables empty.
		/// </summary>
		public ArcParameters()
		{
		}
	}

	internal enum PathCommand
	{
		MoveToAbsolute,
		MoveToRelative,
		ClosePath,
		LineToAbsolute,
		LineToRelative,
		HorizontalLineToAbsolute,
		HorizontalLineToRelative,
		VerticalLineToAbsolute,
		VerticalLineToRelative,
		CurveToAbsolute,
		CurveToRelative,
		SmoothCurveToAbsolute,
		SmoothCurveToRelative,
		QuadraticCurveToAbsolute,
		QuadraticCurveToRelative,
		SmoothQuadraticCurveToAbsolute,
		SmoothQuadraticCurveToRelative,
		ElipticalArcAbsolute,
		ElipticalArcRelative,
		/// <summary>
		/// Comes after the nineteen drawing commands, so its numeric value is 19.
		/// </summary>
		None
	}
}
