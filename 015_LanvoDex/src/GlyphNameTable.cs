using System;
using System.Collections;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;

/// <summary>
/// Reads and writes the glyph name data.
/// </summary>
internal class GlyphNameTable : EncoderBase
{
   internal const int KindShort = 0x10000;
   internal const int KindLong = 0x20000;
   internal const int KindMixed = 0x25000;
   internal const int KindExtended = 0x30000;
   /// <summary>
   /// Indices at or above this value refer to the custom strings.
   /// </summary>
   private const int StandardNameCount = 0x0102;

   internal int[] Indices;
   internal int Size;
   internal int StringCount;
   internal int Flags;
   internal int Tag;
   internal int Group;
   internal int Extra;
   internal ArrayList Strings;
   internal int Limit;
   internal short ScaleX;
   internal short ScaleY;
   internal int Kind;

   internal GlyphNameTable(BinaryValueReader reader)
   {
      // Get the version of the format.
      Kind = reader.ReadSignedInt();
      StringCount = reader.ReadSignedInt();
      ScaleX = reader.ReadShort();
      ScaleY = reader.ReadShort();

      Size = reader.ReadSignedInt();
      Extra = reader.ReadSignedInt();
      Tag = reader.ReadSignedInt();
      Group = reader.ReadSignedInt();
      Flags = reader.ReadSignedInt();

      if (Kind == KindShort)
      {
      }
      else if (Kind == KindLong)
      {
         Limit = reader.ReadUnsignedShort();
         Indices = new int[Limit];
         var maxIndex = 0;
         for (int i = 0; i < Indices.Length; i++)
         {
            var index = reader.ReadUnsignedShort();
            Indices[i] = index;
            if (index <= 32767)
            {
               maxIndex = Math.Max((int)index, maxIndex);
            }
         }

         int count = maxIndex - StandardNameCount + 1;
         if (count < 0)
         {
            count = 0;
         }

         Strings = new ArrayList(count);
         for (int i = 0; i < count; ++i)
         {
            Strings.Add(ReadString(reader));
         }
      }
      else if (Kind == KindExtended)
      {
      }
      else
      {
         throw new InvalidOperationException(PdfNamedAction.b("康根渻淽挿⼁洃必娇⤉娋渍マナǿ", 19));
      }
   }

   internal override void Write(BinaryOutput output)
   {
      // Write the version of the format.
      output.ᜂ(Kind);
      output.ᜂ(StringCount);
      output.ᜃ(ScaleX);
      output.ᜃ(ScaleY);
      output.ᜂ(Size);
      output.ᜂ(Extra);
      output.ᜂ(Tag);
      output.ᜂ(Group);
      output.ᜂ(Flags);

      // Write the glyph names, depending upon the version of the format.
      {
         var kind = Kind;
         if (kind == KindShort)
         {
         }
         else if (kind == KindLong)
         {
            output.ᜃ(Limit);
            for (int i = 0; i < Indices.Length; ++i)
            {
               var index = Indices[i];
               output.ᜃ(index);
            }

            for (int i = 0; i < Strings.Count; ++i)
            {
               string name = (string)Strings[i];
               WriteString(name, output);
            }
         }
         else if (kind == KindExtended)
         {
         }
         else
         {
            throw new InvalidOperationException(PdfNamedAction.b("", 16));
         }
      }
   }

   /// <summary>
   /// Keeps only the glyph names of the glyphs in the given map.
   /// </summary>
   /// <param name="map">
   /// Maps the old glyph indices to the new ones.
   /// </param>
   internal void Read(SortedIntObjectList map)
   {
      Extra = 0;
      Tag = 0;
      Group = 0;
      Flags = 0;
      if (Kind == KindShort)
      {
         return;
      }

      if (Kind == KindLong)
      {
         this.Remap(map);
      }
      else if (Kind != KindExtended)
      {
         throw new InvalidOperationException(PdfNamedAction.b("康根渻淽挿⼁洃必娇⤉娋渍マナǿ", 10));
      }
   }

   /// <summary>
   /// Rebuilds the name indices and the custom strings for the mapped glyphs.
   /// </summary>
   /// <param name="map">
   /// Maps the old glyph indices to the new ones.
   /// </param>
   private void Remap(SortedIntObjectList map)
   {
      var indices = new int[map.Count];
      var strings = new ArrayList();
      for (int i = 0; i < map.Count; ++i)
      {
         var oldGlyph = map.GetKeyByIndex(i);
         int newGlyph = (int)map.GetValueByIndex(i);
         if (oldGlyph < 0 || oldGlyph >= Indices.Length)
         {
            // Glyphs not covered by the table keep the first standard name.
            continue;
         }

         var index = Indices[oldGlyph];

         if (index < StandardNameCount || index > 32767)
         {
            indices[newGlyph] = (ushort)index;
         }
         else
         {
            var name = (string)Strings[index - StandardNameCount];

            int position = strings.Add(name);
            indices[newGlyph] = (ushort)(position + StandardNameCount);
         }
      }

      Limit = (ushort)map.Count;
      Indices = indices;
      Strings = strings;
   }

   /// <summary>
   /// Reads the string from the stream.
   /// </summary>
   /// <param name="reader">
   /// The reader to read from.
   /// </param>
   /// <returns>
   /// The string read from the stream.
   /// </returns>
   private static string ReadString(BinaryValueReader reader)
   {
      var length = reader.ReadByte();
      byte[] bytes = reader.ReadBytes(length);
      var encoding = Encoding.ASCII;
      return encoding.GetString(bytes);
   }

   /// <summary>
   /// Writes out a string to a stream.
   /// </summary>
   /// <param name="value">
   /// The string to write out to the stream.
   /// </param>
   /// <param name="output">
   /// The output to write to.
   /// </param>
   private static void WriteString(string value, BinaryOutput output)
   {
      if (value.Length > 255)
      {
         throw new InvalidOperationException(PdfNamedAction.b("", 13));
      }

      var encoding = Encoding.ASCII;
      byte[] bytes = encoding.GetBytes(value);
      output.ᜀ((byte)bytes.Length);
      output.ᜀ(bytes, 0, bytes.Length);
   }
}
