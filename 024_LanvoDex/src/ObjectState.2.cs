/*
 * Plain mutable record of an object's number, generation, offsets, bounding values, flags, tag and
 * links to child entries, trailer and security data; no member checks that these values agree.
 */
using System;

internal class ObjectState
{
    public uint ObjectNumber;

    public uint Generation;

    public uint StartOffset;

    public uint EndOffset;

    public bool IsModified;

    public uint Left;

    public uint Top;

    public uint Right;

    public uint Bottom;

    public uint Flags;

    public uint Tag;

    public ObjectEntry[] Children;

    public TrailerInfo Trailer;

    public SecurityInfo Security;

    /// <summary>
    /// Only the value fields are set, all to zero, so Children, Trailer and Security stay null
    /// until assigned.
    /// </summary>
    public ObjectState()
    {
        ObjectNumber = 0;
        Generation = 0;
        StartOffset = 0;
        EndOffset = 0;
        IsModified = false;
        Left = 0;
        Top = 0;
        Right = 0;
        Bottom = 0;
        Flags = 0;
        Tag = 0;
    }
}
