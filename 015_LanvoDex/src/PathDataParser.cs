using System;

internal partial class PathDataParser
{
    #region Constants:

    const string AlignXMaxYMax = "xMaxYMax";
    const string AlignXMaxYMid = "xMaxYMid";
    const string AlignXMaxYMin = "xMaxYMin";
    const string AlignXMidYMax = "xMidYMax";
    const string AlignXMidYMid = "xMidYMid";
    const string AlignXMidYMin = "xMidYMin";
    const string AlignXMinYMax = "xMinYMax";
    const string AlignXMinYMid = "xMinYMid";
    const string AlignXMinYMin = "xMinYMin";
    const string AlignNone = "none";
    const float DefaultFontSize = 1.3f;
    const string DefaultFontName = "Times-Roman";
    const float MinimumLineWidth = .01f;
    const float DefaultLineHeight = 1.55f;

    #endregion

    #region Fields:

    internal static float DefaultFontSize2;

    static string BaseUri;
    System.Collections.Hashtable lookupTable, entriesByKey, aliasTargets, clipPathTable, classMap;
    TemplateMap state;
    int nestingDepth;
    float currentX, currentY;
    ReportDocument convertedResult;
    System.Collections.Hashtable attributeTable;
    System.Collections.Generic.Dictionary<string, System.Collections.Hashtable> groupMap;
    float defaultWidth, defaultHeight;
    FontLoader context;
    System.Collections.ArrayList commandsWithNumbers, commandLetters, argumentCounts, curveCommands;
    System.Collections.Hashtable coordinates, colorTable;
    string[] defaultValues;
    float lineAdvance;

    static float DefaultScale;
    System.Text.RegularExpressions.Regex commandPattern;
    float baseHeight;
    string currentFontFamily;
    System.Collections.ArrayList inheritedProperties;
    System.Collections.Hashtable idTable;
    System.Collections.ArrayList clipList;
    System.Collections.ArrayList heightPercentProperties;
    System.Collections.ArrayList diagonalPercentProperties;

    #endregion

    private void WriteElementText(SvgNode node, bool isNested
        )
    {
        string text;

        text = "";

        if (node.Id == "Start")
        {
            foreach (System.Collections.DictionaryEntry entry in node.Children)
            {
                text += ((SvgNode)entry.Value).Name;
            }

            state.ParseEntries(text);
        }

        foreach (System.Collections.DictionaryEntry entry in node.Children)
        {
            WriteElementText((SvgNode)entry.Value, isNested);
        }
    }

    private void RenderElement(SvgNode node)
    {
        System.Text.StringBuilder builder = default(System.Text.StringBuilder);

        if (node.Id == "Start")
        {
            builder = new System.Text.StringBuilder();

            foreach (System.Collections.DictionaryEntry entry in node.Children)
            {
                builder.Append(((SvgNode)entry.Value).Name);
            }

            {
                string styleText;
                CssSourceBase source;
                StyleResolver resolver;

                styleText = builder.ToString();
                source = new CssSourceBase(styleText);
                resolver = new StyleResolver(context);
                convertedResult = resolver.rbz(source);

                return;
            }
        }

        if (node.Id == "Link")
        {
            if (node.Attributes.ContainsKey("Text"))
            {
                if ((string)node.Attributes["Layout"] == "Preserve"
                    && node.Attributes.ContainsKey("Type")
                    && (string)node.Attributes["Type"] == "Stylesheet"
                    && node.Attributes.ContainsKey("Text"))
                {
                    CssSourceBase source;
                    StyleResolver resolver;
                    EncodedPayload payload;
                    string sheetText;

                    payload = context.__n5feceb66ffc86f38d952786c(this, new TextEventArgs((string)node.Attributes["Text"]));
                    sheetText = System.Text.Encoding.ASCII.GetString(payload.Data());
                    source = new CssSourceBase(sheetText);
                    resolver = new StyleResolver(context);
                    convertedResult = resolver.rbz(source);
                }
            }

            return;
        }

        foreach (System.Collections.DictionaryEntry entry in node.Children)
        {
            SvgNode child;

            child = entry.Value as SvgNode;

            if (child != null)
            {
                RenderElement(child);
            }
        }
    }

    private void ApplyElementStyles(SvgNode node, System.Drawing.SizeF viewportSize, bool isNested)
    {
        string name, value;
        System.Collections.ArrayList shapeTypes;
        string id, reference;

        if (node.Id == "Start")
        {
            return;
        }

        name = "";
        value = "";

        shapeTypes = new System.Collections.ArrayList(new string[] { "Image", "Rect", "Line" });

        if (node.Attributes.ContainsKey("Id"))
        {
            id = node.Attributes["Id"].ToString();

            if (shapeTypes.Contains(node.Id) && id.StartsWith("#"))
            {
                id = id.Remove(0, 1);

                groupMap[id] = node.Attributes;
            }
        }

        if (node.Attributes.ContainsKey("XlinkGrabReference"))
        {
            reference = node.Attributes["XlinkGrabReference"].ToString();

            if (groupMap.ContainsKey(reference))
            {
                System.Collections.Hashtable referenced;

                referenced = groupMap[reference];

                foreach (System.Collections.DictionaryEntry entry in referenced)
                {
                    if (!node.Attributes.ContainsKey(entry.Key))
                    {
                        node.Attributes[entry.Key] = entry.Value;
                    }
                }
            }
        }

        if (node.Attributes.ContainsKey("X") && shapeTypes.Contains(node.Id))
        {
            node.Attributes["X"] = node.Attributes["X"].ToString();
        }

        if (node.Attributes.ContainsKey("Stroke") && shapeTypes.Contains(node.Id))
        {
            node.Attributes["Stroke"] = node.Attributes["Stroke"].ToString();
        }

        if (node.Id == "Text")
        {
            if (!node.Attributes.ContainsKey("x")
                && !node.Attributes.ContainsKey("y")
                && !node.Attributes.ContainsKey("dx"))
            {
                node.Attributes.Add("x", "0");
            }
        }

        foreach (System.Collections.DictionaryEntry entry in node.Attributes)
        {
            name = entry.Key.ToString();
            value = entry.Value.ToString();

            if (entry.Key.ToString() == "Style" || entry.Key.ToString() == "Class")
            {
                string styleText;
                string[] declarations;

                styleText = "";

                if (entry.Key.ToString() == "Style")
                {
                    styleText = entry.Value.ToString();
                } else if (entry.Key.ToString() == "Class")
                {
                    styleText = state.ResolveName(entry.Value.ToString());
                }

                declarations = styleText.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                for (int index = 0; index < declarations.Length; index++)
                {
                    string declaration = declarations[index];
                    string[] parts = 
                        declaration.Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);

                    if (parts.Length < 2)
                    {
                        continue;
                    }

                    name = parts[0].Trim();
                    value = parts[1].Trim();

                    if (DataUtilities.ContainsText(BaseUri, 

                        "'" + name + "'", true))
                    {
                        InsertNode(node, name, value, viewportSize, isNested);
                    }
                }
            } else if (DataUtilities.ContainsText(BaseUri, 

                "'" + entry.Key.ToString() + "'", true))
            {
                InsertNode(node, name, value, viewportSize, isNested);
            }
        }

        foreach (System.Collections.DictionaryEntry entry in node.Children)
        {
            ApplyElementStyles((SvgNode)entry.Value, viewportSize, isNested);
        }
    }
}
