/*
 * Compound line styles numbered 1 to 5; 0 is unnamed.
 */
namespace MellaRio
{
    public enum ShapeLineStyleType
    {
        LineSingle = 1,
        LineThinThin = 2,
        LineThinThick = 3,
        LineThickThin = 4,
        LineThickBetweenThin = 5
    }
}
