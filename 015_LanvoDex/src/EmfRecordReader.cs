/*
 * Reads the type and unsigned size that open one EMF record from a shared MetafileReader, and
 * records where that record ends so that SeekToRecordEnd can skip its body. ReadHeader must run
 * before SeekToRecordEnd.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfRecordReader: IDisposable
{
  private readonly MetafileReader reader;
private long recordEnd;
private long recordSize;
private GdiEmfRecordType recordType;
public EmfRecordReader(MetafileReader metafileReader){
reader=metafileReader ;
}
public GdiEmfRecordType RecordType(){
return recordType ;
}
public long RecordSize(){
return recordSize ;
}
public void ReadHeader(){
long start=reader.BaseStream.Position ;
recordType=(GdiEmfRecordType)reader.ReadInt32();
recordSize=reader.ReadUInt32() ;
// The size counts from the record's first byte, so the end is the header's start plus the size: a
// start of 100 and a size of 36 give an end of 136.
recordEnd=start +recordSize ;
}
public void SeekToRecordEnd(){
reader.BaseStream.Position=recordEnd ;
}
public void Dispose(){
reader.DisposeStreams() ;
}
}
