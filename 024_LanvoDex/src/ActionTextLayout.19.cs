internal partial class ActionTextLayout {
    /// <summary>
    /// Runs once before the type's first use and fixes the shared defaults: a base scale of 10, an
    /// opacity of 0.8 and a default name taken from PdfNamedAction.b with key 0.
    /// </summary>
    static ActionTextLayout() {
        int key = 0;
        BaseScale = 10f;
        DefaultName = LanvoDex.Actions.PdfNamedAction.b("", key);
        DefaultOpacity = 0.8f;
    }
    /// <summary>
    /// Pairs a name with a list of floats; the field initializers give an empty name and a
    /// zero-length array, but the constructor stores whatever it is passed, null included.
    /// </summary>
    private class NamedValues {
        internal string Name = "";
        internal float[] Values = new float[0];
        public NamedValues(string name, float[] values) {
            Name = name;
            Values = values;
        }
    }
    /// <summary>
    /// Holds one path command with its arguments keyed in a Hashtable, plus a separate Metadata
    /// table; the parameterless constructor leaves Command at None and both tables empty.
    /// </summary>
    internal class PathSegment {
        internal ActionTextLayout.PathCommand Command = ActionTextLayout.PathCommand.None;
        internal System.Collections.Hashtable Arguments = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Metadata = new System.Collections.Hashtable();
        public PathSegment(ActionTextLayout.PathCommand command, System.Collections.Hashtable arguments) {
            Command = command;
            Arguments = arguments;
        }
        public PathSegment() {
        }
    }
    /// <summary>
    /// Every drawing command except ClosePath comes as a pair with consecutive values, absolute
    /// first and relative second; None (19) is the default PathSegment uses for "no command set".
    /// </summary>
    internal enum PathCommand {
        MoveToAbsolute = 0,
        MoveToRelative = 1,
        ClosePath = 2,
        LineToAbsolute = 3,
        LineToRelative = 4,
        HorizontalLineToAbsolute = 5,
        HorizontalLineToRelative = 6,
        VerticalLineToAbsolute = 7,
        VerticalLineToRelative = 8,
        CurveToAbsolute = 9,
        CurveToRelative = 10,
        SmoothCurveToAbsolute = 11,
        SmoothCurveToRelative = 12,
        QuadraticCurveToAbsolute = 13,
        QuadraticCurveToRelative = 14,
        SmoothQuadraticCurveToAbsolute = 15,
        SmoothQuadraticCurveToRelative = 16,
        ElipticalArcAbsolute = 17,
        ElipticalArcRelative = 18,
        None = 19,
    }
}
