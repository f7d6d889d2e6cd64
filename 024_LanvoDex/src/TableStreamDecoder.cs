internal partial class TableStreamDecoder : PlacerBase
{
 /// <summary>
 /// isEncoded decides at the end of decoding whether the region is handed to kac.akus or combined
 /// into a target matrix obtained from kac.akur.
 /// </summary>
 public TableStreamDecoder(DecodeContext context, bool encoded) : base(context)
 {
  flagsPrimary = new FlagStore2();
  flagsSecondary = new FlagStore3();
  firstCodes = new short[2];
  secondCodes = new short[2];
  tableProvider = new TableSource();
  codeReader = new CodewordCalculator();
  tableBuilder = new BitmapBuilder();
  isEncoded = encoded;
 }

 public override void __n5feceb66ffc86f38d952786c()
 {
  int keyIndex = 11;
  // ReadRegionFlags must run before any GetFlagValue call below, because it loads both flag stores
  // and the two code pairs.
  base.__n5feceb66ffc86f38d952786c();
  ReadRegionFlags();
  short[] header = new short[4];
  kac.akus(header);
  tiz = codeReader.oxq(header);
  int sourceCount = jzy.mjm();
  int[] sourceIds = jzy.mjn();
  System.Collections.IList blockSources = new System.Collections.ArrayList();
  int blockCount = 0;
  // Only sources whose kind is 0 are kept, and their BlockWidth values add up to blockCount, which
  // sizes the block array and the symbol table.
  for (int sourceIndex = 0; sourceIndex < sourceCount; sourceIndex++)
  {
   ByteSource source = kac.akuw(sourceIds[sourceIndex]);
   int kind = source.jzy.mjk();
   if (kind == 0)
   {
    blockSources.Add(source);
    blockCount += ((ImageBlockDecoder)source).get_BlockWidth();
   }
  }

  // codeLength is the smallest n with 2^n at least blockCount. For blockCount 5, codeRange goes 1,
  // 2, 4, 8, giving 3; a blockCount of 0 or 1 gives 0.
  int codeLength = 0;
  int codeRange = 1;
  while (codeRange < blockCount)
  {
   codeLength++;
   codeRange <<= 1;
  }

  // Blocks are copied in source order into one flat array. More blocks than the widths promised
  // throws InvalidDataException, and fewer leave null entries at the end.
  int blockIndex = 0;
  DecodedBlock[] blocks = new DecodedBlock[blockCount];
  foreach (ByteSource source in blockSources)
  {
   if (source.jzy.mjk() == 0)
   {
    DecodedBlock[] sourceBlocks = ((ImageBlockDecoder)source).GetBlocks();
    for (int i = 0; i < sourceBlocks.Length; i++)
    {
     if (blockIndex >= blockCount)
     {
      throw new System.IO.InvalidDataException();
     }

     blocks[blockIndex] = sourceBlocks[i];
     blockIndex++;
    }
   }
  }

  int[][] fsTable = null;
  int[][] dsTable = null;
  int[][] dtTable = null;
  int[][] rdwTable = null;
  int[][] rdhTable = null;
  int[][] rdxTable = null;
  int[][] rdyTable = null;
  int[][] rsizeTable = null;
  // Each table selector is read from flagsSecondary in this fixed order. A selector with no
  // matching branch leaves its table null. The rdw, rdh, rdx and rdy tables all choose between
  // aehy and aehz, and rsize can only be aehl.
  bool useHuffman = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) == 0);
  if (useHuffman)
  {
   int selector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   if (selector == 0)
   {
    fsTable = tableProvider.aehq;
   }
   else if (selector == 1)
   {
    fsTable = tableProvider.aehr;
   }

   selector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   if (selector == 0)
   {
    dsTable = tableProvider.aehs;
   }
   else if (selector == 1)
   {
    dsTable = tableProvider.aeht;
   }
   else if (selector == 2)
   {
    dsTable = tableProvider.aehu;
   }

   selector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   if (selector == 0)
   {
    dtTable = tableProvider.aehv;
   }
   else if (selector == 1)
   {
    dtTable = tableProvider.aehw;
   }
   else if (selector == 2)
   {
    dtTable = tableProvider.aehx;
   }

   selector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   if (selector == 0)
   {
    rdwTable = tableProvider.aehy;
   }
   else if (selector == 1)
   {
    rdwTable = tableProvider.aehz;
   }

   selector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   if (selector == 0)
   {
    rdhTable = tableProvider.aehy;
   }
   else if (selector == 1)
   {
    rdhTable = tableProvider.aehz;
   }

   selector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   if (selector == 0)
   {
    rdxTable = tableProvider.aehy;
   }
   else if (selector == 1)
   {
    rdxTable = tableProvider.aehz;
   }

   selector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   if (selector == 0)
   {
    rdyTable = tableProvider.aehy;
   }
   else if (selector == 1)
   {
    rdyTable = tableProvider.aehz;
   }

   selector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   if (selector == 0)
   {
    rsizeTable = tableProvider.aehl;
   }
  }

  int[][] runCodeTable = tableBuilder.ovy(36, 4);
  int[][] symbolCodeTable = tableBuilder.ovy(blockCount + 1, 4);
  if (useHuffman)
  {
   kac.akuu();
   int index;
   // Rows 0 to 31 pair each value with a 4-bit length from kac.akuv(4). Rows 32 to 34 add 259, 515
   // and 523 with extra values 2, 3 and 7. Row 35 holds the aehk end marker before aeia builds the
   // table from the first 35 rows.
   for (index = 0; index < 32; index++)
   {
    runCodeTable[index] = new int[] { index, kac.akuv(4), 0, 0 };
   }

   runCodeTable[32] = new int[] { 259, kac.akuv(4), 2, 0 };
   runCodeTable[33] = new int[] { 515, kac.akuv(4), 3, 0 };
   runCodeTable[34] = new int[] { 523, kac.akuv(4), 7, 0 };
   runCodeTable[35] = new int[] { 0, 0, tableProvider.aehk };
   runCodeTable = tableProvider.aeia(runCodeTable, 35);

   for (index = 0; index < blockCount; index++)
   {
    symbolCodeTable[index] = new int[] { index, 0, 0, 0 };
   }

   index = 0;
   // A code up to 256 sets the next symbol's value. A code from 257 to 512 repeats the previous
   // value code minus 256 times, which needs a symbol before it. A higher code writes zeros code
   // minus 512 times. For example, 259 after a value of 5 copies 5 into three more symbols. Runs
   // stop at blockCount.
   while (index < blockCount)
   {
    int code = jzz.aeia(runCodeTable).yzl();
    if (code <= 512)
    {
     if (code <= 256)
     {
      symbolCodeTable[index++][1] = code;
     }
     else
     {
      if (index == 0)
      {
       throw new System.IO.InvalidDataException();
      }

      code -= 256;
      while (code != 0 && index < blockCount)
      {
       symbolCodeTable[index][1] = symbolCodeTable[index - 1][1];
       index++;
       code--;
      }
     }
    }
    else
    {
     code -= 512;
     while (code != 0 && index < blockCount)
     {
      symbolCodeTable[index++][1] = 0;
      code--;
     }
    }
   }

   // The extra last row gets value 0 and the aehk marker, matching row 35 of the run table, before
   // aeia builds the symbol table.
   symbolCodeTable[blockCount][1] = 0;
   symbolCodeTable[blockCount][2] = tableProvider.aehk;
   symbolCodeTable = tableProvider.aeia(symbolCodeTable, blockCount);
   kac.akuu();
  }
  else
  {
   // When the flag is clear, no symbol table is built, and kaa is set up with codeLength through
   // yzc and then yzd.
   symbolCodeTable = null;
   kaa.yzc(codeLength);
   kaa.yzd();
  }

  // These eight values are taken from flagsPrimary in this order, after the table selectors.
  bool isRefined = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) == 0);
  int stripLog = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
  int cornerMode = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
  int transposeMode = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
  bool defaultPixel = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) == 0);
  int combineMode = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
  int offsetValue = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
  int refineTemplate = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
  if (isRefined)
  {
   kaa.yyp(refineTemplate, (MaskPattern)null);
  }

  DecodedBlock region = new DecodedBlock(oxf, oxg, kaa, jzz, kab);
  region.ajiv(useHuffman, isRefined, tiz, stripLog, blockCount, symbolCodeTable, codeLength, blocks, cornerMode, transposeMode, defaultPixel, combineMode, offsetValue, fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, rsizeTable, refineTemplate, firstCodes, secondCodes, kac);
  // Without encoding, the region gets ajit from jzy.mji() and is passed to kac.akus. With
  // encoding, it is merged into the matrix from kac.akur(jzy.mjo()) at oxh, oxi, using the
  // combination value read from oxj.
  if (!isEncoded)
  {
   region.ajit = jzy.mji();
   kac.akus(region);
  }
  else
  {
   MatrixWriter writer = kac.akur(jzy.mjo());
   DecodedBlock target = writer.rtm();
   int combination = oxj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
   target.ajiv(region, oxh, oxi, (long)combination);
  }

  kac.akuu();
 }

 private void ReadRegionFlags()
 {
  int keyIndex = 4;
  short[] primary = new short[2];
  kac.akus(primary);
  // Two shorts are turned into the primary flag word by oxr. The secondary word is read only when
  // its flag is set; otherwise flagsSecondary keeps the state it had when constructed.
  int flags = codeReader.oxr(primary);
  flagsPrimary.setFlags(flags);
  bool hasSecondary = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) == 0);
  if (hasSecondary)
  {
   short[] secondary = new short[2];
   kac.akus(secondary);
   flags = codeReader.oxr(secondary);
   flagsSecondary.setFlags(flags);
  }

  bool isRefined = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) == 0);
  int template = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
  // The four kaf() values are read alternately into firstCodes and secondCodes, index 0 before
  // index 1, and only when the refined flag is set and the template is 0.
  if (isRefined && template == 0)
  {
   firstCodes[0] = kaf();
   secondCodes[0] = kaf();
   firstCodes[1] = kaf();
   secondCodes[1] = kaf();
  }
 }
}
