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
#if WELRITEC_FIXEDMAPENTRY_KINDS_UNUSED // read by nothing built; MapType and FixedCommandType are declared nowhere (their users KeyMapping, KeyBinding.2, KeyMapEntry are out)
    /// <summary>
    /// MapKind and CommandKind come from the converter's own enums.
    /// </summary>
    internal WelriTec.Documents.Converters.MapType MapKind;
#endif
    internal int Sequence;
#if WELRITEC_FIXEDMAPENTRY_KINDS_UNUSED
    internal WelriTec.Documents.Converters.FixedCommandType CommandKind;
#endif
    internal int Flags;
    internal string Label;
    internal int Version;
}
