/*
 * Holds one built-in table style and its rules: an outer map from an element key to an inner map
 * of property name to text value, as TableStyleManager fills them from its XML resource.
 */
using System.Collections.Generic;
using MellaRio;
using System.Xml.Serialization;


internal class TableStyleInfo
{
    private TableBuiltInStyles style;

    private Dictionary<string, Dictionary<string, string>> rules;

    public TableBuiltInStyles Style
    {
        get
        {
            return style;
        }

        set
        {
            style = value;
        }
    }

    public Dictionary<string, Dictionary<string, string>> Rules
    {
        get
        {
            return rules;
        }

        set
        {
            rules = value;
        }
    }
}
