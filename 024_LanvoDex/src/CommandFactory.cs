/*
 * Turns a line of command text into a Command object. The text is split on spaces into arguments,
 * and the first argument is looked up in a name-to-index map shared through ActionIndex.atpi. The
 * index picks both a handler and the Command wrapper that carries it. The map is built by the
 * first call that finds it null and is reused by later calls. An unknown name, or text with no
 * accepted parts, ends in ArgumentOutOfRangeException.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal class CommandFactory : IResolver
{
    /// <summary>
    /// Every Command receives the full argument array, with the command name still at position 0,
    /// plus a newly created handler. Which wrapper type is used (TextCommand, NamedCommand or
    /// NumericCommand) depends only on the command name, not on the arguments that follow it.
    /// </summary>
    public Command __n5feceb66ffc86f38d952786c(string text)
    {
        Command command;
        int index;
        string[] arguments;
        string name;
        // Selector passed to PdfNamedAction.b for every exception message and map key built in
        // this method.
        int key = 15;

        // SplitArguments throws when no part is accepted, so arguments[0] is present from here on.
        arguments = SplitArguments(text);
        name = arguments[0];

        if (name == null)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", key), string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), (object)name));
        }

        // Fills the shared map once, on the first call that finds it null; later calls skip
        // straight to the lookup. The capacity of 17 matches the 17 entries added, with indexes 0
        // through 16.
        if (ActionIndex.atpi == null)
        {
            System.Collections.Generic.Dictionary<string, int> m = new System.Collections.Generic.Dictionary<string, int>(17);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 0);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 1);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 2);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 3);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 4);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 5);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 6);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 7);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 8);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 9);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 10);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 11);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 12);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 13);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 14);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 15);
            m.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 16);
            ActionIndex.atpi = m;
        }

        // A name missing from the map throws here, with the name formatted into the message, so
        // the switch below only receives indexes the map holds.
        if (!ActionIndex.atpi.TryGetValue(name, out index))
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", key), string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), (object)name));
        }

        // Indexes 0 to 16 each have their own case, so the default is reached only if the map
        // holds a value outside that range.
        switch (index)
        {
            case 0:
                command = new TextCommand(arguments, new LastPageHandler());
                break;

            case 1:
                command = new TextCommand(arguments, new PreviousPageHandler());
                break;

            case 2:
                command = new TextCommand(arguments, new PrintHandler());
                break;

            case 3:
                command = new TextCommand(arguments, new NextPageHandler());
                break;

            case 4:
                command = new NamedCommand(arguments, new ThumbnailHandler());
                break;

            case 5:
                command = new NumericCommand(arguments, new BookmarkHandler());
                break;

            case 6:
                command = new TextCommand(arguments, new FirstPageHandler());
                break;

            case 7:
                command = new NumericCommand(arguments, new ZoomHandler());
                break;

            case 8:
                command = new NumericCommand(arguments, new FullScreenHandler());
                break;

            case 9:
                command = new NumericCommand(arguments, new OutlineHandler());
                break;

            case 10:
                command = new TextCommand(arguments, new ViewerHandler());
                break;

            case 11:
                command = new TextCommand(arguments, new PageNumberHandler());
                break;

            case 12:
                command = new TextCommand(arguments, new ExitHandler());
                break;

            case 13:
                command = new NumericCommand(arguments, new SearchHandler());
                break;

            case 14:
                command = new NamedCommand(arguments, new RotationHandler());
                break;

            case 15:
                command = new NumericCommand(arguments, new GotoHandler());
                break;

            case 16:
                command = new NamedCommand(arguments, new FitModeHandler());
                break;

            default:
                throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", key), string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), (object)name));
        }

        return command;
    }

    /// <summary>
    /// Splits on the space character only, so a run of spaces yields empty parts before filtering,
    /// and tabs are not separators. For example, "a  b" splits into "a", "" and "b", and
    /// RemoveEmptyParts then keeps the parts that BitFlags.aawg accepts.
    /// </summary>
    private static string[] SplitArguments(string text)
    {
        string[] a;
        int c = 4;
        a = text.Split(new char[] { ' ' });
        a = RemoveEmptyParts(a);

        // Throws when the filter leaves no parts at all. The selector c picks this method's
        // message, and the original text is formatted into it.
        if (a.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", c), string.Format(LanvoDex.Actions.PdfNamedAction.b("", c), (object)text));
        }

        return a;
    }

    /// <summary>
    /// Makes two passes over the same array. The first counts the parts BitFlags.aawg accepts so
    /// the result can be sized exactly, and the second copies those parts in their original order.
    /// Both passes must use the same test, or position would overrun or fall short of count.
    /// </summary>
    private static string[] RemoveEmptyParts(string[] parts)
    {
        int count = 0;

        foreach (string part in parts)
        {
            if (BitFlags.aawg(part))
            {
                count++;
            }
        }

        string[] result = new string[count];
        int position = 0;

        foreach (string part in parts)
        {
            if (BitFlags.aawg(part))
            {
                result[position++] = part;
            }
        }

        return result;
    }

    public CommandFactory()
    {
    }
}
