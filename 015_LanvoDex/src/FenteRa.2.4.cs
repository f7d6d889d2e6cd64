using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

#if LANVODEX_015_JPEG_COPY
// Out: the sequential-scan decoder of an outside JPEG library copy (JPEG decodes through BitMiracle.LibJpeg.NET); no file names it. The classes below stay.
internal class JpegScanDecoder:ScanDecoderBase
{
   private SizePair bitState;
   private int restartsToGo;
   private JpegScanDecoder.DcPredictors savedPredictors=new JpegScanDecoder.DcPredictors();
   private HuffmanTable2[]dcTables=new HuffmanTable2[4];
   private HuffmanTable2[]acTables=new HuffmanTable2[4];
   private HuffmanTable2[]blockDcTables=new HuffmanTable2[10];
   private HuffmanTable2[]blockAcTables=new HuffmanTable2[10];
   private bool[]dcNeeded=new bool[10];
   private bool[]acNeeded=new bool[10];

   public JpegScanDecoder(JpegContext context)
   {
      vlb=context;
      int index=0;
      while(index<4)
      {
         dcTables[index]=acTables[index]=null;
         index++;
      }
   }

   public override void __n5feceb66ffc86f38d952786c()
   {
      // A scan whose parameters differ from 0, 63, 0, 0 is not sequential. Only a warning is
      // issued here, and setup continues.
      if(vlb.hcu!=0||vlb.hcv!=63||vlb.hcw!=0||vlb.hcx!=0)
      {
         vlb.hag(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JWRN_NOT_SEQUENTIAL);
      }
      for(int ci=0;ci<vlb.hco;ci++)
      {
         ComponentSpec component=vlb.hfg()[vlb.hcp[ci]];
         int dcIndex=component.wwi();
         int acIndex=component.wwe();
         __n5feceb66ffc86f38d952786c(true,dcIndex,ref dcTables[dcIndex]);
         __n5feceb66ffc86f38d952786c(false,acIndex,ref acTables[acIndex]);
         savedPredictors.Predictors[ci]=0;
      }
      for(int blockIndex=0;blockIndex<vlb.hcs;blockIndex++)
      {
         int member=vlb.hct[blockIndex];
         ComponentSpec component=vlb.hfg()[vlb.hcp[member]];
         blockDcTables[blockIndex]=dcTables[component.wwi()];
         blockAcTables[blockIndex]=acTables[component.wwe()];
         if(!component.wvs)
         {
            dcNeeded[blockIndex]=acNeeded[blockIndex]=false;
         }
         else
         {
            dcNeeded[blockIndex]=true;
            // AC coefficients are kept only when wvp exceeds 1. Otherwise they are decoded and
            // discarded.
            acNeeded[blockIndex]=component.wvp>1;
         }
      }
      bitState.Height=0;
      bitState.Width=0;
      vlc=false;
      restartsToGo=vlb.hbx;
   }

   public override bool __n5feceb66ffc86f38d952786c(QuantizationTable[]blocks)
   {
      // At the end of each restart interval the marker is handled before decoding. On failure
      // false is returned before the countdown is decremented, so the restart is retried on the
      // next call.
      if(vlb.hbx!=0&&restartsToGo==0&&!ProcessRestart())
      {
         return false;
      }
      // While vlc is set, no data is read and blocks are left as they are. The restart countdown
      // still advances.
      if(!vlc)
      {
         int bitBuffer,bitsLeft;
         SizedRef source=default(SizedRef);
         __n5feceb66ffc86f38d952786c(bitState,out bitBuffer,out bitsLeft,ref source);
         // Decode into a copy of the DC predictors, and commit it and the bit state only after the
         // whole MCU is read. If data runs out midway, the early return leaves savedPredictors and
         // bitState untouched, so the same MCU can be decoded again from its start.
         JpegScanDecoder.DcPredictors state=new JpegScanDecoder.DcPredictors();
         state.CopyFrom(savedPredictors);
         for(int blockIndex=0;blockIndex<vlb.hcs;blockIndex++)
         {
            int symbol;
            if(!ScanDecoderBase.__n5feceb66ffc86f38d952786c(out symbol,ref source,blockDcTables[blockIndex],ref bitBuffer,ref bitsLeft))
            {
               return false;
            }
            if(symbol!=0)
            {
               if(!ScanDecoderBase.__n5feceb66ffc86f38d952786c(ref source,symbol,ref bitBuffer,ref bitsLeft))
               {
                  return false;
               }
               int bits=ScanDecoderBase.__n5feceb66ffc86f38d952786c(symbol,bitBuffer,ref bitsLeft);
               symbol=ScanDecoderBase.__n5feceb66ffc86f38d952786c(bits,symbol);
            }
            if(dcNeeded[blockIndex])
            {
               int component=vlb.hct[blockIndex];
               // DC is stored as a difference from the previous block of the same scan component.
               // For example, a predictor of 50 and a difference of -3 give 47.
               symbol=symbol+state.Predictors[component];
               state.Predictors[component]=symbol;
               blocks[blockIndex][0]=(short)symbol;
            }
            if(acNeeded[blockIndex])
            {
               for(int k=1;k<64;k++)
               {
                  if(!ScanDecoderBase.__n5feceb66ffc86f38d952786c(out symbol,ref source,blockAcTables[blockIndex],ref bitBuffer,ref bitsLeft))
                  {
                     return false;
                  }
                  // High nibble is the run of zero coefficients and low nibble the bit size. For
                  // example, 0x32 skips 3 zeros and then reads a 2-bit value.
                  int run=symbol>>4;
                  symbol=symbol&15;
                  if(symbol!=0)
                  {
                     k=k+run;
                     if(!ScanDecoderBase.__n5feceb66ffc86f38d952786c(ref source,symbol,ref bitBuffer,ref bitsLeft))
                     {
                        return false;
                     }
                     run=ScanDecoderBase.__n5feceb66ffc86f38d952786c(symbol,bitBuffer,ref bitsLeft);
                     symbol=ScanDecoderBase.__n5feceb66ffc86f38d952786c(run,symbol);
                     blocks[blockIndex][ZigZagOrder.thg[k]]=(short)symbol;
                  }
                  else
                  {
                     // A size of 0 with run 15 skips 16 zeros (15 here plus the loop's k++). Any
                     // other run with size 0 ends the block early.
                     if(run!=15)
                     {
                        break;
                     }
                     k=k+15;
                  }
               }
            }
            else
            {
               // The AC data must still be read to keep the bit stream aligned, but the values are
               // dropped.
               for(int k=1;k<64;k++)
               {
                  if(!ScanDecoderBase.__n5feceb66ffc86f38d952786c(out symbol,ref source,blockAcTables[blockIndex],ref bitBuffer,ref bitsLeft))
                  {
                     return false;
                  }
                  int run=symbol>>4;
                  symbol=symbol&15;
                  if(symbol!=0)
                  {
                     k=k+run;
                     if(!ScanDecoderBase.__n5feceb66ffc86f38d952786c(ref source,symbol,ref bitBuffer,ref bitsLeft))
                     {
                        return false;
                     }
                     ScanDecoderBase.__n5feceb66ffc86f38d952786c(symbol,ref bitsLeft);
                  }
                  else
                  {
                     if(run!=15)
                     {
                        break;
                     }
                     k=k+15;
                  }
               }
            }
         }
         ScanDecoderBase.__n5feceb66ffc86f38d952786c(ref bitState,bitBuffer,bitsLeft);
         savedPredictors.CopyFrom(state);
      }
      restartsToGo=restartsToGo-1;
      return true;
   }

   private bool ProcessRestart()
   {
      // Whole bytes still counted in bitState are reported before it is cleared. Clearing first
      // would pass zero.
      vlb.hde.aksi(bitState.Height/8);
      bitState.Height=0;
      if(!vlb.hde.aksg())
      {
         return false;
      }
      for(int ci=0;ci<vlb.hco;ci++)
      {
         // Every restart resets the DC predictors to 0, matching the reset at scan start.
         savedPredictors.Predictors[ci]=0;
      }
      restartsToGo=vlb.hbx;
      if(vlb.hcy==0)
      {
         vlc=false;
      }
      return true;
   }

   private class DcPredictors
   {
      public void CopyFrom(JpegScanDecoder.DcPredictors other)
      {
         // BlockCopy counts bytes, so 4 ints are 16 bytes.
         Buffer.BlockCopy(other.Predictors,0,Predictors,0,Predictors.Length*4);
      }
      public int[]Predictors=new int[4];
   }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // FontCache2: a group cache over IComparableItem (held nowhere); its one compiled user, 015 SessionAdapter (new FontCache2(loader) as ResourceCacheBase), means the run-metrics cache of 015 FontCache2.cs
internal class FontCache2
{
   private List<List<object>>groups;
   private Dictionary<Font,int>fontIds;
   private Dictionary<Font,byte[]>fontData;

   internal FontCache2()
   {
      groups=new List<List<object>>();
      fontData=new Dictionary<Font,byte[]>();
   }

   private List<object>this[int index]
   {
      get
      {
         List<object>group=groups[index];
         return group;
      }
   }

   [System.Runtime.CompilerServices.SpecialName]
   internal Dictionary<Font,int>GetFontIds()
   {
      // Font ids are created on first use, while font data is created in the constructor.
      if(fontIds==null)
      {
         fontIds=new Dictionary<Font,int>();
      }
      return fontIds;
   }

   [System.Runtime.CompilerServices.SpecialName]
   internal Dictionary<Font,byte[]>GetFontData()
   {
      return fontData;
   }

   /// <summary>
   /// Returns the first member of the equivalent group, or null when the item starts a new group.
   /// The item is added at most once.
   /// </summary>
   public IComparableItem Register(IComparableItem item)
   {
      IComparableItem first=null;
      List<object>group=FindGroup(item);
      if(group!=null)
      {
         if(group.Count>0)
         {
            first=(IComparableItem)group[0];
         }
      }
      else
      {
         group=CreateGroup();
      }
      if(!group.Contains(item))
      {
         group.Add(item);
      }
      return first;
   }

   public bool Contains(IComparableItem item)
   {
      if(item==null)
      {
         return false;
      }
      return FindGroup(item)!=null;
   }

   public int CountOf(IComparableItem item)
   {
      if(item==null)
      {
         return 0;
      }
      List<object>group=FindGroup(item);
      if(group==null)
      {
         return 0;
      }
      return group.Count;
   }

   public void Remove(IComparableItem item)
   {
      if(item==null)
      {
         return;
      }
      List<object>group=FindGroup(item);
      if(group==null)
      {
         return;
      }
      group.Remove(item);
      if(group.Count==0)
      {
         // An emptied group is dropped, so the next equivalent Register starts fresh and returns
         // null.
         RemoveGroup(group);
      }
   }

   public void Clear()
   {
      ClearCaches(false);
   }

   public void ClearCaches(bool clearFonts)
   {
      if(groups!=null)
      {
         int count=groups.Count;
         for(int index=0;index<count;index++)
         {
            List<object>group=groups[index];
            group.Clear();
         }
         groups.Clear();
      }
      // Plain Clear keeps the font caches and only empties the groups.
      if(!clearFonts)
      {
         return;
      }
      if(fontIds!=null)
      {
         fontIds.Clear();
      }
      if(fontData!=null)
      {
         fontData.Clear();
      }
   }

   private List<object>CreateGroup()
   {
      List<object>group=new List<object>();
      groups.Add(group);
      return group;
   }

   private List<object>FindGroup(IComparableItem item)
   {
      List<object>found=null;
      if(item==null)
      {
         return found;
      }
      for(int index=0;index<groups.Count;index++)
      {
         List<object>group=groups[index];
         if(group.Count<=0)
         {
            RemoveGroup(group);
            continue;
         }
         IComparableItem first=(IComparableItem)group[0];
         if(item.__n5feceb66ffc86f38d952786c(first))
         {
            found=group;
            break;
         }
      }
      return found;
   }

   private void RemoveGroup(List<object>group)
   {
      if(group==null)
      {
         return;
      }
      groups.Remove(group);
   }
}
#endif

internal class LayoutMetrics
{
   internal static double Mean(ArrayList values)
   {
      StatisticsHelper.ValidateNotEmpty(values);
      double sum=0d;
      foreach(double value in values)
      {
         sum+=value;
      }
      return sum/values.Count;
   }

   internal static void MeanAndStdDev(ArrayList values,out double mean,out double stdDev)
   {
      StatisticsHelper.ValidateNotEmpty(values);
      ArrayList squares=new ArrayList(values.Count);
      foreach(double value in values)
      {
         squares.Add(value*value);
      }
      mean=Mean(values);
      double correction;
      if(values.Count-1!=0)
      {
         correction=(double)values.Count/(values.Count-1);
      }
      else
      {
         // A single value would make n/(n-1) divide by zero, so this stands in.
         correction=double.MaxValue;
      }
      // The mean of the squares minus the squared mean, scaled by n/(n-1), gives the sample
      // deviation. For example, values 2 and 4 give mean 3 and mean square 10, so sqrt((10-9)*2) ≈
      // 1.414.
      stdDev=Math.Sqrt((Mean(squares)-mean*mean)*correction);
   }

   internal static double CoefficientOfVariation(ArrayList values,out double mean,out double stdDev)
   {
      MeanAndStdDev(values,out mean,out stdDev);
      if(mean!=0d)
      {
         return stdDev/mean;
      }
      // A zero mean returns 1 rather than dividing by zero.
      return 1d;
   }
}
