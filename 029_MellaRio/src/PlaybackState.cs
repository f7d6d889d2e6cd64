/*
 * Holds a set of numeric playback settings, each behind a getter and setter, plus CopyFrom to
 * duplicate them all. Offset and length are stored as integer-valued ticks scaled by
 * ExcelConstants.EmusPerPoint and exposed in the unscaled unit. The remaining accessors read and
 * write their fields directly.
 */
using System;

internal class PlaybackState
{
    public PlaybackState()
    {
    }

    /// <summary>
    /// Starts enabled, so a fresh instance is active until SetEnabled(false) is called.
    /// </summary>
    internal bool Enabled = true;
    internal int OffsetTicks;
    internal RangeFlags Table;
    internal double Gain;
    /// <summary>
    /// Declared as double but only ever assigned whole values, because SetLength casts to int
    /// before storing.
    /// </summary>
    internal double LengthTicks;
    internal int Index;
    internal int Repeat;
    internal double Volume;
    internal double Pan;
    internal double Start;
    internal int Channel;
    internal int Mode;
    /// <summary>
    /// Both limits start at the same value, so a fresh instance has equal upper and lower limits
    /// until one is set.
    /// </summary>
    internal double UpperLimit = 100000;
    internal double LowerLimit = 100000;

    /// <summary>
    /// Converts stored ticks back by dividing by the scale that SetOffset multiplied by.
    /// </summary>
    public double GetOffset() => OffsetTicks / ExcelConstants.EmusPerPoint;
    /// <summary>
    /// The int cast truncates toward zero, so any fraction finer than one tick is lost and a round
    /// trip through GetOffset may not return the exact value set.
    /// </summary>
    public void SetOffset(double value) => OffsetTicks = (int)(value * ExcelConstants.EmusPerPoint);


    internal RangeFlags GetTable() => Table;
    internal void SetTable(RangeFlags value) => Table = value;


    public double GetGain() => Gain;
    public void SetGain(double value) => Gain = value;


    public double GetLength() => LengthTicks / ExcelConstants.EmusPerPoint;
    /// <summary>
    /// Truncates the same way SetOffset does.
    /// </summary>
    public void SetLength(double value) => LengthTicks = (int)(value * ExcelConstants.EmusPerPoint);


    internal int GetIndex() => Index;
    internal void SetIndex(int value) => Index = value;


    internal int GetRepeat() => Repeat;
    internal void SetRepeat(int value) => Repeat = value;


    public double GetVolume() => Volume;
    public void SetVolume(double value) => Volume = value;


    internal double GetPan() => Pan;
    internal void SetPan(double value) => Pan = value;


    internal double GetStart() => Start;
    internal void SetStart(double value) => Start = value;


    public bool GetEnabled() => Enabled;
    public void SetEnabled(bool value) => Enabled = value;


    internal int GetChannel() => Channel;
    internal void SetChannel(int value) => Channel = value;


    internal int GetMode() => Mode;
    internal void SetMode(int value) => Mode = value;


    internal double GetUpperLimit() => UpperLimit;
    internal void SetUpperLimit(double value) => UpperLimit = value;


    internal double GetLowerLimit() => LowerLimit;
    internal void SetLowerLimit(double value) => LowerLimit = value;


    /// <summary>
    /// Copies every field of the class, so the two instances share no further link unless Table is
    /// a reference type.
    /// </summary>
    internal void CopyFrom(PlaybackState value)
    {
        OffsetTicks = value.OffsetTicks;
        Gain = value.Gain;
        LengthTicks = value.LengthTicks;
        Index = value.Index;
        Repeat = value.Repeat;
        Volume = value.Volume;
        Pan = value.Pan;
        Enabled = value.Enabled;
        Table = value.Table;
        Channel = value.Channel;
        Mode = value.Mode;
        Start = value.Start;
        UpperLimit = value.UpperLimit;
        LowerLimit = value.LowerLimit;
    }

}
