/*
 * Reads a generic bitmap region segment from the byte stream and hands the decoded region on. It
 * first calls the base routine, then reads one flag byte, which must come before any flag lookup.
 * The flags choose MMR or arithmetic coding, the template and typical prediction. When the segment
 * gives no data length, the bytes are scanned to find it and the stream is rewound. The region is
 * then configured and either stored through lif.apus or combined into a target bitmap from a
 * BlockWriter.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal partial class GenericRegionDecoder : FilterBase
{
  public GenericRegionDecoder(DecoderContext context, bool useMmr)
    : base(context)
  {
    this.flags = new GenericRegionFlags();
    this.useMmr = useMmr;
  }

  public override void __n5feceb66ffc86f38d952786c()
  {
    base.__n5feceb66ffc86f38d952786c();
    this.ReadFlags();
    bool mmr = 0 != this.flags.GetFlagValue(PdfNamedAction.b("", 0));
    int template = this.flags.GetFlagValue(PdfNamedAction.b("", 0));
    short[] atX = new short[4];
    short[] atY = new short[4];
    // Adaptive template pixel offsets are read only for non-MMR coding: four X/Y pairs for
    // template 0, and one pair for any other template.
    if (!mmr)
    {
      if (template == 0)
      {
        atX[0] = this.lii();
        atY[0] = this.lii();
        atX[1] = this.lii();
        atY[1] = this.lii();
        atX[2] = this.lii();
        atY[2] = this.lii();
        atX[3] = this.lii();
        atY[3] = this.lii();
      }
      else
      {
        atX[0] = this.lii();
        atY[0] = this.lii();
      }
      // The arithmetic decoder state is set up only on this path; MMR data never uses it.
      this.lid.achw(template, (PageInfo) null);
      this.lid.acii();
    }
    bool typicalPrediction = 0 != this.flags.GetFlagValue(PdfNamedAction.b("", 0));
    int dataLength = this.lia.nwt();
    // A length of -1 means it is unknown. Bytes are read until the two-byte end marker appears:
    // 0,0 for MMR and 255,172 otherwise.
    if (dataLength == -1)
    {
      this.isPrepared = true;
      short endMarker1;
      short endMarker2;
      if (mmr)
      {
        endMarker1 = 0;
        endMarker2 = 0;
      }
      else
      {
        endMarker1 = 255;
        endMarker2 = 172;
      }
      int bytesRead = 0;
      short first;
      short second;
      // The inner loop looks for the first marker byte and the outer loop checks the byte after
      // it. If the pair is complete after 10 bytes, dataLength is 8 and the stream moves back 10
      // bytes to the segment start.
      do
      {
        do
        {
          first = this.lif.apva();
          ++bytesRead;
        }
        while (first != endMarker1);
        second = this.lif.apva();
        ++bytesRead;
      }
      while (second != endMarker2);
      dataLength = bytesRead - 2;
      this.lif.apuy(-bytesRead);
    }
    BitmapRegion region = new BitmapRegion(this.qse, this.qsf, this.lid, this.lic, this.lie);
    region.aobo(0);
    // For arithmetic coding the length passed is dataLength minus 18; for MMR it is 0.
    region.aobo(mmr, template, typicalPrediction, false, null, atX, atY, mmr ? 0 : dataLength - 18);
    // The useMmr value given to the constructor picks the output path. False stores the region
    // itself; true merges it into the writer's bitmap.
    if (!this.useMmr)
    {
      region.aobm = this.lia.nwo();
      this.lif.apus(region);
    }
    else
    {
      BlockWriter writer = this.lif.aput(this.lia.nwu());
      BitmapRegion target = writer.txu();
      int combinationOperator = this.qsi.GetFlagValue(PdfNamedAction.b("", 0));
      // When writer.txv() is -1 and qsh + qsf is larger than target.aobo(), target.aobp is called
      // with that sum before the merge.
      if (writer.txv() == -1 && this.qsh + this.qsf > target.aobo())
        target.aobp(this.qsh + this.qsf, writer.txt().GetFlagValue(PdfNamedAction.b("", 0)));
      target.aobo(region, this.qsg, this.qsh, (long) combinationOperator);
    }
    // Only scanned segments set isPrepared. For them, 4 further bytes are skipped after decoding.
    if (this.isPrepared)
      this.lif.apuy(4);
  }

  private void ReadFlags()
  {
    this.flags.setFlags(this.lif.apva());
  }
}
