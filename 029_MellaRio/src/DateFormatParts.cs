// Written from their uses: the field halves of four partial date/time number-format parts whose other half
// is held by no folder; each field is set by the part's constructor and read by its formatting method, the type as assigned
// there. ElapsedTimeFormat's two fields as its twin DurationFormat.cs:5-6 (out) declares them (minDigits there, minWidth here).
internal partial class AmPmToken
{
    // The AM and the PM designator as written in the format ("AM"/"PM", "A"/"P"), by the hour before or after noon.
    private string ewx;

    private string ewy;
}

internal partial class MonthInitialToken
{
    // The full month name part ("MMMM") whose first letter this part writes.
    private DateTimeFormatter2 eww;
}

internal partial class FractionalSecondsToken
{
    // The number of fraction-of-second digits written (1 to 3).
    private int ajqe;
}

internal partial class ElapsedTimeFormat
{
    // Units (hours, minutes or seconds) in one day, and the least number of digits written.
    private double unitsPerDay;

    private int minWidth;
}
