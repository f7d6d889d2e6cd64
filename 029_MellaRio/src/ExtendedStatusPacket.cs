/// <summary>
/// Turns a range format into a 16-byte record body. The body holds a two-byte rule type (0xFFFF
/// when disabled), the row and column bounds, two level bytes, and three packed flag bytes. Byte 15
/// is left zero. Construct the record, then call WriteStatus, which replaces data on every call.
/// </summary>
internal class ExtendedStatusPacket : BiffRecord
{
        internal ExtendedStatusPacket()
        {
            recordId = 47;
        }
        internal void WriteStatus(RangeFormat format)
        {
            int num = 0;
            data = new byte[16];
            if (format.IsEnabled)
            {
                // Only the first two bytes of the converted value are copied, so on a
                // little-endian host just the low 16 bits are kept.
                System.Array.Copy(System.BitConverter.GetBytes(format.RuleType), 0, data, 0, 2);
            }
            else
            {
                data[0] = byte.MaxValue;
                data[1] = byte.MaxValue;
            }
            System.Array.Copy(System.BitConverter.GetBytes(format.StartRow), 0, data, 2, 2);
            // An EndRow above 4 is stored one lower. For example, EndRow 10 writes 9, while EndRow
            // 4 writes 4 unchanged.
            if (format.EndRow > 4)
            {
                System.Array.Copy(System.BitConverter.GetBytes(format.EndRow - 1), 0, data, 4, 2);
            }
            else
            {
                System.Array.Copy(System.BitConverter.GetBytes(format.EndRow), 0, data, 4, 2);
            }
            System.Array.Copy(System.BitConverter.GetBytes(format.StartColumn), 0, data, 6, 2);
            System.Array.Copy(System.BitConverter.GetBytes(format.EndColumn), 0, data, 8, 2);
            CellFormat7 style = format.ColorScale;
            if (format.Operand != null)
            {
                data[10] = (byte)format.Operand.Level;
                data[11] = (byte)format.Operand.IndentLevel;
                // Byte 12 packs the vertical alignment code in the low bits, the target code
                // shifted left by 3, and 64 for shrink.
                num |= ContentTypeCatalog.PatternTypeToAlternateCode(format.Operand.VerticalAlign);
                num |= (ContentTypeCatalog.PatternTypeToCode(format.Operand.Target) << 3);
                if (format.Operand.Shrink)
                {
                    num |= 64;
                }
                data[12] = (byte)num;
                // num is reset and reused for byte 13. Bits 1, 4 and 8 are set here, and bits 16
                // and 32 are added below from SecondOperand.
                num = 0;
                if (format.Operand.Underline)
                {
                    num |= 1;
                }
                if (format.Operand.Anchor == LockMode.Partial)
                {
                    num |= 4;
                }
                else if (format.Operand.Anchor == LockMode.Full)
                {
                    num |= 8;
                }
            }
            else
            {
                // Without an Operand, the same byte 12 and byte 13 layout comes from the
                // ColorScale style, and bytes 10 and 11 stay zero.
                num |= ContentTypeCatalog.PatternTypeToAlternateCode(style.VerticalAlignment());
                num |= (ContentTypeCatalog.PatternTypeToCode(style.Alignment()) << 3);
                data[12] = (byte)num;
                num = 0;
                if (style.IsUnderlined())
                {
                    num |= 1;
                }
                if (style.ReadingOrder() == LockMode.Partial)
                {
                    num |= 4;
                }
                else if (style.ReadingOrder() == LockMode.Full)
                {
                    num |= 8;
                }
            }
            if (format.SecondOperand != null)
            {
                if (format.SecondOperand.Enabled)
                {
                    num |= 16;
                }
                if (format.SecondOperand.Locked)
                {
                    num |= 32;
                }
            }
            else
            {
                // With no SecondOperand, bit 16 is set and bit 32 stays clear.
                num |= 16;
            }
            data[13] = (byte)num;
            num = 0;
            // The sense of byte 14 flips with IsEnabled. When enabled, a bit is set for each true
            // property. When disabled, a bit is set for each false one. The rank and bottom bits
            // (8 and 16) are written only in the disabled branch.
            if (format.IsEnabled)
            {
                if (format.StopIfTrue)
                {
                    num |= 1;
                }
                if (format.IsPercent)
                {
                    num |= 2;
                }
                if (format.IsText)
                {
                    num |= 4;
                }
                if (format.IsTimePeriod)
                {
                    num |= 32;
                }
            }
            else
            {
                if (!format.StopIfTrue)
                {
                    num |= 1;
                }
                if (!format.IsPercent)
                {
                    num |= 2;
                }
                if (!format.IsText)
                {
                    num |= 4;
                }
                if (!format.IsRank)
                {
                    num |= 8;
                }
                if (!format.IsBottom)
                {
                    num |= 16;
                }
                if (!format.IsTimePeriod)
                {
                    num |= 32;
                }
            }
            data[14] = (byte)num;
        }
    }
