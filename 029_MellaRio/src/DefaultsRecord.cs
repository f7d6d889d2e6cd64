/*
 * Builds an 8-byte record with code 246 from a cell entry: flags, field index and function index
 * as 2-byte values, then the pair count, whose slot stays zero when Pairs() is null.
 */
using System;

internal class DefaultsRecord:PacketBase{

internal DefaultsRecord(CellEntry6 entry):base(){
this.SetCode((short)246);
this.SetLength((short)(6+2));
data=new byte[(int)GetLength()];
System.Array.Copy((System.Array)System.BitConverter.GetBytes(entry.Flags),0,(System.Array)data,0,2);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(entry.FieldIndex),0,(System.Array)data,2,2);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(entry.FunctionIndex),0,(System.Array)data,4,2);
if(entry.Pairs()!=null){
System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)entry.GetPairs().Count),0,(System.Array)data,6,2);
}
}


}
