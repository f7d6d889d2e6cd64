using System.Collections;

internal interface IRecordProperties
{
#if MELLARIO_FORMULAFLAGS_UNUSED // called by no built file; FormulaExpression.GetContextSheet lacks both (its twin FormulaBuilder.cs holds them in the same slots as HasValidReferences/TryReadRangeTokens)
  bool IsEnabled();

  bool IsHidden();
#endif

  bool IsReadOnly();

  ArrayList Items();

  byte[] Data();

  bool IsModified();

  string Title();

  // called by no built file; FormulaExpression.GetContextSheet cannot read its values (CreateValueList held nowhere)
#if MELLARIO_FORMULAEXPRESSION_VALUES_UNUSED
  string GetDisplayText();
#endif

  int Index();

  int Length();

  CellRange6 Style();

  int Left();

  int Top();

  int Width();

  int Height();

  ValueKind4 Owner();

  void Refresh();

  // Members of the implementing formula object (FormulaExpression) its callers reach through this interface.
  ArrayList GetValues();

  void SetValues(ArrayList value);

  void SetTokenBytes(byte[] value);

  bool HasReference();

  void SetValueType(ValueKind4 value);

  void CopyWithRemap(IRecordProperties source, int sheetIndex, CopyOptions options);

  // called by no built file; FormulaExpression.GetContextSheet cannot expand its tokens (ExpandTokens held nowhere)
#if MELLARIO_FORMULAEXPRESSION_VALUES_UNUSED
  ArrayList ExpandValues(bool byColumns, bool numeric, ref int count);
#endif

  // SegmentCollection2.RenderItems: resolve the tokens to values (FormulaExpression.Refresh).
  void Dispose();
}
