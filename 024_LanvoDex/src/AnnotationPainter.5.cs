/*
 * Turns point lists and path keywords into drawing data. FlattenPath joins a flat x,y array into
 * connected lines, transforms them with a Matrix and copies the resulting points back out.
 * ParseCommand maps a keyword to a PathCommand through a lookup table that is built on first use
 * and then reused. ResolveCommand moves the last attribute of the newest segment into a new
 * segment when a move or curve command arrives with too many values, and updates the caller's
 * command to match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class AnnotationPainter
{
	internal float[] FlattenPath(Matrix matrix, float[] points)
	{
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			// Each pass joins point i/2 to the next one, so six floats (three points) give i = 0
			// and 2, two lines; a trailing odd float is never read.
			for (int i = 0; i < points.Length - 3; i += 2)
			{
				graphicsPath.AddLine(points[i], points[i + 1], points[i + 2], points[i + 3]);
			}
			graphicsPath.Transform(matrix);
			// The output has the input's length; slots that the path points do not fill stay zero.
			float[] result = new float[points.Length];
			int num = 0;
			PointF[] pathPoints = graphicsPath.PathPoints;
			foreach (PointF pointF in pathPoints)
			{
				result[num] = pointF.X;
				result[num + 1] = pointF.Y;
				num += 2;
			}
			return result;
		}
	}

	private PathCommand ParseCommand(string name)
	{
		string text = name;
		if (text == null)
		{
			return PathCommand.None;
		}
		// The table is filled only when the shared field is still null, so later calls reuse it.
		if (KeywordTable.ᦌ == null)
		{
			// Twenty keys map to indices 0 through 19, which the switch below turns into commands.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(20);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 0);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 1);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 2);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 3);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 4);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 5);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 6);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 7);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 8);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 9);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 10);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 11);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 12);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 13);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 14);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 15);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 16);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 17);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 18);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 19);
			KeywordTable.ᦌ = dictionary;
		}
		int value;
		// An unknown keyword gives None, just as a null name does.
		if (!KeywordTable.ᦌ.TryGetValue(text, out value))
		{
			return PathCommand.None;
		}
		switch (value)
		{
		case 0:
			return PathCommand.MoveToAbsolute;
		case 1:
			return PathCommand.MoveToRelative;
		// Indices 2 and 3 both give ClosePath.
		case 2:
			return PathCommand.ClosePath;
		case 3:
			return PathCommand.ClosePath;
		case 4:
			return PathCommand.LineToAbsolute;
		case 5:
			return PathCommand.LineToRelative;
		case 6:
			return PathCommand.HorizontalLineToAbsolute;
		case 7:
			return PathCommand.HorizontalLineToRelative;
		case 8:
			return PathCommand.VerticalLineToAbsolute;
		case 9:
			return PathCommand.VerticalLineToRelative;
		case 10:
			return PathCommand.CurveToAbsolute;
		case 11:
			return PathCommand.CurveToRelative;
		case 12:
			return PathCommand.SmoothCurveToAbsolute;
		case 13:
			return PathCommand.SmoothCurveToRelative;
		case 14:
			return PathCommand.QuadraticCurveToAbsolute;
		case 15:
			return PathCommand.QuadraticCurveToRelative;
		case 16:
			return PathCommand.SmoothQuadraticCurveToAbsolute;
		case 17:
			return PathCommand.SmoothQuadraticCurveToRelative;
		case 18:
			return PathCommand.ElipticalArcAbsolute;
		case 19:
			return PathCommand.ElipticalArcRelative;
		default:
			return PathCommand.None;
		}
	}

	/// <summary>
	/// Segments and attributes are Hashtables keyed by position 0..Count-1, so Count-1 names the
	/// newest entry.
	/// </summary>
	private void ResolveCommand(ref Hashtable segments, ref PathCommand command)
	{
		try
		{
			// On an empty table the Hashtable lookup returns null, and the exception from reading
			// its attributes is caught below, leaving both arguments unchanged.
			PathSegment last = (PathSegment)segments[segments.Count - 1];
			// A move whose segment already holds more than two values becomes a line-to: the last
			// value is taken from it and put into a new segment.
			if ((command == PathCommand.MoveToRelative || command == PathCommand.MoveToAbsolute) && last.Attributes.Count > 2)
			{
				PathSegment lineSegment = new PathSegment(command, new Hashtable());
				if (command == PathCommand.MoveToRelative)
				{
					lineSegment.Command = PathCommand.LineToRelative;
				}
				if (command == PathCommand.MoveToAbsolute)
				{
					lineSegment.Command = PathCommand.LineToAbsolute;
				}
				// The caller's command changes too, so the values that follow go to the line-to
				// segment, and the curve check below cannot also fire.
				command = lineSegment.Command;
				lineSegment.Attributes.Add(lineSegment.Attributes.Count, last.Attributes[last.Attributes.Count - 1]);
				last.Attributes.Remove(last.Attributes.Count - 1);
				segments.Add(segments.Count, lineSegment);
			}
			// A curve segment with more than six values gets the same split, but the new segment
			// keeps the original curve command.
			if ((command == PathCommand.CurveToRelative || command == PathCommand.CurveToAbsolute) && last.Attributes.Count > 6)
			{
				PathSegment curveSegment = new PathSegment(command, new Hashtable());
				if (command == PathCommand.CurveToRelative)
				{
					curveSegment.Command = PathCommand.CurveToRelative;
				}
				if (command == PathCommand.CurveToAbsolute)
				{
					curveSegment.Command = PathCommand.CurveToAbsolute;
				}
				command = curveSegment.Command;
				curveSegment.Attributes.Add(curveSegment.Attributes.Count, last.Attributes[last.Attributes.Count - 1]);
				last.Attributes.Remove(last.Attributes.Count - 1);
				segments.Add(segments.Count, curveSegment);
			}
		}
		catch (Exception)
		{
		}
	}
}
