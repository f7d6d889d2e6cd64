using System;
using System.Text;
using System.Globalization;
internal class CellAddressHelper {
    public static string ToColumnLabel(int column) {
        char last = (char)(65 + column % 26);
        column /= 26;
        if (column == 0) {
            return last.ToString();
        }
        return string.Concat(((char)(64 + column)).ToString(), last.ToString());
    }
    public static int ParseIndex(string text) {
        return int.Parse(text) - 1;
    }
    public static string FormatRowNumber(int index) {
        return (index + 1).ToString();
    }
    internal static uint RotateLeft(uint value, byte shift) {
        return value << (shift & 31) | value >> (32 - shift & 31);
    }
    internal static int RotateLeftHash(int value, byte shift) {
        return RotateLeft((uint)value, shift).GetHashCode();
    }
    internal static ushort BoolToFlag(bool value) {
        return value ? ((ushort)1) : ((ushort)0);
    }
    public static byte[] ToByteArray(object[] values) {
        byte[] result = new byte[values.Length];
        int i = 0;
        while (i < values.Length) {
            result[i] = (byte)values[i];
            i++;
        }
        return result;
    }
    public static object[] ToObjectArray(byte[] values) {
        object[] result = new object[values.Length];
        System.Array.Copy((System.Array)values, 0, (System.Array)result, 0, values.Length);
        return result;
    }
    public static bool ArrayContains(System.Array array, object value) {
        return !(System.Array.IndexOf(array, value) == -1);
    }
    public static bool HasAnyBit(uint value, uint mask) {
        return !((value & mask) == 0u);
    }
    public static bool HasAnyFlag(ushort value, ushort mask) {
        return !((value & mask) == 0);
    }
    public static ushort ApplyFlag(ushort value, ushort flag, bool set) {
        if (set) {
            return (ushort)(value | flag);
        }
        return (ushort)(value & (ushort)~flag);
    }
    public static uint ReplaceBits(uint value, uint mask, uint bits) {
        value &= ~mask;
        value += bits & mask;
        return value;
    }
    public static ushort ReplaceMaskedBits(ushort value, ushort mask, ushort bits) {
        value &= (ushort)~mask;
        value += (ushort)(bits & mask);
        return value;
    }
    public static byte ApplyMaskedValue(byte value, byte mask, bool set) {
        value &= (byte)~mask;
        if (set) {
            value += mask;
        }
        return value;
    }
    public static string DecodeText(bool unicode, byte[] data, int offset, int length) {
        string text = string.Empty;
        if (unicode) {
            text = System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
        } else {
            text = System.Text.Encoding.ASCII.GetString(data, offset, length);
        }
        return text;
    }
    public static byte[] HexToBytes(string hex) {
        int count = GetHexByteCount(hex);
        byte[] result = new byte[count];
        for (int i = 0; i < count; i++) {
            result[i] = byte.Parse(hex.Substring(i * 3, 2), System.Globalization.NumberStyles.HexNumber, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        }
        return result;
    }
    public static int GetHexByteCount(string hex) {
        return hex.Length / 3 + 1;
    }
    public static string BytesToHex(byte[] data) {
        int capacity = System.Math.Max(data.Length * 3 - 1, 1);
        System.Text.StringBuilder builder = new System.Text.StringBuilder(capacity, capacity);
        for (int i = 0; i < data.Length; i++) {
            if (i > 0) {
                builder.Append(' ');
            }
            builder.AppendFormat(Spire.DataExport.Common.FormatsExport.b("", 4), (object)data[i]);
        }
        return builder.ToString();
    }
    private static int LetterToIndex(char letter) {
        int index = char.ToUpper(letter) - 65;
        if (index < 0 || index > 25) {
            throw new System.ArgumentOutOfRangeException(Spire.DataExport.Common.FormatsExport.b("", 6), (object)letter, Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 6)));
        }
        return index;
    }
    public static int ColumnNameToIndex(string name) {
        int index = -1;
        if (name.Length == 1) {
            index = LetterToIndex(name[0]);
        } else if (name.Length == 2) {
            index = (LetterToIndex(name[0]) + 1) * 26 + LetterToIndex(name[1]);
        }
        if (index < 0 || index > 255) {
            throw new System.ArgumentOutOfRangeException(Spire.DataExport.Common.FormatsExport.b("", 1), (object)name, Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 1)));
        }
        return index;
    }
}
