// Written from the callers on the .xls load path (RecordFactory, XlsWorkbook's reader and password code, the cell row
// storage): the HLINK and FILEPASS records (MS-XLS 2.4.140, 2.4.117), the RC4 encryption of a password-protected .xls
// stream (MS-OFFCRYPTO 2.3.6), the reader's workbook fields, and record members under the names their interfaces give them.
using System;
using System.Security.Cryptography;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

// HLINK: nothing reads its fields, so it keeps its data as read and writes it back.
[CLSCompliant(false)]
[RecordType(TBIFFRecord.HLink)]
internal class HLinkRecord : BiffRecordRaw
{
}

namespace MellaRio.Core.Parser.Biff_Records
{
    // FILEPASS: the kind of encryption of the stream and, for RC4, its salt, verifier and verifier hash.
    // The record keeps its data as read.
    [CLSCompliant(false)]
    [RecordType(TBIFFRecord.FilePass)]
    internal class FilePassRecord : BiffRecordRaw
    {
        private ushort encryptionType;
        private MellaRio.Core.Spreadsheet.EncryptionInfo standardBlock;

        // wEncryptionType 0: XOR obfuscation.
        public bool IsWeakEncryption => encryptionType == 0;

        // The RC4 header (version 1.1); null for XOR and for the CryptoAPI headers.
        public MellaRio.Core.Spreadsheet.EncryptionInfo StandardBlock => standardBlock;

        public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
        {
            base.ParseStructure(provider, offset, length, version);
            encryptionType = provider.ReadUInt16(offset);
            standardBlock = null;
            if (encryptionType == 1 && length >= 54
                && provider.ReadUInt16(offset + 2) == 1 && provider.ReadUInt16(offset + 4) == 1)
            {
                byte[] salt = new byte[16];
                byte[] verifier = new byte[16];
                byte[] verifierHash = new byte[16];
                provider.CopyTo(offset + 6, salt, 0, 16);
                provider.CopyTo(offset + 22, verifier, 0, 16);
                provider.CopyTo(offset + 38, verifierHash, 0, 16);
                standardBlock = new MellaRio.Core.Spreadsheet.EncryptionInfo(salt, verifier, verifierHash);
            }
        }
    }
}

namespace MellaRio.Core.Spreadsheet
{
    // The RC4 encryption header of FILEPASS: salt, encrypted verifier, encrypted verifier hash.
    internal class EncryptionInfo
    {
        private readonly byte[] salt;
        private readonly byte[] verifier;
        private readonly byte[] verifierHash;

        internal EncryptionInfo(byte[] salt, byte[] verifier, byte[] verifierHash)
        {
            this.salt = salt;
            this.verifier = verifier;
            this.verifierHash = verifierHash;
        }

        internal byte[] hid()
        {
            return salt;
        }

        internal byte[] hie()
        {
            return verifier;
        }

        internal byte[] hif()
        {
            return verifierHash;
        }
    }

    // What a handler of the password request of a protected .xls gives back: the password to try, or stop.
    internal class PasswordRequiredEventArgs : EventArgs
    {
        internal string NewPassword;

        internal bool StopParsing;
    }

    // RC4 with the MD5 key of the password and salt; the key changes every 1024 bytes of the stream (block number).
    internal class StandardEncryptor : Security.IDecryptor, IEncryptor
    {
        private const int BlockSize = 1024;
        private byte[] baseKey;

        public bool SetDecryptionInfo(byte[] salt, byte[] verifier, byte[] verifierHash, string password)
        {
            if (salt == null || verifier == null || verifierHash == null || password == null)
            {
                return false;
            }
            baseKey = DeriveKey(salt, password);
            byte[] state = CreateState(0);
            int i = 0;
            int j = 0;
            byte[] plainVerifier = (byte[])verifier.Clone();
            byte[] plainHash = (byte[])verifierHash.Clone();
            Apply(state, ref i, ref j, plainVerifier, 0, plainVerifier.Length);
            Apply(state, ref i, ref j, plainHash, 0, plainHash.Length);
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(plainVerifier);
            }
            for (int k = 0; k < 16; k++)
            {
                if (hash[k] != plainHash[k])
                {
                    return false;
                }
            }
            return true;
        }

        public void SetEncryptionInfo(byte[] salt, string password)
        {
            baseKey = DeriveKey(salt, password ?? "");
        }

        public void Decrypt(DataProvider provider, int offset, int length, long streamPosition)
        {
            Transform(provider, offset, length, streamPosition);
        }

        public void Encrypt(DataProvider provider, int offset, int length, long streamPosition)
        {
            Transform(provider, offset, length, streamPosition);
        }

        // The key stream at a stream position: the block's key, advanced by the position within the block.
        private void Transform(DataProvider provider, int offset, int length, long streamPosition)
        {
            byte[] data = new byte[length];
            provider.CopyTo(offset, data, 0, length);
            int done = 0;
            while (done < length)
            {
                long position = streamPosition + done;
                int inBlock = (int)(position % BlockSize);
                int count = Math.Min(length - done, BlockSize - inBlock);
                byte[] state = CreateState((uint)(position / BlockSize));
                int i = 0;
                int j = 0;
                Apply(state, ref i, ref j, new byte[inBlock], 0, inBlock);
                Apply(state, ref i, ref j, data, done, count);
                done += count;
            }
            provider.WriteBytes(offset, data, 0, length);
        }

        // H0 = MD5(password, UTF-16LE); H1 = MD5(16 x (first 5 bytes of H0 + salt)); its first 5 bytes are kept.
        private static byte[] DeriveKey(byte[] salt, string password)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] h0 = md5.ComputeHash(Encoding.Unicode.GetBytes(password));
                byte[] buffer = new byte[16 * (5 + salt.Length)];
                for (int k = 0, p = 0; k < 16; k++)
                {
                    Array.Copy(h0, 0, buffer, p, 5);
                    p += 5;
                    Array.Copy(salt, 0, buffer, p, salt.Length);
                    p += salt.Length;
                }
                byte[] key = new byte[5];
                Array.Copy(md5.ComputeHash(buffer), key, 5);
                return key;
            }
        }

        // The RC4 state for a block: key = MD5(key bytes + block number, little-endian).
        private byte[] CreateState(uint block)
        {
            byte[] input = new byte[9];
            Array.Copy(baseKey, input, 5);
            input[5] = (byte)block;
            input[6] = (byte)(block >> 8);
            input[7] = (byte)(block >> 16);
            input[8] = (byte)(block >> 24);
            byte[] key;
            using (MD5 md5 = MD5.Create())
            {
                key = md5.ComputeHash(input);
            }
            byte[] state = new byte[256];
            for (int k = 0; k < 256; k++)
            {
                state[k] = (byte)k;
            }
            for (int k = 0, j = 0; k < 256; k++)
            {
                j = (j + state[k] + key[k % key.Length]) & 0xFF;
                byte t = state[k];
                state[k] = state[j];
                state[j] = t;
            }
            return state;
        }

        private static void Apply(byte[] state, ref int i, ref int j, byte[] data, int start, int count)
        {
            for (int k = start; k < start + count; k++)
            {
                i = (i + 1) & 0xFF;
                j = (j + state[i]) & 0xFF;
                byte t = state[i];
                state[i] = state[j];
                state[j] = t;
                data[k] ^= state[(state[i] + state[j]) & 0xFF];
            }
        }
    }
}

// RkRecord's choice of conversion: the pointer form writes the high word as the second int of the double, which is
// its high half only on a little-endian machine.
internal partial class UnitConverter
{
    internal static bool tew()
    {
        return BitConverter.IsLittleEndian;
    }

    // The byte store of a row's cell records, over the workbook's heap (CellBlock2, RecordTableWriter). The managed
    // DataProvider keeps its bytes in a growing array, so the handle is not needed.
    internal static DataProvider CreateDataProvider(IntPtr heapHandle)
    {
        return new DataProvider();
    }
}

namespace MellaRio.Core.Spreadsheet
{
    // The workbook fields the .xls reader (ReadRecords, ParseStorage) sets and nothing else declares.
    public partial class XlsWorkbook
    {
        // The globals records of a pivot cache definition (MS-XLS 2.1.7.20.4, PIVOTCACHEDEFINITION: SXStreamID,
        // SXVS and the source records DConRef / DConName / DConBin); ReadRecords keeps them for BindPivotCaches.
        private static readonly TBIFFRecord[] bamn = new TBIFFRecord[]
        {
            TBIFFRecord.StreamId,
            TBIFFRecord.PivotSourceType,
            TBIFFRecord.DCONRef,
            TBIFFRecord.DCONNAME,
            TBIFFRecord.DCONBIN
        };

        // A WRITEPROTECT record was read.
        private bool bape;

        // The USESELFS record's flag.
        private bool banq;

        // The BOOKEXT record as read.
        private BiffRecordRaw bapw;

        // The storage holds a "User Selection" / a "PivotCache" stream.
        private bool banx;
        private bool bany;

        // The copy of the optional stream (ControlsStream).
        private System.IO.Stream bapy;

        // Set by the constructors.
        private string defaultName;
        private byte maxOutlineLevel;
        private bool useDefaultSettings;
        private int firstSheetIndex;
        private int lastSheetIndex;
        private bool isDirty;

        // The workbook's own copy of the default palette.
        private System.Collections.Generic.List<System.Drawing.Color> savedPalette;

        // The default palette is the workbook's default indexed colour list.
        private static System.Drawing.Color[] DefaultPaletteColors
        {
            get { return DefaultColors; }
        }
    }
}

// The formula records' tokens under the names of IPtgWriter (the record buffers read and replace them through it) and,
// for ARRAY, ISizeSetter.
internal partial class FormulaRecord
{
    public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] GetTokens()
    {
        return Tokens();
    }

    public void SetTokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens)
    {
        Tokens(tokens);
    }
}

internal partial class ArrayFormulaRecord
{
    public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Tokens()
    {
        return GetFormulaTokens();
    }

    public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] GetTokens()
    {
        return GetFormulaTokens();
    }

    public void SetTokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens)
    {
        SetFormulaTokens(tokens);
    }
}

internal partial class FormulaSubRecord
{
    public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] GetTokens()
    {
        return FormulaTokens;
    }

    public void SetTokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens)
    {
        FormulaTokens = tokens;
    }
}

// The LABEL cell's text as the value-record interface IValueHolder2 names it (its GetValue/SetValue).
internal partial class LabelRecord2
{
    object IValueHolder2.Value
    {
        get { return GetValue(); }
        set { SetValue(value); }
    }
}

// SHRFMLA's tokens and column bounds under the names ISizeSetter gives them (the record's own GetParsedTokens, GetFirstCol / GetLastCol).
internal partial class SharedFormulaRecord2
{
    public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Tokens()
    {
        return GetParsedTokens();
    }

    public int GetFirstColumn()
    {
        return GetFirstCol();
    }

    public void SetFirstColumn(int value)
    {
        SetFirstCol(value);
    }

    public int GetLastColumn()
    {
        return GetLastCol();
    }

    public void SetLastColumn(int value)
    {
        SetLastCol(value);
    }
}
