/*
 * Loads border image sets from an embedded data resource once, on first use, and serves them by
 * integer key. GetBorder goes through GetBorders, which fills the shared table under a lock.
 * LoadBorders reads each bdr element into a BorderImages and attaches images fetched through
 * ReadResource.
 */
using WelriTec.Fields.Shape;
using System;
using System.Collections;
using System.IO;

internal class BorderCache
{
  private static readonly object syncRoot = new object();
  /// <summary>
  /// Volatile so that a thread seeing a non-null table outside the lock also sees it fully built.
  /// </summary>
  private static volatile Hashtable borders;

  internal static BorderImages GetBorder(KeyCode3 key)
  {
    // The key is converted to int because the table is keyed by the int from GetOffsetX; an absent
    // key throws instead of returning null.
    if (!BorderCache.GetBorders().Contains((object) (int) key))
      throw new InvalidOperationException("Won't find current border in avaiable borders");
    return (BorderImages) BorderCache.GetBorders()[(object) (int) key];
  }

  private static Hashtable LoadBorders()
  {
    Hashtable hashtable = new Hashtable();
    using (Stream manifestResourceStream = ResourceStreamProvider.GetStream("WelriTec.Dat.dat_borders.dat"))
    {
      DataReader reader = new DataReader(manifestResourceStream);
      while (reader.ReadToElement("bdr"))
      {
        // Missing numeric attributes default to "0"; a non-numeric value makes Convert.ToInt32
        // throw, which aborts the whole load.
        BorderImages border = new BorderImages(Convert.ToInt32(reader.ReadString("internal", "0")), Convert.ToInt32(reader.ReadString("name", "0")), Convert.ToInt32(reader.ReadString("size", "0")), Convert.ToInt32(reader.ReadString("space", "0")));
        // The same top image fills the First, Middle and Last slots, as bottom does below; left
        // and right only get Middle.
        border.SetBorder(BorderType.Top, State.First, BorderCache.ReadResource(reader.ReadString("top", "")));
        border.SetBorder(BorderType.Top, State.Middle, BorderCache.ReadResource(reader.ReadString("top", "")));
        border.SetBorder(BorderType.Top, State.Last, BorderCache.ReadResource(reader.ReadString("top", "")));
        border.SetBorder(BorderType.Left, State.Middle, BorderCache.ReadResource(reader.ReadString("left", "")));
        border.SetBorder(BorderType.Right, State.Middle, BorderCache.ReadResource(reader.ReadString("right", "")));
        border.SetBorder(BorderType.Bottom, State.First, BorderCache.ReadResource(reader.ReadString("bottom", "")));
        border.SetBorder(BorderType.Bottom, State.Middle, BorderCache.ReadResource(reader.ReadString("bottom", "")));
        border.SetBorder(BorderType.Bottom, State.Last, BorderCache.ReadResource(reader.ReadString("bottom", "")));
        // Hashtable.Add throws on a duplicate key, so two elements with the same offset stop the
        // load.
        hashtable.Add((object) border.GetOffsetX(), (object) border);
      }
    }
    return hashtable;
  }

  private static Hashtable GetBorders()
  {
    if (BorderCache.borders == null)
    {
      lock (BorderCache.syncRoot)
      {
        // The second check inside the lock keeps two racing threads from loading twice; if
        // LoadBorders throws, the field stays null and a later call retries.
        if (BorderCache.borders == null)
          BorderCache.borders = BorderCache.LoadBorders();
      }
    }
    return BorderCache.borders;
  }

  internal static byte[] ReadResource(string name)
  {
    try
    {
      using (Stream manifestResourceStream = ResourceStreamProvider.GetStream(string.Format("WelriTec.Dat.Images.{0}", (object) name)))
        return ImageLoader.Load(FileHelper.ReadAll(manifestResourceStream), ImageBrushSource.Create(1, 1, 96.0, 96.0));
    }
    catch
    {
      // Any failure, such as a missing resource or unreadable image data, yields an empty array
      // instead of an exception.
      return new byte[0];
    }
  }
}
