/*
 * Reads a coded table section through Cursor. It reads flag words, then a header that becomes ogo,
 * then collects the CodeBlock items of elements whose Limits.jck() is 0 and counts them. If a flag
 * is set, it builds a 36-row code table, decodes one length per item and selects eight tables from
 * tableProvider; otherwise it only sets a bit width on han. The collected settings go into a new
 * CodeBlock through abvz. That block is then passed either to a page's CodeBlock or back to
 * Cursor. The flag and option stores must be filled before any of their GetFlagValue lookups.
 */
using System.Collections;

internal partial class TableLoader : BaseBuffer
{
  /// <summary>
  /// primaryCodes and secondaryCodes each have two slots, filled only under the conditions in
  /// ReadFlagSets; useLegacyLayout picks where the finished block is sent.
  /// </summary>
  public TableLoader(DocumentContext context, bool useLegacyLayout)
    : base(context)
  {
    this.flagStore = new FlagStore();
    this.optionStore = new OptionStore();
    this.primaryCodes = new short[2];
    this.secondaryCodes = new short[2];
    this.tableProvider = new TableProvider();
    this.flagCodec = new BitReader();
    this.arrayFactory = new ArrayFactory();
    this.useLegacyLayout = useLegacyLayout;
  }

  public override void __n5feceb66ffc86f38d952786c()
  {
    int keyIndex = 17;
    // The base step runs first, so all reads below follow whatever it consumed from the stream.
    base.__n5feceb66ffc86f38d952786c();
    this.ReadFlagSets();
    short[] header = new short[4];
    this.Cursor.adav(header);
    // Four 16-bit words are reduced by lkt to ogo, which is later passed to abvz.
    this.ogo = this.flagCodec.lkt(header);
    int elementCount = this.Limits.jcm();
    int[] elementIndices = this.Limits.jcn();
    IList layoutElements = new ArrayList();
    int itemCount = 0;
    for (int i = 0; i < elementCount; i++)
    {
      FormElement element = this.Cursor.adaz(elementIndices[i]);
      // Only elements with jck() equal to 0 are kept and counted; each kept one is cast to
      // LayoutBuilder, and the cast throws InvalidCastException if it is not one.
      if (element.Limits.jck() == 0)
      {
        layoutElements.Add((object) element);
        itemCount += ((LayoutBuilder) (object) element).get_ItemCount();
      }
    }

    // bitCount becomes the smallest n with 2^n at least itemCount: 5 items step capacity through
    // 1, 2, 4 and 8, giving 3 bits. An itemCount of 0 or 1 gives 0.
    int bitCount = 0;
    int capacity = 1;
    while (capacity < itemCount)
    {
      bitCount++;
      capacity <<= 1;
    }

    int position = 0;
    CodeBlock[] blocks = new CodeBlock[itemCount];
    // Items are copied in the same element order they were counted in, so each blocks index lines
    // up with the lengths row of the same index below.
    foreach (FormElement layoutElement in layoutElements)
    {
      if (layoutElement.Limits.jck() != 0)
        continue;
      CodeBlock[] items = ((LayoutBuilder) (object) layoutElement).GetItems();
      for (int j = 0; j < items.Length; j++)
      {
        blocks[position] = items[j];
        position++;
      }
    }

    int[][] table1 = null;
    int[][] table2 = null;
    int[][] table3 = null;
    int[][] table4 = null;
    int[][] table5 = null;
    int[][] table6 = null;
    int[][] table7 = null;
    int[][] table8 = null;
    // This flag controls both the eight table choices and whether the lengths are decoded below;
    // when it is 0, all eight tables stay null.
    bool enabled = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
    if (enabled)
    {
      // Each option value picks one of the provider's fixed tables, and a value with no matching
      // branch leaves that table null; table8 has only option 0.
      int option = this.optionStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      if (option == 0)
        table1 = this.tableProvider.xjq;
      else if (option == 1)
        table1 = this.tableProvider.xjr;

      option = this.optionStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      if (option == 0)
        table2 = this.tableProvider.xjs;
      else if (option == 1)
        table2 = this.tableProvider.xjt;
      else if (option == 2)
        table2 = this.tableProvider.xju;

      option = this.optionStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      if (option == 0)
        table3 = this.tableProvider.xjv;
      else if (option == 1)
        table3 = this.tableProvider.xjw;
      else if (option == 2)
        table3 = this.tableProvider.xjx;

      option = this.optionStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      if (option == 0)
        table4 = this.tableProvider.xjy;
      else if (option == 1)
        table4 = this.tableProvider.xjz;

      option = this.optionStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      if (option == 0)
        table5 = this.tableProvider.xjy;
      else if (option == 1)
        table5 = this.tableProvider.xjz;

      option = this.optionStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      if (option == 0)
        table6 = this.tableProvider.xjy;
      else if (option == 1)
        table6 = this.tableProvider.xjz;

      option = this.optionStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      if (option == 0)
        table7 = this.tableProvider.xjy;
      else if (option == 1)
        table7 = this.tableProvider.xjz;

      option = this.optionStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      if (option == 0)
        table8 = this.tableProvider.xjl;
    }

    // codeTable has 36 rows of four ints, and lengths has one row per item plus one extra row.
    int[][] codeTable = this.arrayFactory.liz(36, 4);
    int[][] lengths = this.arrayFactory.liz(itemCount + 1, 4);
    if (enabled)
    {
      this.Cursor.adax();
      // Rows 0–31 stand for the literals 0–31, and each gets a 4-bit value from the cursor. Rows
      // 32–34 carry 259, 515 and 523 with 2, 3 and 7 in the third slot. Row 35 holds xjk in its
      // third slot, and xka then processes the table with 35.
      for (int k = 0; k < 32; k++)
        codeTable[k] = new int[4] { k, this.Cursor.aday(4), 0, 0 };
      codeTable[32] = new int[4] { 259, this.Cursor.aday(4), 2, 0 };
      codeTable[33] = new int[4] { 515, this.Cursor.aday(4), 3, 0 };
      codeTable[34] = new int[4] { 523, this.Cursor.aday(4), 7, 0 };
      codeTable[35] = new int[3] { 0, 0, this.tableProvider.xjk };
      codeTable = this.tableProvider.xka(codeTable, 35);
      for (int k = 0; k < itemCount; k++)
        lengths[k] = new int[4] { k, 0, 0, 0 };

      int index = 0;
      while (index < itemCount)
      {
        // Above 512 is a run of zero lengths and 257–512 repeats the previous length; anything
        // else is the length itself. So 515 sets three items to 0, 259 copies the previous length
        // into three items, and 7 sets one item to 7. Runs stop at itemCount.
        int code = this.ham.xka(codeTable).std();
        if (code > 512)
        {
          code -= 512;
          while (code != 0 && index < itemCount)
          {
            lengths[index++][1] = 0;
            code--;
          }
        }
        else if (code > 256)
        {
          code -= 256;
          while (code != 0 && index < itemCount)
          {
            lengths[index][1] = lengths[index - 1][1];
            index++;
            code--;
          }
        }
        else
        {
          lengths[index++][1] = code;
        }
      }

      // The extra row gets length 0 and xjk, like row 35 of codeTable, before xka processes
      // lengths with itemCount.
      lengths[itemCount][1] = 0;
      lengths[itemCount][2] = this.tableProvider.xjk;
      lengths = this.tableProvider.xka(lengths, itemCount);
      this.Cursor.adax();
    }
    else
    {
      // With no decoded lengths, lengths is passed on as null and han receives bitCount, for
      // example 3 for 5 items.
      lengths = null;
      this.han.ssu(bitCount);
      this.han.ssv();
    }

    bool hasReference = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
    int param1 = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
    int param2 = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
    int param3 = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
    bool extraEnabled = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
    int param4 = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
    int param5 = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
    int referenceIndex = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
    // han.ssg is called only when hasReference is set, though referenceIndex is also passed to
    // abvz in every case.
    if (hasReference)
      this.han.ssg(referenceIndex, (ObjectRef) null);

    CodeBlock block = new CodeBlock(this.lki, this.lkj, this.han, this.ham, this.hao);
    // abvz receives every value gathered above, plus the code arrays filled by ReadFlagSets and
    // the cursor itself.
    block.abvz(enabled, hasReference, this.ogo, param1, itemCount, lengths, bitCount, blocks, param2, param3, extraEnabled, param4, param5, table1, table2, table3, table4, table5, table6, table7, table8, referenceIndex, this.primaryCodes, this.secondaryCodes, this.Cursor);
    // In the legacy layout the block goes to the CodeBlock of the page at Limits.jco(), along with
    // lkk, lkl and a flag value. Otherwise the block is given jci() as abvx and passed to
    // Cursor.adav. Either way adax is called afterward.
    if (this.useLegacyLayout)
    {
      PageHandle page = this.Cursor.adau(this.Limits.jco());
      CodeBlock target = page.myl();
      int flagValue = this.lkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
      target.abvz(block, this.lkk, this.lkl, (long) flagValue);
    }
    else
    {
      block.abvx = this.Limits.jci();
      this.Cursor.adav(block);
    }
    this.Cursor.adax();
  }

  /// <summary>
  /// Two words are decoded into flagStore. Option words are read only when the lookup is nonzero,
  /// so the stream position after this method depends on that flag. When the code condition holds,
  /// four has() calls alternate between primary and secondary slots 0 and then 1. Otherwise both
  /// arrays keep their existing values, which are zeros after construction.
  /// </summary>
  private void ReadFlagSets()
  {
    int keyIndex = 13;
    short[] flagWords = new short[2];
    this.Cursor.adav(flagWords);
    int flags = this.flagCodec.lku(flagWords);
    this.flagStore.setFlags(flags);
    bool hasOptions = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
    if (hasOptions)
    {
      short[] optionWords = new short[2];
      this.Cursor.adav(optionWords);
      flags = this.flagCodec.lku(optionWords);
      this.optionStore.setFlags(flags);
    }
    bool hasCodes = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0;
    int codeMode = this.flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
    if (hasCodes && codeMode == 0)
    {
      this.primaryCodes[0] = this.has();
      this.secondaryCodes[0] = this.has();
      this.primaryCodes[1] = this.has();
      this.secondaryCodes[1] = this.has();
    }
  }
}
