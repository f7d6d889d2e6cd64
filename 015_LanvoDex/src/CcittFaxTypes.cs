/*
 * Decodes and encodes CCITT fax rows for TIFF, covering the aligned run-length variants and the
 * two-dimensional Group 4 scheme. Each Init method calls InitializeFax3, stores a decoder in ors
 * and writes the FAXMODE tag. The decode loops handle one row per pass, take orq bytes per row and
 * count rows in osk. Each row is expanded into run entries in orx through LookupCode and SetValue,
 * and then handed to orj. Group 4 swaps orz and ory after each row, so the decoded row becomes the
 * reference for the next one.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal partial class CcittFaxTypes : FaxFilterBase
{
  /// <summary>
  /// Reads codes until osa reaches orr, with b1 taken from the reference runs indexed by ose. It
  /// returns false only when the input runs out; unexpected codes just end the row and still return
  /// true.
  /// </summary>
  private bool Expand2D(string module, int b1)
  {
    MixedTriplet entry;
    bool rowEnded = false;
    while (osa < orr)
    {
      if (!LookupCode(out entry, 7))
      {
        PrematureEof(module);
        return false;
      }
      switch (entry.FirstByte)
      {
        case 1:
          // pass mode
          CheckB1(ref b1);
          // Example: with osa=10, b1=20 and orx[ose]=5, b1 becomes 25, osb grows by 15 and osa
          // becomes 25, and then b1 moves one more run ahead.
          b1 += orx[ose];
          ose++;
          osb += b1 - osa;
          osa = b1;
          b1 += orx[ose];
          ose++;
          break;
        case 2:
          // horizontal mode
          if ((osd - osc & 1) == 0)
          {
            if (!ReadWhiteRun(module, ref rowEnded))
              return false;
            if (!rowEnded && !ReadBlackRun(module, ref rowEnded))
              return false;
          }
          else
          {
            if (!ReadBlackRun(module, ref rowEnded))
              return false;
            if (!rowEnded && !ReadWhiteRun(module, ref rowEnded))
              return false;
          }
          if (!rowEnded)
            CheckB1(ref b1);
          break;
        case 3:
          CheckB1(ref b1);
          SetValue(b1 - osa);
          b1 += orx[ose];
          ose++;
          break;
        case 4:
          CheckB1(ref b1);
          SetValue(b1 - osa + entry.Value);
          b1 += orx[ose];
          ose++;
          break;
        case 5:
          CheckB1(ref b1);
          SetValue(b1 - osa - entry.Value);
          // Only this case steps ose back and subtracts the earlier reference run, so b1 can move
          // to the left.
          ose--;
          b1 -= orx[ose];
          break;
        case 6:
          // Closes the row by storing the remaining width, orr - osa, as its last run.
          orx[osd] = orr - osa;
          osd++;
          Extension(module);
          rowEnded = true;
          break;
        case 12:
          // end of line
          orx[osd] = orr - osa;
          osd++;
          if (!NeedBits8(4))
          {
            PrematureEof(module);
            return false;
          }
          if (GetBits(4) != 0)
            Unexpected(module);
          ClearBits(4);
          // A nonzero orw makes DecodeFax4 treat this row as failed.
          orw = 1;
          rowEnded = true;
          break;
        default:
          Unexpected(module);
          rowEnded = true;
          break;
      }
    }
    // A row that ends without an end code but still has a value pending in osb needs one closing
    // SetValue.
    if (!rowEnded && osb != 0)
    {
      if (osb + osa < orr)
      {
        // a final vertical code is expected
        if (!NeedBits8(1))
        {
          PrematureEof(module);
          return false;
        }
        if (GetBits(1) == 0)
        {
          Unexpected(module);
          rowEnded = true;
        }
        else
        {
          ClearBits(1);
        }
      }
      if (!rowEnded)
        SetValue(0);
    }
    CleanupRuns(module);
    return true;
  }

  /// <summary>
  /// Makeup codes 9 and 11 only add to osa and osb; a terminating code 7 stores the run and stops.
  /// Any other code ends the row.
  /// </summary>
  private bool ReadWhiteRun(string module, ref bool rowEnded)
  {
    MixedTriplet entry;
    bool done;
    do
    {
      if (!LookupCode(out entry, 12, false))
      {
        PrematureEof(module);
        return false;
      }
      done = false;
      switch (entry.FirstByte)
      {
        case 7:
          SetValue(entry.Value);
          done = true;
          break;
        case 9:
        case 11:
          osa += entry.Value;
          osb += entry.Value;
          break;
        default:
          Unexpected(module);
          rowEnded = true;
          break;
      }
    }
    while (!done && !rowEnded);
    return true;
  }

  /// <summary>
  /// Works like ReadWhiteRun, but uses the table selected by true and accepts codes 8, 10 and 11.
  /// </summary>
  private bool ReadBlackRun(string module, ref bool rowEnded)
  {
    MixedTriplet entry;
    bool done;
    do
    {
      if (!LookupCode(out entry, 13, true))
      {
        PrematureEof(module);
        return false;
      }
      done = false;
      switch (entry.FirstByte)
      {
        case 8:
          SetValue(entry.Value);
          done = true;
          break;
        case 10:
        case 11:
          osa += entry.Value;
          osb += entry.Value;
          break;
        default:
          Unexpected(module);
          rowEnded = true;
          break;
      }
    }
    while (!done && !rowEnded);
    return true;
  }

  private bool InitCcittRle()
  {
    InitializeFax3();
    ors = Decoder.useFax3RLEDecoder;
    return TiffTags.SetField(TiffTag.FAXMODE, new object[] { FaxMode.NORTC | FaxMode.NOEOL | FaxMode.BYTEALIGN });
  }

  private bool InitCcittRleW()
  {
    InitializeFax3();
    ors = Decoder.useFax3RLEDecoder;
    return TiffTags.SetField(TiffTag.FAXMODE, new object[] { FaxMode.NORTC | FaxMode.NOEOL | FaxMode.WORDALIGN });
  }

  private bool DecodeRle(byte[] buffer, int offset, int count)
  {
    int thisRun = orz;
    while (count > 0)
    {
      osa = 0;
      osb = 0;
      osd = thisRun;
      bool expanded = Expand1D(PdfNamedAction.b("", 3));
      orj(buffer, offset, orx, thisRun, osd, orr);
      if (!expanded)
        return false;
      if ((faxMode & FaxMode.BYTEALIGN) != 0)
      {
        // orv & -8 clears the low three bits, so this discards orv mod 8 bits; for example, orv=13
        // discards 5.
        ClearBits(orv - (orv & -8));
      }
      else if ((faxMode & FaxMode.WORDALIGN) != 0)
      {
        ClearBits(orv - (orv & -16));
        // When no bits remain and IsWordAligned reports false, one raw byte is skipped.
        if (orv == 0 && !IsWordAligned(TiffTags.RawPosition))
          TiffTags.RawPosition++;
      }
      offset += orq;
      count -= orq;
      osk++;
    }
    return true;
  }

  private bool InitCcittFax4()
  {
    InitializeFax3();
    TiffTags.MergeFieldInfo(orm, orm.Length);
    ors = Decoder.useFax4Decoder;
    osg = true;
    return TiffTags.SetField(TiffTag.FAXMODE, new object[] { FaxMode.NORTC });
  }

  private bool DecodeFax4(byte[] buffer, int offset, int count)
  {
    while (count > 0)
    {
      osa = 0;
      osb = 0;
      osc = orz;
      osd = orz;
      // The reference list starts at ory, and its first entry seeds b1.
      ose = ory;
      int b1 = orx[ose];
      ose++;
      bool expanded = Expand2D(PdfNamedAction.b("", 10), b1);
      if (expanded && orw != 0)
        expanded = false;
      if (!expanded)
      {
        // On failure, 13 bits are skipped and the partial row is still passed to orj before
        // returning false.
        NeedBits16(13);
        ClearBits(13);
        orj(buffer, offset, orx, osc, osd, orr);
        return false;
      }
      orj(buffer, offset, orx, osc, osd, orr);
      SetValue(0);
      // Swapping after the closing SetValue(0) makes this row the reference for the next one.
      SwapRuns(ref orz, ref ory);
      offset += orq;
      count -= orq;
      osk++;
    }
    return true;
  }

  private bool EncodeFax4(byte[] buffer, int offset, int count)
  {
    // EncodeRow2D works from osl and osm; after each row, orq bytes from that position are copied
    // into osh.
    osl = buffer;
    osm = offset;
    while (count > 0)
    {
      if (!EncodeRow2D())
        return false;
      Buffer.BlockCopy(osl, osm, osh, 0, orq);
      osm += orq;
      count -= orq;
    }
    return true;
  }

  private bool PostEncodeFax4()
  {
    // end of facsimile block: two end-of-line codes
    PutBits(1, 12);
    // Two 12-bit codes of value 1; the bits are flushed unless orv is exactly 8.
    PutBits(1, 12);
    if (orv != 8)
      FlushBits();
    return true;
  }
}
