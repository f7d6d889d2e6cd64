/*
 * Creates the empty shared lists of wrap bounds and wrap styles once per type.
 */
using System.Collections.Generic;
using System.Drawing;

internal partial class BodyLayouter : LayoutBase
{
    static BodyLayouter()
    {
        WrapBounds = new List<RectangleF>();
        WrapStyles = new List<WelriTec.Documents.TextWrappingStyle>();
    }
}
