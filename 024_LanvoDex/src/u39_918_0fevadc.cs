/*
 * Declares a callback that receives a start, a count, a ScanlineSpan array and caller state.
 */
using System.Runtime.CompilerServices;

internal delegate void OutputSink(int start, int count, ScanlineSpan[] spans, object state);
