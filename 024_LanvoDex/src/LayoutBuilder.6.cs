/*
 * Reads one layout block from the ktz stream, builds a BlockTile from it, and either hands that
 * tile to a writer-supplied target or gives it to ktz.aphs, depending on the useWriter value
 * passed at construction. The read method runs the base read and then ReadFlags, which fills the
 * flag stores vke and vkf; every later branch consults them, so that order must stay. It then
 * flattens the tiles of kind-0 items and, when enabled, reads a 36-entry code table and a per-tile
 * length list. Last it reads mode flags and passes everything to BlockTile.anon.
 */
using System.Web;
using System.Security;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using System.Resources;
using System.Data.SqlTypes;
using System.Collections.Generic;
 internal partial class LayoutBuilder : CacheBase
{
 public LayoutBuilder(ExecutionContext context, bool useWriter): base  (context)
{
 vke = new FlagStore();
 vkf = new FlagReader();
 vki = new short[2];
 vkj = new short[2];
 vkk = new RowTable();
 vkl = new BitEncoder();
 vkm = new GridBuilder();
 // Only useWriter is kept from the caller; the helper objects are fresh for each builder.
 vkh= useWriter;
}

 public override void __n5feceb66ffc86f38d952786c()
{
 int key= 19;
 base.__n5feceb66ffc86f38d952786c();
 ReadFlags();

 short[] number= new short[4];

 ktz.aphs(number);
 vkg= vkl.qdy(number);

 int height=ktv.nil();
 int[] array=ktv.nim();
 IList iList=(IList)new ArrayList();
 IList iList2=(IList)new ArrayList();
 int num=0;
 int num2=0;
 // The kind-0 BlockCount values are summed so that num sizes both the tile array and the length
 // list.
 for (; num2< height; num2++)
{
 ItemRecord item= ktz.aphw(array[num2]);
 int kind= item.ktv.nij();
 if (kind== 0)
{
 iList2.Add(item);
 num+= ((ImageStreamDecoder)(object)item).BlockCount;
}
 else if (kind== 53)
{
 iList.Add(item);
}
}

 int bits= 0;
 // Bits is the smallest width holding num - 1: num 5 loops through sizes 1, 2 and 4 to give 3; num
 // 0 or 1 gives 0.
 for (int size= 1; size< num; size<<= 1)
{
 bits++;
}

 int tileIndex= 0;
 BlockTile[] tiles= new BlockTile[num];
 // Tiles are copied in item order, so the GetTiles lengths must add up to the summed BlockCount
 // for the array to fill exactly.
 foreach (ItemRecord item in iList2)
{
 if (item.ktv.nij()!= 0)
{
 continue;
}
 BlockTile[] itemTiles= ((ImageStreamDecoder)(object)item).GetTiles();
 for (int t= 0; t< itemTiles.Length; t++)
{
 tiles[tileIndex]= itemTiles[t];
 tileIndex++;
}
}

 int[][] table1= null;
 int[][] table2= null;
 int[][] table3= null;
 int[][] table4= null;
 int[][] table5= null;
 int[][] table6= null;
 int[][] table7= null;
 int[][] table8= null;
 bool enabled=!(vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key))== 0);
 if (enabled)
{
 // A flag value without a case leaves its table null, and table8 is set only when its flag is 0.
 switch (vkf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
{
 case 0:
 table1= vkk.ahwm;
 break;
 case 1:
 table1= vkk.ahwn;
 break;
}
 switch (vkf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
{
 case 0:
 table2= vkk.ahwo;
 break;
 case 1:
 table2= vkk.ahwp;
 break;
 case 2:
 table2= vkk.ahwq;
 break;
}
 switch (vkf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
{
 case 0:
 table3= vkk.ahwr;
 break;
 case 1:
 table3= vkk.ahws;
 break;
 case 2:
 table3= vkk.ahwt;
 break;
}
 switch (vkf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
{
 case 0:
 table4= vkk.ahwu;
 break;
 case 1:
 table4= vkk.ahwv;
 break;
}
 switch (vkf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
{
 case 0:
 table5= vkk.ahwu;
 break;
 case 1:
 table5= vkk.ahwv;
 break;
}
 switch (vkf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
{
 case 0:
 table6= vkk.ahwu;
 break;
 case 1:
 table6= vkk.ahwv;
 break;
}
 switch (vkf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)))
{
 case 0:
 table7= vkk.ahwu;
 break;
 case 1:
 table7= vkk.ahwv;
 break;
}
 if (vkf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key))== 0)
{
 table8= vkk.ahwh;
}
}

 int[][] codeTable= vkm.qcb(36, 4);
 int[][] lengths= vkm.qcb(num+ 1, 4);
 if (enabled)
{
 ktz.aphu();
 // Rows 0 to 31 map symbols 0 to 31; rows 32 to 34 carry symbols 259, 515 and 523 with 2, 3 and 7
 // in the third slot; each row takes a 4-bit value from the stream.
 for (int i= 0; i< 32; i++)
{
 codeTable[i]= new int[4]{i, ktz.aphv(4), 0, 0};
}
 codeTable[32]= new int[4]{259, ktz.aphv(4), 2, 0};
 codeTable[33]= new int[4]{515, ktz.aphv(4), 3, 0};
 codeTable[34]= new int[4]{523, ktz.aphv(4), 7, 0};
 codeTable[35]= new int[3]{0, 0, vkk.ahwg};
 codeTable= vkk.ahww(codeTable, 35);
 for (int i= 0; i< num; i++)
{
 lengths[i]= new int[4]{i, 0, 0, 0};
}
 int pos= 0;
 while (pos< num)
{
 int code= ktw.ahww(codeTable).abvp();
 // Codes up to 256 store a length directly; 257 to 512 copy the previous length (code - 256)
 // times, so 259 repeats it 3 times; codes above 512 write (code - 512) zeros, so 515 gives 3.
 // Both runs stop at num.
 if (code<= 512)
{
 if (code<= 256)
{
 lengths[pos++][1]= code;
}
 else
{
 code-= 256;
 while (code!= 0 && pos< num)
{
 lengths[pos][1]= lengths[pos- 1][1];
 pos++;
 code--;
}
}
}
 else
{
 code-= 512;
 while (code!= 0 && pos< num)
{
 lengths[pos++][1]= 0;
 code--;
}
}
}
 // The extra row num takes vkk.ahwg, as row 35 of the code table does, before ahww gets the table.
 lengths[num][1]= 0;
 lengths[num][2]= vkk.ahwg;
 lengths= vkk.ahww(lengths, num);
 ktz.aphu();
}
 else
{
 lengths= null;
 // Without the table, only the bit width computed above reaches ktx.
 ktx.abvg(bits);
 ktx.abvh();
}

 bool useTarget=!(vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key))== 0);
 int mode1= vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
 int mode2= vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
 int mode3= vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
 bool option=!(vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key))== 0);
 int mode4= vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
 int mode5= vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
 int targetIndex= vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
 if (useTarget)
{
 ktx.abut(targetIndex, (RenderTarget)null);
}

 BlockTile tile= new BlockTile(qdn, qdo, ktx, ktw, kty);
 tile.anon(enabled, useTarget, vkg, mode1, num, lengths, bits, tiles, mode2, mode3, option, mode4, mode5, table1, table2, table3, table4, table5, table6, table7, table8, targetIndex, vki, vkj, ktz);
 // With a writer, the tile is handed to the writer's target along with a size taken from the qdr
 // flags; otherwise it gets a value from ktv.nih() and goes to ktz.aphs.
 if (vkh)
{
 BlockWriter writer= ktz.aphr(ktv.nin());
 BlockTile target= writer.tiw();
 int size= qdr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
 target.anon(tile, qdp, qdq, (long)size);
}
 else
{
 tile.anol= ktv.nih();
 ktz.aphs(tile);
}
 ktz.aphu();
}

 private void ReadFlags()
{
 int key= 12;
 short[] value= new short[2];
 ktz.aphs(value);
 int data=vkl.qdz(value);
 vke.setFlags(data);
 bool enhanced=!(vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key))== 0);

 if (enhanced)
{
 short[] extra= new short[2];
 ktz.aphs(extra);
 data= vkl.qdz(extra);
 vkf.setFlags(data);
}

 bool reset=!(vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key))== 0);
 int value2= vke.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
 if (reset && value2== 0)
{
 // The four kuc() results are assigned alternately to vki and vkj, so call order decides each
 // slot; otherwise both arrays keep their earlier contents.
 vki[0]= kuc();
 vkj[0]= kuc();
 vki[1]= kuc();
 vkj[1]= kuc();
}
}

}
