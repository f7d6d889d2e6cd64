/// <summary>
/// Plays a metafile record by record: ReadNextRecord positions the stream, builds both readers,
/// calls BeginPlayback, then passes each record to ProcessRecord until a stop condition is met.
/// </summary>
internal abstract class MetafilePlayerBase : SpanLayoutHandle, System.IDisposable {

   protected ExtendedReader reader;

   protected spr673 recordReader;

   protected abstract void BeginPlayback();

   protected abstract void ProcessRecord();

   protected MetafilePlayerBase(LayoutContext context, LayoutOptions options) : base(context, options) {}

   public override void Dispose() {
       base.Dispose();
       reader?.aofm();
       recordReader?.Dispose();
   }

   protected override ShapeNode ReadNextRecord() {
      System.IO.Stream stream = lhf().aiix();
      stream.Position = (long)lhf().aiiy();
      reader = new ExtendedReader(stream);
      this.recordReader = new spr673(reader);
      // Runs only after both readers exist, so subclass hooks can use them.
      BeginPlayback();
      while (stream.Position < stream.Length) {
         if (lhe().asqa() && lhd()) {
            break;
         }

         // Fewer than 8 remaining bytes cannot hold a record's type and size header.
         if (stream.Position + 8L > stream.Length) {
            break;
         }

         recordReader.agtn();
         if (recordReader.agtm() < 8L) {
            break;
         }

         LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType = recordReader.agtl();
         // A zero type or an end-of-file record stops playback before ProcessRecord sees it.
         if (recordType == 0 || recordType == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfEOF) {
            break;
         }

         ProcessRecord();
         recordReader.agto();
      }
      return __nef2d127de37b942baad06145();
   }
}
