/*
 * Defines path-drawing data used by AnnotationPainter: a command tag enum, a holder pairing a
 * command with attribute and child tables, and a holder for raw text data with its numeric
 * arguments.
 */
using System.Collections;

internal partial class AnnotationPainter
{
	private class PathCommand2
	{
		internal string Data = "";

		internal float[] Arguments = new float[0];

		public PathCommand2(string data, float[] arguments)
		{
			Data = data;
			Arguments = arguments;
		}
	}

	internal class ArcParameters
	{
		internal PathCommand Command = PathCommand.None;

		internal Hashtable Attributes = new Hashtable();

		internal Hashtable Children = new Hashtable();

		/// <summary>
		/// Stores the caller's table itself, so later edits through either reference are seen by
		/// both; Children still starts empty.
		/// </summary>
		public ArcParameters(PathCommand command, Hashtable attributes)
		{
			Command = command;
			Attributes = attributes;
		}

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
		/// Marks no command; it is the default for ArcParameters.Command.
		/// </summary>
		None
	}
}
