/*
 * Holds one formula cell record. Its fields are a cached result stored as a double, a format
 * index, calculation flags, a shared-formula index, the formula as both parsed tokens and raw
 * bytes, and, outside the 97-2003 layout, a first row and column. ReadRecord fills the fields in
 * layout order and then tries to parse the token bytes. WriteRecord first calls PrepareTokens, so
 * tokenBytes and tokenSize match the tokens for the target version, and then writes the same
 * layout back. Non-numeric results are packed into the double's bit pattern: EncodeResult builds
 * it, and the Is* predicates and BooleanByte read it. Static helpers read or patch single fields
 * of serialized bytes in place, and ConvertTokens rewrites jump offsets and areas when tokens move
 * between the two layouts.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)]
    internal partial class FormulaRecord : ChartCoordinateRecordBase, IPrioritized, ICloneable, IBiffRecord2, IBiffSerializable
    {
        #region Properties

        [System.Runtime.CompilerServices.SpecialName]
        public double Number()
        {
            return numberValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Number(double value)
        {
            numberValue = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public UInt16 XfIndex()
        {
            return xfIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void XfIndex(UInt16 value)
        {
            xfIndex = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool AlwaysCalc()
        {
            return alwaysCalc;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void AlwaysCalc(bool value)
        {
            alwaysCalc = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool RecalcOnLoad()
        {
            return recalcOnLoad;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void RecalcOnLoad(bool value)
        {
            recalcOnLoad = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool SharedFormula()
        {
            return sharedFormula;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SharedFormula(bool value)
        {
            sharedFormula = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Ptg[] Tokens()
        {
            return tokens;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Tokens(Ptg[] value)
        {
            tokens = value;

            // A null token list clears the raw bytes too, so GetSize and PrepareTokens then see no
            // formula.
            if (value != null)
            {
                int num;

                // The bytes are always encoded for the 2007 layout here; PrepareTokens re-encodes
                // them for the version actually being written.
                tokenBytes = FormulaUtil.baxs(value, out num, ExcelVersion.Version2007);

                tokenSize = (UInt16)num;
            }
            else
            {
                tokenBytes = null;
                tokenSize = 0;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int SharedIndex()
        {
            return sharedIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override int RecordSize()
        {
            // Returns a fixed 24 whatever the tokens or version; GetSize is the method that
            // accounts for both.
            return 14 + 10;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool Dirty()
        {
            return dirty;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Dirty(bool value)
        {
            dirty = value;
        }

        /// <summary>
        /// Returns the same raw double as Number, including the packed bit patterns of non-numeric
        /// results.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public double Value()
        {
            return numberValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsString()
        {
            ulong num = 0;
            num = (ulong)DoubleBits.anex(numberValue);

            // All four type predicates apply the same mask and differ only in the constant
            // compared, so at most one of them holds for a given value.
            return (num & 18446462598732841215u) == 18446462598732840961u;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsBoolean()
        {
            ulong num = 0;

            num = (ulong)DoubleBits.anex(numberValue);

            return (num & 18446462598732841215u) == 18446462598732840962u;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsError()
        {
            ulong num = 0;
            num = (ulong)DoubleBits.anex(numberValue);

            return (num & 18446462598732841215u) == 18446462598732840963u;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsNumber()
        {
            ulong num = 0;
            num = (ulong)DoubleBits.anex(numberValue);

            return (num & 18446462598732841215u) == 18446462598732840960u;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void ResetNumber(bool value)
        {
            // Restores the default result, whose bit pattern is built once in the static
            // constructor.
            numberValue = defaultNumber;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool HasStringFlag()
        {
            if (IsString())
            {
                long lResult = DoubleBits.anex(numberValue);
                // Bits 16 to 23 hold the byte that EncodeResult shifts in, so a string-typed
                // result counts as flagged when that byte is non-zero.
                lResult &= 0x0000ff0000;
                return (lResult > 0);
            }
            return false;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetBoolResult(bool value)
        {
            // Passing false makes EncodeResult put 1 rather than 2 in the low 16 bits, so this
            // writes the non-boolean tag.
            SetResult((byte) (value ? 0x01 : 0x00), false);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public byte BooleanByte()
        {
            if (IsBoolean())
            {
                long lResult = DoubleBits.anex(numberValue);
                lResult &= 0x0000ff0000;

                // Reverses EncodeResult: for a stored byte of 1 the masked value is 0x10000, and
                // shifting right by 16 gives 1 back.
                return (byte) (lResult >> 16);
            }
            else
                return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void BooleanByte(byte value)
        {
            // Here isBoolean is true, so the low 16 bits become 2, unlike SetBoolResult, which
            // passes false.
            SetResult(value, true);
        }

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Computes the shared default and empty bit patterns once; the unsigned literals are cast
        /// to long so they can be written with WriteInt64.
        /// </summary>
        static FormulaRecord()
        {
            ulong ulResult = 18446471231618678784ul;

            defaultNumberBits = (long)ulResult;
            defaultNumber = DoubleBits.anex(defaultNumberBits);

            ulResult = 18446465898945477895ul;
            emptyNumberBits = (long)ulResult;
        }

        public FormulaRecord()
        {
            // A 97-2003 read never sets firstRow, so for that layout the -1 set here survives.
            firstRow = -1;
        }

        #endregion

        #region Methods

        protected override void ReadRecord(DataProvider provider, int offset, ExcelVersion version)
        {
            numberValue = provider.ReadDouble(offset);
            offset += 8;

            xfIndex = provider.ReadUInt16(offset);

            // The three flags are read as single bits 3, 1 and 0 at the same offset as xfIndex,
            // matching the positions WriteRecord writes them to.
            sharedFormula = provider.ReadBit(offset, 3);
            recalcOnLoad = provider.ReadBit(offset, 1);
            alwaysCalc = provider.ReadBit(offset, 0);
            offset += 2;

            sharedIndex = provider.ReadInt32(offset);
            offset += 4;

            tokenSize = provider.ReadUInt16(offset);
            offset += 2;

            // The raw bytes are stored before parsing, so they remain available if ParseTokens
            // fails.
            tokenBytes = new byte[tokenSize];
            provider.ReadArray(offset, tokenBytes);

            ParseTokens(provider, offset, version);

            // The 97-2003 layout ends after the tokens; only later layouts carry firstRow and
            // firstCol.
            if (version == ExcelVersion.Version97to2003)
            {
                return;
            }

            offset += tokenSize;

            firstRow = provider.ReadInt32(offset);
            offset += 4;

            firstCol = provider.ReadInt32(offset);
        }

        protected override void WriteRecord(DataProvider provider, int offset, ExcelVersion version)
        {
            // This must run first, so that the tokenSize and tokenBytes written below match the
            // tokens for this version.
            PrepareTokens(version);

            provider.WriteDouble(offset, numberValue);
            offset += 8;

            provider.WriteUInt16(offset, xfIndex);

            provider.WriteBit(offset, sharedFormula, 3);
            provider.WriteBit(offset, recalcOnLoad, 1);
            provider.WriteBit(offset, alwaysCalc, 0);
            offset += 2;

            provider.WriteInt32(offset, sharedIndex);
            offset += 4;

            provider.WriteUInt16(offset, tokenSize);
            offset += 2;

            // With no tokens, only the zero size field is written and the offset does not advance.
            if (tokenSize > 0)
            {
                provider.WriteBytes(offset, tokenBytes, 0,
                                   tokenBytes.Length);
                offset += tokenBytes.Length;
            }

            if (version == ExcelVersion.Version97to2003)
            {
                return;
            }

            provider.WriteInt32(offset, firstRow);
            offset += 4;

            provider.WriteInt32(offset, firstCol);
        }

        private void ParseTokens(DataProvider provider, int offset, ExcelVersion version)
        {
            // Any decoding exception is swallowed. Tokens then keep their earlier value and
            // tokenBytes keeps the raw bytes, which PrepareTokens and GetSize fall back on.
            try
            {
                int iExtraRead = offset;
                int read;
                Tokens(FormulaUtil.baxs(provider, iExtraRead, tokenSize, out read, version));
            }
            catch (Exception)
            {
            }
        }

        private void PrepareTokens(ExcelVersion version)
        {
            int num;

            // There are three cases. A non-empty list is re-encoded. An empty list, or no list and
            // no bytes, clears both fields. A null list with raw bytes keeps those bytes, so an
            // unparsed formula is written back as it was read.
            if (tokens != null && tokens.Length > 0)
            {
                tokenBytes = FormulaUtil.baxs(Tokens(),
                                              out num,
                                              version);

                tokenSize = (UInt16)num;
            }
            else if (tokens != null || tokenBytes == null)
            {
                tokenBytes = null;
                tokenSize = 0;
            }

            // Dirty is cleared because the bytes now match the tokens.
            dirty = false;
        }

        private void SetResult(byte value, bool isBoolean)
        {
            numberValue = EncodeResult(value, isBoolean);
        }

        public override int GetSize(ExcelVersion version)
        {
            // Adds 22 bytes of fixed fields to the token size; when only raw bytes exist their
            // length is used, matching the PrepareTokens fallback.
            int num = 22 + (tokens == null && tokenBytes != null
                            ? tokenBytes.Length
                            : DataValidationRecord.GetPtgsSize(tokens, version, true));

            if (version != ExcelVersion.Version97to2003)
            {
                num += 12;
            }

            return num;
        }

        public static double EncodeResult(byte value, bool isBoolean)
        {
            // Shifts the constant left by 8, adds the byte, then shifts left by 16 and adds the
            // tag, leaving the byte in bits 16 to 23 and 1 or 2 in the low 16 bits.
            long lResult = 1099494850560L;

            lResult <<= 8;
            lResult += value;
            lResult <<= 16;
            lResult += (isBoolean ? 2 : 1);

            return DoubleBits.anex(lResult);
        }

        public static void WriteDefaultNumber(DataProvider provider, int offset, ExcelVersion version)
        {
            // In each static helper the number field lies at offset + 10, or at offset + 14 for
            // layouts other than 97-2003.
            if (version != ExcelVersion.Version97to2003)
            {
                offset += 4;
            }

            // Overwrites only the eight result bytes with the default pattern and leaves the
            // surrounding bytes untouched.
            provider.WriteInt64(offset + 10, defaultNumberBits);
        }

        public static void WriteEmptyNumber(DataProvider provider, int offset, ExcelVersion version)
        {
            if (version != ExcelVersion.Version97to2003)
            {
                offset += 4;
            }

            // Same as WriteDefaultNumber, but with the empty pattern from the static constructor.
            provider.WriteInt64(offset + 10, emptyNumberBits);
        }

        public static Ptg[] ReadTokens(DataProvider provider, int offset, ExcelVersion version)
        {
            int num;

            offset += 10;

            if (version != ExcelVersion.Version97to2003)
            {
                offset += 4;
            }

            // Skips the 8-byte number, the 2-byte format field and the 4-byte shared index (14
            // bytes) to reach the token size, in the same order ReadRecord uses.
            offset += 14;
            int countTokens = provider.ReadUInt16(offset);
            offset += 2;

            return FormulaUtil.baxs(provider, offset, countTokens,
                                    out num, version);
        }

        public static Int64 ReadRawNumber(DataProvider provider, int offset, ExcelVersion version)
        {
            offset += 10;

            if (version != ExcelVersion.Version97to2003)
            {
                offset += 4;
            }

            // Returns the raw bits rather than a double, so packed result tags can be compared as
            // integers.
            return provider.ReadInt64(offset);
        }

        public static double ReadNumber(DataProvider provider, int offset, ExcelVersion version)
        {
            offset += 10;

            if (version != ExcelVersion.Version97to2003)
            {
                offset += 4;
            }

            return provider.ReadDouble(offset);
        }

        public static void WriteNumber(DataProvider provider, int offset, ExcelVersion version,
                                      double value)
        {
            offset += 10;

            if (version != ExcelVersion.Version97to2003)
            {
                offset += 4;
            }

            provider.WriteDouble(offset, value);
        }

        internal static void SetRecalcFlags(DataProvider provider, int offset)
        {
            byte num;

            // Sets bits 0 and 1 and clears bit 3 of the byte at offset + 18; for example, a byte
            // of 0x08 becomes 0x03.
            num = provider.ReadByte(offset + 18);
            num |= 0x03;
            num &= 0xf7;
            provider.WriteByte(offset + 18, num);
        }

        public new object Clone()
        {
            // base.Clone supplies the remaining fields, and the token arrays are copied below so
            // the clone shares neither array with the original.
            FormulaRecord myClone = (FormulaRecord)base.Clone();

            if (tokenBytes != null)
            {
                int iLength;
                iLength = tokenBytes.Length;
                myClone.tokenBytes = new byte[iLength];

                int i = iLength - 1;

                while (i >= 0)
                {
                    myClone.tokenBytes[i] = tokenBytes[i];
                    i += -1;
                }
            }

            if (tokens != null)
            {
                int iLength = tokens.Length;

                myClone.tokens = new Ptg[iLength];

                int i = iLength - 1;

                while (i >= 0)
                {
                    // Each token is cloned too, because AdjustAttrOffsets and ConvertTokens change
                    // tokens in place.
                    myClone.tokens[i] =
                            (Ptg)tokens[i].Clone();

                    i += -1;
                }
            }

            myClone.firstRow = firstRow;
            myClone.firstCol = firstCol;

            return myClone;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Ptg[] TokenList()
        {
            return Tokens();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void TokenList(Ptg[] value)
        {
            Tokens(value);
        }

        public static void ConvertTokens(Ptg[] ptgArray,
                                             bool bDecodePtg)
        {
            if (ptgArray == null)
            {
                return;
            }

            // Works on the array in place; bDecodePtg true converts from the 2007 layout to
            // 97-2003, and false converts the other way.
            for (int iCurInd = 0; iCurInd < ptgArray.Length; iCurInd++)
            {
                AttrToken attrPtg = ptgArray[iCurInd] as AttrToken;

                if (attrPtg != null && (attrPtg.IsGoto || attrPtg.IsIf))
                {
                    AdjustAttrOffsets(ptgArray, iCurInd, bDecodePtg);
                }

                AreaPtg areaPtg = ptgArray[iCurInd] as AreaPtg;

                if (areaPtg != null)
                {
                    // The slot receives whatever ClampToSheet returns, which may be a different
                    // instance.
                    ptgArray[iCurInd] = areaPtg.ClampToSheet(bDecodePtg);
                }
            }
        }

        private static void AdjustAttrOffsets(Ptg[] ptgArray, int iAttrPtgInd,
                                       bool bDecodePtg)
        {
            ExcelVersion sourceVersion;
            ExcelVersion targetVersion;

            ushort sourceSize = 0;
            AttrToken attrPtg = (AttrToken)ptgArray[iAttrPtgInd];
            ushort jumpSize = attrPtg.Value;
            // At least one token must follow the attribute, because the loop reads ptgArray[i]
            // before it checks the distance.
            int i = iAttrPtgInd + 1;
            ushort targetSize = 0;

            if (bDecodePtg)
            {
                sourceVersion = ExcelVersion.Version2007;
                targetVersion = ExcelVersion.Version97to2003;
            }
            else
            {
                sourceVersion = ExcelVersion.Version97to2003;
                targetVersion = ExcelVersion.Version2007;
            }

            // Sums each following token's size in both layouts until the source sum reaches the
            // jump distance. For example, a jump of 7 over source sizes 3 and 5 stops after the
            // second token (3, then 8), with both tokens' target sizes summed.
            do
            {
                Ptg ptg = ptgArray[i];
                targetSize += (ushort)ptg.GetSize(targetVersion);
                sourceSize += (ushort)ptg.GetSize(sourceVersion);
                i++;
            }
            while (sourceSize < jumpSize);

            // An If stores the full target distance and a Goto one less; with target sizes 5 and
            // 9, an If gets 14 and a Goto gets 13.
            if (attrPtg.IsIf)
            {
                attrPtg.Value = targetSize;
            }
            else
            {
                attrPtg.Value = (ushort)(targetSize - 1);
            }
        }

        #endregion

    }
