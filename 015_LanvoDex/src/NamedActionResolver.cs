/*
 * Maps action names to ArgbColor values through static tables that are filled once, when the class
 * is first used. The static constructor creates two dictionaries and passes them to
 * DictionaryHelper.PopulateDictionaries, together with one flat array of alternating name and
 * color entries. FindNamedAction then looks a string up in the types table and falls back to
 * ArgbColor.ArgbZero when the lookup finds nothing. Both tables are static and are written only in
 * the static constructor, so every caller sees the same entries and no set-up call is needed
 * before a lookup.
 */
#region Using

using System.Collections;

using LanvoDex.Actions;

#endregion

internal class NamedActionResolver
{
    /// <summary>
    /// This is the table FindNamedAction reads; each value found in it is cast to ArgbColor, so it
    /// is expected to hold ArgbColor values under string keys.
    /// </summary>
    private static readonly IDictionary types;
    /// <summary>
    /// This is a second table that is filled alongside types; as a plain Hashtable it matches keys
    /// by their own Equals and GetHashCode, with no custom comparer.
    /// </summary>
    private static readonly IDictionary strings;

    static NamedActionResolver()
    {
        // The table is built by CaseInsensitiveTables.CreateCaseInsensitiveTable instead of new
        // Hashtable, so how lookup keys are matched is set by that factory rather than by the
        // default comparison used for strings.
        types = CaseInsensitiveTables.CreateCaseInsensitiveTable();
        strings = new Hashtable();
        // The array alternates entries: each even index holds a PdfNamedAction constant made into
        // a string by appending string.Empty, and the odd index after it holds the ArgbColor
        // paired with that name. For example, the first pair stores the string form of
        // PdfNamedAction.LEFTRIGHT_OUT with ArgbColor.ArgbMinus984833. Inserting or deleting a
        // single item shifts every later pair out of step, so entries must always be added or
        // removed two at a time. Appending string.Empty turns each constant into a string key
        // whatever its declared type, which matches the string that FindNamedAction passes in.
        DictionaryHelper.PopulateDictionaries(new object[] { PdfNamedAction.LEFTRIGHT_OUT+ string.Empty, ArgbColor.ArgbMinus984833, PdfNamedAction.TOPBOTTOM_IN+ string.Empty, ArgbColor.ArgbMinus332841, PdfNamedAction.TOPLEFT_IN+ string.Empty, ArgbColor.ArgbMinus8388652,
                                         PdfNamedAction.TOPLEFT_OUT+ string.Empty, ArgbColor.ArgbMinus983041, PdfNamedAction.TOPRIGHT_IN+ string.Empty, ArgbColor.ArgbMinus657956, PdfNamedAction.TOPRIGHT_OUT+ string.Empty, ArgbColor.ArgbMinus6972,
                                         PdfNamedAction.BOTTOMLEFT_IN+ string.Empty, ArgbColor.ArgbMinus16777216, PdfNamedAction.BOTTOMLEFT_OUT+ string.Empty, ArgbColor.ArgbMinus5171, PdfNamedAction.BOTTOMRIGHT_IN+ string.Empty, ArgbColor.ArgbMinus16776961,
                                         PdfNamedAction.BOTTOMRIGHT_OUT+ string.Empty, ArgbColor.ArgbMinus7722014, PdfNamedAction.NEXT_PAGE+ string.Empty, ArgbColor.ArgbMinus5952982, PdfNamedAction.PREV_PAGE+ string.Empty, ArgbColor.ArgbMinus2180985,
                                         PdfNamedAction.FIRST_PAGE+ string.Empty, ArgbColor.ArgbMinus10510688, PdfNamedAction.LAST_PAGE+ string.Empty, ArgbColor.ArgbMinus8388864, PdfNamedAction.GO_BACK+ string.Empty, ArgbColor.ArgbMinus2987746,
                                         PdfNamedAction.GO_FORWARD+ string.Empty, ArgbColor.ArgbMinus32944, PdfNamedAction.GO_TO+ string.Empty, ArgbColor.ArgbMinus10185235, PdfNamedAction.FIND+ string.Empty, ArgbColor.ArgbMinus1828,
                                         PdfNamedAction.PRINT+ string.Empty, ArgbColor.ArgbMinus2354116, PdfNamedAction.SAVE+ string.Empty, ArgbColor.ArgbMinus16711681B, PdfNamedAction.CLOSE+ string.Empty, ArgbColor.ArgbMinus60269,
                                         PdfNamedAction.COPY+ string.Empty, ArgbColor.ArgbMinus16728065, PdfNamedAction.CUT+ string.Empty, ArgbColor.ArgbMinus9868951, PdfNamedAction.DELETE+ string.Empty, ArgbColor.ArgbMinus16777077,
                                         PdfNamedAction.EMAIL+ string.Empty, ArgbColor.ArgbMinus16741493, PdfNamedAction.PASTE+ string.Empty, ArgbColor.ArgbMinus4684277, PdfNamedAction.PRINT_SETUP+ string.Empty, ArgbColor.ArgbMinus5658199,
                                         PdfNamedAction.PROPERTIES+ string.Empty, ArgbColor.ArgbMinus16751616, PdfNamedAction.UNDO+ string.Empty, ArgbColor.ArgbMinus4343957, PdfNamedAction.ZOOM_IN+ string.Empty, ArgbColor.ArgbMinus7667573,
                                         PdfNamedAction.ZOOM_OUT+ string.Empty, ArgbColor.ArgbMinus11179217, PdfNamedAction.ZOOM_TO+ string.Empty, ArgbColor.ArgbMinus29696, PdfNamedAction.ZOOM_VIEW+ string.Empty, ArgbColor.ArgbMinus6737204,
                                         PdfNamedAction.GOTO_REMOTE+ string.Empty, ArgbColor.ArgbMinus7667712, PdfNamedAction.APP_CONST+ string.Empty, ArgbColor.ArgbMinus1468806, PdfNamedAction.COMBINE+ string.Empty, ArgbColor.ArgbMinus7357301,
                                         PdfNamedAction.DOCUMENT_DATA+ string.Empty, ArgbColor.ArgbMinus12042869, PdfNamedAction.ENCRYPT+ string.Empty, ArgbColor.ArgbMinus13676721, PdfNamedAction.ENCRYPT_CONTENTS+ string.Empty, ArgbColor.ArgbMinus16724271,
                                         PdfNamedAction.IMPORT_VALUES+ string.Empty, ArgbColor.ArgbMinus7077677, PdfNamedAction.JAVASCRIPT+ string.Empty, ArgbColor.ArgbMinus14774017, PdfNamedAction.LAUNCH+ string.Empty, ArgbColor.ArgbMinus5103070,
                                         PdfNamedAction.LIST_ADD+ string.Empty, ArgbColor.ArgbMinus1296, PdfNamedAction.LIST_CLEAR+ string.Empty, ArgbColor.ArgbMinus14513374, PdfNamedAction.LIST_DELETE+ string.Empty, ArgbColor.ArgbMinus2302756,
                                         PdfNamedAction.LIST_INSERT+ string.Empty, ArgbColor.ArgbMinus460545, PdfNamedAction.LIST_MOVE_DOWN+ string.Empty, ArgbColor.ArgbMinus10496, PdfNamedAction.LIST_MOVE_UP+ string.Empty, ArgbColor.ArgbMinus2448096,
                                         PdfNamedAction.LIST_REMOVE+ string.Empty, ArgbColor.ArgbMinus8355712, PdfNamedAction.LIST_RESET+ string.Empty, ArgbColor.ArgbMinus16744448, PdfNamedAction.LIST_SET+ string.Empty, ArgbColor.ArgbMinus5374161,
                                         PdfNamedAction.MAIL_DOC+ string.Empty, ArgbColor.ArgbMinus983056, PdfNamedAction.MAIL_FORM+ string.Empty, ArgbColor.ArgbMinus38476, PdfNamedAction.OPEN_APP+ string.Empty, ArgbColor.ArgbMinus3318692,
                                         PdfNamedAction.OPEN_DOC+ string.Empty, ArgbColor.ArgbMinus11861886, PdfNamedAction.CANCEL+ string.Empty, ArgbColor.ArgbMinus16, PdfNamedAction.CANCEL_ALL+ string.Empty, ArgbColor.ArgbMinus989556,
                                         PdfNamedAction.SEARCH+ string.Empty, ArgbColor.ArgbMinus1644806, PdfNamedAction.SEARCH_AGAIN+ string.Empty, ArgbColor.ArgbMinus3851, PdfNamedAction.SEARCH_WINDOW+ string.Empty, ArgbColor.ArgbMinus8586240,
                                         PdfNamedAction.WEBLINK+ string.Empty, ArgbColor.ArgbMinus1331, PdfNamedAction.X_METHOD+ string.Empty, ArgbColor.ArgbMinus16711936, PdfNamedAction.X_USE_METHOD+ string.Empty, ArgbColor.ArgbMinus13447886,
                                         PdfNamedAction.ONHIDE+ string.Empty, ArgbColor.ArgbMinus331546, PdfNamedAction.BEFORE_COMMIT+ string.Empty, ArgbColor.ArgbMinus5383962, PdfNamedAction.INTERACTIVE+ string.Empty, ArgbColor.ArgbMinus1015680,
                                         PdfNamedAction.OPEN+ string.Empty, ArgbColor.ArgbMinus2031617, PdfNamedAction.CLOSE_DOC+ string.Empty, ArgbColor.ArgbMinus329006, PdfNamedAction.PRINT_FIELDS+ string.Empty, ArgbColor.ArgbMinus2894893,
                                         PdfNamedAction.PRINT_PAGES+ string.Empty, ArgbColor.ArgbMinus7278960, PdfNamedAction.VISIBLE+ string.Empty, ArgbColor.ArgbMinus18751, PdfNamedAction.CHANGE+ string.Empty, ArgbColor.ArgbMinus24454,
                                         PdfNamedAction.CLICK+ string.Empty, ArgbColor.ArgbMinus14634326, PdfNamedAction.DOWN+ string.Empty, ArgbColor.ArgbMinus7876870, PdfNamedAction.ENTER+ string.Empty, ArgbColor.ArgbMinus8943463,
                                         PdfNamedAction.EXIT+ string.Empty, ArgbColor.ArgbMinus5192482, PdfNamedAction.MOUSEUP+ string.Empty, ArgbColor.ArgbMinus32, PdfNamedAction.VIEW+ string.Empty, ArgbColor.ArgbMinus65281B,
                                         PdfNamedAction.FULL_SCREEN+ string.Empty, ArgbColor.ArgbMinus8388608, PdfNamedAction.LAST+ string.Empty, ArgbColor.ArgbMinus10039894, PdfNamedAction.NEXT+ string.Empty, ArgbColor.ArgbMinus16777011,
                                         PdfNamedAction.POST+ string.Empty, ArgbColor.ArgbMinus4565549, PdfNamedAction.PREV+ string.Empty, ArgbColor.ArgbMinus7114533, PdfNamedAction.RESET+ string.Empty, ArgbColor.ArgbMinus12799119,
                                         PdfNamedAction.SUBMIT+ string.Empty, ArgbColor.ArgbMinus8689426, PdfNamedAction.SUBMITPDF+ string.Empty, ArgbColor.ArgbMinus16713062, PdfNamedAction.XFDF+ string.Empty, ArgbColor.ArgbMinus12004916,
                                         PdfNamedAction.XMLDATA+ string.Empty, ArgbColor.ArgbMinus3730043, PdfNamedAction.SET_OCG_STATE+ string.Empty, ArgbColor.ArgbMinus15132304, PdfNamedAction.TRIGGER+ string.Empty, ArgbColor.ArgbMinus655366,
                                         PdfNamedAction.FIRST_HOUR+ string.Empty, ArgbColor.ArgbMinus6943, PdfNamedAction.SECOND_HOUR+ string.Empty, ArgbColor.ArgbMinus6987, PdfNamedAction.THIRD_HOUR+ string.Empty, ArgbColor.ArgbMinus8531,
                                         PdfNamedAction.FOURTH_HOUR+ string.Empty, ArgbColor.ArgbMinus16777088, PdfNamedAction.FIFTH_HOUR+ string.Empty, ArgbColor.ArgbMinus133658, PdfNamedAction.SIXTH_HOUR+ string.Empty, ArgbColor.ArgbMinus8355840,
                                         PdfNamedAction.SEVENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus9728477, PdfNamedAction.EIGHTH_HOUR+ string.Empty, ArgbColor.ArgbMinus23296, PdfNamedAction.NINTH_HOUR+ string.Empty, ArgbColor.ArgbMinus47872,
                                         PdfNamedAction.TENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus2461482, PdfNamedAction.ELEVENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus1120086, PdfNamedAction.TWELFTH_HOUR+ string.Empty, ArgbColor.ArgbMinus6751336,
                                         PdfNamedAction.THIRTEENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus5247250, PdfNamedAction.FOURTEENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus2396013, PdfNamedAction.FIFTEENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus4139,
                                         PdfNamedAction.SIXTEENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus9543, PdfNamedAction.SEVENTEENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus3308225, PdfNamedAction.EIGHTEENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus16181,
                                         PdfNamedAction.NINETEENTH_HOUR+ string.Empty, ArgbColor.ArgbMinus2252579, PdfNamedAction.TWENTIETH_HOUR+ string.Empty, ArgbColor.ArgbMinus5185306, PdfNamedAction.TWENTYFIRST_HOUR+ string.Empty, ArgbColor.ArgbMinus8388480,
                                         PdfNamedAction.TWENTYSECOND_HOUR+ string.Empty, ArgbColor.ArgbMinus65536, PdfNamedAction.TWENTYTHIRD_HOUR+ string.Empty, ArgbColor.ArgbMinus4419697, PdfNamedAction.TWENTYFOURTH_HOUR+ string.Empty, ArgbColor.ArgbMinus12490271,
                                         PdfNamedAction.AFTER+ string.Empty, ArgbColor.ArgbMinus7650029, PdfNamedAction.AND+ string.Empty, ArgbColor.ArgbMinus360334, PdfNamedAction.AUTO_PLAY+ string.Empty, ArgbColor.ArgbMinus744352,
                                         PdfNamedAction.BEFORE+ string.Empty, ArgbColor.ArgbMinus13726889, PdfNamedAction.DAY_JUL+ string.Empty, ArgbColor.ArgbMinus2578, PdfNamedAction.DAY_MON+ string.Empty, ArgbColor.ArgbMinus6270419,
                                         PdfNamedAction.END+ string.Empty, ArgbColor.ArgbMinus4144960, PdfNamedAction.EVEN+ string.Empty, ArgbColor.ArgbMinus7876885, PdfNamedAction.EXPORT+ string.Empty, ArgbColor.ArgbMinus9807155,
                                         PdfNamedAction.FDF+ string.Empty, ArgbColor.ArgbMinus9404272, PdfNamedAction.GET_URL+ string.Empty, ArgbColor.ArgbMinus1286, PdfNamedAction.HIJAH+ string.Empty, ArgbColor.ArgbMinus16711809,
                                         PdfNamedAction.ICON+ string.Empty, ArgbColor.ArgbMinus12156236, PdfNamedAction.IF+ string.Empty, ArgbColor.ArgbMinus2968436, PdfNamedAction.INCLUDE+ string.Empty, ArgbColor.ArgbMinus16744320,
                                         PdfNamedAction.JAN+ string.Empty, ArgbColor.ArgbMinus2572328, PdfNamedAction.JUN+ string.Empty, ArgbColor.ArgbMinus40121, PdfNamedAction.MAR+ string.Empty, ArgbColor.ArgbMinus12525360,
                                         PdfNamedAction.MAY+ string.Empty, ArgbColor.ArgbMinus1146130, PdfNamedAction.NEXT_NAMED+ string.Empty, ArgbColor.ArgbMinus663885, PdfNamedAction.ODD+ string.Empty, ArgbColor.ArgbMinus1,
                                         PdfNamedAction.OF+ string.Empty, ArgbColor.ArgbMinus657931, PdfNamedAction.OPEN_FILE+ string.Empty, ArgbColor.ArgbMinus256, PdfNamedAction.PAGE10+ string.Empty, ArgbColor.ArgbMinus6632142},
            types, strings);
    }

    /// <summary>
    /// The private constructor keeps the class from being instantiated; every other member is
    /// static and is reached through the class name.
    /// </summary>
    private NamedActionResolver()
    {
    }

    /// <summary>
    /// This static lookup can be called at any time, because the tables are already filled by the
    /// time any static member runs.
    /// </summary>
    public static ArgbColor FindNamedAction(string uri)
    {
        if (DataUtilities.AreEqual(uri, ""))
        {
            uri = "";
        }
        else if (DataUtilities.AreEqual(uri, ""))
        {
            uri = "";
        }
        // ArgbColor.ArgbZero is passed to GetValueOrDefault as the fallback for a name with no
        // entry, and whatever comes back is cast to ArgbColor.
        return (ArgbColor)DictionaryHelper.GetValueOrDefault(types, uri, ArgbColor.ArgbZero);
    }
}
