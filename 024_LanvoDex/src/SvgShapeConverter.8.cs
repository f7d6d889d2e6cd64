/*
 * Moves surplus parameters from the newest path command into a new command appended to the table,
 * and updates the caller's current command through the ref. Both the command table and each
 * parameter table use consecutive integer keys, so Count - 1 addresses the newest entry.
 */
using System;

internal partial class SvgShapeConverter
{
	private void ConvertPathCommands(ref System.Collections.Hashtable commands, ref SvgShapeConverter.PathCommand command)
	{
		// Any exception is caught and ignored, so the method returns without reporting it.
		try
		{
			SvgShapeConverter.ArcParameters last = (SvgShapeConverter.ArcParameters)commands[commands.Count - 1];
			if (command == SvgShapeConverter.PathCommand.MoveToRelative || command == SvgShapeConverter.PathCommand.MoveToAbsolute)
			{
				// With three parameters keyed 0 to 2, key 2 becomes key 0 of a new line command,
				// and the move keeps keys 0 and 1.
				if (last.Parameters.Count > 2)
				{
					SvgShapeConverter.ArcParameters lineCommand = new SvgShapeConverter.ArcParameters(command, new System.Collections.Hashtable());
					if (command == SvgShapeConverter.PathCommand.MoveToRelative)
					{
						lineCommand.Command = SvgShapeConverter.PathCommand.LineToRelative;
					}
					else if (command == SvgShapeConverter.PathCommand.MoveToAbsolute)
					{
						lineCommand.Command = SvgShapeConverter.PathCommand.LineToAbsolute;
					}
					// Following moves are then read as line commands.
					command = lineCommand.Command;
					lineCommand.Parameters.Add(lineCommand.Parameters.Count, last.Parameters[last.Parameters.Count - 1]);
					last.Parameters.Remove(last.Parameters.Count - 1);
					commands.Add(commands.Count, lineCommand);
				}
			}
			if (command == SvgShapeConverter.PathCommand.CurveToRelative || command == SvgShapeConverter.PathCommand.CurveToAbsolute)
			{
				// More than six parameters splits the same way, into a new curve command of the
				// same kind.
				if (last.Parameters.Count > 6)
				{
					SvgShapeConverter.ArcParameters curveCommand = new SvgShapeConverter.ArcParameters(command, new System.Collections.Hashtable());
					command = curveCommand.Command;
					curveCommand.Parameters.Add(curveCommand.Parameters.Count, last.Parameters[last.Parameters.Count - 1]);
					last.Parameters.Remove(last.Parameters.Count - 1);
					commands.Add(commands.Count, curveCommand);
				}
			}
		}
		catch (Exception)
		{
		}
	}
}
