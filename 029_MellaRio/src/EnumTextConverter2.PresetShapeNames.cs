using System.Collections.Generic;

// Written from its callers: the preset geometry of a drawing shape from its DrawingML name (the prst
// attribute), as the drawing part reader reads it (CellStyleReader.ReadShapes ReadDataItems, CellStyleReader.IsSupported). FunctionCode
// numbers the presets 1 to 187 in the order of the DrawingML shape-type list (the order PresetShapeCodes in
// EnumTextConverter2.NoPresetCode and ToScanCode in EnumTextConverter2.ToKeyCode index by: 1 line, 5 rect, 26 roundRect, 35 ellipse, 89 arc,
// 96 straightConnector1, 132 flowChartProcess); 188 is "no preset", what ShapeLayout2 starts with and the readers skip.
internal partial class EnumTextConverter2
{
    private static readonly string[] PresetShapeNames = new string[]
    {
        "line", "lineInv", "triangle", "rtTriangle", "rect", "diamond",
        "parallelogram", "trapezoid", "nonIsoscelesTrapezoid", "pentagon", "hexagon", "heptagon",
        "octagon", "decagon", "dodecagon", "star4", "star5", "star6",
        "star7", "star8", "star10", "star12", "star16", "star24",
        "star32", "roundRect", "round1Rect", "round2SameRect", "round2DiagRect", "snipRoundRect",
        "snip1Rect", "snip2SameRect", "snip2DiagRect", "plaque", "ellipse", "teardrop",
        "homePlate", "chevron", "pieWedge", "pie", "blockArc", "donut",
        "noSmoking", "rightArrow", "leftArrow", "upArrow", "downArrow", "stripedRightArrow",
        "notchedRightArrow", "bentUpArrow", "leftRightArrow", "upDownArrow", "leftUpArrow", "leftRightUpArrow",
        "quadArrow", "leftArrowCallout", "rightArrowCallout", "upArrowCallout", "downArrowCallout", "leftRightArrowCallout",
        "upDownArrowCallout", "quadArrowCallout", "bentArrow", "uturnArrow", "circularArrow", "leftCircularArrow",
        "leftRightCircularArrow", "curvedRightArrow", "curvedLeftArrow", "curvedUpArrow", "curvedDownArrow", "swooshArrow",
        "cube", "can", "lightningBolt", "heart", "sun", "moon",
        "smileyFace", "irregularSeal1", "irregularSeal2", "foldedCorner", "bevel", "frame",
        "halfFrame", "corner", "diagStripe", "chord", "arc", "leftBracket",
        "rightBracket", "leftBrace", "rightBrace", "bracketPair", "bracePair", "straightConnector1",
        "bentConnector2", "bentConnector3", "bentConnector4", "bentConnector5", "curvedConnector2", "curvedConnector3",
        "curvedConnector4", "curvedConnector5", "callout1", "callout2", "callout3", "accentCallout1",
        "accentCallout2", "accentCallout3", "borderCallout1", "borderCallout2", "borderCallout3", "accentBorderCallout1",
        "accentBorderCallout2", "accentBorderCallout3", "wedgeRectCallout", "wedgeRoundRectCallout", "wedgeEllipseCallout", "cloudCallout",
        "cloud", "ribbon", "ribbon2", "ellipseRibbon", "ellipseRibbon2", "leftRightRibbon",
        "verticalScroll", "horizontalScroll", "wave", "doubleWave", "plus", "flowChartProcess",
        "flowChartDecision", "flowChartInputOutput", "flowChartPredefinedProcess", "flowChartInternalStorage", "flowChartDocument", "flowChartMultidocument",
        "flowChartTerminator", "flowChartPreparation", "flowChartManualInput", "flowChartManualOperation", "flowChartConnector", "flowChartPunchedCard",
        "flowChartPunchedTape", "flowChartSummingJunction", "flowChartOr", "flowChartCollate", "flowChartSort", "flowChartExtract",
        "flowChartMerge", "flowChartOfflineStorage", "flowChartOnlineStorage", "flowChartMagneticTape", "flowChartMagneticDisk", "flowChartMagneticDrum",
        "flowChartDisplay", "flowChartDelay", "flowChartAlternateProcess", "flowChartOffpageConnector", "actionButtonBlank", "actionButtonHome",
        "actionButtonHelp", "actionButtonInformation", "actionButtonForwardNext", "actionButtonBackPrevious", "actionButtonEnd", "actionButtonBeginning",
        "actionButtonReturn", "actionButtonDocument", "actionButtonSound", "actionButtonMovie", "gear6", "gear9",
        "funnel", "mathPlus", "mathMinus", "mathMultiply", "mathDivide", "mathEqual",
        "mathNotEqual", "cornerTabs", "squareTabs", "plaqueTabs", "chartX", "chartStar",
        "chartPlus"
    };

    private static Dictionary<string, int> presetShapeCodes;

    internal static FunctionCode ResolveRecordType(string name)
    {
        if (name == null)
        {
            return (FunctionCode)188;
        }
        if (presetShapeCodes == null)
        {
            Dictionary<string, int> codes = new Dictionary<string, int>(PresetShapeNames.Length);
            for (int i = 0; i < PresetShapeNames.Length; i++)
            {
                codes[PresetShapeNames[i]] = i + 1;
            }
            presetShapeCodes = codes;
        }
        int code;
        if (presetShapeCodes.TryGetValue(name, out code))
        {
            return (FunctionCode)code;
        }
        return (FunctionCode)188;
    }
}
