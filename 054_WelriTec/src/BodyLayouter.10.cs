using System.Collections.Generic;
using System.Drawing;

internal partial class BodyLayouter : LayoutBase
{
    /// <summary>
    /// These lists are static, so every BodyLayouter instance shares the same wrapped bounds and
    /// wrapping styles.
    /// </summary>
    static BodyLayouter()
    {
        wrappedBounds = new List<RectangleF>();
        wrappingStyles = new List<WelriTec.Documents.TextWrappingStyle>();
    }
}
