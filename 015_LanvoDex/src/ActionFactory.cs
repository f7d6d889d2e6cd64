/*
 * Turns a text command into an IMeasurable. The text is split on spaces, empty tokens are dropped,
 * and the first token is looked up in a table that maps names to indexes. The index then chooses
 * both a wrapper (ParsedAction, PrefixedAction or SpacedAction) and the rule object that wrapper
 * receives. The table is built on the first call and stored in the shared static
 * ActionCodeTable.Codes, so later calls and other instances reuse it. An empty command or an
 * unknown name is reported as ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;

internal class ActionFactory : IColorSource
{
	#region Methods Public

	#region CreateCommand

	/// <summary>
	/// The returned object receives the whole token array, with the command name still at index 0.
	/// </summary>
	public IMeasurable Create(string commandText)
    {
        IMeasurable command = null;

        string[] commandValues = SplitCommand(commandText);
        // SplitCommand throws when no tokens remain, so index 0 always exists here.
        string name = commandValues[0];

		if (name == null)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 9), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), name));
		}

		// The table is built only once, on the first call. Its 17 entries map to indexes 0 through
		// 16, one for each case of the switch below.
		if (ActionCodeTable.Codes == null)
		{
			Dictionary<string, int> codes = new Dictionary<string, int>(17);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 0);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 1);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 2);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 3);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 4);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 5);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 6);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 7);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 8);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 9);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 10);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 11);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 12);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 13);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 14);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 15);
			codes.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 16);
			ActionCodeTable.Codes = codes;
		}

		int index;
		// TryGetValue keeps an unrecognized name from surfacing as KeyNotFoundException, so it is
		// reported with the same exception type as the other input errors.
		if(!ActionCodeTable.Codes.TryGetValue(name, out index))
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 9), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), name));
		}

		// Each index fixes both the wrapper kind and its rule, and several rules share a wrapper
		// kind; for example, indexes 4, 14 and 16 all build a PrefixedAction, while 5, 7, 8, 9, 13
		// and 15 build a SpacedAction.
		switch(index)
		{
			case 0:
			{
                command = new ParsedAction(commandValues, new ReadIndirectAction());
				break;
			}
			case 1:
			{
				command = new ParsedAction(commandValues, new ParsedActionRuleE());
				break;
			}
			case 2:
			{
                command = new ParsedAction(commandValues, new AverageCalculator());
				break;
			}
			case 3:
			{
                command = new ParsedAction(commandValues, new ParsedActionRuleD());
				break;
			}
			case 4:
			{
				command = new PrefixedAction(commandValues, new AbsFunction());
				break;
			}
			case 5:
			{
                command = new SpacedAction(commandValues, new AngleCalculator());
				break;
			}
			case 6:
			{
                command = new ParsedAction(commandValues, new ParsedActionRuleC());
				break;
			}
			case 7:
			{
                command = new SpacedAction(commandValues, new SpacedActionRule());
				break;
			}
			case 8:
			{
                command = new SpacedAction(commandValues, new SpacedActionRuleF());
				break;
			}
			case 9:
			{
                command = new SpacedAction(commandValues, new SpacedActionRuleD());
				break;
			}
			case 10:
			{
                command = new ParsedAction(commandValues, new ParsedActionRuleB());
				break;
			}
			case 11:
			{
                command = new ParsedAction(commandValues, new RangeClamper());
				break;
			}
			case 12:
			{
                command = new ParsedAction(commandValues, new ParsedActionRuleG());
				break;
			}
			case 13:
			{
				command = new SpacedAction(commandValues, new PolarSineFunction());
				break;
			}
			case 14:
			{
                command = new PrefixedAction(commandValues, new SquareRootFunction());
				break;
			}
			case 15:
			{
                command = new SpacedAction(commandValues, new TangentCalculator());
				break;
			}
			case 16:
			{
                command = new PrefixedAction(commandValues, new PassThroughConverter());
				break;
			}
			// Reached only for an index that has no case, such as one from a table that other code
			// placed in ActionCodeTable.Codes.
			default:
			{
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 9), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), name));
			}
		}
        
        return command;
    }

    /// <summary>
    /// Splitting on a single space yields an extra empty token for each additional space, so "x  y"
    /// gives three tokens before RemoveEmpty filters them.
    /// </summary>
    private static string[] SplitCommand(string commandText)
    {
        string[] commandValues = commandText.Split(new char[] { ' ' });

        commandValues = RemoveEmpty(commandValues);

		// Input made only of spaces leaves no tokens and is rejected here.
		if (commandValues.Length == 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 14), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 14), commandText));
		}
        
        return commandValues;
    }

    /// <summary>
    /// Counts the kept tokens first and then copies them, so the result has exactly that length and
    /// keeps the original order. Both passes must use the same test, or the copy would run past the
    /// end of the array.
    /// </summary>
    private static string[] RemoveEmpty(string[] commandValues)
    {
        int length = 0;

        foreach(string commandValue in commandValues)
        {
            if (CommonHelpers.IsNotEmpty(commandValue))
            {
                length++;
            }
        }
        
        string[] values = new string[length];

        int i = 0;

        foreach (string commandValue in commandValues)
        {
            if (CommonHelpers.IsNotEmpty(commandValue))
            {
                values[i++] = commandValue;
            }
        }
        
        return values;
    }
    #endregion

    #endregion
}
