/*
 * A start/end pair of ints that writes itself as two Int32 values, Start first, and the reading
 * constructor takes them back in that same order.
 */
using System;
using System.IO;
using System.Web.Services;

internal class Range {
  internal Range(int start, int end) {
    Start = start;
    End = end;
  }

  internal Range(BinaryReader reader) {
    Start = reader.ReadInt32();
    End = reader.ReadInt32();
  }

  internal void Write(BinaryWriter writer) {
    writer.Write(Start);
    writer.Write(End);
  }
  internal int Start;
  internal int End;
}
