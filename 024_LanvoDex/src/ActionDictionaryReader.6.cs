/*
 * Turns path command letters into PathCommand values, splits segments that have collected too many
 * points, and runs a list of points through a matrix. ParseCommand resolves a single command token
 * through a dictionary that is built once and kept in LookupTables. UpdateSegmentStack works on a
 * Hashtable keyed by consecutive integers and changes the caller's command through ref.
 * FlattenTransformedPath builds a temporary GraphicsPath and returns the transformed coordinates
 * as a flat array of x and y values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ActionDictionaryReader {
	#region Методы
	/// <summary>
	/// Applies a transformation to an array of coordinate pairs that represent points in a graphics path.
	/// </summary>
	/// <param name="matrix">Transformation matrix that applies specified scale, rotation and translation transformations to the GraphicsPath object. </param>
	/// <param name="points">The x and y coordinates of the points, one pair after another.</param>
	/// <returns>An array specifying the result of the transformation.</returns>
	internal float[] FlattenTransformedPath(Matrix matrix, float[] points) {
		GraphicsPath path = new GraphicsPath();
		try {
			// Each step adds a line from one point to the next, so n pairs give n-1 lines; for
			// example, 6 floats give lines at j=0 and j=2.
			for (int j = 0; j < points.Length - 3; j += 2) {
				path.AddLine(points[j], points[j + 1], points[j + 2], points[j + 3]);
			}
			path.Transform(matrix);
			// The result has the same length as the input, and the path's points are copied into
			// it pair by pair in path order.
			float[] newPoints = new float[points.Length];
			int c = 0;
			PointF[] ps = path.PathPoints;
			for (int d = 0; d < ps.Length; d++) {
				PointF point = ps[d];
				newPoints[c] = point.X;
				newPoints[c + 1] = point.Y;
				c += 2;
			}
			return newPoints;
		}
		finally {
			// The GraphicsPath is disposed on every exit, including when an exception is thrown.
			path.Dispose();
		}
	}

	private PathCommand ParseCommand(string text) {
		string key;
		int value;
		PathCommand action;
		if ((key = text) == null) {
			return PathCommand.None;
		}
		// The table is created on the first call and then reused; lookups are case-sensitive, so
		// "m" and "M" are separate keys.
		if (LookupTables.PathCommandIndices == null) {
			LookupTables.PathCommandIndices = new Dictionary<string, int>(20) {
				{"m", 0},
				{"M", 1},
				{"z", 2},
				{"Z", 3},
				{"l", 4},
				{"L", 5},
				{"h", 6},
				{"H", 7},
				{"v", 8},
				{"V", 9},
				{"c", 10},
				{"C", 11},
				{"s", 12},
				{"S", 13},
				{"q", 14},
				{"Q", 15},
				{"t", 16},
				{"T", 17},
				{"a", 18},
				{"A", 19}
			};
		}
		// A null token or any string that is not in the table gives PathCommand.None.
		if (!LookupTables.PathCommandIndices.TryGetValue(key, out value)) {
			return PathCommand.None;
		}
		switch (value) {
			case 0:
				action = PathCommand.MoveToAbsolute;
				break;
			case 1:
				action = PathCommand.MoveToRelative;
				break;
			case 2:
				action = PathCommand.ClosePath;
				break;
			case 3:
				action = PathCommand.ClosePath;
				break;
			case 4:
				action = PathCommand.LineToAbsolute;
				break;
			case 5:
				action = PathCommand.LineToRelative;
				break;
			case 6:
				action = PathCommand.HorizontalLineToAbsolute;
				break;
			case 7:
				action = PathCommand.HorizontalLineToRelative;
				break;
			case 8:
				action = PathCommand.VerticalLineToAbsolute;
				break;
			case 9:
				action = PathCommand.VerticalLineToRelative;
				break;
			case 10:
				action = PathCommand.CurveToAbsolute;
				break;
			case 11:
				action = PathCommand.CurveToRelative;
				break;
			case 12:
				action = PathCommand.SmoothCurveToAbsolute;
				break;
			case 13:
				action = PathCommand.SmoothCurveToRelative;
				break;
			case 14:
				action = PathCommand.QuadraticCurveToAbsolute;
				break;
			case 15:
				action = PathCommand.QuadraticCurveToRelative;
				break;
			case 16:
				action = PathCommand.SmoothQuadraticCurveToAbsolute;
				break;
			case 17:
				action = PathCommand.SmoothQuadraticCurveToRelative;
				break;
			case 18:
				action = PathCommand.ElipticalArcAbsolute;
				break;
			case 19:
				action = PathCommand.ElipticalArcRelative;
				break;
			default:
				action = PathCommand.None;
				break;
		}
		return action;
	}

	private void UpdateSegmentStack(ref Hashtable segments, ref PathCommand command) {
		try {
			PathSegment data;
			// Segments are keyed 0..Count-1, so this reads the newest segment; if the table is
			// empty the lookup is null, and the exception that follows is swallowed below.
			data = (PathSegment) segments[segments.Count - 1];
			// When a move command's segment already holds more than two points, its last point is
			// moved into a new line segment, and the caller's command becomes the matching line
			// command, relative or absolute.
			if (command == PathCommand.MoveToRelative || command == PathCommand.MoveToAbsolute) {
				if (data.Points.Count > 2) {
					PathSegment next = new PathSegment(command, new Hashtable());
					if (command == PathCommand.MoveToRelative) {
						next.Command = PathCommand.LineToRelative;
					}
					if (command == PathCommand.MoveToAbsolute) {
						next.Command = PathCommand.LineToAbsolute;
					}
					command = next.Command;
					next.Points.Add(next.Points.Count, data.Points[data.Points.Count - 1]);
					// Remove takes the key Count-1, which matches the last point only while the
					// point keys stay consecutive from zero.
					data.Points.Remove(data.Points.Count - 1);
					segments.Add(segments.Count, next);
				}
			}
			if (command == PathCommand.CurveToRelative || command == PathCommand.CurveToAbsolute) {
				// Curve segments split once they hold more than six points, and the new segment
				// keeps the same curve command.
				if (data.Points.Count > 6) {
					PathSegment curve = new PathSegment(command, new Hashtable());
					if (command == PathCommand.CurveToRelative) {
						curve.Command = PathCommand.CurveToRelative;
					}
					if (command == PathCommand.CurveToAbsolute) {
						curve.Command = PathCommand.CurveToAbsolute;
					}
					command = curve.Command;
					curve.Points.Add(curve.Points.Count, data.Points[data.Points.Count - 1]);
					data.Points.Remove(data.Points.Count - 1);
					segments.Add(segments.Count, curve);
				}
			}
		}
		catch (Exception) {
		}
	}
	#endregion
}
