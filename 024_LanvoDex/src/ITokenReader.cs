/*
 * Reads a source string character by character, tracking position, line and column, and exposes
 * attributes, metadata and flags for the text it reads.
 */
using System;
interface ITokenReader
{
  int Length { get; }
  char ReadChar();
  char PeekChar();
  int Position { get; }
  int ReadChar (ReadOptions options);
  char ReadNext();
  int Line { get; }
  int Column { get; }
  void SetSource (string source);
  System.Collections.Hashtable Attributes { get; }
  System.Collections.IDictionary Metadata { get; }
  int Flags { get; }
}
