using System;

/// <summary>
/// Plain data holder for one position-map entry; fields are set independently, with no consistency
/// checks between them.
/// </summary>
internal class FixedMapEntry
{
    internal int StartOffset;
    internal int EndOffset;
    internal int Length;
    internal int Depth;
    /// <summary>
    /// MapKind and CommandKind come from the converter's own enums.
    /// </summary>
    internal WelriTec.Documents.Converters.MapType MapKind;
    internal int Sequence;
    internal WelriTec.Documents.Converters.FixedCommandType CommandKind;
    internal int Flags;
    internal string Label;
    internal int Version;
}
