/*
 * Callback that receives a start, a count, a TextRun2 array and caller state.
 */
using LanvoDex.Native;




internal delegate void DataCallback(int start, int count, TextRun2[] runs, object state);
