using System.Collections;
using System.Drawing;

#if LANVODEX_024_UNNAMED_DECLS // AnnotationPainter (this part: the SVG path command enum, path segment, coordinate entry and a static constructor setting fields its other parts hold): no compiled file names AnnotationPainter, and its other parts are not built
internal partial class AnnotationPainter
{
    internal enum PathCommand
    {
        MoveToAbsolute,
        MoveToRelative,
        ClosePath,
        LineToAbsolute,
        LineToRelative,
        HorizontalLineToAbsolute,
        HorizontalLineToRelative,
        VerticalLineToAbsolute,
        VerticalLineToRelative,
        CurveToAbsolute,
        CurveToRelative,
        SmoothCurveToAbsolute,
        SmoothCurveToRelative,
        QuadraticCurveToAbsolute,
        QuadraticCurveToRelative,
        SmoothQuadraticCurveToAbsolute,
        SmoothQuadraticCurveToRelative,
        ElipticalArcAbsolute,
        ElipticalArcRelative,
        None
    }

    internal class PathSegment
    {
        internal PathCommand Command = PathCommand.None;
        internal Hashtable Attributes = new Hashtable();
        internal Hashtable Lookup = new Hashtable();

        /// <summary>
        /// Costructor
        /// </summary>
        /// <param name="command">Path command</param>
        /// <param name="parameters">Parameters</param>
        public PathSegment(AnnotationPainter.PathCommand command, Hashtable parameters)
        {
            Command = command;
            Attributes = parameters;

        }
        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public PathSegment()
        {

        }
    }

    private class CoordinateEntry
    {
        internal string Name = "";
        internal float[] Values = new float[0];

        public CoordinateEntry(string name, float[] parameters)
        {
            Name = name;
            Values = parameters;
        }
    }

    #region Properties

    static AnnotationPainter()
    {
		DefaultScale = 10f;
		DefaultLabel = "";
	    DefaultOpacity = 0.8f;
    }

    #endregion
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // LineStyle (an annotation width/colour): its built namers (015 PenSettings.Transform, OutlineStyle2, the line ends) mean the pen line style of 015 LineStyle.cs
internal class LineStyle
{
    internal float Width = 1f;
    internal Color Color = Color.Transparent;
}
#endif

internal class MeasureHelper
{
    #region Internal Methods

    /// <summary>
    /// Converts a string to its representation as number
    /// </summary>
    /// <param name="pitch">The string</param>
    /// <param name="fontSize">fontsize</param>
    /// <returns>Pitch as float</returns>
    internal static float ScaleForStyle(string pitch, float fontSize)
    {
    switch (pitch)
    {
      case "veryverythinmathspace":
      {
        return 0;
      }
      case "verythinmathspace":
      {
        return ((fontSize * 0.05f) * -1);
      }
      case "thinmathspace":
      {        
        return ((fontSize * 0.1f) * -1);
      }
      case "mediummathspace":
      {       
        return ((fontSize * 0.2f) * -1);
      }
      case "thickmathspace":
      {       
        return ((fontSize * 0.3f) * -1);
      }
      case "verythickmathspace":
      {        
        return ((fontSize * 0.3f) * -1);
      }
      case "veryverythickmathspace":
      {        
        return (fontSize * 0.05f);
      }
      case "zeromathspace":
      {       
        return (fontSize * 0.1f);
      }
      case "negativeveryverythinmathspace":
      {        
        return (fontSize * 0.2f);
      }
      case "negativeverythinmathspace":
      {       
        return (fontSize * 0.3f);
      }
      case "negativethinmathspace":
      {        
        return (fontSize * 0.4f);
      }
      default:
        break;
    }

    return 0;
}
    #endregion

    #region Nested Classes

    internal class LayoutHost
    {
        #region Fields

        internal RenderContext Owner;

        #endregion
    }

    #endregion
	  
	  internal class FloatRect
        {
            #region Properties

            internal float Left;

            internal float Top;

            internal float Right;

            internal float Bottom;

            #endregion

            #region Constructors

            /// <summary>
            /// Parameterized constructor
            /// </summary>
            public FloatRect(float x, float y, float x1, float y1)
            {
                Left = x;
                Top = y;
                this.Right = x1;
                this.Bottom = y1;
            }

            #endregion
	  }
	  
	  internal class ShapeMetrics
        {
            #region Properties

            internal float X;

            internal float Y;

            internal float Width;

            internal float Height;

            internal bool IsClosed;

            internal bool IsVisible;

            internal bool IsFilled;

            internal float[] Offsets;

            #endregion

            #region Constructors

            /// <summary>
            /// Parameterized constructor
            /// </summary>
            public ShapeMetrics(float x, float y, float x1, float y1)
            {
                X = x;
                this.Y = y;
                this.Width = x1;
                this.Height = y1;
            }

            #endregion
        }
	}
