/*
 * Translates an action name into a replacement string in two steps: a cached dictionary turns the
 * name into an integer index, and a switch over that index picks the replacement. Both the
 * dictionary keys and the replacements come from LanvoDex.Actions.PdfNamedAction.DecodeString
 * called with one shared key value, so the names are only available as text at run time. The
 * dictionary is built on the first call that passes a non-null name and is stored in
 * KeywordTable.ᬆ, where later calls find and reuse it. Null and unrecognised names come back
 * unchanged, so callers can pass any name through without checking it first.
 */
using System.Collections.Generic;

internal partial class ByteTextParser
{
    /// <summary>
    /// Returns the replacement paired with actionName, or actionName itself when it is null or not
    /// in the table. For example, a name that matches the key stored with index 3 comes out of
    /// TryGetValue as 3, lands on case 3 and returns that case's decoded string. A name that
    /// matches no key returns the same reference that was passed in.
    /// </summary>
    internal static string ResolveActionName(string actionName)
    {
        // Every DecodeString call in this method, for keys and for replacements alike, receives
        // this same value. A table key and the replacement it leads to are therefore decoded the
        // same way, and changing the value here changes both sides together.
        int key = 8;
        // Set by each numbered case and read by the shared return at the end of the method. The
        // default case returns before this is needed, so every path that reaches the final return
        // has assigned it, which is what the compiler requires.
        string resolved;
        // Used only by case 152, which builds its answer separately from the other cases and
        // returns it directly.
        string result;
        // Null is handled before the dictionary is touched. Dictionary.TryGetValue throws
        // ArgumentNullException for a null key, so this check keeps null input from raising an
        // exception. It also means a call with null never builds the table.
        if (actionName == null)
        {
            // Returning actionName here is returning null, so the caller gets back exactly what it
            // passed.
            return actionName;
        }
        // Refers either to the table already cached in KeywordTable.ᬆ or to a table built during
        // this call.
        Dictionary<string, int> dictionary;
        // Receives the position of the matched name. Values range from 0 to 154, because those are
        // the only values the table below stores.
        int index;
        // Lazy initialisation: the static field is read once, and the table is built only while
        // the field is still null. After the first build, every later call skips the whole
        // initializer, including its 155 DecodeString calls. The read and the store take no lock,
        // so the field is either still null or holds a table that was fully built before it was
        // stored.
        if ((dictionary = KeywordTable.ᬆ) == null)
        {
            // The capacity of 155 equals the number of entries, so the dictionary is sized once
            // and does not grow while it is being filled. A collection initializer calls Add for
            // each pair, and Add throws ArgumentException when a key repeats, so each decoded key
            // must be distinct for the build to finish. No comparer is passed, so lookups use the
            // default string equality, which is exact and case-sensitive. Each value is the
            // entry's position, 0 through 154, and it selects the switch case with the same
            // number.
            dictionary = new Dictionary<string, int>(155)
            {
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    0
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    1
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    2
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    3
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    4
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    5
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    6
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    7
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    8
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    9
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    10
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    11
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    12
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    13
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    14
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    15
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    16
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    17
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    18
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    19
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    20
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    21
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    22
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    23
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    24
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    25
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    26
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    27
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    28
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    29
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    30
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    31
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    32
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    33
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    34
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    35
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    36
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    37
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    38
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    39
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    40
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    41
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    42
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    43
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    44
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    45
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    46
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    47
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    48
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    49
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    50
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    51
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    52
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    53
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    54
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    55
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    56
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    57
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    58
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    59
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    60
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    61
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    62
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    63
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    64
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    65
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    66
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    67
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    68
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    69
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    70
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    71
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    72
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    73
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    74
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    75
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    76
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    77
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    78
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    79
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    80
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    81
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    82
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    83
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    84
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    85
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    86
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    87
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    88
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    89
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    90
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    91
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    92
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    93
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    94
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    95
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    96
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    97
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    98
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    99
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    100
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    101
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    102
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    103
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    104
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    105
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    106
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    107
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    108
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    109
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    110
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    111
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    112
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    113
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    114
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    115
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    116
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    117
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    118
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    119
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    120
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    121
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    122
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    123
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    124
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    125
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    126
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    127
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    128
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    129
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    130
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    131
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    132
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    133
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    134
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    135
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    136
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    137
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    138
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    139
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    140
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    141
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    142
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    143
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    144
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    145
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    146
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    147
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    148
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    149
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    150
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    151
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    152
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    153
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                    154
                }
            };
            // Only a table that has finished building is stored. If DecodeString or Add throws
            // partway through, the field stays null and the next call starts the build again.
            KeywordTable.ᬆ = dictionary;
        }
        // Only an exact, case-sensitive match on a decoded key yields an index. Any other input,
        // including the empty string when no key decodes to it, takes the early return below.
        if (!dictionary.TryGetValue(actionName, out index))
        {
            // Unknown names are passed through untouched, so the method can be applied to every
            // action name without first checking whether it has a mapping.
            return actionName;
        }
        // Each case number matches the value stored with one table key. Adding or removing a
        // mapping means changing the table entry and its case together: a table value with no case
        // falls to the default, and a case with no table value can never be reached.
        switch (index)
        {
            // In cases 0 through 151 and in 153 and 154, the replacement is decoded here with the
            // same key as the table and then returned through the shared return at the end.
            // Decoding happens on every call that hits a case; only the table keys are cached, not
            // these results.
            case 0:
                // This result is decoded again on every matching call, so its cost is paid on each
                // lookup rather than once.
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 1:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 2:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 3:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 4:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 5:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 6:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 7:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 8:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 9:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 10:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 11:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 12:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 13:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 14:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 15:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 16:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 17:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 18:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 19:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 20:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 21:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 22:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 23:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 24:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 25:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 26:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 27:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 28:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 29:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 30:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 31:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 32:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 33:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 34:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 35:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 36:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 37:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 38:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 39:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 40:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 41:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 42:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 43:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 44:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 45:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 46:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 47:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 48:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 49:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 50:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 51:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 52:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 53:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 54:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 55:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 56:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 57:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 58:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 59:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 60:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 61:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 62:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 63:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 64:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 65:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 66:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 67:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 68:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 69:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 70:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 71:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 72:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 73:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 74:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 75:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 76:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 77:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 78:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 79:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 80:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 81:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 82:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 83:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 84:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 85:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 86:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 87:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 88:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 89:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 90:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 91:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 92:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 93:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 94:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 95:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 96:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 97:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 98:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 99:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 100:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 101:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 102:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 103:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 104:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 105:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 106:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 107:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 108:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 109:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 110:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 111:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 112:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 113:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 114:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 115:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 116:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 117:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 118:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 119:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 120:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 121:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 122:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 123:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 124:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 125:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 126:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 127:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 128:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 129:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 130:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 131:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 132:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 133:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 134:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 135:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 136:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 137:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 138:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 139:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 140:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 141:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 142:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 143:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 144:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 145:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 146:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 147:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 148:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 149:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 150:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 151:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            // Case 152 is the only numbered case that does not call DecodeString for its
            // replacement.
            case 152:
                // A literal is used in place of a decoded string, so this case does not depend on
                // the key at all.
                resolved = "";
                // A separate variable is used for this case so that the character appended next
                // does not go through the shared return path.
                result = resolved;
                // Adding a char to a string calls string concatenation, so U+0013 is appended to
                // the literal as one more character.
                result = result + '\u0013';
                // Returns right away instead of breaking out of the switch; a break here would
                // make the final statement return resolved, which lacks the appended character.
                return result;
            case 153:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            case 154:
                resolved = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
                break;
            // The table only stores values 0 to 154 and each of them has a case, so this branch is
            // taken only if the table and the case list drift apart. If it is taken, the input is
            // returned unchanged, the same as for an unknown name.
            default:
                return actionName;
        }
        // Reached from every numbered case except 152, and returns the string that the matched
        // case decoded.
        return resolved;
    }
}
