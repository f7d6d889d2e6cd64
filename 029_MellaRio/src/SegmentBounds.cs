/*
 * Holds a start and an end value for a segment. They are either given directly or computed by
 * PresetGeometry.ParseValue from expression strings, using the supplied variables and formulas.
 */
using System.Collections;
using System.Collections.Generic;
internal class SegmentBounds {
    public long Start;
    public long End;
    public SegmentBounds(string startExpression, string endExpression, System.Collections.IDictionary variables, System.Collections.ArrayList formulas) {
        Start = PresetGeometry.ParseValue(startExpression, variables, formulas);
        End = PresetGeometry.ParseValue(endExpression, variables, formulas);
    }
    public SegmentBounds(long start, long end) {
        Start = start;
        End = end;
    }
}
