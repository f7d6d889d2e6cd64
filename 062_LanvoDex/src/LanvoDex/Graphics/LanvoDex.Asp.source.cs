/*
 * Hands out a PdfPen for each of several fixed KnownColor values through static properties. Each
 * getter locks the shared penCache and reads the entry for its color, if present, using an
 * as-cast. When no usable pen results, it passes the same color to ᜀ. The properties differ only
 * in the color they use. They share penCache and ᜀ with the rest of the partial class, and no
 * property depends on another being read first.
 */
namespace LanvoDex.Graphics
{
    /// <summary>
    /// Provides the <see cref="PdfPen"/> object for some common colors.
    /// </summary>
    public sealed partial class PdfPens

    {

      // Properties
      public static PdfPen Chartreuse

      {
          // The result comes from one of two sources: the penCache entry for KnownColor.Chartreuse
          // when that entry is a PdfPen, otherwise the value ᜀ gives for that color.
          get
          {
              // Locking on penCache itself makes the lookup and the fallback call one step with
              // respect to every other getter here that locks the same object, so no two of these
              // getters interleave their checks.
              lock (penCache)
              {
                  // Starting from null lets a single test below cover both cases: no entry for the
                  // key, and an entry that is not a PdfPen.
                  PdfPen pdfPen = null;

                  // The indexer is read only after ContainsKey confirms the key. The as-cast turns
                  // an entry of another type, or a null entry, into null instead of throwing.
                  if (penCache.ContainsKey(System.Drawing.KnownColor.Chartreuse))

                      pdfPen = (penCache[System.Drawing.KnownColor.Chartreuse] as PdfPen);
                  
                  // For example, if penCache has no Chartreuse key, pdfPen stays null here and the
                  // pen comes from ᜀ(KnownColor.Chartreuse). If the key holds a PdfPen, ᜀ is not
                  // called.
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.Chartreuse);

                  // The value is returned while the lock is still held; the lock is released as
                  // the getter leaves the lock block.
                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps as Chartreuse, keyed by KnownColor.Chocolate. The key appears three times in
      /// each getter, and all three must match, or the lookup and the fallback would disagree.
      /// </summary>
      public static PdfPen Chocolate

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.Chocolate))

                      pdfPen = (penCache[System.Drawing.KnownColor.Chocolate] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.Chocolate);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// For Coral, a cached PdfPen under KnownColor.Coral is returned as is; any other case ends
      /// in ᜀ(KnownColor.Coral).
      /// </summary>
      public static PdfPen Coral

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.Coral))

                      pdfPen = (penCache[System.Drawing.KnownColor.Coral] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.Coral);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.CornflowerBlue.
      /// </summary>
      public static PdfPen CornflowerBlue

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.CornflowerBlue))

                      pdfPen = (penCache[System.Drawing.KnownColor.CornflowerBlue] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.CornflowerBlue);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.Cornsilk.
      /// </summary>
      public static PdfPen Cornsilk

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.Cornsilk))

                      pdfPen = (penCache[System.Drawing.KnownColor.Cornsilk] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.Cornsilk);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.Crimson.
      /// </summary>
      public static PdfPen Crimson

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.Crimson))

                      pdfPen = (penCache[System.Drawing.KnownColor.Crimson] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.Crimson);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.Cyan.
      /// </summary>
      public static PdfPen Cyan

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.Cyan))

                      pdfPen = (penCache[System.Drawing.KnownColor.Cyan] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.Cyan);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.DarkBlue.
      /// </summary>
      public static PdfPen DarkBlue

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.DarkBlue))

                      pdfPen = (penCache[System.Drawing.KnownColor.DarkBlue] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.DarkBlue);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.DarkCyan.
      /// </summary>
      public static PdfPen DarkCyan

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.DarkCyan))

                      pdfPen = (penCache[System.Drawing.KnownColor.DarkCyan] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.DarkCyan);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.DarkGoldenrod.
      /// </summary>
      public static PdfPen DarkGoldenrod

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.DarkGoldenrod))

                      pdfPen = (penCache[System.Drawing.KnownColor.DarkGoldenrod] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.DarkGoldenrod);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.DarkGray.
      /// </summary>
      public static PdfPen DarkGray

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.DarkGray))

                      pdfPen = (penCache[System.Drawing.KnownColor.DarkGray] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.DarkGray);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.DarkGreen.
      /// </summary>
      public static PdfPen DarkGreen

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.DarkGreen))

                      pdfPen = (penCache[System.Drawing.KnownColor.DarkGreen] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.DarkGreen);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.DarkKhaki.
      /// </summary>
      public static PdfPen DarkKhaki

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.DarkKhaki))

                      pdfPen = (penCache[System.Drawing.KnownColor.DarkKhaki] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.DarkKhaki);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.DarkMagenta.
      /// </summary>
      public static PdfPen DarkMagenta

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.DarkMagenta))

                      pdfPen = (penCache[System.Drawing.KnownColor.DarkMagenta] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.DarkMagenta);

                  return pdfPen;
              }
          }
      }

      /// <summary>
      /// Same steps, keyed by KnownColor.DarkOliveGreen. Like every getter here, it waits on the
      /// penCache lock if another getter holds it.
      /// </summary>
      public static PdfPen DarkOliveGreen

      {
          get
          {
              lock (penCache)
              {
                  PdfPen pdfPen = null;

                  if (penCache.ContainsKey(System.Drawing.KnownColor.DarkOliveGreen))

                      pdfPen = (penCache[System.Drawing.KnownColor.DarkOliveGreen] as PdfPen);
                  
                  if (pdfPen == null)
                      pdfPen = ᜀ(System.Drawing.KnownColor.DarkOliveGreen);

                  // Whatever was found or produced is returned without a further null check, so
                  // the caller receives exactly the cached entry or ᜀ's result.
                  return pdfPen;
              }
          }
      }

    }
}
