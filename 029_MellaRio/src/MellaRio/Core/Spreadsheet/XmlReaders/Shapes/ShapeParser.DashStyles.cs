// Written from its callers (ShapeXmlWriter3.GetLineWidthType/GetLineType, which look the VML stroke names up
// by value; the out twin ShapeXmlWriter.2 names the same tables DashStyles/LineStyles on the VML shape parser base):
// the VML names of a line's dash and compound style, ECMA-376 Part 4, 19.1.2.21 stroke (ST_StrokeDashStyle, in the
// order of the MS-ODRAW MSOLINEDASHING values ShapeDashLineStyleType holds; ST_StrokeLineStyle, as ShapeLineStyleType).
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.XmlReaders.Shapes
{
    internal abstract partial class ShapeParser
    {
        internal static Dictionary<string, ShapeDashLineStyleType> DashStyles;

        internal static Dictionary<string, ShapeLineStyleType> LineStyles;

        internal static void InitDashStyles()
        {
            Dictionary<string, ShapeDashLineStyleType> styles = new Dictionary<string, ShapeDashLineStyleType>();
            styles.Add("solid", ShapeDashLineStyleType.Solid);
            styles.Add("shortdash", ShapeDashLineStyleType.DottedRound);
            styles.Add("shortdot", ShapeDashLineStyleType.Dotted);
            styles.Add("dash", ShapeDashLineStyleType.Dashed);
            styles.Add("longdash", ShapeDashLineStyleType.MediumDashed);
            styles.Add("dashdot", ShapeDashLineStyleType.DashDot);
            styles.Add("longdashdot", ShapeDashLineStyleType.MediumDashDot);
            styles.Add("longdashdotdot", ShapeDashLineStyleType.DashDotDot);
            DashStyles = styles;
        }

        internal static void InitLineStyles()
        {
            Dictionary<string, ShapeLineStyleType> styles = new Dictionary<string, ShapeLineStyleType>();
            styles.Add("single", ShapeLineStyleType.LineSingle);
            styles.Add("thinThin", ShapeLineStyleType.LineThinThin);
            styles.Add("thinThick", ShapeLineStyleType.LineThinThick);
            styles.Add("thickThin", ShapeLineStyleType.LineThickThin);
            styles.Add("thickBetweenThin", ShapeLineStyleType.LineThickBetweenThin);
            LineStyles = styles;
        }
    }
}
