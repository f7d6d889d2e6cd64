/*
 * Turns a space-separated named-action string into a ParseResult. The string is split into
 * non-empty tokens. The first token is looked up in a static name-to-index table that is built on
 * first use, and the index chooses a parser class (list, value or array) together with a handler.
 * The full token array, name included, goes to the parser. An empty input, an unknown name or an
 * unhandled index all throw ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;

internal class ParseDocument : ConverterBase
{
    /// <summary>
    /// Builds the parse result for a named action
    /// </summary>
    /// <param name="namedActionName">Named Action Name</param>
    /// <returns>Parse result</returns>
    public ParseResult Parse(string namedActionName)
    {
        // For example, "GoToPage 3" becomes ["GoToPage","3"], so the action name is always at
        // values[0].
        string[] values = Splitvalues(namedActionName);

        string firstValue = values[0];
        int actionType;
        // The lookup uses the dictionary's default ordinal comparer, so names are case-sensitive
        // and "nextpage" is rejected.
        if (firstValue == null || !namedActionType.TryGetValue(firstValue, out actionType))
            throw new ArgumentOutOfRangeException("namedActionType",
                string.Format("Named Action {0} is Unknown Type", firstValue));

        ParseResult action = null;
        // For example, "GoToPage" maps to 7 and yields an ArrayTokenParser with a NumericHandler.
        switch (actionType)
        {
            case 0:
                action = new ListTokenParser(values, new CurrencyHandler()); break;
            case 1:
                action = new ListTokenParser(values, new UrlHandler()); break;
            case 2:
                action = new ListTokenParser(values, new EmailHandler()); break;
            case 3:
                action = new ListTokenParser(values, new PositiveSelector()); break;
            case 4:
                action = new ValueTokenParser(values, new ColorHandler()); break;
            case 5:
                action = new ArrayTokenParser(values, new FontHandler()); break;
            case 6:
                action = new ListTokenParser(values, new BooleanHandler()); break;
            case 7:
                action = new ArrayTokenParser(values, new NumericHandler()); break;
            case 8:
                action = new ArrayTokenParser(values, new ImageHandler()); break;
            case 9:
                action = new ArrayTokenParser(values, new TimeHandler()); break;
            case 10:
                action = new ListTokenParser(values, new VectorMath()); break;
            case 11:
                action = new ListTokenParser(values, new PlainTextHandler()); break;
            case 12:
                action = new ListTokenParser(values, new LinkHandler()); break;
            case 13:
                action = new ArrayTokenParser(values, new GuidHandler()); break;
            case 14:
                action = new ValueTokenParser(values, new SquareRootFunction()); break;
            case 15:
                action = new ArrayTokenParser(values, new MeasureHandler()); break;
            case 16:
                action = new ValueTokenParser(values, new PassThroughTransform()); break;
            // This is reached only by an index that has no case above.
            default:
                throw new ArgumentOutOfRangeException("namedActionType",
                    string.Format("Named Action {0} is Unknown Type", firstValue));
        }
        return action;
    }

    /// <summary>
    /// Splits name and values
    /// </summary>
    /// <param name="namedAction">Named Action</param>
    /// <returns>Non-empty parts</returns>
    private static string[] Splitvalues(string namedAction)
    {
        // The split uses only the space character, so tabs or other whitespace stay inside tokens;
        // a null argument throws here on Split.
        string[] values = namedAction.Split(' ');
        values = nameValues(values);
        // If no token passes the filter, the same unknown-type exception is thrown as for a bad
        // name.
        if (values.Length == 0)
            throw new ArgumentOutOfRangeException("namedActionType",
                string.Format("Named Action {0} is Unknown Type", namedAction));
        return values;
    }

    /// <summary>
    /// Splits action name and its values
    /// </summary>
    /// <param name="values">Named Action Name with its values</param>
    /// <returns>Splitted Values </returns>
    private static string[] nameValues(string[] values)
    {
        // A first pass counts the kept tokens and a second pass fills them in, so the array is
        // sized exactly and keeps the original order.
        int count = 0;
        for (int i = 0; i < values.Length; i++)
        {
            string s = values[i] as string;
            if (Guard.HasValue(s))
                count++;
        }
        string[] name = new string[count];
        int j = 0;
        foreach (string value in values)
        {
            if (Guard.HasValue(value))
            {
                name[j++] = value;
            }
        }
        return name;

    }

    /// <summary>
    /// Named Action Types
    /// </summary>
    private static Dictionary<string, int> namedActionType
    {
        get
        {
            // The table is built once and cached in the shared LookupTables field, and later calls
            // reuse it; its capacity of 17 matches the 17 names added.
            if (LookupTables.StringIndexTableAuiu == null)
            {
                Dictionary<string, int> types = new Dictionary<string, int>(17);
                types.Add("NextPage", 0);
                types.Add("PrevPage", 1);
                types.Add("FirstPage", 2);
                types.Add("LastPage", 3);
                types.Add("GoBack", 4);
                types.Add("GoForward", 5);
                types.Add("Print", 6);
                types.Add("GoToPage", 7);
                types.Add("GoToDoc", 8);
                types.Add("Find", 9);
                types.Add("ShowHide", 10);
                types.Add("SubmitForm", 11);
                types.Add("ResetForm", 12);
                types.Add("ValidNotEmpty", 13);
                types.Add("ValidMask", 14);
                types.Add("ValidCalcText", 15);
                types.Add("ValidMaskAndCalcText", 16);
                LookupTables.StringIndexTableAuiu = types;
            }
            return LookupTables.StringIndexTableAuiu;
        }
    }
}
