/*
 * Applies a deduplicated list of effects to a brush's image through one processor, then stores the
 * processor's finished output back in the brush.
 */
using System.Collections;

internal class BatchProcessor : sprᫎ
{
  public void ProcessAll(
    TextureBrush2 brush,
    Context context,
    ArrayList effects)
  {
    ArrayList arrayList = ItemDeduplicator.Deduplicate(effects);
    // With no effects left, the brush's image data is never touched.
    if (arrayList.Count == 0)
      return;
    LanvoDex.General.Paper.Base.FileFormat format = ImageDecoder.hae(brush.GetImageData());
    IFilter fgVar = context.ᜇ();
    using (spr᭳ processor = new spr᭳(brush))
    {
      foreach (IEffectOrdered fbVar in arrayList)
        fbVar.ᜀ(processor, format, fgVar);
      // Called only after every effect has run, and before the result is read.
      processor.ᜃ();
      brush.SetImageData(processor.ᜄ());
    }
  }
}
