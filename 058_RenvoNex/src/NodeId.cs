/*
 * Packs a node type into the low 5 bits of a 32-bit id and an index into the upper 27; for
 * example, id 100 splits into index 3 and type 4, and those two rebuild 100.
 */
using System;

internal class NodeId
{
    private readonly ErrorCode2 nodeType;

    private readonly uint index;

    private readonly uint id;

    public NodeId(uint value)
    {
        id = value;
        index = value >> 5;
        nodeType = (ErrorCode2)(value & 31u);
    }

    public NodeId(ErrorCode2 type, uint nodeIndex)
    {
        nodeType = type;
        index = nodeIndex;
        id = nodeIndex << 5 | (byte)nodeType;
    }

    public uint Id()
    {
        return id;
    }

    public ErrorCode2 NodeType()
    {
        return nodeType;
    }

    public uint Index()
    {
        return index;
    }
}
