using System.Collections;

internal interface IRecordProperties
{
  bool IsEnabled { get; }

  bool IsHidden { get; }

  bool IsReadOnly { get; }

  ArrayList Items { get; }

  byte[] Data { get; }

  bool IsModified { get; }

  string Title { get; }

  string GetDisplayText();

  int Index { get; }

  int Length { get; }

  CellRange2 Style { get; }

  int Left { get; }

  int Top { get; }

  int Width { get; }

  int Height { get; }

  ValueKind4 Owner { get; }

  void Refresh();
}
