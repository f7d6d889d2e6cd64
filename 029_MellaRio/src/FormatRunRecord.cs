/*
 * Writes a code-182 packet with one 6-byte entry per table record: item index, field index and an
 * object id counting up from the table's FirstObjectId. WriteRuns sets both the length and the
 * buffer.
 */
using System;

internal class FormatRunRecord:PacketBase{

internal FormatRunRecord():base(){
this.SetCode((short)182);
}

internal void WriteRuns(RecordTable2 table){
this.SetLength((short)(6*table.RecordCount()));
data=new byte[(int)GetLength()];
int offset=0;
int objectId=table.FirstObjectId;
foreach(CellStyle2 item in table.records){
System.Array.Copy((System.Array)System.BitConverter.GetBytes((short)item.ItemIndex()),0,(System.Array)data,offset,2);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(item.Field.Index),0,(System.Array)data,offset+2,2);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(objectId++),0,(System.Array)data,offset+4,2);
offset+=6;
}
}

}
