/*
 * Reads and writes a binary table of GUID-keyed entries. The layout is a 0xfffe marker, two 16-bit
 * values, sixteen reserved bytes and a count, then a GUID and a 32-bit offset for each entry,
 * followed by each entry's data. The stream constructor rewinds to position 0, parses the header,
 * and then has the entries read their data in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class EntryTable{private List<EntryRecord2>entries=new List<EntryRecord2>(
);public List<EntryRecord2>Entries(){return entries;}private int lastIndex=-1;private const int ByteOrderMark=0xfffe;
private static readonly Guid formatId;public EntryTable(){}public EntryTable(Stream stream){int key=10;
// If the first four bytes are not 0xfffe, ReadHeader throws IOException.
if(stream==null) throw new ArgumentNullException(WelriTec.BookmarkStart.b("",key));stream.Position=0
;ReadHeader(stream);ReadEntries(stream);}private void ReadEntries(Stream stream){for(int i=0;i<entries.Count;i++){EntryRecord2
 entry=entries[i];entry.qdl(stream);}}private void ReadHeader(Stream stream){byte[]buffer=new byte[0x10];stream.Read(buffer,0,
4);int order=BitConverter.ToInt32(buffer,0);if(order==ByteOrderMark){stream.Read(buffer,0,2);stream.Read(buffer,0,2);
// The two 16-bit fields and the sixteen bytes after the marker are read and discarded; only the
// count is kept.
stream.Read(buffer,0,0x10);stream.Read(buffer,0,4);int count=BitConverter.ToInt32(buffer,0);for(int k=0;k<count;k++){
stream.Read(buffer,0,0x10);Guid id=new Guid(buffer);int offset=BinaryStreamHelper.ReadInt32(stream,buffer);entries.Add(new EntryRecord2(
id,offset));}}else{throw new IOException();}}private void WriteEntries(Stream stream){for(int i=0;i<entries.Count;i++){
entries[i].qdk(stream);}}private void WriteTable(Stream stream){BinaryStreamHelper.WriteInt32(stream,ByteOrderMark
);BinaryStreamHelper.WriteInt16(stream,261);BinaryStreamHelper.WriteInt16(stream,2);for(int i=0;i<0x10;i++){stream.WriteByte(0)
;}int count=entries.Count;BinaryStreamHelper.WriteInt32(stream,count);List<long>offsetPositions=new List<long>();for(int k=0;k<entries.Count;k++){
// Each offset slot's position is recorded with a zero placeholder. The second loop returns to that
// slot, writes the entry's actual start position cast to int, and then writes the entry.
EntryRecord2 entry=entries[k];Guid id=entry.qdm();byte[]bytes=id.ToByteArray();stream.Write(bytes,0,bytes.Length);offsetPositions.
Add(stream.Position);BinaryStreamHelper.WriteInt32(stream,0);}for(int k=0;k<entries.Count;k++){EntryRecord2 entry=entries
[k];long current=stream.Position;stream.Position=offsetPositions[k];BinaryStreamHelper.WriteInt32(stream,(int)current);stream.Position
=current;entry.qdk(stream);}}public void Save(Stream stream){WriteTable(stream);}static EntryTable(){formatId=new Guid
(WelriTec.BookmarkStart.b("",11));}}
