using System;
using LanvoDex.Actions;
using LanvoDex.General.Sintetic;

/// <summary>
/// Cached selector data: a format code followed by its entries.
/// </summary>
internal class FontDictSelectData
{
   /// <summary>
   /// The raw bytes of the selector data.
   /// </summary>
   private byte[] data;

   /// <summary>
   /// Short constructor
   /// </summary>
   private FontDictSelectData()
   {
   }

   /// <summary>
   /// Gets the length of the cached data.
   /// </summary>
   /// <value>
   /// The length of the cached data.
   /// </value>
   public int Length
   {
      get
      {
         return data.Length;
      }
   }

   /// <summary>
   /// Reads the selector data and creates the cached instance.
   /// </summary>
   /// <param name="reader">
   /// The reader positioned at the selector data.
   /// </param>
   /// <param name="glyphCount">
   /// The number of glyphs covered by the selector.
   /// </param>
   /// <returns>
   /// Cached data.
   /// </returns>
   public static FontDictSelectData Read(axb reader, int glyphCount)
   {
      var result = new FontDictSelectData();
      long position = reader.ᜀ().Position;
      {
         short format = reader.ᜂ();
         int length;
         if (format == 0)
         {
            length = GetFormatZeroLength(glyphCount);
         }
         else if (format == 3)
         {
            length = GetFormatThreeLength(reader);
         }
         else
         {
            throw new InvalidOperationException(PdfNamedAction.b("", 17));
         }

         reader.ᜀ().Position = position;
         result.data = reader.ᜁ(length);
      }

      return result;
   }

   /// <summary>
   /// Helper function. Gets the length of the data in format 0.
   /// </summary>
   /// <param name="glyphCount">
   /// The number of glyphs covered by the selector.
   /// </param>
   /// <returns>
   /// The length of the data to read.
   /// </returns>
   private static int GetFormatZeroLength(int glyphCount)
   {
      return glyphCount + 1;
   }

   /// <summary>
   /// Gets the count of bytes of the data in format 3.
   /// </summary>
   /// <param name="reader">
   /// The reader positioned after the format code.
   /// </param>
   /// <returns>
   /// A byte count from the supplied stream.
   /// </returns>
   private static int GetFormatThreeLength(axb reader)
   {
      int rangeCount = reader.ᜄ();
      return 3 + rangeCount * 3 + 2;
   }

   /// <summary>
   /// Writes out the cached data to the supplied <see cref="axa"/> instance.
   /// </summary>
   /// <param name="writer">
   /// The writer to write to.
   /// </param>
   public void Write(axa writer)
   {
      writer.ᜀ(data);
   }
}
