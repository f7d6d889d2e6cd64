/*
 * Turns a path-data string from a ContentNode into a GraphicsPath2 made of CurvePath pieces.
 * ParsePath first splits the string into command letters and values, then groups the values under
 * their commands as PathSegment entries, with NormalizeSegments adjusting the table after each
 * token. A second pass walks the segments in order while tracking the pen position. Straight
 * commands collect point pairs in the shared Coordinates table, which is flushed into the current
 * CurvePath through ConvertToCoordinates before arcs and curves and at subpath breaks. Arcs and
 * control-point commands add ArcSegment Bezier pieces directly. Coordinates and Cache are instance
 * fields, so calls on one parser share that state.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class PathDataParser
{
	/// <summary>
	/// size.Height is the reference for the Difference adjustment of y values. invertY controls
	/// that adjustment only while tokens are grouped; vertical-line y values and arc end points are
	/// adjusted in the second pass whatever invertY is.
	/// </summary>
	internal GraphicsPath2 ParsePath(ContentNode node, SizeF size, bool invertY)
	{
		GraphicsPath2 path;
		path = new GraphicsPath2();
		PathDataParser.PathCommand pathCommand = PathDataParser.PathCommand.None;
		int seed = 15;
		bool isCubicSegment = false;
		// The path string is read from node.Properties under the key returned by PdfNamedAction.b.
		string text = node.Properties[LanvoDex.Actions.PdfNamedAction.b("f{", seed)].ToString();
		string text2 = "";
		string text3 = text;
		int index = 0;
		// Builds text2 as a copy of the input in which every character found in CommandLetters is
		// wrapped by the separator string on both sides. The split below then yields each command
		// letter as its own token, even when digits touch it.
		while (index < text3.Length)
		{
			char charpos = text3[index];
			string chartext = charpos.ToString();
			if (chartext == LanvoDex.Actions.PdfNamedAction.b("f{", seed))
			{
				chartext = LanvoDex.Actions.PdfNamedAction.b("f{", seed);
			}
			if (this.CommandLetters.IndexOf(charpos) > -1)
			{
				text2 += LanvoDex.Actions.PdfNamedAction.b("f{", seed);
				text2 += chartext;
				text2 += LanvoDex.Actions.PdfNamedAction.b("f{", seed);
			}
			else
			{
				text2 += chartext;
			}
			index++;
		}

		// Splits on five separator strings and drops empty pieces, so runs of separators leave
		// nothing behind. Each remaining entry is either a command letter or text handed to
		// ParseLength.
		string[] array = text2.Split(new string[]
		{
			LanvoDex.Actions.PdfNamedAction.b("f{", seed),
			LanvoDex.Actions.PdfNamedAction.b("f{", seed),
			LanvoDex.Actions.PdfNamedAction.b("f{", seed),
			LanvoDex.Actions.PdfNamedAction.b("f{", seed),
			LanvoDex.Actions.PdfNamedAction.b("f{", seed)
		}, StringSplitOptions.RemoveEmptyEntries);
		// stringPair maps 0, 1, 2 and so on to PathSegment objects in the order the commands
		// appear, so the integer keys work as list indexes in the second pass.
		Hashtable stringPair = new Hashtable();
		for (int i = 0; i < array.Length; i++)
		{
			string text8 = array[i];
			// A token that ParseCommand recognizes starts a new segment with an empty parameter
			// table and resets the x/y alternation.
			if (this.ParseCommand(text8) != PathDataParser.PathCommand.None)
			{
				stringPair.Add(stringPair.Count, new PathDataParser.PathSegment(this.ParseCommand(text8), new Hashtable()));
				isCubicSegment = false;
				pathCommand = this.ParseCommand(text8);
			}
			else
			{
				// Any other token is a value for the newest segment. A value before the first
				// command finds no segment under key -1, and the access then throws; this loop
				// runs outside the try below.
				PathDataParser.PathSegment lastSegment = (PathDataParser.PathSegment)stringPair[stringPair.Count - 1];
				int index2 = lastSegment.Parameters.Count;
				// isCubicSegment alternates between x and y. A value read while it is false is
				// stored as is and, except for arcs, flips the flag so the next value counts as y.
				// Arc values never flip it, so every arc value is stored without y adjustment.
				if (!isCubicSegment)
				{
					lastSegment.Parameters.Add(index2, (float)this.ParseLength(text8, "", node));
					if (pathCommand != PathDataParser.PathCommand.ElipticalArcAbsolute && pathCommand != PathDataParser.PathCommand.ElipticalArcRelative)
					{
						isCubicSegment = true;
					}
				}
				else
				{
					// A y value gets the Difference adjustment against size.Height only when
					// invertY is set and the command is not in SingleValueCommands. For example,
					// with invertY on, a line-to pair 5 8 stores 5 unchanged and then
					// Difference(8, size.Height).
					if (!invertY || this.SingleValueCommands.Contains((int)pathCommand))
					{
						lastSegment.Parameters.Add(index2, (float)this.ParseLength(text8, "", node));
					}
					else
					{
						lastSegment.Parameters.Add(index2, this.Difference((float)this.ParseLength(text8, "", node), size.Height));
					}
					isCubicSegment = false;
				}
			}
			// NormalizeSegments runs after every token and gets the table and the current command
			// by reference, so it may rewrite either before the next token is read.
			this.NormalizeSegments(ref stringPair, ref pathCommand);
		}

		// lastX and lastY hold the pen position, and subpathStart is the key of the segment that
		// opened the current subpath. Coordinates collects x,y floats for straight segments until
		// a flush hands them to ConvertToCoordinates. The first CurvePath is attached before any
		// segment is read, so path holds at least one curve even for empty input.
		this.Coordinates.Clear();
		float lastX = 0f;
		float lastY = 0f;
		int subpathStart = 0;
		CurvePath curve = new CurvePath();
		path.AddElement((ContentElement)curve);
		for (int segmentIndex = 0; segmentIndex < stringPair.Count; segmentIndex++)
		{
			this.Cache.Clear();
			PathDataParser.PathSegment previousElement = null;
			// Each segment runs inside its own try. An exception drops that segment's remaining
			// output, and processing goes on with lastX, lastY and Coordinates as they stood at
			// the throw.
			try
			{
				PathDataParser.PathSegment currentElement = (PathDataParser.PathSegment)stringPair[segmentIndex];
				PathDataParser.PathSegment nextElement = null;
				if (segmentIndex < stringPair.Count - 1)
				{
					nextElement = (PathDataParser.PathSegment)stringPair[segmentIndex + 1];
				}
				if (segmentIndex > 0)
				{
					previousElement = (PathDataParser.PathSegment)stringPair[segmentIndex - 1];
				}

				if (currentElement.Command == PathDataParser.PathCommand.MoveToAbsolute)
				{
					// A move ends the current straight run. Once Coordinates holds at least two
					// points (four floats), they are flushed, the curve is marked finished and a
					// fresh CurvePath is started.
					if (this.Coordinates.Count >= 4)
					{
						curve.AddElement((ContentElement)this.ConvertToCoordinates(node, this.Coordinates, false));
						curve.SetFinished(true);
						this.Coordinates = new Hashtable();
						curve = new CurvePath();
						path.AddElement((ContentElement)curve);
					}
					// Every parameter is copied into Coordinates and into the segment's Extras.
					// Extras[0] and Extras[1] later give ClosePath the subpath start point.
					for (int coordIndex = 0; coordIndex < currentElement.Parameters.Count; coordIndex++)
					{
						this.Coordinates.Add(this.Coordinates.Count, currentElement.Parameters[coordIndex]);
						currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
					}
					lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
					lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
				}
				else if (currentElement.Command == PathDataParser.PathCommand.MoveToRelative)
				{
					if (this.Coordinates.Count >= 4)
					{
						curve.AddElement((ContentElement)this.ConvertToCoordinates(node, this.Coordinates, false));
						curve.SetFinished(true);
						this.Coordinates = new Hashtable();
						curve = new CurvePath();
						path.AddElement((ContentElement)curve);
					}
					// Each relative pair is offset from the same pen point, not from the previous
					// pair, and y is subtracted: with the pen at (10, 50), parameters 5 5 5 5 give
					// (15, 45) twice.
					for (int coordIndex = 0; coordIndex < currentElement.Parameters.Count; coordIndex += 2)
					{
						this.Coordinates.Add(this.Coordinates.Count, lastX + (float)currentElement.Parameters[coordIndex]);
						currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
						this.Coordinates.Add(this.Coordinates.Count, lastY - (float)currentElement.Parameters[coordIndex + 1]);
						currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
					}
					lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
					lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
				}
				else if (currentElement.Command == PathDataParser.PathCommand.LineToAbsolute)
				{
					// When a segment came before, the pen point is appended first so the run
					// starts where the pen is.
					if (previousElement != null)
					{
						this.Coordinates.Add(this.Coordinates.Count, lastX);
						this.Coordinates.Add(this.Coordinates.Count, lastY);
					}
					for (int coordIndex = 0; coordIndex < currentElement.Parameters.Count; coordIndex++)
					{
						this.Coordinates.Add(this.Coordinates.Count, currentElement.Parameters[coordIndex]);
						currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
					}
					lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
					lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
				}
				else if (currentElement.Command == PathDataParser.PathCommand.LineToRelative)
				{
					float relativeX = lastX;
					float relativeY = lastY;
					if (previousElement != null)
					{
						this.Coordinates.Add(this.Coordinates.Count, lastX);
						this.Coordinates.Add(this.Coordinates.Count, lastY);
					}
					// Unlike the relative move, pairs here accumulate: with the pen at (10, 50),
					// parameters 5 5 5 5 give (15, 45) and then (20, 40).
					for (int coordIndex = 0; coordIndex < currentElement.Parameters.Count; coordIndex += 2)
					{
						this.Coordinates.Add(this.Coordinates.Count, relativeX + (float)currentElement.Parameters[coordIndex]);
						currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
						this.Coordinates.Add(this.Coordinates.Count, relativeY - (float)currentElement.Parameters[coordIndex + 1]);
						currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
						relativeX = (float)this.Coordinates[this.Coordinates.Count - 2];
						relativeY = (float)this.Coordinates[this.Coordinates.Count - 1];
					}
					lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
					lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
				}
				else if (currentElement.Command == PathDataParser.PathCommand.HorizontalLineToAbsolute)
				{
					if (previousElement != null)
					{
						this.Coordinates.Add(this.Coordinates.Count, lastX);
						this.Coordinates.Add(this.Coordinates.Count, lastY);
					}
					// Each x value is paired with the unchanged lastY.
					for (int coordIndex = 0; coordIndex < currentElement.Parameters.Count; coordIndex++)
					{
						this.Coordinates.Add(this.Coordinates.Count, currentElement.Parameters[coordIndex]);
						currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
						this.Coordinates.Add(this.Coordinates.Count, lastY);
						currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
					}
					lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
					lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
				}
				else if (currentElement.Command == PathDataParser.PathCommand.HorizontalLineToRelative)
				{
					// Relative horizontal and vertical lines, and the absolute vertical line, add
					// nothing when they are the first segment.
					if (previousElement != null)
					{
						float currentY = lastY;
						float currentX = lastX;
						this.Coordinates.Add(this.Coordinates.Count, currentX);
						this.Coordinates.Add(this.Coordinates.Count, currentY);
						for (int coordIndex = 0; coordIndex < currentElement.Parameters.Count; coordIndex++)
						{
							// x accumulates: with the pen at (10, 50), values 3 and 4 give (13,
							// 50) and then (17, 50).
							currentX += (float)currentElement.Parameters[coordIndex];
							this.Coordinates.Add(this.Coordinates.Count, currentX);
							currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
							this.Coordinates.Add(this.Coordinates.Count, currentY);
							currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
							currentX = (float)this.Coordinates[this.Coordinates.Count - 2];
							currentY = (float)this.Coordinates[this.Coordinates.Count - 1];
						}
						lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
						lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
					}
				}
				else if (currentElement.Command == PathDataParser.PathCommand.VerticalLineToAbsolute)
				{
					if (previousElement != null)
					{
						this.Coordinates.Add(this.Coordinates.Count, lastX);
						this.Coordinates.Add(this.Coordinates.Count, lastY);
						for (int coordIndex = 0; coordIndex < currentElement.Parameters.Count; coordIndex++)
						{
							this.Coordinates.Add(this.Coordinates.Count, lastX);
							currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
							// Each y value passes through Difference against size.Height here,
							// whatever invertY was.
							this.Coordinates.Add(this.Coordinates.Count, this.Difference((float)currentElement.Parameters[coordIndex], size.Height));
							currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
						}
						lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
						lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
					}
				}
				else if (currentElement.Command == PathDataParser.PathCommand.VerticalLineToRelative)
				{
					if (previousElement != null)
					{
						float currentY = lastY;
						float currentX = lastX;
						this.Coordinates.Add(this.Coordinates.Count, currentX);
						this.Coordinates.Add(this.Coordinates.Count, currentY);
						for (int coordIndex = 0; coordIndex < currentElement.Parameters.Count; coordIndex++)
						{
							// y falls by each value, matching the subtraction used for relative y
							// elsewhere: with the pen at (10, 50), values 5 and 5 give (10, 45)
							// and then (10, 40).
							currentY -= (float)currentElement.Parameters[coordIndex];
							this.Coordinates.Add(this.Coordinates.Count, currentX);
							currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
							this.Coordinates.Add(this.Coordinates.Count, currentY);
							currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
							currentX = (float)this.Coordinates[this.Coordinates.Count - 2];
							currentY = (float)this.Coordinates[this.Coordinates.Count - 1];
						}
						lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
						lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
					}
				}
				else if (currentElement.Command == PathDataParser.PathCommand.ElipticalArcAbsolute || currentElement.Command == PathDataParser.PathCommand.ElipticalArcRelative)
				{
					// Straight points gathered so far are flushed before the arc pieces, so
					// drawing order is kept. The curve itself stays open.
					if (this.Coordinates.Count >= 4)
					{
						curve.AddElement((ContentElement)this.ConvertToCoordinates(node, this.Coordinates, false));
					}
					ArrayList arrayList = new ArrayList();
					// BuildArcPath is called only when the first two parameters print as the same
					// text. Otherwise arrayList stays empty and the arc adds no pieces, but the
					// pen still moves to its end point.
					if (currentElement.Parameters[0].ToString() == currentElement.Parameters[1].ToString())
					{
						arrayList = this.BuildArcPath(node, ref currentElement, previousElement, size, true, lastX, lastY);
					}
					for (int coordIndex = 0; coordIndex < arrayList.Count; coordIndex++)
					{
						if (arrayList[coordIndex] != null)
						{
							// Each entry holds eight floats: start x,y, first control x,y, second
							// control x,y and end x,y.
							float[] points = (float[])arrayList[coordIndex];
							BezierCurve bezier = default(BezierCurve);
							bezier.SetStartPoint(new PointF(points[0], points[1]));
							bezier.SetControlPoint1(new PointF(points[2], points[3]));
							bezier.SetControlPoint2(new PointF(points[4], points[5]));
							bezier.SetEndPoint(new PointF(points[6], points[7]));
							ArcSegment arcSegment = new ArcSegment(bezier);
							curve.AddElement((ContentElement)arcSegment);
						}
					}
					this.Coordinates = new Hashtable();
					// Arc values were stored without y adjustment in the first pass, so the end
					// point at parameters 5 and 6 gets Difference applied here.
					lastX = (float)currentElement.Parameters[5];
					lastY = this.Difference((float)currentElement.Parameters[6], size.Height);
				}
				else if (this.ControlPointCommands.Contains((int)currentElement.Command))
				{
					// Pending straight points are flushed first so they stay ahead of the curve
					// piece.
					if (this.Coordinates.Count >= 4)
					{
						curve.AddElement((ContentElement)this.ConvertToCoordinates(node, this.Coordinates, false));
					}
					ArcSegment segment = this.ConvertPathCommand(node, ref currentElement, previousElement, true, lastX, lastY);
					curve.AddElement((ContentElement)segment);
					// If the next command is in ReflectedCommands, the current curve is finished
					// and a new one started, so the following segment begins in a fresh CurvePath.
					if (nextElement != null && this.ReflectedCommands.Contains((int)nextElement.Command))
					{
						curve.SetFinished(true);
						curve = new CurvePath();
						path.AddElement((ContentElement)curve);
					}
					this.Coordinates = new Hashtable();
					// The pen moves to the end point of the Bezier that ConvertPathCommand
					// produced.
					BezierCurve endCurve = segment.GetCurve();
					PointF endPoint = endCurve.GetEndPoint();
					lastX = endPoint.X;
					BezierCurve endCurve2 = segment.GetCurve();
					PointF endPoint2 = endCurve2.GetEndPoint();
					lastY = endPoint2.Y;
				}
				else if (currentElement.Command == PathDataParser.PathCommand.ClosePath)
				{
					this.Coordinates.Add(this.Coordinates.Count, lastX);
					this.Coordinates.Add(this.Coordinates.Count, lastY);
					// The closing line runs from the pen back to the first point stored in Extras
					// by the segment at subpathStart. If that segment stored no Extras, unboxing
					// the null throws and the catch drops this close.
					PathDataParser.PathSegment beginElement = (PathDataParser.PathSegment)stringPair[subpathStart > 0 ? subpathStart : 0];
					this.Coordinates.Add(this.Coordinates.Count, (float)beginElement.Extras[0]);
					currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
					this.Coordinates.Add(this.Coordinates.Count, (float)beginElement.Extras[1]);
					currentElement.Extras.Add(currentElement.Extras.Count, this.Coordinates[this.Coordinates.Count - 1]);
					if (this.Coordinates.Count >= 4)
					{
						curve.AddElement((ContentElement)this.ConvertToCoordinates(node, this.Coordinates, false));
						curve.SetFinished(true);
						curve = new CurvePath();
						path.AddElement((ContentElement)curve);
					}
					// The pen ends at the subpath start, and the next segment, if there is one,
					// becomes the new subpath start.
					lastX = (float)this.Coordinates[this.Coordinates.Count - 2];
					lastY = (float)this.Coordinates[this.Coordinates.Count - 1];
					this.Coordinates = new Hashtable();
					if (segmentIndex < stringPair.Count - 1)
					{
						subpathStart = segmentIndex + 1;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		// Points still pending after the last segment are flushed into the last curve, which is
		// not marked finished.
		if (this.Coordinates.Count >= 4)
		{
			curve.AddElement((ContentElement)this.ConvertToCoordinates(node, this.Coordinates, false));
		}
		// When node.Properties contains the key returned by PdfNamedAction.b, ApplyPathEntry
		// processes the built path with the node and size before it is returned.
		if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("f{", seed)))
		{
			this.ApplyPathEntry(node, (ContentElement)path, size);
		}
		return path;
	}
}
