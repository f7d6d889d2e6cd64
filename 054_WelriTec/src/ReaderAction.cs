/*
 * Callback receiving a BinaryReader together with an index and a count.
 */
using System.IO;

internal delegate void ReaderAction(BinaryReader array, int index, int count);
