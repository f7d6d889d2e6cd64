/*
 * Stores a named, indexed constant belonging to a CellStyle8, along with its value kind, and
 * supplies the default value for that kind.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class TypedConstant{
   internal CellStyle8 parent;
   internal int index;
   internal string name;
   internal CellValueKind2 kind;
   internal TypedConstant(CellStyle8 parent, int index, string name, CellValueKind2 kind){
      this.parent = parent;
      this.index = index;
      this.name = name;
      this.kind = kind;
   }
   /// <summary>
   /// Returns a typed zero for the kind: false, DateTime.MinValue, 0.0 as double, 0 as int, an
   /// empty string, or null. Any other kind throws.
   /// </summary>
   internal object DefaultValue()
   {
       switch (kind)
       {
           case CellValueKind2.Boolean: return false;
           case CellValueKind2.DateTime: return DateTime.MinValue;
           case CellValueKind2.Number: return 0d;
           case CellValueKind2.Integer: return 0;
           case CellValueKind2.String: return String.Empty;
           case CellValueKind2.Object: return null;
       }
       throw new RecordException(
          ErrorCode.InvalidArgument,
          RecordTableEnumerator.b("mkgdxv", 16));
   }
}
