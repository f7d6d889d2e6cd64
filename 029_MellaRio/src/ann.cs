class ParameterPacket : PacketBase {
    internal ParameterPacket(StyleFlags A_0){
    Tag((short)(0x810));
    Size(16);
    string a = A_0.description;
    if(a != null)
    {
      Size((short)(Size() + (short)(SpreadsheetUtilities.GetUnicodeStringSize(a))));
    }
    // Buffer size comes from Size(), which was set to 16 plus the description's encoded length, so
    // the description starts at offset 16.
    data = new byte[Size()];
    data[0] = 16;
    data[1] = 8;
    int b = A_0.flags;
    // Flags go at offset 8 as four bytes; bytes 2 to 7 keep their zero default from the new array.
    System.Array.Copy(System.BitConverter.GetBytes(b), 0, data, 8, 4);
    System.Array.Copy(System.BitConverter.GetBytes(KindCode(A_0.Kind())), 0, data, 12, 2);
    if(a != null)
    {
      // The stored length is the description's character count, which can differ from the encoded
      // byte count added to the size above.
      System.Array.Copy(System.BitConverter.GetBytes(a.Length), 0, data, 14, 2);
      StringCodec.WritePrefixedString(data, 16, a);
    }
  }

  static int KindCode(CellKind3 A_0){
    switch(A_0){
    case CellKind3.Unknown: 
      return 0x1015;
    case CellKind3.Percent: 
      return 1;
    case CellKind3.YyyyMmDdHhMmSs: 
      return 0x1000;
    case CellKind3.Currency0: 
      return 0x1001;
    case CellKind3.MmDdYy: 
      return 0x1002;
    case CellKind3.DollarRound: 
      return 0x1003;
    case CellKind3.ZeroDashTwoTwo: 
      return 0x1004;
    case CellKind3.DollarTwoFour: 
      return 0x1005;
    case CellKind3.FractionThreeDigits: 
      return 0x1006;
    case CellKind3.ZeroDashZeroZeroK: 
      return 0x1007;
    case CellKind3.PercentTwoK: 
      return 0x1008;
    case CellKind3.ScientificThreeDigits: 
      return 0x1009;
    case CellKind3.MmDdYyyy: 
      return 0x100A;
    case CellKind3.Currency3: 
      return 0x100B;
    case CellKind3.ZeroDashZeroZeroKk: 
      return 0x100C;
    case CellKind3.SharpDashThreeFives: 
      return 0x100D;
    case CellKind3.TimeFiveDigits: 
      return 0x100E;
    case CellKind3.CurrencyG: 
      return 0x100F;
    case CellKind3.ZeroDashJanBan: 
      return 0x1010;
    case CellKind3.DollarCurrencyKk: 
      return 0x1011;
    case CellKind3.ScientificNineOnes: 
      return 0x1012;
    case CellKind3.HolidayTday: 
      return 0x1013;
    }
    // Any kind not listed in the switch falls back to 1, the same code as Percent.
    return 1;
  }
}
class ColumnWriter2 : PacketBase {
    internal ColumnWriter2(){
    Tag((short)(177));
  }

  internal void WriteColumn(ColumnSpec A_0){
    CellStyle2 a = A_0.aqeo;
    Size((short)(10 + SpreadsheetUtilities.GetUnicodeStringSize(A_0.aqen)));
    data = new byte[Size()];
    int b = ((a.ook != null) ? a.ook.oof() : 0);
    int c = 0;
    short d = A_0.aqep();
    ushort e = (ushort)((int)(a.oos));
    // Bit 8 is added when opp() holds, on top of the low 16 bits of oos.
    if(a.opp()) e = (ushort)(e | 8);
    System.Array.Copy(System.BitConverter.GetBytes(e), 0, data, c, 2);
    System.Array.Copy(System.BitConverter.GetBytes(d), 0, data, c + 2, 2);
    System.Array.Copy(System.BitConverter.GetBytes(A_0.aqem), 0, data, c + 4, 2);
    // The value at offset 6 is b offset by d only when b is nonzero; with no ook, or b equal to 0,
    // it stays 0.
    int g = ((b != 0) ? b + d : 0);
    System.Array.Copy(System.BitConverter.GetBytes(g), 0, data, c + 6, 2);
    c += 8;
    if(A_0.aqen != null){
      System.Array.Copy(System.BitConverter.GetBytes((short)(A_0.aqen.Length)), 0, data, c, 2);
      c += 2;
      c += StringCodec.WritePrefixedString(data, c, A_0.aqen);
    }
    else {
    data[c++] = (255);
    data[c++] = (255);
    }
  }
}
partial class EntryCollection7 : System.Collections.CollectionBase {
    internal SheetContext sheetContext;
    internal Worksheet3 worksheet;

    internal EntryCollection7(Worksheet3 A_0, SheetContext A_1){
    worksheet = A_0;
    sheetContext = A_1;
  }

  internal int AddDetachedEntry(){
    // The false argument is the only difference from AddEntry; both return the new entry's index.
    InnerList.Add(new SheetWriter(this, false));
    return Count - 1;
  }

  public int AddEntry(){
    InnerList.Add(new SheetWriter(this));
    return Count - 1;
  }

  public SheetWriter this[int A_0] {get {return ((SheetWriter)(InnerList[A_0]));} }

#if MELLARIO_CFRULE2_UNUSED // the conditional-format rule rendering FormulaRecord2.cs (out; twin FormulaCell3) - called by no file; RecordList declares no aydt
  internal bool AnyChildMatches(){
    bool a = false;
    for(int b = 0; b < Count; b++){
    RecordList c = this[b].renderer;
    // The break leaves only this record list; the outer loop still visits the remaining writers
    // before returning.
    foreach(FormulaRecord2 d in c.aydt()){
    if(d.NeedsReparse()){
      a = true;
      break;
    }
  }
  }
  return a;
}

internal bool HasChildOfKind(){
    bool a = false;
    for(int b = 0; b < Count; b++){
    RecordList c = this[b].renderer;
    foreach(FormulaRecord2 d in c.aydt()){
    if(d.TokenKind() == TokenKind.Array){
      a = true;
      break;
    }
  }
  }
  return a;
}
#endif
}
