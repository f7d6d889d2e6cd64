/*
 * Pairs a PieceInfo with its index in readonly fields, so a piece and its position travel together
 * and cannot be reassigned.
 */
using System;

using WelriTec.Formatting;


internal class RunContext
{
    private readonly PieceInfo piece;
    private readonly int index;

    internal RunContext(PieceInfo pieceInfo, int pieceIndex)
    {
        piece = pieceInfo;
        index = pieceIndex;
    }

    internal PieceInfo Item() 
    {
        return piece;
    }

    internal int Index() 
    {
        return index;
    }
}
