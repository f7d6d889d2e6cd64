/*
 * Moves a cursor through elements one step at a time, reports the current depth, and must be
 * disposed when finished.
 */
using System;
interface IDocumentReader : IDisposable
{
  ElementCursor Current { get; }
  int Depth { get; }
  ReaderOwner Owner { get; }
  ElementCursor Advance();
  void Reset();
}
