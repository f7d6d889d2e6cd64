/*
 * Holds a 64-entry color palette as a SortedList keyed by index. Each entry is an int with red in
 * the low byte, green in the next byte and blue in the third. Lookups convert between that packing
 * and Color in both directions. Exact and nearest-match searches scan entries 8 to 63 before 0 to
 * 7, so the upper range wins matches that appear in both. Entries 8 to 63 can be replaced one at a
 * time or copied from another palette. CustomColors builds a 56-slot array from them on first use,
 * and SetCustomColor also writes into that array once it exists.
 */
using System;
using System.Collections;
using System.Drawing;

[Serializable]
internal class ColorPalette2{
   /// <summary>
   /// Maps an int key to a packed RGB int. The constructor fills keys 0 to 63. Reads go by key, and
   /// SortedList returns null for a key it lacks, which the int casts cannot unbox.
   /// </summary>
   private SortedList indexedColors;
   /// <summary>
   /// Stays null until CustomColors builds it. Slot i mirrors entry i+8, so its 56 slots cover
   /// entries 8 to 63.
   /// </summary>
   private Color[] customColors;

   internal ColorPalette2(){
      // Entries 8 to 15 repeat the values of 0 to 7. With the search order below, a lookup of one
      // of those values returns the upper copy.
      indexedColors = new SortedList();
      indexedColors[0] = 0;
      indexedColors[1] = 16777215;
      indexedColors[2] = 255;
      indexedColors[3] = 65280;
      indexedColors[4] = 16711680;
      indexedColors[5] = 65535;
      indexedColors[6] = 16711935;
      indexedColors[7] = 16776960;
      indexedColors[8] = 0;
      indexedColors[9] = 16777215;
      indexedColors[10] = 255;
      indexedColors[11] = 65280;
      indexedColors[12] = 16711680;
      indexedColors[13] = 65535;
      indexedColors[14] = 16711935;
      indexedColors[15] = 16776960;
      indexedColors[16] = 128;
      indexedColors[17] = 32768;
      indexedColors[18] = 8388608;
      indexedColors[19] = 32896;
      indexedColors[20] = 8388736;
      indexedColors[21] = 8421376;
      indexedColors[22] = 12632256;
      indexedColors[23] = 8421504;
      indexedColors[24] = 16751001;
      indexedColors[25] = 6697881;
      indexedColors[26] = 13434879;
      indexedColors[27] = 16777164;
      indexedColors[28] = 6684774;
      indexedColors[29] = 8421631;
      indexedColors[30] = 13395456;
      indexedColors[31] = 16764108;
      indexedColors[32] = 8388608;
      indexedColors[33] = 16711935;
      indexedColors[34] = 65535;
      indexedColors[35] = 16776960;
      indexedColors[36] = 8388736;
      indexedColors[37] = 128;
      indexedColors[38] = 8421376;
      indexedColors[39] = 16711680;
      indexedColors[40] = 16763904;
      indexedColors[41] = 16777164;
      indexedColors[42] = 13434828;
      indexedColors[43] = 10092543;
      indexedColors[44] = 16764057;
      indexedColors[45] = 13408767;
      indexedColors[46] = 16751052;
      indexedColors[47] = 10079487;
      indexedColors[48] = 16737843;
      indexedColors[49] = 13421619;
      indexedColors[50] = 52377;
      indexedColors[51] = 52479;
      indexedColors[52] = 39423;
      indexedColors[53] = 26367;
      indexedColors[54] = 10053222;
      indexedColors[55] = 9868950;
      indexedColors[56] = 6697728;
      indexedColors[57] = 6723891;
      indexedColors[58] = 13056;
      indexedColors[59] = 13107;
      indexedColors[60] = 13209;
      indexedColors[61] = 6697881;
      indexedColors[62] = 10040115;
      indexedColors[63] = 3355443;
   }

   internal SortedList IndexedColors(){
      return indexedColors;
   }

   /// <summary>
   /// Scans from 63 down to 8 and returns the first match. It then scans from 0 up to 7, or returns
   /// -1. For example, a value stored at both 0 and 8 returns 8.
   /// </summary>
   private int IndexOfRgb(int rgb){
      int i;
      i = 63;
      while(i>=8){
         if(rgb==(int)indexedColors[i]){
            return i;
         }
         i=i-1;
      }
      i = 0;
      while(i<8){
         if(rgb==(int)indexedColors[i]){
            return i;
         }
         i=i+1;
      }
      return -1;
   }

   internal int IndexOfColor(Color color){
      int rgb;
      // Puts red in bits 0-7, green in 8-15 and blue in 16-23: R=1, G=2, B=3 gives
      // 1+512+196608=197121. Alpha is dropped, so colors that differ only in alpha match.
      rgb = color.R+(color.G<<8)+(color.B<<16);
      return IndexOfRgb(rgb);
   }

   /// <summary>
   /// Replaces the entry, or adds a new key if the index is absent, which raises the Count that
   /// ContainsColor and GetIndexedColor read.
   /// </summary>
   internal void SetIndexedColor(int rgb,int index){
      indexedColors[index] = rgb;
   }

   internal void SetCustomColor(Color color,int index){
      int rgb;
      rgb = color.R+(color.G<<8)+(color.B<<16);
      SetIndexedColor(rgb,index);
      // Array slot is index-8, so once the array exists, index must lie in 8 to 63 or this write
      // throws.
      if(customColors!=null){
         customColors[index-8] = color;
      }
   }

   /// <summary>
   /// Copies entries 8 to 63 only. Entries 0 to 7 keep their own values, and the customColors array
   /// is left as it was.
   /// </summary>
   internal void CopyFrom(ColorPalette2 source){
      int i;
      i = 8;
      while(i<64){
         indexedColors[i] = source.indexedColors[i];
         i=i+1;
      }
   }

   internal Color GetColorByIndex(int index){
      int rgb;
      int red;
      int green;
      int blue;
      rgb=(int)indexedColors[index];
      // Unpacks the low three bytes: 197121 gives red 1, green 2, blue 3, and FromArgb supplies
      // alpha 255.
      red=rgb&255;
      green=(rgb&65280)>>8;
      blue=(rgb&16711680)>>16;
      return Color.FromArgb(red,green,blue);
   }

   /// <summary>
   /// Returns the stored value with its low and third bytes exchanged, keeping bits 8-15 and the
   /// top byte. For example, 197121 (1,2,3) becomes 3+512+65536=66051. The stored entry is not
   /// changed.
   /// </summary>
   internal int SwapRedBlue(int index){
      int rgb;
      int red;
      int blue;
      rgb=(int)indexedColors[index];
      red=rgb&255;
      blue=(rgb&16711680)>>16;
      rgb=(int)(rgb&0xFF00FF00);
      rgb=rgb|(red<<16);
      rgb=rgb|(blue);
      return rgb;
   }

   /// <summary>
   /// Uses squared Euclidean distance, at most 3*255*255=195075, well within int. It scans 8 to 63
   /// and then 0 to 7 with a strict less-than. On a tie the first index scanned wins, so entries 0
   /// to 7 win only when strictly closer.
   /// </summary>
   internal int FindNearestIndex(int red,int green,int blue){
      int best;
      int bestDistance;
      int distance;
      int entry;
      int entryRed;
      int entryGreen;
      int entryBlue;
      int index;
      best=-1;
      bestDistance=Int32.MaxValue;
      index=8;
      while(index<=63){
         entry=(int)indexedColors[index];
         entryRed=entry&255;
         entryGreen=(entry&65280)>>8;
         entryBlue=(entry&16711680)>>16;
         distance=(red-entryRed)*(red-entryRed)+(blue-entryBlue)*(blue-entryBlue)+
              (green-entryGreen)*(green-entryGreen);
         if(distance<bestDistance){
            bestDistance=distance;
            best=index;
         }
         index=index+1;
      }
      index=0;
      while(index<8){
         entry=(int)indexedColors[index];
         entryRed=entry&255;
         entryGreen=(entry&65280)>>8;
         entryBlue=(entry&16711680)>>16;
         distance=(red-entryRed)*(red-entryRed)+(blue-entryBlue)*(blue-entryBlue)+
              (green-entryGreen)*(green-entryGreen);
         if(distance<bestDistance){
            bestDistance=distance;
            best=index;
         }
         index=index+1;
      }
      return best;
   }

   /// <summary>
   /// Runs the same search as FindNearestIndex after unpacking rgb in the same byte order.
   /// </summary>
   internal int FindNearestIndexByRgb(int rgb){
      int red;
      int green;
      int blue;
      int best;
      int bestDistance;
      int distance;
      int entry;
      int entryRed;
      int entryGreen;
      int entryBlue;
      int index;
      red=rgb&255;
      green=(rgb&65280)>>8;
      blue=(rgb&16711680)>>16;
      best=-1;
      bestDistance=Int32.MaxValue;
      index=8;
      while(index<=63){
         entry=(int)indexedColors[index];
         entryRed=entry&255;
         entryGreen=(entry&65280)>>8;
         entryBlue=(entry&16711680)>>16;
         distance=(red-entryRed)*(red-entryRed)+(blue-entryBlue)*(blue-entryBlue)+
                (green-entryGreen)*(green-entryGreen);
         if(bestDistance>distance){
           bestDistance = distance;
           best=index;
         }
         index=index+1;
      }
      index=0;
      while(index<8){
         entry=(int)indexedColors[index];
         entryRed=entry&255;
         entryGreen=(entry&65280)>>8;
         entryBlue=(entry&16711680)>>16;
         distance=(red-entryRed)*(red-entryRed)+(blue-entryBlue)*(blue-entryBlue)+
                (green-entryGreen)*(green-entryGreen);
         if(bestDistance>distance){
            bestDistance=distance;
            best=index;
         }
         index=index+1;
      }
      return best;
   }

   private Color ColorFromRgb(int rgb){
      int red,green,blue;
      red=(rgb&255);
      green=(rgb&65280)>>8;
      blue=(rgb&16711680)>>16;
      return Color.FromArgb(red , green , blue) ;
   }

   /// <summary>
   /// Indexes 64, 65, 67, 77 to 79, 81 and 32767 return Color.Empty without a lookup, and 80
   /// returns one fixed color. Indexes above Count also return Empty, and all others read the
   /// stored entry.
   /// </summary>
   internal Color GetIndexedColor(int index){
      int rgb;
      if (index == 0x40)
          return Color.Empty;
      if (index == 0x41)
          return Color.Empty;
      if (index == 0x43)
          return Color.Empty;
      if (index == 77 || index == 78 || index == 79 || index == 81)
          return Color.Empty;
      if (index == 80)
          return Color.FromArgb(255, 255, 225);
      if (index == 32767)
          return Color.Empty;
      if (index > indexedColors.Count)
      {
          return Color.Empty;
      }
      rgb=(int)indexedColors[index];
      return ColorFromRgb(rgb);
   }

   /// <summary>
   /// Built once from entries 8 to 63. Later SetIndexedColor or CopyFrom calls don't refresh it;
   /// only SetCustomColor writes into it.
   /// </summary>
   internal Color[] CustomColors(){
      int i;
      if(customColors==null){
         i=0;
         customColors = new Color[56];
         while(i<56){
            customColors[i] = GetColorByIndex(i+8);
            i=i+1;
         }
      }
      return customColors;
   }

   internal bool ContainsColor(Color color){
      int rgb;
      int i;
      rgb=color.R+(color.G<<8)+(color.B<<16);
      i=0;
      // Looks up keys 0 to Count-1, so it relies on keys running without gaps from zero. It
      // compares packed RGB, so alpha is ignored.
      while(i<indexedColors.Count){
         if(rgb!=(int)indexedColors[i]){
            i=i+1;
         }
         else{
            return true;
         }
      }
      return false;
   }

   internal int GetIndexedRgb(int index){
      // Indexes 64 and above return 0 without a lookup; lower indexes, negatives included, go to
      // the list.
      if(index<64){
         return (int)indexedColors[index];
      }
      return 0;
   }
}
