/*
 * Serializes a record's settings into a code-241 packet: BuildPayload sizes the buffer from a
 * 24-byte fixed header plus the encoded size of six optional strings, then WritePayload fills it.
 * The header holds counts, flags and each string's length, with -1 marking a null string; the
 * string bodies follow in the same order, skipping nulls. The constructor runs both steps, so the
 * packet is complete once built.
 */
using System;

internal class ExtendedRecord:PacketBase{

private RecordData source;

internal ExtendedRecord(RecordData record):base(){
this.SetCode((short)241);
source=record;
BuildPayload();
}

/// <summary>
/// The 24 bytes cover the twelve 2-byte header fields that WritePayload writes.
/// </summary>
internal void BuildPayload(){
int size=24;
size+=TextHelper.GetEncodedSize(source.ErrorText);
size+=TextHelper.GetEncodedSize(source.NullText);
size+=TextHelper.GetEncodedSize(source.Tag);
size+=TextHelper.GetEncodedSize(source.PageFieldStyle);
size+=TextHelper.GetEncodedSize(source.TableStyle);
size+=TextHelper.GetEncodedSize(source.VacateStyle);
this.SetLength((short)size);
data=new byte[(int)GetLength()];
WritePayload();
}

private void WritePayload(){
int offset=0;
short length=0;
System.Array.Copy((System.Array)System.BitConverter.GetBytes(source.FormatCount),0,(System.Array)data,offset,2);
offset+=2;
// Length slots hold character counts cast to short, not encoded byte sizes.
length=(short)(source.ErrorText!=null?source.ErrorText.Length:-1);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(length),0,(System.Array)data,offset,2);
length=(short)(source.NullText!=null?source.NullText.Length:-1);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(length),0,(System.Array)data,offset+2,2);
length=(short)(source.Tag!=null?source.Tag.Length:-1);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(length),0,(System.Array)data,offset+4,2);
offset+=2+2+2;
System.Array.Copy((System.Array)System.BitConverter.GetBytes(source.SelectionCount),0,(System.Array)data,offset,2);
RecordList2 pages=source.Pivot.PageFields();
// Page field count, then 1 if any page fields exist and 0 otherwise.
System.Array.Copy((System.Array)System.BitConverter.GetBytes((short)pages.Count()),0,(System.Array)data,offset+2,2);
System.Array.Copy((System.Array)System.BitConverter.GetBytes((short)(pages.Count()!=0?1:0)),0,(System.Array)data,offset+4,2);
offset+=2+2+2;
System.Array.Copy((System.Array)System.BitConverter.GetBytes(source.FlagsLow),0,(System.Array)data,offset,2);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(source.FlagsHigh),0,(System.Array)data,offset+2,2);
offset+=4;
length=(short)(source.PageFieldStyle!=null?source.PageFieldStyle.Length:-1);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(length),0,(System.Array)data,offset,2);
length=(short)(source.TableStyle!=null?source.TableStyle.Length:-1);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(length),0,(System.Array)data,offset+2,2);
length=(short)(source.VacateStyle!=null?source.VacateStyle.Length:-1);
System.Array.Copy((System.Array)System.BitConverter.GetBytes(length),0,(System.Array)data,offset+4,2);
offset+=2+2+2;
// Each non-null string goes at the running offset, which advances by the byte count
// StringCodec.Write returns; this order must match the length slots above.
if(source.ErrorText!=null){
offset+=StringCodec.Write(data,offset,source.ErrorText);
}
if(source.NullText!=null){
offset+=StringCodec.Write(data,offset,source.NullText);
}
if(source.Tag!=null){
offset+=StringCodec.Write(data,offset,source.Tag);
}
if(source.PageFieldStyle!=null){
offset+=StringCodec.Write(data,offset,source.PageFieldStyle);
}
if(source.TableStyle!=null){
offset+=StringCodec.Write(data,offset,source.TableStyle);
}
if(source.VacateStyle!=null){
offset+=StringCodec.Write(data,offset,source.VacateStyle);
}
}
}
