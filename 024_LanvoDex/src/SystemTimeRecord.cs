/*
 * Eight ushort date and time parts, with DayOfWeek placed between Month and Day.
 */
using System;

internal struct SystemTimeRecord {
    public ushort Year;

    public ushort Month;

    public ushort DayOfWeek;

    public ushort Day;

    public ushort Hour;

    public ushort Minute;

    public ushort Second;

    public ushort Milliseconds;
}
