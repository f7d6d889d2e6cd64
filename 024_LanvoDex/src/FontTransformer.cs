using System.IO;

internal class FontTransformer {
  private const short MaxByteCode = 255;
  private const short PositiveBaseCode = 248;
  private const short NegativeMaxCode = 247;
  private const short NegativeBaseCode = 239;
  private const short WordCode = 238;

  public static byte[] TransformFont(byte[] fontData, byte[] primaryData, byte[] secondaryData) {
    using (MemoryStream stream = new MemoryStream(fontData)) {
      PdfDocumentReader reader = new PdfDocumentReader((Stream)stream);
      reader.mef();
      reader.mef(LanvoDex.Actions.PdfNamedAction.b("", 17));
      EncodingParams encoding = EncodingParams.ahtk(reader.meb());
      reader.mef(LanvoDex.Actions.PdfNamedAction.b("", 17));
      MetricsRecord metrics = new MetricsRecord(reader.meb());
      reader.mef(LanvoDex.Actions.PdfNamedAction.b("", 17));
      PdfResourceInfo info = new PdfResourceInfo(reader.meb());
      reader.mef(LanvoDex.Actions.PdfNamedAction.b("", 17));
      GlyphMetrics glyphMetrics = new GlyphMetrics(reader.meb(), info.alln, metrics.atip);
      ResourceMap map = new ResourceMap(reader.med().vdp);
      foreach (TableDirectoryEntry entry in reader.mee().GetValueList()) {
        string tag = entry.Tag;
        if (tag == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
          map.apeh(tag, DecodeDeviceMetrics(reader.med(tag), metrics.atip, encoding.ahte, glyphMetrics));
        } else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
          map.apeh(tag, DecodeVerticalMetrics(reader.med(tag)));
        } else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
          map.apeh(tag, DecodeDeltaValues(reader.med(tag)));
        } else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
          continue;
        } else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
          Embedder.zby(map, reader.med(tag), primaryData, secondaryData, encoding);
        } else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
          continue;
        } else {
          map.apeh(tag, reader.med(tag));
        }
      }
      map.apeh(LanvoDex.Actions.PdfNamedAction.b("", 17), encoding.mdx());
      return map.apeh();
    }
  }

  private static byte[] DecodeDeltaValues(byte[] data) {
    using (MemoryStream input = new MemoryStream(data)) {
      BigEndianReader reader = new BigEndianReader(input);
      ushort count = reader.absw();
      using (MemoryStream output = new MemoryStream(count * 2)) {
        ByteWriter writer = new ByteWriter(output);
        short previous = 0;
        for (int i = 0; i < count; i++) {
          short code = reader.absz();
          int value;
          if (code < WordCode) {
            value = previous + code;
          } else if (code == WordCode || code > MaxByteCode) {
            value = previous + reader.absv();
          } else if (code <= NegativeMaxCode) {
            value = previous - (WordCode * (code - NegativeBaseCode) + reader.absz());
          } else {
            value = previous + WordCode * (code - PositiveBaseCode + 1) + reader.absz();
          }
          if (value < short.MinValue) {
            value += 65536;
          } else if (value > short.MaxValue) {
            value -= 65536;
          }
          writer.abso(value);
          previous = (short)value;
        }
        return output.ToArray();
      }
    }
  }

  private static byte[] DecodeDeviceMetrics(byte[] data, ushort glyphCount, ushort unitsPerEm, GlyphMetrics glyphMetrics) {
    using (MemoryStream input = new MemoryStream(data)) {
      BigEndianReader reader = new BigEndianReader(input);
      ushort version = reader.absw();
      if (version == 65535) {
        using (MemoryStream output = new MemoryStream()) {
          ByteWriter writer = new ByteWriter(output);
          writer.absm(65535 - version);
          writer.absm(data, 2, data.Length - 2);
          return output.ToArray();
        }
      }
      TrueTypeFont font = new TrueTypeFont();
      font.ajkk = version;
      font.ajkj = glyphCount;
      ushort recordCount = reader.absw();
      font.ajkh = reader.abss();
      font.ajki = new GlyphData[(int)recordCount];
      for (int i = 0; i < recordCount; i++) {
        GlyphHeader header = GlyphHeader.zbx(reader);
        GlyphData record = new GlyphData();
        record.abjc = header.zbv;
        record.abjd = header.zbw;
        record.abje = new byte[(int)glyphCount];
        font.ajki[i] = record;
      }
      CoordReader coords = new CoordReader(input);
      for (int i = 0; i < recordCount; i++) {
        for (int glyph = 0; glyph < glyphCount; glyph++) {
          int predicted = ((64 * font.ajki[i].abjd * glyphMetrics.pba(glyph).anko + unitsPerEm / 2) / unitsPerEm + 32) / 64;
          short delta = coords.anku();
          font.ajki[i].abje[glyph] = (byte)(predicted + delta);
        }
      }
      font.ajkl();
      return font.mdx();
    }
  }

  private static byte[] DecodeVerticalMetrics(byte[] data) {
    using (MemoryStream input = new MemoryStream(data)) {
      BigEndianReader reader = new BigEndianReader(input);
      using (MemoryStream output = new MemoryStream()) {
        ByteWriter writer = new ByteWriter(output);
        ushort version = reader.absw();
        if (version == 65535 || version == 65534) {
          writer.absm(65535 - version);
          writer.absm(data, 2, data.Length - 2);
          return output.ToArray();
        }
        ushort groupCount = reader.absw();
        ushort ratioCount = reader.absw();
        writer.absm((int)version);
        writer.absm((int)groupCount);
        writer.absm((int)ratioCount);
        writer.absm(reader.absv(ratioCount * 6));
        for (int group = 0; group < groupCount; group++) {
          ushort height = 8;
          ushort recordCount = reader.absw();
          short maxScale = reader.absv();
          short minScale = reader.absv();
          GlyphSet set = new GlyphSet();
          set.ankm = new GlyphPoint2[(int)recordCount];
          CoordReader coords = new CoordReader(input);
          for (int i = 0; i < recordCount; i++) {
            set.ankm[i] = new GlyphPoint2();
            short heightDelta = coords.anku();
            short maxDelta = coords.anku();
            short minDelta = coords.anku();
            set.ankm[i].ryb = (ushort)(height + heightDelta);
            int predictedMax = (set.ankm[i].ryb * maxScale + 1024) / 2048;
            int predictedMin = -(set.ankm[i].ryb * minScale + 1024) / 2048;
            set.ankm[i].rxz = (short)(predictedMax + maxDelta);
            set.ankm[i].rya = (short)(predictedMin + minDelta);
            height++;
          }
          set.ankn(writer);
        }
        return output.ToArray();
      }
    }
  }
}
