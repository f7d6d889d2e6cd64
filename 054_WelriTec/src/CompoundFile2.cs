using
System;
using
System.Resources;
using
System.Runtime.CompilerServices;
using
System.Diagnostics;
using
System.Runtime.InteropServices;
using
System.Text;
using
System.Collections.Generic;
using
System.Globalization;
using
System.Collections;
using
System.Security.Cryptography;
using
System.IO;

#if WELRITEC_CFB_COPY // repeat of CompoundStorage (CompoundStorage.cs): same reader/writer over the EmbeddedStorage item
internal class CompoundFile2 {private NodeCollection entries;private SectorChain2 fat;private Stream stream;private FileHeader2 header;private SectorTable miniFat;private MemoryStream miniStream;private IPackageItem root;
public CompoundFile2(IPackageItem item){root=item;}public CompoundFile2(Guid classId):this(new IPackageItem(classId)){}
public CompoundFile2(string fileName){using(var input=File.OpenRead(fileName)){Load(input);LoadTree();}}public CompoundFile2(Stream input){Load(input);}
public IPackageItem Root(){if(root==null)LoadTree();return root;}internal SectorChain2 SectorChain(){return fat;}
public static bool IsValidStream(Stream input){long position=input.Position;
byte[] signature=new byte[4];int count=input.Read(signature,0,4);input.Position=position;return IsSignatureValid(signature,count);}
public static bool IsSignatureValid(byte[] data,int length){
if(length<4)return false;if(data[0]!=0xD0)return false;if(data[1]!=0xCF)return false;if(data[2]!=0x11)return false;return
data[3]==0xE0;}
private void Load(Stream input){stream=input;stream.Position=0;header=new FileHeader2(new BinaryReader(stream,Encoding.Unicode));fat=new SectorChain2(stream,header);fat.Read();CheckSectorTable();
miniFat=new SectorTable(ReadStream(header.MiniFatStart,header.GetMiniFatSize(),header.GetMiniFatSize(),true));ReadDirectory();}
private void CheckSectorTable(){var count=Math.Min(10,fat.Count());
for(uint sector=0;sector<count;sector++){if(fat.GetNext(sector)!=0)return;}throw new InvalidOperationException();}
public void Save(string fileName){using(var output=File.Create(fileName)){WriteTo2(output);}}
public void WriteTo2(Stream output){if(output==null)throw new System.ArgumentNullException();
Stream target=null;if(!output.CanSeek){target=output;output=new MemoryStream();}
stream=output;stream.Position=512;header=new FileHeader2();fat=new SectorChain2(stream,header);miniFat=new SectorTable();miniStream=new MemoryStream();entries=new NodeCollection();BuildTree(root,null);
if(miniStream.Length>0){entries.GetAt(0u).StartSector=WriteStream(miniStream,true);entries.GetAt(0u).Size=miniStream.Length;int sectorCount;
header.MiniFatStart=WriteStream(miniFat.ToStream(),true,out sectorCount);header.MiniFatSectorCount=sectorCount;}else header.MiniFatStart=0xFFFFFFFE;
header.DirectoryStart=WriteStream(entries.ToStream(),true);
fat.Write();stream.Position=0;header.Write(new BinaryWriter(stream,Encoding.Unicode));stream.Position=stream.Length;if(target!=null)
{output.Position=0;((MemoryStream)output).WriteTo(target);output.Close();}}
private void BuildTree(IPackageItem item,DirectoryEntry parent){if(parent==null){parent=new DirectoryEntry("Root Entry",true,item.GetClassId());entries.Add(parent);}
if(item.Count>0)parent.ChildId=(uint)entries.Count();
for(var index=0;index<item.Count;index++){var name=(string)item.GetKey(index);var value=item.GetByIndex(index);DirectoryEntry entry;if(value is IPackageItem){
var storage=(IPackageItem)value;entry=new DirectoryEntry(name,false,storage.GetClassId());entries.Add(entry);BuildTree(storage,entry);}else if(value is Stream){var data=(Stream)value;
entry=new DirectoryEntry(name,EntryType.Stream,data.Length);entries.Add(entry);entry.StartSector=WriteStream(data,false);}else throw new
InvalidOperationException();if(index<item.Count-1)entry.RightSiblingId=(uint)entries.Count();}}
private uint WriteStream(Stream data,bool regular,out int sectorCount){
sectorCount=0;if(data.Length==0)return 0xFFFFFFFE;bool useRegular=header.IsAboveCutoff(data.Length)||regular;
SectorTable table;Stream target;int sectorSize;if(useRegular){table=fat;target=stream;sectorSize=512;}else{table=miniFat;target=miniStream;sectorSize=64;}
uint start=SectorMath.ToSector(target.Position,useRegular);data.Position=0;StringHelper.Copy(data,target);StringHelper.Pad(target,sectorSize);sectorCount=StringHelper.CountBlocks(data.Length,sectorSize);
for(uint index=1;index<sectorCount;index++)table.Add(start+index);table.Add(0xFFFFFFFE);return start;}
private uint WriteStream(Stream data,bool regular){
int sectorCount;return WriteStream(data,regular,out sectorCount);}
private void ReadDirectory(){entries=new NodeCollection();var reader=new BinaryReader(stream,Encoding.Unicode);var sector=header.DirectoryStart;
var visited=new ObjectList();while(sector!=0xFFFFFFFE){stream.Position=SectorMath.ToPosition(sector,true);for(var index=0;index<4;index++){
entries.Add(new DirectoryEntry(reader));}visited.Add(sector);sector=fat.GetNext(sector);if(visited.Contains(sector))throw new
InvalidOperationException();}}
private MemoryStream ReadStream(uint startSector,int size,int maxSize,bool regular){
maxSize=Math.Min(size,maxSize);if(maxSize<0||maxSize>stream.Length)throw new InvalidOperationException();var result=new MemoryStream(maxSize);result.SetLength(maxSize);
bool useRegular=regular||header.IsAboveCutoff((long)size);
if(!useRegular){var rootEntry=entries.GetAt(0u);if(rootEntry.StartSector!=uint.MaxValue&&miniStream==null)miniStream=ReadStream(rootEntry.StartSector,
(int)rootEntry.Size,(int)rootEntry.Size,true);if(header.GetMiniFatSize()==0||miniStream==null){result.SetLength(0);return result;}}
SectorTable table;Stream source;int sectorSize;if(useRegular){table=fat;source=stream;sectorSize=512;}else{table=miniFat;source=miniStream;sectorSize=64;}
int written=0;long position=source.Position;uint sector=startSector;
while(sector!=0xFFFFFFFE&&sector!=uint.MaxValue){long offset=SectorMath.ToPosition(sector,useRegular);if(position!=offset)source.Position=position=offset;
var remaining=maxSize-written;if(remaining==0)break;var count=Math.Min(sectorSize,remaining);
source.Read(result.GetBuffer(),written,count);written+=count;position+=count;sector=table.GetNext(sector);}return result;}
public MemoryStream OpenStream(string name){
var entry=entries.Find(name);if(entry==null)throw new InvalidOperationException(string.Format(
"XARRAYSTRINGSXARRAYSTRINGS",name));return ReadStream(entry.StartSector,(int)entry.Size,512,false);}
private void LoadTree(){LoadEntry(entries.GetAt(0u),null);}
private void LoadEntry(DirectoryEntry entry,IPackageItem parent){
if(entry.Visited)return;entry.Visited=true;switch(entry.Type){case EntryType.Empty:return;
case EntryType.Storage:case EntryType.RootStorage:var storage=new IPackageItem(entry.ClassId);
if(entry.Type!=EntryType.RootStorage||root!=null)parent.Add(entry.Name,storage);else root=storage;
var child=entries.GetChild(entry,entry.ChildId);if(child!=null)LoadEntry(child,storage);break;
case EntryType.Stream:
parent.Add(entry.Name,ReadStream(entry.StartSector,(int)entry.Size,(int)entry.Size,false));break;
case EntryType.ILockBytes:throw new InvalidOperationException("XBINDINGBINDING");case EntryType.Property:throw new
InvalidOperationException("XBINDINGBINDING");default:throw new
InvalidOperationException("XBINDINGBINDING");}
var left=entries.GetChild(entry,entry.LeftSiblingId);if(left!=null)LoadEntry(left,parent);
var right=entries.GetChild(entry,entry.RightSiblingId);if(right!=null)LoadEntry(right,parent);}
public bool ContainsStream(string name){return entries.Find(name)!=null;}}
#endif
#if WELRITEC_MATHUTIL_COPY // repeat of MathHelper (MathHelper.cs): same members in the same order; callers use MathHelper
internal class MathUtil {private MathUtil(){}public static double ToRadians(double value){return 0.017453292519943295*value; }public static double ToDegrees(double value){
return 57.29577951308232*value;}public static double Clamp(double value,double min,double max){return Math.Min(Math.Max(value,min),max);}public static float Clamp(float value,float min,float max){return Math.Min(Math.Max(value,min),max);}public static double[] Multiply(double[] matrix,double[] vector){var size=vector.Length;
var result=new double[size];for(var index=0;index<matrix.Length;index++){result[index/size]+=matrix[index]*vector[index%size];}return result;}public static int RoundToInt(double value)
{return(int)Math.Round(value);}public static int Truncate(double value){return(int)value;}public static bool IsZero(double value)
{return Math.Abs(value)<double.Epsilon;}public static bool AlmostEquals(double first,double second){return AlmostEquals(first, second, 1e-10);}public static bool AlmostEquals(double first,double second,double tolerance){return Math.Abs(first-second)<Math.Abs(tolerance);}}
#endif
