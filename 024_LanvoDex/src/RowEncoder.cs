/*
 * Holds a buffer of integer values that are read from and written to a data stream in one of two
 * layouts chosen by Flag. With Flag set, length is divided by 2 to get the entry count and each
 * value read is doubled when stored. Otherwise length is divided by 4. UpdateFlag chooses the
 * halved layout only when every stored value can round-trip through it.
 */
using System;
using System.Reflection.Emit;
internal class RowEncoder:RecordBase3
{
 private RowBuffer buffer;
 private bool flag;
 public RowEncoder()
 {
  this.buffer=new RowBuffer();
 }
 public RowEncoder(bool flag)
 {
  this.buffer=new RowBuffer();
  this.Flag=flag;
 }
 public bool Flag
 {
  get
  {
   return this.flag;
  }
  set
  {
   this.flag=value;
  }
 }
 public RowBuffer Buffer
 {
  get
  {
   return this.buffer;
  }
 }
 public static RowEncoder Create(IDataReader reader,uint length,bool flag)
 {
  RowEncoder encoder=new RowEncoder(flag);
  if (flag)
  {
   // With length 10, this reads 5 entries, and a read value of 7 is stored as 14. An odd length
   // drops its remainder.
   int count=(int)(length/2u);
   for (int i=0;i<count;i++)
   {
    encoder.Buffer.aepa(reader.aact()*2);
   }
  }
  else
  {
   int count=(int)(length/4u);
   for (int i=0;i<count;i++)
   {
    encoder.Buffer.aepa(reader.aacp());
   }
  }
  return encoder;
 }
 internal override void WriteTo(IDataWriter writer)
 {
  for (int i=0;i<this.Buffer.aeow();i++)
  {
   if (!this.Flag)
   {
    writer.aack(this.Buffer.aeox(i));
   }
   else
   {
    // Integer halving reverses the doubling in Create, so a stored 14 is written as 7.
    writer.aacm(this.Buffer.aeox(i)/2);
   }
  }
 }
 public void UpdateFlag()
 {
  int max=0;
  for (int i=0;i<this.Buffer.aeow();i++)
  {
   // A single odd value forces the full layout, because halving it would lose its low bit.
   if (this.Buffer.aeox(i)%2!=0)
   {
    this.Flag=false;
    return;
   }
   max=Math.Max(max,this.Buffer.aeox(i));
  }
  // An empty buffer leaves max at 0 and sets Flag to true. 131070 is the largest value whose half
  // is 65535.
  this.Flag=max<=131070;
 }
}
