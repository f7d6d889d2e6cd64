/*
 * Turns an SVG-style path data string, read from the element's ".subType" style, into a
 * GraphicsPath2 made of PathSegment3 figures. Parsing runs in two passes: tokens are first grouped
 * into ArcParameters entries, each holding one command and its numeric Attributes, and then each
 * entry is walked to append points or curves. Straight moves and lines gather flat x,y values in
 * the shared actionLookup table, which is flushed into the figure through CreateFloatData once it
 * holds at least two points. Arcs and curve commands flush those points first and then add
 * BezierSegment objects directly.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AnnotationPainter
{
	internal GraphicsPath2 ParsePath(SvgElementNode element, SizeF size, bool flipY)
	{
		GraphicsPath2 path = new GraphicsPath2();
		PathCommand command = PathCommand.None;
		bool expectY = false;
		// The raw path data comes from a style entry, not from an attribute.
		string data = element.Styles[".subType"].ToString();
		string expanded = "";
		// Spaces are dropped from the data, and characters found in actionItems go through a
		// separate concatenation branch.
		foreach (char character in data)
		{
			string text = character.ToString();
			if (text == " ")
				text = "";
			if (actionItems.IndexOf(character) <= -1)
				expanded += text;
			else
				expanded = string.Concat(expanded, "", text, "");
		}

		// The data is split on the control characters 1 to 5, with empty pieces discarded. Each
		// resulting token is then classified by ParseCommand as either a command or a number.
		string[] tokens = expanded.Split(
			new string[] {
				(char)(1) + "",
				(char)(2) + "",
				(char)(3) + "",
				(char)(4) + "",
				(char)(5) + ""
			}, StringSplitOptions.RemoveEmptyEntries);
		// Keys are consecutive ints starting at 0, so the Hashtable is used like a list indexed by
		// command position.
		Hashtable commands = new Hashtable();
		foreach (string token in tokens)
		{
			// A token that is not a command is a number, and it belongs to the most recently added
			// command entry.
			if (ParseCommand(token) == PathCommand.None)
			{
				ArcParameters last = (ArcParameters)commands[commands.Count - 1];
				int index = last.Attributes.Count;
				// expectY alternates x and y slots. For arc commands it is never set, so every arc
				// parameter takes this branch unconverted; for example "A 5 5 0 0 1 30 40" stores
				// all seven values raw.
				if (!expectY)
				{
					last.Attributes.Add(index, (float)ConvertToPoints(token, "", element));
					if (command != PathCommand.ElipticalArcAbsolute && command != PathCommand.ElipticalArcRelative)
						expectY = true;
				}
				else
				{
					// Y values go through Span with the page height only when flipY is set and the
					// command's code is not in commandCodes.
					if (!flipY || commandCodes.Contains((int)command))
						last.Attributes.Add(index, (float)ConvertToPoints(token, "", element));
					else
						last.Attributes.Add(index, Span((float)ConvertToPoints(token, "", element), size.Height));
					expectY = false;
				}
			}
			else
			{
				commands.Add(commands.Count, new ArcParameters(ParseCommand(token), new Hashtable()));
				expectY = false;
				command = ParseCommand(token);
			}
			// ReduceSegments receives both the list and the current command by reference, so it
			// may rewrite either after every token.
			ReduceSegments(ref commands, ref command);
		}

		// actionLookup is the shared point buffer, and AppendChild also writes into it, so it must
		// start empty here.
		actionLookup.Clear();
		float currentX = 0f;
		float currentY = 0f;
		int subpathStart = 0;
		PathSegment3 figure = new PathSegment3();
		path.Add(figure);
		for (int position = 0; position < commands.Count; position++)
		{
			keyLookup.Clear();
			ArcParameters previous = null;
			try
			{
				ArcParameters current = (ArcParameters)commands[position];
				ArcParameters next = null;
				if (position < commands.Count - 1)
					next = (ArcParameters)commands[position + 1];
				if (position > 0)
					previous = (ArcParameters)commands[position - 1];

				if (current.Command == PathCommand.MoveToAbsolute)
				{
					// A new move starts a new figure, but only when the previous one gathered at
					// least two points (4 values). Those points are flushed and the figure is
					// closed.
					if (actionLookup.Count >= 4)
					{
						figure.Add(CreateFloatData(element, actionLookup, false));
						figure.IsClosed(true);
						actionLookup = new Hashtable();
						figure = new PathSegment3();
						path.Add(figure);
					}
					for (int k = 0; k < current.Attributes.Count; k++)
						AppendChild(current, current.Attributes[k]);
					// The current point is the last pair written, which is the final coordinate
					// pair of the move.
					currentX = (float)actionLookup[actionLookup.Count - 2];
					currentY = (float)actionLookup[actionLookup.Count - 1];
				}
				else if (current.Command == PathCommand.MoveToRelative)
				{
					if (actionLookup.Count >= 4)
					{
						figure.Add(CreateFloatData(element, actionLookup, false));
						figure.IsClosed(true);
						actionLookup = new Hashtable();
						figure = new PathSegment3();
						path.Add(figure);
					}
					// Relative offsets are added to x but subtracted from y. For example,
					// currentX=10, currentY=20 and "m 5 3" append 15 and 17.
					for (int k = 0; k < current.Attributes.Count; k += 2)
					{
						AppendChild(current, currentX + (float)current.Attributes[k]);
						AppendChild(current, currentY - (float)current.Attributes[k + 1]);
					}
					currentX = (float)actionLookup[actionLookup.Count - 2];
					currentY = (float)actionLookup[actionLookup.Count - 1];
				}
				else if (current.Command == PathCommand.LineToAbsolute)
				{
					// Pushing the current point first makes the flushed polyline start where the
					// previous command ended.
					if (previous != null)
					{
						actionLookup.Add(actionLookup.Count, currentX);
						actionLookup.Add(actionLookup.Count, currentY);
					}
					for (int k = 0; k < current.Attributes.Count; k++)
					{
						actionLookup.Add(actionLookup.Count, current.Attributes[k]);
						current.Children.Add(current.Children.Count, actionLookup[actionLookup.Count - 1]);
					}
					currentX = (float)actionLookup[actionLookup.Count - 2];
					currentY = (float)actionLookup[actionLookup.Count - 1];
				}
				else if (current.Command == PathCommand.LineToRelative)
				{
					float x = currentX;
					float y = currentY;
					if (previous != null)
					{
						actionLookup.Add(actionLookup.Count, currentX);
						actionLookup.Add(actionLookup.Count, currentY);
					}
					// x and y are reloaded after each pair, so every relative pair is measured
					// from the point just appended.
					for (int k = 0; k < current.Attributes.Count; k += 2)
					{
						AppendChild(current, x + (float)current.Attributes[k]);
						AppendChild(current, y - (float)current.Attributes[k + 1]);
						x = (float)actionLookup[actionLookup.Count - 2];
						y = (float)actionLookup[actionLookup.Count - 1];
					}
					currentX = (float)actionLookup[actionLookup.Count - 2];
					currentY = (float)actionLookup[actionLookup.Count - 1];
				}
				else if (current.Command == PathCommand.HorizontalLineToAbsolute)
				{
					if (previous != null)
					{
						actionLookup.Add(actionLookup.Count, currentX);
						actionLookup.Add(actionLookup.Count, currentY);
					}
					for (int k = 0; k < current.Attributes.Count; k++)
					{
						AppendChild(current, current.Attributes[k]);
						// Each horizontal target is paired with the unchanged currentY.
						AppendChild(current, currentY);
					}
					currentX = (float)actionLookup[actionLookup.Count - 2];
					currentY = (float)actionLookup[actionLookup.Count - 1];
				}
				else if (current.Command == PathCommand.HorizontalLineToRelative)
				{
					// The relative horizontal form does nothing when it is the first command, so
					// the current point stays unchanged.
					if (previous != null)
					{
						float y = currentY;
						float x = currentX;
						actionLookup.Add(actionLookup.Count, x);
						actionLookup.Add(actionLookup.Count, y);
						for (int k = 0; k < current.Attributes.Count; k++)
						{
							x += (float)current.Attributes[k];
							AppendChild(current, x);
							AppendChild(current, y);
							x = (float)actionLookup[actionLookup.Count - 2];
							y = (float)actionLookup[actionLookup.Count - 1];
						}
						currentX = (float)actionLookup[actionLookup.Count - 2];
						currentY = (float)actionLookup[actionLookup.Count - 1];
					}
				}
				else if (current.Command == PathCommand.VerticalLineToAbsolute)
				{
					if (previous != null)
					{
						actionLookup.Add(actionLookup.Count, currentX);
						actionLookup.Add(actionLookup.Count, currentY);
						for (int k = 0; k < current.Attributes.Count; k++)
						{
							AppendChild(current, currentX);
							// Absolute vertical targets are passed through Span here even though
							// the first pass may already have converted them.
							AppendChild(current, Span((float)current.Attributes[k], size.Height));
						}
						currentX = (float)actionLookup[actionLookup.Count - 2];
						currentY = (float)actionLookup[actionLookup.Count - 1];
					}
				}
				else if (current.Command == PathCommand.VerticalLineToRelative)
				{
					if (previous != null)
					{
						float y = currentY;
						float x = currentX;
						actionLookup.Add(actionLookup.Count, x);
						actionLookup.Add(actionLookup.Count, y);
						for (int k = 0; k < current.Attributes.Count; k++)
						{
							// For example, with currentY=50 and "v 10", y becomes 40, because
							// relative vertical steps are subtracted as in the relative move.
							y -= (float)current.Attributes[k];
							AppendChild(current, x);
							AppendChild(current, y);
							x = (float)actionLookup[actionLookup.Count - 2];
							y = (float)actionLookup[actionLookup.Count - 1];
						}
						currentX = (float)actionLookup[actionLookup.Count - 2];
						currentY = (float)actionLookup[actionLookup.Count - 1];
					}
				}
				else if (current.Command == PathCommand.ElipticalArcAbsolute || current.Command == PathCommand.ElipticalArcRelative)
				{
					// Pending straight points are flushed before the arc, so segment order in the
					// figure follows the path order.
					if (actionLookup.Count >= 4)
						figure.Add(CreateFloatData(element, actionLookup, false));
					ArrayList curves = new ArrayList();
					// Curves are built only when the two radii have identical text; otherwise the
					// arc adds nothing.
					if (current.Attributes[0].ToString() == current.Attributes[1].ToString())
						curves = BuildArcPath(element, ref current, previous, size, true, currentX, currentY);
					for (int k = 0; k < curves.Count; k++)
					{
						if (curves[k] != null)
						{
							// Each curve is eight floats giving the start point, the two control
							// points and the end point as x,y pairs.
							float[] points = (float[])curves[k];
							BezierSegment2 curve = new BezierSegment2();
							curve.StartPoint(new PointF(points[0], points[1]));
							curve.FirstControlPoint(new PointF(points[2], points[3]));
							curve.SecondControlPoint(new PointF(points[4], points[5]));
							curve.EndPoint(new PointF(points[6], points[7]));
							figure.Add(new BezierSegment(curve));
						}
					}
					actionLookup = new Hashtable();
					// The arc's endpoint is taken from its sixth and seventh parameters, with the
					// y value converted through Span.
					currentX = (float)current.Attributes[5];
					currentY = Span((float)current.Attributes[6], size.Height);
				}
				else if (codeRange.Contains((int)current.Command))
				{
					if (actionLookup.Count >= 4)
						figure.Add(CreateFloatData(element, actionLookup, false));
					// Commands in codeRange become one Bezier segment, built from the current
					// point and the previous command.
					BezierSegment segment = ParsePathSegments(element, ref current, previous, true, currentX, currentY);
					figure.Add(segment);
					// When the next command is in deferredActions, the figure is closed now and a
					// fresh one is started for it.
					if (next != null && deferredActions.Contains((int)next.Command))
					{
						figure.IsClosed(true);
						figure = new PathSegment3();
						path.Add(figure);
					}
					actionLookup = new Hashtable();
					// The curve's end point becomes the start for the next command.
					currentX = segment.GetCurve().EndPoint().X;
					currentY = segment.GetCurve().EndPoint().Y;
				}
				else if (current.Command == PathCommand.ClosePath)
				{
					actionLookup.Add(actionLookup.Count, currentX);
					actionLookup.Add(actionLookup.Count, currentY);
					// The subpath's start point is read from the Children of the command recorded
					// at subpathStart. That command must therefore have stored at least two
					// children through AppendChild.
					ArcParameters start = (ArcParameters)commands[subpathStart > 0 ? subpathStart : 0];
					AppendChild(current, (float)start.Children[0]);
					AppendChild(current, (float)start.Children[1]);
					if (actionLookup.Count >= 4)
					{
						figure.Add(CreateFloatData(element, actionLookup, false));
						figure.IsClosed(true);
						figure = new PathSegment3();
						path.Add(figure);
					}
					currentX = (float)actionLookup[actionLookup.Count - 2];
					currentY = (float)actionLookup[actionLookup.Count - 1];
					actionLookup = new Hashtable();
					// The command after this close becomes the start of the next subpath.
					if (position < commands.Count - 1)
						subpathStart = position + 1;
				}
			}
			catch (Exception)
			{
			}
		}

		// Straight points still pending after the last command are flushed into the final figure.
		if (actionLookup.Count >= 4)
			figure.Add(CreateFloatData(element, actionLookup, false));
		// When the element's style table holds the key checked here, ApplyTransformToElement
		// adjusts the finished path.
		if (element.Styles.ContainsKey(""))
			ApplyTransformToElement(element, path, size);
		return path;
	}

	private void AppendChild(ArcParameters current, object value)
	{
		// Each value goes both to the shared actionLookup buffer and to the command's own
		// Children. This lets a later close path find where the subpath began.
		actionLookup.Add(actionLookup.Count, value);
		current.Children.Add(current.Children.Count, actionLookup[actionLookup.Count - 1]);
	}
}
