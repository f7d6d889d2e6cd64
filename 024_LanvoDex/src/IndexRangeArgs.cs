/*
 * Event arguments holding a start and an end index fixed at construction; nothing checks that
 * start is not after end.
 */
using System;

internal class IndexRangeArgs : EventArgs    {
    private readonly int start;
    private readonly int end;

    internal IndexRangeArgs(int start, int end) {
      this.start = start;
      this.end = end;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int Start() {
      return this.start;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int End() {
      return this.end;
    }
  }
