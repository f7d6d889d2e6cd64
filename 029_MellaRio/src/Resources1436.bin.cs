/*
 * Reads binary chart records into the workbook model, with every reader decoding fixed byte
 * offsets of the shared recordData buffer after calling ReadPayload. ReadRecord is the driver for
 * one formatting block: it makes a ViewState2 for the owner and then loops over record ids,
 * passing each known id to a specific reader and skipping the rest. Nesting is tracked with begin
 * and end ids, and the loop returns when the depth goes back to zero. The other readers fill a
 * cell entry, shape, line, label set or view from one record, and they rely on recordData holding
 * the current record when they run.
 */
using System;

internal partial class SpreadsheetRecordReader
{
   /// <summary>
   /// Maps the type code in byte 0 to a DataType2, adds a counted shape of that kind to the
   /// target's style list and fills it from bytes 1–27. If pending is null, the payload is read
   /// here and a new BufferState(shape, 1) is added to entries. Otherwise the recordData already
   /// present is used, and the shape goes into pending.Payload.
   /// </summary>
   private void ReadCellFormat(CellEntry target, CellEntry label, BufferState pending)
   {
      if (pending == null)
      {
         this.ReadPayload();
      }

      DataType2 kind = DataType2.Linear;
      switch (this.recordData[0])
      {
      // Code 0 covers two kinds. Byte 1 equal to 1 means Linear, and any other byte 1 means
      // Polynomial, whose order is then stored from that same byte. For example, bytes 0,3 give a
      // Polynomial with level 3.
      case 0:
         if (this.recordData[1] != 1)
         {
            kind = DataType2.Polynomial;
         }
         else
         {
            kind = DataType2.Linear;
         }

         break;
      case 1:
         kind = DataType2.Exponential;
         break;
      case 2:
         kind = DataType2.Logarithmic;
         break;
      case 3:
         kind = DataType2.Power;
         break;
      case 4:
         kind = DataType2.MovingAverage;
         break;
      }

      int index = target.StyleList().AddCounted(kind);
      SpreadsheetShape shape = target.StyleList()[index];
      if (pending != null)
      {
         pending.Payload = shape;
      }
      else
      {
         this.entries.Add(new BufferState(shape, 1));
      }

      // Byte 1 carries the period for MovingAverage or the level for Polynomial. For every other
      // kind it is ignored.
      if (kind == DataType2.MovingAverage)
      {
         shape.ApplyDepth(this.recordData[1]);
      }
      else if (kind == DataType2.Polynomial)
      {
         shape.level = this.recordData[1];
      }

      // Eight-byte doubles sit at offsets 2, 12 and 20, and two flag bytes sit at 10 and 11, so
      // the record must be at least 28 bytes long. A NaN at offset 2 leaves the shape's offset
      // unchanged.
      double d = System.BitConverter.ToDouble(this.recordData, 2);
      if (!double.IsNaN(d))
      {
         shape.SetOffset(d);
      }

      shape.SetIsDrawn(this.recordData[10] == 1);
      shape.SetIsVisible(this.recordData[11] == 1);
      shape.SetSpacing(System.BitConverter.ToDouble(this.recordData, 12));
      shape.ApplyRatio(System.BitConverter.ToDouble(this.recordData, 20));
      // A label with non-empty text turns SetIsActive off and uses that text as the caption. A
      // null or empty label text leaves both untouched.
      if (label.CellTextValue != null && label.CellTextValue != "")
      {
         shape.SetIsActive(false);
         shape.SetCaption(label.CellTextValue);
      }

      shape.aoko(label.MinBound);
   }

   /// <summary>
   /// Takes the first ushort as a key, passes it to AddNew on the workbook's pug() collection and
   /// makes the result the entry's current record.
   /// </summary>
   private void ReadRowOffset(CellEntry entry)
   {
      this.ReadPayload();
      entry.SetCurrentRecord(this.Workbook.pug().AddNew(BitConverter.ToUInt16(this.recordData, 0)));
   }

   /// <summary>
   /// Drives one begin/end block of formatting records for the owner. The owner can be a CellEntry
   /// (which may become a TabState for a single point), a ChartOptions or anything else. Id 4147
   /// adds one to depth and 4148 takes one away, and the method returns when depth reaches zero.
   /// The records in between are sent to readers that fill parts of the shared ViewState2.
   /// </summary>
   private void ReadRecord(object owner)
   {
      CellEntry entry = null;
      ushort pointIndex = 0;
      int depth = 0;
      bool hasLine = false;
      bool hasArea = false;
      bool isPoint = false;
      this.ReadPayload();
      ViewState2 state = new ViewState2(owner);
      if ((this.recordData[6] & 1) != 0)
      {
         state.Dirty = true;
      }

      if (owner is CellEntry)
      {
         entry = (CellEntry)owner;
         // A point index of 65534 makes the method hand over to ReadNextRecord and stop. A value
         // of 65535 attaches the state to the entry itself and reads RowIndex from offset 4. Any
         // other value looks up that point, attaches the state there and replaces owner with the
         // point, so later records use the point's objects.
         pointIndex = BitConverter.ToUInt16(this.recordData, 0);
         if (pointIndex == 65534)
         {
            this.ReadNextRecord();
            return;
         }

         if (pointIndex == 65535)
         {
            entry.FormatInfo = state;
            entry.RowIndex = BitConverter.ToUInt16(this.recordData, 4);
         }
         else
         {
            TabState point = entry.TextRun().LookupEntry(pointIndex);
            point.SetSnapshot(state);
            owner = point;
            isPoint = true;
         }
      }
      else if (owner is ChartOptions)
      {
         ((ChartOptions)owner).Details(state);
      }

      while (true)
      {
         this.recordId = this.reader.ReadUInt16(this.buffer);
         ushort o = this.recordId;
         switch (o)
         {
         // Ids 10 and 574 end the read with an IOException instead of being skipped.
         case 10:
         case 574:
            throw new System.IO.IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
         case 2212:
            this.ReadBlobData(state);
            break;
         case 4103:
            this.ReadFillPattern(state.GetPresenter());
            hasLine = true;
            break;
         case 4105:
            this.ApplyColorRecords(state.GetLayout());
            break;
         case 4106:
            this.WriteFormatRecords(state.GetCanvas());
            hasArea = true;
            break;
         case 4107:
            this.ReadIndexValue(state.GetZoom());
            break;
         // The target of this record depends on the current owner type. A cell entry uses its
         // merge region and a point uses its adapter. ChartOptions keeps only byte 0 in flagByte.
         // Any other owner reaches ReadProtection with null, which skips 4 bytes.
         case 4108:
            if (owner is CellEntry)
            {
               this.ReadProtection(((CellEntry)owner).MergeRegion());
            }
            else if (owner is TabState)
            {
               this.ReadProtection(((TabState)owner).Adapter());
            }
            else if (owner is ChartOptions)
            {
               this.ReadPayload();
               this.flagByte = this.recordData[0];
            }
            else
            {
               this.ReadProtection((CellFormat3)null);
            }

            break;
         case 4147:
            depth++;
            this.WriteEndOfBlock();
            break;
         case 4148:
            // A point block that contained neither a line record (4103) nor an area record (4106)
            // gets automatic line formatting and an area colour of None before the block closes.
            if (isPoint && !hasArea && !hasLine)
            {
               state.GetPresenter().SetAutomatic(true);
               state.GetCanvas().ColorType(ColorKind.None);
            }

            this.WriteTerminator();
            depth--;
            if (depth == 0)
            {
               return;
            }

            break;
         case 4156:
            this.ReadValue(state.GetCanvas());
            break;
         case 4189:
            this.ReadFlags(state);
            break;
         case 4191:
            this.ReadBorderLines(state);
            break;
         case 4198:
            this.ReadTextRecords(state.GetCanvas());
            break;
         // Any id without a handler is passed over by reading its two-byte length and skipping
         // that many bytes, which keeps the stream aligned on the next id.
         default:
            this.recordLength = this.reader.ReadUInt16(this.buffer);
            this.reader.SkipBytes(this.recordLength);
            break;
         }
      }
   }

   /// <summary>
   /// Copies the blob that starts at offset 16 into state.Data. The length is the int at offset 20
   /// plus 8, clamped to the bytes left after offset 16. For example, with recordLength 40,
   /// available is 24: a stored 10 gives 18 bytes, while a stored -100 gives -92 and is clamped to
   /// 24.
   /// </summary>
   private void ReadBlobData(ViewState2 state)
   {
      this.ReadPayload();
      int available = Math.Max(0, this.recordLength - 16);
      int length = BitConverter.ToInt32(this.recordData, 20) + 8;
      if (length < 0 || length > available)
      {
         length = available;
      }

      state.Data = new byte[length];
      Array.Copy(this.recordData, 16, state.Data, 0, length);
   }

   /// <summary>
   /// Bits 0, 1 and 2 of byte 0 set locked, visible and suspended in that order, and each flag is
   /// set to either true or false.
   /// </summary>
   private void ReadFlags(ViewState2 state)
   {
      this.ReadPayload();
      state.SetLocked((this.recordData[0] & 1) != 0);
      state.SetVisible((this.recordData[0] & 2) != 0);
      state.SetSuspended((this.recordData[0] & 4) != 0);
   }

   /// <summary>
   /// Byte 0 chooses the shape family: 0 gives box or pyramid, and 1 gives cylinder or cone. Byte 1
   /// then chooses the variant, where 0 is plain, 1 is pointed and 2 is pointed to max. Any other
   /// pair leaves the state's target unchanged.
   /// </summary>
   private void ReadBorderLines(ViewState2 state)
   {
      this.ReadPayload();
      byte b = this.recordData[0];
      switch (b)
      {
      case 0:
         switch (this.recordData[1])
         {
         case 0:
            state.AssignTarget(TypeKind.Box);
            return;
         case 1:
            state.AssignTarget(TypeKind.Pyramid);
            return;
         case 2:
            state.AssignTarget(TypeKind.PyramidToMax);
            return;
         }

         break;
      case 1:
         switch (this.recordData[1])
         {
         case 0:
            state.AssignTarget(TypeKind.Cylinder);
            return;
         case 1:
            state.AssignTarget(TypeKind.Cone);
            return;
         case 2:
            state.AssignTarget(TypeKind.ConeToMax);
            return;
         }

         break;
      }
   }

   /// <summary>
   /// Only the bits that are set turn on their label flag, so a clear bit never turns a flag off.
   /// Bit values 1, 2, 16 and 32 map to value, percentage, category name and bubble size.
   /// </summary>
   private void ReadProtection(CellFormat3 labels)
   {
      if (labels == null)
      {
         this.reader.SkipBytes(4);
         return;
      }

      this.ReadPayload();
      bool flag = (this.recordData[0] & 1) != 0;
      if (flag)
      {
         labels.ApplyFlag(ShadowType.Value, flag);
      }

      bool flag2 = (this.recordData[0] & 2) != 0;
      if (flag2)
      {
         labels.ApplyFlag(ShadowType.Percentage, flag2);
      }

      bool flag3 = (this.recordData[0] & 16) != 0;
      if (flag3)
      {
         labels.ApplyFlag(ShadowType.CategoryName, flag3);
      }

      bool flag4 = (this.recordData[0] & 32) != 0;
      if (flag4)
      {
         labels.ApplyFlag(ShadowType.BubbleSize, flag4);
      }
   }

   private void ReadIndexOffset(CellEntry entry)
   {
      this.ReadPayload();
      this.sheetIndex = BitConverter.ToUInt16(this.recordData, 6);
   }

   /// <summary>
   /// Byte 2 is the character count, and a nonzero byte 3 means UTF-16. For example, count 5 with
   /// byte 3 set decodes 10 bytes from offset 4, while count 5 with byte 3 clear decodes 5 ASCII
   /// bytes.
   /// </summary>
   private string ReadString()
   {
      this.ReadPayload();
      byte b = this.recordData[2];
      if (b == 0)
      {
         return string.Empty;
      }

      if (this.recordData[3] != 0)
      {
         return System.Text.Encoding.Unicode.GetString(this.recordData, 4, 2 * b);
      }

      return System.Text.Encoding.ASCII.GetString(this.recordData, 4, b);
   }

   private void ReadCellData(CellEntry target)
   {
      this.ReadPayload();
      // num is the formula byte length at offset 6, and num2, at offset 4, becomes indexHint when
      // the formula is stored. A zero length exits before anything is built.
      int num = BitConverter.ToUInt16(this.recordData, 6);
      int num2 = BitConverter.ToUInt16(this.recordData, 4);
      if (num == 0)
      {
         return;
      }

      // The copy starts at offset 6, so array[0..1] holds the length itself and array[2] is the
      // first token. That token decides which ValueKind4 entries are loaded. A single-reference
      // token adds Formula only when the length is not 7, and a range token adds it only when the
      // length is not 11.
      byte[] array = new byte[num + 2];
      Array.Copy(this.recordData, 6, array, 0, num + 2);
      FormulaBase formula = WriterFactory.Create(this.Styles, this.context);
      switch (array[2])
      {
      case 57:
      case 89:
      case 121:
         formula.Load(ValueKind4.Name);
         break;
      case 58:
      case 60:
      case 90:
      case 92:
      case 122:
      case 124:
         formula.Load(ValueKind4.Reference);
         if (num != 7)
         {
            formula.Load(ValueKind4.Formula);
         }

         break;
      case 59:
      case 61:
      case 91:
      case 93:
      case 123:
      case 125:
         formula.Load(ValueKind4.Range);
         if (num != 11)
         {
            formula.Load(ValueKind4.Formula);
         }

         break;
      default:
         formula.Load(ValueKind4.Formula);
         break;
      }

      formula.Load(array);
      // Byte 0 chooses where the result goes. For 0, the raw byte array is stored as the value.
      // For 1, 2 and 3, the built formula becomes the main formula, the lower bound or the upper
      // bound, and only case 1 stores num2. Any other value discards the formula.
      switch (this.recordData[0])
      {
      case 0:
         target.CellValue(array);
         return;
      case 1:
         target.SetFormula(formula);
         target.indexHint = num2;
         return;
      case 2:
         target.SetLowerBoundFormula(formula);
         return;
      case 3:
         target.SetUpperBoundFormula(formula);
         return;
      }
   }

   private void ReadSheetFlags(ViewNode view)
   {
      this.ReadPayload();
      view.SetIsHidden((this.recordData[0] & 4) != 0);
      view.SetIsFixedCore((this.recordData[2] & 1) != 0);
   }

   private void ReadFontProperties(ChartElementFormat format)
   {
      this.ReadPayload();
      // The fill is turned off when byte 8 has bit 8 set, bit 4 clear and pattern byte 4 equal to
      // 5. In that case, or if the format was already unfilled, the border is not touched.
      if ((this.recordData[8] & 8) != 0 && (this.recordData[8] & 4) == 0 && this.recordData[4] == 5)
      {
         format.IsFilled(false);
      }

      if (!format.IsFilled())
      {
         return;
      }

      ElementRecord spr = format.Border();
      // If the auto bit (byte 8, bit 1) is set, the border keeps its current settings and none of
      // the style, weight or colour bytes are applied.
      bool isAuto = (this.recordData[8] & 1) != 0;
      if (isAuto)
      {
         return;
      }

      spr.aoko(BorderSide2.Solid);
      switch (this.recordData[4])
      {
      case 0:
         spr.aoko(BorderSide2.Solid);
         break;
      case 1:
         spr.aoko(BorderSide2.Dash);
         break;
      case 2:
         spr.aoko(BorderSide2.Dot);
         break;
      case 3:
         spr.aoko(BorderSide2.DashDot);
         break;
      case 4:
         spr.aoko(BorderSide2.DashDotDot);
         break;
      case 5:
         spr.SetVisible(false);
         break;
      case 6:
         spr.aoko(BorderSide2.DarkGray);
         break;
      case 7:
         spr.aoko(BorderSide2.MediumGray);
         break;
      case 8:
         spr.aoko(BorderSide2.LightGray);
         break;
      }

      // The weight codes 0, 1 and 2 map to narrow, medium and wide, and 255 maps to hairline. Any
      // other value leaves the weight unchanged.
      byte weight = this.recordData[6];
      switch (weight)
      {
      case 0:
         spr.aoko(SortOrder3.Narrow);
         break;
      case 1:
         spr.aoko(SortOrder3.Medium);
         break;
      case 2:
         spr.aoko(SortOrder3.Wide);
         break;
      default:
         if (weight == 255)
         {
            spr.aoko(SortOrder3.Hairline);
         }

         break;
      }

      // The colour is applied only when the palette index in byte 10 is below 64. It comes from
      // ReadRgbColor at offset 0, not from the palette.
      if (this.recordData[10] < 64)
      {
         spr.aokx(this.ReadRgbColor(this.recordData, 0));
      }
   }

   /// <summary>
   /// This reader uses the same byte layout as the border in ReadFontProperties, but the auto bit
   /// here sets the line to automatic and returns. A palette index below 64 takes its colour from
   /// the Styles palette through rgk().GetColor.
   /// </summary>
   private void ReadFillPattern(ElementRecord line)
   {
      this.ReadPayload();
      bool isAuto = (this.recordData[8] & 1) != 0;
      if (isAuto)
      {
         line.SetAutomatic(isAuto);
         return;
      }

      line.aoko(BorderSide2.Solid);
      byte weight = this.recordData[6];
      switch (weight)
      {
      case 0:
         line.aoko(SortOrder3.Narrow);
         break;
      case 1:
         line.aoko(SortOrder3.Medium);
         break;
      case 2:
         line.aoko(SortOrder3.Wide);
         break;
      default:
         if (weight == 255)
         {
            line.aoko(SortOrder3.Hairline);
         }

         break;
      }

      int colorIndex = this.recordData[10];
      if (colorIndex < 64)
      {
         line.aoko(this.Styles.rgk().GetColor(colorIndex));
      }

      // The pattern byte is applied last. Code 5 hides the line rather than setting a dash style,
      // and codes above 8 leave the Solid style set earlier.
      switch (this.recordData[4])
      {
      case 0:
         line.aoko(BorderSide2.Solid);
         return;
      case 1:
         line.aoko(BorderSide2.Dash);
         return;
      case 2:
         line.aoko(BorderSide2.Dot);
         return;
      case 3:
         line.aoko(BorderSide2.DashDot);
         return;
      case 4:
         line.aoko(BorderSide2.DashDotDot);
         return;
      case 5:
         line.SetVisible(false);
         return;
      case 6:
         line.aoko(BorderSide2.DarkGray);
         return;
      case 7:
         line.aoko(BorderSide2.MediumGray);
         return;
      case 8:
         line.aoko(BorderSide2.LightGray);
         return;
      }
   }

   /// <summary>
   /// The first ushort of the payload becomes the zoom level.
   /// </summary>
   private void ReadIndexValue(ZoomState zoom)
   {
      this.ReadPayload();
      zoom.SetLevel(BitConverter.ToUInt16(this.recordData, 0));
   }
}
