/// <summary>
/// Rewrites the font program of the file's first stream into the output stream aeue, keeping only
/// those entries whose text names something in the file's aqcc() list. Source bytes are copied
/// through up to and including the dc_lenIV marker. At that point a second byte array, wr, is
/// filtered entry by entry into a MemoryStream, stored back with ahad, then encrypted with a
/// Type1Encrypter in Eexec mode and written as one binary segment. Copying of the source then
/// resumes at the dc_ReadOnly marker. ContainsAnyName supplies the keep decision for each entry.
/// </summary>
internal class Type1FontWriter : FontSubsetBuilder {
  public override void __n5feceb66ffc86f38d952786c () {
    FontFile2 file = aeud as FontFile2;
    if (file == null) {
      return;
    }
    // The membership check keeps CharWrapper.uir from being added twice when this method runs more
    // than once on the same file.
    if (!file.__n6b51d431df5d7f141cbececc().ahcw((ComparableElement)CharWrapper.uir)) {
      file.__n6b51d431df5d7f141cbececc().Add(CharWrapper.uir);
    }
    System.IO.Stream fontStream = aeud.__n5f9c4ab08cac7457e9111a30().wlp()[0].aetw().__n4e07408562bedb8b60ce05c1();
    byte[] buffer = null;
    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fontStream)) {
      // Reads the whole stream into memory, so a stream longer than int.MaxValue bytes cannot be
      // read this way.
      buffer = reader.ReadBytes((int)fontStream.Length);
    }
    System.IO.MemoryStream ms = new System.IO.MemoryStream();
    // Disposing this writer at the end of the using block also closes aeue.
    using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(aeue)) {
      byte[] dc_lenIV = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%s", 19));
      byte[] dc_closefile = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%NJbN3BAse35973A45C622E34195E8C3B11D56F2A1C913", 19));
      byte[] dc_end = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%JF&NuON>a14<<1;4t++X;SX>I&37K4.?&+Xw", 19));
      byte[] dc_StartFont = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%yS$~s86/?/9?8=907<07I>;1#0", 19));
      byte[] dc_Encoding = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%$/7width>#7464006U046", 19));
      byte[] dc_dup = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%4%Xea", 19));
      byte[] dc_def = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%>E5", 19));
      byte[] dc_put = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%uHuwSb", 19));
      byte[] dc_ND = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("B%3o", 19));
      byte[] dc_var1 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("B%3\x7f", 19));
      byte[] dc_var2 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%Df<\x7f", 19));
      byte[] dc_CharStrings = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%s%?IaN1(&N&+:&", 19));
      byte[] dc_seacarr = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
      byte[] dc_ReadOnly = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("%6HgO", 19));
      byte[] segmentHeader = new byte[]{0x80 , 0x01};
      // Scratch space for one entry; an entry longer than 65535 bytes throws
      // IndexOutOfRangeException.
      byte[] trailing_data = new byte[65535];
      int i = 0;
      byte[] wr = ((DataProvider)(object)file.__n3fdba35f04dc8c462986c992()).__n349c41201b62db851192665c().ahac();
      // If dc_lenIV never matches, the whole buffer is copied unchanged and no encrypted segment
      // is written.
      while (i < buffer.Length) {
        w.Write(buffer[i]);
        // The last-byte guard stops a marker match from being attempted at the final index.
        if (i == buffer.Length - 1 || !ByteArrayUtil.amxc(buffer, i, dc_lenIV)) {
          ++i;
          continue;
        }
        w.Write(buffer, i + 1, dc_lenIV.Length - 1);
        i += dc_lenIV.Length;
        // Copies at most two following bytes that match dc_end or dc_StartFont, so the marker's
        // line ending stays with the cleartext part.
        for (int lineEnds = 0; lineEnds < 2; ++lineEnds) {
          if (ByteArrayUtil.amxc(buffer, i, dc_end) || ByteArrayUtil.amxc(buffer, i, dc_StartFont)) {
            w.Write(buffer[i]);
            ++i;
          }
        }
        int length1offset = 0;
        // Disposing wt also closes ms, but MemoryStream.ToArray still works on a closed stream.
        using (System.IO.BinaryWriter wt = new System.IO.BinaryWriter(ms)) {
          int k = 0;
          while (k < wr.Length) {
            if (!ByteArrayUtil.amxc(wr, k, dc_closefile)) {
              wt.Write(wr[k]);
              ++k;
              continue;
            }
            while (!ByteArrayUtil.amxc(wr, k, dc_end) && !ByteArrayUtil.amxc(wr, k, dc_StartFont)) {
              wt.Write(wr[k]);
              ++k;
            }
            for (int lineEnds = 0; lineEnds < 2; ++lineEnds) {
              if (ByteArrayUtil.amxc(wr, k, dc_end) || ByteArrayUtil.amxc(wr, k, dc_StartFont)) {
                wt.Write(wr[k]);
                ++k;
              }
            }
            while (k < wr.Length) {
              System.Text.StringBuilder sb = new System.Text.StringBuilder();
              // From the first dc_Encoding or dc_dup match on, the rest of wr is copied verbatim
              // and the filtering stops.
              if (ByteArrayUtil.amxc(wr, k, dc_Encoding) || ByteArrayUtil.amxc(wr, k, dc_dup)) {
                wt.Write(wr, k, wr.Length - k);
                k += wr.Length - k;
                break;
              }
              if (!ByteArrayUtil.amxc(wr, k, dc_def)) {
                ++k;
                continue;
              }
              length1offset = 0;
              // Bytes from dc_def up to dc_put or dc_ND are buffered both as raw bytes and as text
              // for the name test.
              while (!ByteArrayUtil.amxc(wr, k, dc_put) && !ByteArrayUtil.amxc(wr, k, dc_ND)) {
                trailing_data[length1offset++] = wr[k];
                sb.Append((char)wr[k]);
                ++k;
              }
              bool keep = ContainsAnyName(sb.ToString(), file.aqcc());
              while (!ByteArrayUtil.amxc(wr, k, dc_var1) && !ByteArrayUtil.amxc(wr, k, dc_var2) && !ByteArrayUtil.amxc(wr, k, dc_CharStrings) && !ByteArrayUtil.amxc(wr, k, dc_seacarr)) {
                if (keep) {
                  trailing_data[length1offset++] = wr[k];
                }
                ++k;
              }
              if (keep) {
                // The three bytes at the terminating marker are kept with the entry, and k skips
                // them whether or not the entry is kept.
                trailing_data[length1offset++] = wr[k];
                trailing_data[length1offset++] = wr[k + 1];
                trailing_data[length1offset++] = wr[k + 2];
              }
              k += 3;
              for (int lineEnds = 0; lineEnds < 2; ++lineEnds) {
                if (ByteArrayUtil.amxc(wr, k, dc_end) || ByteArrayUtil.amxc(wr, k, dc_StartFont)) {
                  if (keep) {
                    trailing_data[length1offset++] = wr[k];
                  }
                  ++k;
                }
              }
              // A dropped entry writes nothing, so its bytes vanish from the rebuilt cleartext.
              if (keep) {
                wt.Write(trailing_data, 0, length1offset);
              }
            }
            // After the verbatim-copy break, k equals wr.Length, so this increment ends the outer
            // loop.
            ++k;
          }
        }
        file.__n349c41201b62db851192665c().ahad(ms.ToArray());
        Type1Encrypter encrypt = new Type1Encrypter(Type1Encrypter.Mode.Eexec);
        byte[] encrypted_data = new byte[file.__n349c41201b62db851192665c().ahac().Length];
        // One encrypter instance handles every byte, in order, for the whole segment.
        for (int index = 0; index < file.__n349c41201b62db851192665c().ahac().Length; ++index) {
          encrypted_data[index] = encrypt.amso(file.__n349c41201b62db851192665c().ahac()[index]);
        }
        w.Write((byte)0x80);
        w.Write((byte)0x02);
        // The length is written as four little-endian bytes after 0x80 0x02; for example, 1000
        // (0x3E8) becomes E8 03 00 00.
        w.Write((byte)encrypted_data.Length);
        w.Write((byte)(encrypted_data.Length >> 8));
        w.Write((byte)(encrypted_data.Length >> 16));
        w.Write((byte)(encrypted_data.Length >> 24));
        w.Write(encrypted_data);
        while (i != buffer.Length - 1 && !ByteArrayUtil.amxc(buffer, i, dc_ReadOnly)) {
          ++i;
        }
        // A 0x80 0x01 pair six bytes back marks a two-byte segment header plus four length bytes,
        // so copying restarts there to carry that header into the output.
        if (ByteArrayUtil.amxc(buffer, i - 6, segmentHeader)) {
          i -= 6;
        }
        w.Write(buffer, i, buffer.Length - i);
        // Only the first dc_lenIV occurrence is processed.
        return;
      }
    }
  }

  /// <summary>
  /// Plain substring match: returns true as soon as any name occurs anywhere in the text, and false
  /// for an empty list.
  /// </summary>
  private bool ContainsAnyName (string text, StringList names) {
    foreach (string name in names) {
      if (text.IndexOf(name) != -1) {
        return true;
      }
    }
    return false;
  }
}
