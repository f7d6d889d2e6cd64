/*
 * Turns a text into a QR symbol and renders it as rows of '0' and '1' characters. GetMatrixText
 * stores the text, widening characters above 255 into single-byte characters, and then Encode
 * picks a data mode and the smallest version that fits. Encode builds the mode, count, data and
 * padding bit string, splits it into blocks with Reed–Solomon error-correction bytes and
 * interleaves them. It then places every fixed pattern and data module into the shared modules and
 * reservedModules grids. The mask is chosen by placing the symbol once per mask and scoring four
 * penalties, then placing it again with the winner.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GaldeVik;

internal class QrCodeGenerator : BarcodeWriterBase {
    /// <summary>
    /// Holds the text after EncodeByteData, so every character is at most 255 and counts as one
    /// byte in the byte-mode encoder and in the length checks.
    /// </summary>
    private string data;
    private int dataLength;
    /// <summary>
    /// Readonly, so the level read in the constructor stays fixed for the lifetime of the instance.
    /// </summary>
    private readonly QRCodeECL errorCorrectionLevel;
    /// <summary>
    /// Starts as the mode from ᜧ(). Encode overwrites it with the mode it actually used, so a later
    /// call starts from that mode rather than the initial one.
    /// </summary>
    private QRCodeDataMode dataMode;
    /// <summary>
    /// Stays 0 until Encode sets it. GetMatrixText indexes tables with version - 1, so it may read
    /// this field only after Encode succeeds.
    /// </summary>
    private int version;
    /// <summary>
    /// Both grids are indexed as [row].ᜁ(column) and have size entries. Cells set in
    /// reservedModules are skipped by data placement and by later fixed patterns.
    /// </summary>
    private ModuleColumn[] modules;
    private ModuleColumn[] reservedModules;

    internal QrCodeGenerator(BarcodeSettings settings) : base(settings) {
        version = 0;
        errorCorrectionLevel = QRCodeECL.L;
        errorCorrectionLevel = pn();
        dataMode = ᜧ();
    }

    private void SetData(string value) {
        // A null value leaves data and dataLength from any earlier call in place, so the following
        // Encode works on the previous text.
        if (value == null) {
            return;
        }
        // dataLength is taken after conversion, so for text with characters above 255 it counts
        // the encoded bytes rather than the original characters.
        data = EncodeByteData(value);
        dataLength = data.Length;
    }

    protected override string EncodeByteData(string text) {
        // Scans for any character above 255. If there is none, each character already fits one
        // byte and the text is returned unchanged.
        bool isSingleByte = true;
        foreach (char ch in text) {
            if (ch > 255) {
                isSingleByte = false;
                break;
            }
        }
        if (isSingleByte) {
            return text;
        }
        // Otherwise the text is converted to bytes with the encoding from ᜆ(), and each byte
        // becomes one character in 0–255; for example, a character encoded as two bytes yields two
        // characters.
        byte[] bytes = ᜆ().GetBytes(text);
        string result = "";
        foreach (byte value in bytes) {
            result = string.Concat(result, (char)value);
        }
        // Byte is handed to ᜇ().ᜀ only on this converted path, because the unchanged path returns
        // earlier.
        ᜇ().ᜀ(QRCodeDataMode.Byte);
        return result;
    }

    internal override void WriteMatrix() {
        ᜠ().ᜃ(ᜠ().agj());
    }

    internal override string GetMatrixText(string text) {
        // ᜄ(text) runs before SetData and Encode. The grid is read only when Encode returns true;
        // otherwise the result is an empty string.
        ᜄ(text);
        StringBuilder result = new StringBuilder();
        SetData(text);
        if (Encode()) {
            // size comes from ajf for the version Encode chose. Each row becomes size characters,
            // '1' for a set module, followed by '\n', so a size of 21 yields 21 lines of 21
            // digits.
            int size = QrTables.ajf[version - 1];
            for (int row = 0; row < size; row++) {
                for (int column = 0; column < size; column++) {
                    result.Append(modules[row].ᜁ(column) ? '1' : '0');
                }
                result.Append('\n');
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// Splits totalCodewords and dataCodewords over blockCount blocks, where the first blocks are
    /// one codeword shorter than the rest, and writes the sizes of block blockIndex into element 0
    /// of the two arrays. Example: 70 total, 46 data and 4 blocks give 2 long blocks. Short blocks
    /// are 17 total, 11 data and 6 EC; long blocks are 18, 12 and 6. Indexes 0 and 1 get 11 and 6,
    /// indexes 2 and 3 get 12 and 6.
    /// </summary>
    private static void ComputeBlockSizes(int totalCodewords, int dataCodewords, int blockCount, int blockIndex, int[] dataBytesInBlock, int[] ecBytesInBlock) {
        if (blockIndex >= blockCount) {
            throw new EncodingException(BarCodeFormatException.b("", 14));
        }
        // The remainder of total over blocks is the number of long blocks, each carrying one extra
        // data codeword.
        int longBlocks = totalCodewords % blockCount;
        int shortBlocks = blockCount - longBlocks;
        int shortTotal = totalCodewords / blockCount;
        int longTotal = shortTotal + 1;
        int shortData = dataCodewords / blockCount;
        int longData = shortData + 1;
        int shortEc = shortTotal - shortData;
        int longEc = longTotal - longData;
        // Each check throws EncodingException. The error-correction count must match in both kinds
        // of block, and the block sizes must add back up to totalCodewords.
        if (shortEc != longEc) {
            throw new EncodingException(BarCodeFormatException.b("", 14));
        }
        if (blockCount != shortBlocks + longBlocks) {
            throw new EncodingException(BarCodeFormatException.b("", 14));
        }
        if (totalCodewords != (shortData + shortEc) * shortBlocks + (longData + longEc) * longBlocks) {
            throw new EncodingException(BarCodeFormatException.b("", 14));
        }
        if (blockIndex < shortBlocks) {
            dataBytesInBlock[0] = shortData;
            ecBytesInBlock[0] = shortEc;
        } else {
            dataBytesInBlock[0] = longData;
            ecBytesInBlock[0] = longEc;
        }
    }

    /// <summary>
    /// Copies the data into an int array followed by ecCount zero slots and lets the encoder fill
    /// those slots. Only the filled slots are returned, as bytes, and dataBytes itself is not
    /// written. A new encoder is made on each call, so its generator cache starts from scratch.
    /// </summary>
    private static byte[] GenerateEcBytes(byte[] dataBytes, int ecCount) {
        int dataCount = dataBytes.Length;
        int[] toEncode = new int[dataCount + ecCount];
        for (int i = 0; i < dataCount; i++) {
            toEncode[i] = dataBytes[i];
        }
        new ReedSolomonEncoder().EncodeErrorCorrection(toEncode, ecCount);
        byte[] ecBytes = new byte[ecCount];
        for (int i = 0; i < ecCount; i++) {
            ecBytes[i] = (byte)toEncode[dataCount + i];
        }
        return ecBytes;
    }

    /// <summary>
    /// Rebuilds codeword bytes from the bit string, cuts them into blocks in order and computes
    /// error-correction bytes per block. Data bytes are appended round-robin, byte 0 of each block
    /// and then byte 1, followed by the error-correction bytes in the same way, each written as 8
    /// characters.
    /// </summary>
    private static void InterleaveWithEcBytes(StringBuilder bits, int totalCodewords, int dataCodewords, int blockCount, StringBuilder result) {
        // The bit string must round up to exactly dataCodewords bytes, so EncodeSegment's padding
        // has to be complete before this is called.
        if ((bits.Length + 7) / 8 != dataCodewords) {
            throw new EncodingException(BarCodeFormatException.b("", 13));
        }
        int dataOffset = 0;
        int maxDataBytes = 0;
        int maxEcBytes = 0;
        List<List<byte>> dataBlocks = new List<List<byte>>();
        List<List<byte>> ecBlocks = new List<List<byte>>();
        for (int block = 0; block < blockCount; block++) {
            int[] dataCount = new int[1];
            int[] ecCount = new int[1];
            ComputeBlockSizes(totalCodewords, dataCodewords, blockCount, block, dataCount, ecCount);
            BarPattern byteValues = new BarPattern();
            // Every 8 characters become one value. The whole string is reread for each block, and
            // dataOffset selects this block's slice.
            for (int offset = 0; offset < bits.Length; offset += 8) {
                byteValues.Add(QrCodeHelpers.ReadBitsValue(offset, 8, bits));
            }
            byte[] dataBytes = new byte[dataCount[0]];
            for (int i = 0; i < dataBytes.Length; i++) {
                dataBytes[i] = (byte)byteValues[dataOffset + i];
            }
            byte[] ecBytes = GenerateEcBytes(dataBytes, ecCount[0]);
            dataBlocks.Add(new List<byte>(dataBytes));
            ecBlocks.Add(new List<byte>(ecBytes));
            maxDataBytes = Math.Max(maxDataBytes, dataBytes.Length);
            maxEcBytes = Math.Max(maxEcBytes, ecBytes.Length);
            dataOffset += dataCount[0];
        }
        // Blocks shorter than the current index are skipped. For example, with data blocks of 11,
        // 11, 12 and 12 bytes, the twelfth round emits bytes only from the last two blocks.
        for (int i = 0; i < maxDataBytes; i++) {
            for (int block = 0; block < dataBlocks.Count; block++) {
                byte[] blockBytes = dataBlocks[block].ToArray();
                if (i < blockBytes.Length) {
                    result.Append(BitStringFormatter.ᜀ(blockBytes[i], 8));
                }
            }
        }
        for (int i = 0; i < maxEcBytes; i++) {
            for (int block = 0; block < ecBlocks.Count; block++) {
                byte[] blockBytes = ecBlocks[block].ToArray();
                if (i < blockBytes.Length) {
                    result.Append(BitStringFormatter.ᜀ(blockBytes[i], 8));
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the text cannot be placed. Exceptions from the interleave and placement
    /// steps are caught and also reported as false, while those thrown by ValidateInput and the
    /// version check escape to the caller.
    /// </summary>
    private bool Encode() {
        bool fits = true;
        // The mode from the previous call is tried first. If the text does not fit it, detection
        // is rerun with Auto, which always sets fits to true.
        dataMode = QrCodeHelpers.DetermineDataMode(data, dataMode, ref fits);
        if (!fits) {
            dataMode = QrCodeHelpers.DetermineDataMode(data, QRCodeDataMode.Auto, ref fits);
        }
        if (!fits) {
            return false;
        }
        // GetSegmentBitCount returns the first version from 1 to 40 whose data capacity holds the
        // segment, or 41 when none does; the range check below turns 41 into an exception.
        version = QrCodeHelpers.GetSegmentBitCount(dataMode, dataLength, errorCorrectionLevel);
        // Length limits are checked before the version range, so an overlong text fails with
        // ValidateInput's message when its limit is exceeded.
        QrCodeHelpers.ValidateInput(dataMode, errorCorrectionLevel, data);
        if (version > 40 || version < 1) {
            throw new sprី(BarCodeFormatException.b("", 8));
        }
        StringBuilder dataBits = QrCodeHelpers.EncodeSegment(dataMode, version, errorCorrectionLevel, data);
        // The two table values are added to give the block count passed to the interleaver.
        int firstGroupBlocks = QrTables.ᜄ[version - 1][(int)errorCorrectionLevel];
        int secondGroupBlocks = QrTables.ᜅ[version - 1][(int)errorCorrectionLevel];
        int size = QrTables.ajf[version - 1];
        // Both grids are recreated at the new size on every call, so matrices from earlier calls
        // are not reused.
        modules = new ModuleColumn[size];
        reservedModules = new ModuleColumn[size];
        for (int i = 0; i < size; i++) {
            modules[i] = new ModuleColumn(size);
            reservedModules[i] = new ModuleColumn(size);
        }
        bool success;
        try {
            StringBuilder finalBits = new StringBuilder();
            // ajj supplies the total codeword count, and subtracting the ᜃ entry gives the data
            // codewords, the same figures EncodeSegment padded to.
            InterleaveWithEcBytes(dataBits, QrTables.ᜀ.ᜁ().ajj(version, errorCorrectionLevel), QrTables.ᜀ.ᜁ().ajj(version, errorCorrectionLevel) - QrTables.ᜃ[version - 1][(int)errorCorrectionLevel], firstGroupBlocks + secondGroupBlocks, finalBits);
            // ChooseMaskPattern leaves the grids holding its last trial, so the symbol is placed
            // once more with the winning mask.
            int maskPattern = ChooseMaskPattern(finalBits, errorCorrectionLevel, version, modules, reservedModules);
            QrCodeHelpers.PlaceAllModules(finalBits, errorCorrectionLevel, version, maskPattern, modules, reservedModules);
            success = true;
        } catch (Exception) {
            success = false;
        }
        return success;
    }

    /// <summary>
    /// Places the symbol with each of the eight masks into the given grids and sums the four
    /// penalty scores. The strict comparison keeps the lowest-numbered mask on a tie, and the grids
    /// end up holding mask 7, not the winner.
    /// </summary>
    private static int ChooseMaskPattern(StringBuilder bits, QRCodeECL level, int version, ModuleColumn[] matrix, ModuleColumn[] reserved) {
        int minPenalty = int.MaxValue;
        int bestPattern = -1;
        for (int maskPattern = 0; maskPattern < 8; maskPattern++) {
            QrCodeHelpers.PlaceAllModules(bits, level, version, maskPattern, matrix, reserved);
            int penalty = 0;
            penalty += QrCodeHelpers.ComputeAdjacentPenalty(matrix);
            penalty += QrCodeHelpers.ComputeBlockPenalty(matrix);
            penalty += QrCodeHelpers.ComputeFinderPenalty(matrix);
            penalty += QrCodeHelpers.ComputeBalancePenalty(matrix);
            if (penalty < minPenalty) {
                minPenalty = penalty;
                bestPattern = maskPattern;
            }
        }
        return bestPattern;
    }

    /// <summary>
    /// Caches generator polynomials by degree in a list that starts with the constant polynomial 1;
    /// entry d is built from entry d - 1.
    /// </summary>
    private class ReedSolomonEncoder {
        private readonly List<GfPolynomial> cachedGenerators;
        private readonly GaloisField field = GaloisField.apg;

        internal ReedSolomonEncoder() {
            List<GfPolynomial> generators = new List<GfPolynomial>();
            int[] one = new int[1];
            one[0] = 1;
            generators.Add(new GfPolynomial(one));
            cachedGenerators = generators;
        }

        /// <summary>
        /// Extends the cache up to degree by multiplying the last entry (with ᜀ) by the two-term
        /// polynomial with coefficients 1 and field.ᜂ(d - 1). A degree that is already built is
        /// returned directly.
        /// </summary>
        private GfPolynomial BuildGenerator(int degree) {
            if (degree >= cachedGenerators.Count) {
                GfPolynomial last = cachedGenerators[cachedGenerators.Count - 1];
                for (int d = cachedGenerators.Count; d <= degree; d++) {
                    int[] coefficients = new int[2];
                    coefficients[0] = 1;
                    coefficients[1] = field.ᜂ(d - 1);
                    GfPolynomial next = last.ᜀ(new GfPolynomial(coefficients));
                    cachedGenerators.Add(next);
                    last = next;
                }
            }
            return cachedGenerators[degree];
        }

        /// <summary>
        /// Takes the first toEncode.Length - ecCount values as the data polynomial. The remainder
        /// against the generator of degree ecCount is computed through ᜀ(ecCount, 1) and element 1
        /// of ᜁ's result, then written into the last ecCount slots.
        /// </summary>
        internal void EncodeErrorCorrection(int[] toEncode, int ecCount) {
            int dataCount = toEncode.Length - ecCount;
            GfPolynomial generator = BuildGenerator(ecCount);
            int[] infoCoefficients = new int[dataCount];
            Array.Copy(toEncode, 0, infoCoefficients, 0, dataCount);
            GfPolynomial info = new GfPolynomial(field, infoCoefficients);
            info = info.ᜀ(ecCount, 1);
            GfPolynomial remainder = info.ᜁ(generator)[1];
            int[] coefficients = remainder.ᜂ();
            // A remainder with fewer coefficients than ecCount is right-aligned behind leading
            // zeros; for example, 8 coefficients for 10 slots gives two zeros and then the 8
            // values.
            int zeroCount = ecCount - coefficients.Length;
            for (int i = 0; i < zeroCount; i++) {
                toEncode[dataCount + i] = 0;
            }
            Array.Copy(coefficients, 0, toEncode, dataCount + zeroCount, coefficients.Length);
        }
    }

    private static class QrCodeHelpers {
        /// <summary>
        /// Throws sprី when the text is longer than the limit for its mode and level. Null or empty
        /// text, and modes or levels outside the switch, pass without a check.
        /// </summary>
        internal static void ValidateInput(QRCodeDataMode mode, QRCodeECL level, string text) {
            if (text == null) {
                return;
            }
            if (text == "") {
                return;
            }
            int capacity = 0;
            switch (mode) {
            case QRCodeDataMode.Numeric:
                switch (level) {
                case QRCodeECL.L:
                    capacity = 7089;
                    break;
                case QRCodeECL.M:
                    capacity = 5596;
                    break;
                case QRCodeECL.Q:
                    capacity = 3993;
                    break;
                case QRCodeECL.H:
                    capacity = 3057;
                    break;
                }
                break;
            case QRCodeDataMode.AlphaNumber:
                switch (level) {
                case QRCodeECL.L:
                    capacity = 4296;
                    break;
                case QRCodeECL.M:
                    capacity = 3391;
                    break;
                case QRCodeECL.Q:
                    capacity = 2420;
                    break;
                case QRCodeECL.H:
                    capacity = 1852;
                    break;
                }
                break;
            // Auto shares the byte-mode limits.
            case QRCodeDataMode.Auto:
            case QRCodeDataMode.Byte:
                switch (level) {
                case QRCodeECL.L:
                    capacity = 2953;
                    break;
                case QRCodeECL.M:
                    capacity = 2331;
                    break;
                case QRCodeECL.Q:
                    capacity = 1663;
                    break;
                case QRCodeECL.H:
                    capacity = 1273;
                    break;
                }
                break;
            default:
                return;
            }
            if (capacity == 0) {
                return;
            }
            // The message is formatted with the mode, the level, the actual length and the limit,
            // in that order.
            if (text.Length > capacity) {
                string format = BarCodeFormatException.b("", 9);
                string message = string.Format(format, mode, level, text.Length, capacity);
                throw new sprី(message);
            }
        }

        /// <summary>
        /// Builds the data bit string from '0' and '1' characters: a 4-bit mode value, the
        /// character count, the payload for the mode, a terminator, zero fill to a byte boundary,
        /// then alternating pad strings until the data codeword count for the version and level is
        /// reached.
        /// </summary>
        internal static StringBuilder EncodeSegment(QRCodeDataMode mode, int version, QRCodeECL level, string text) {
            StringBuilder bits = new StringBuilder();
            bits.Append(BitStringFormatter.ᜀ((int)mode, 4));
            // The count width comes from the aje table via GetCountIndicatorLength, while version
            // selection used GetCharacterCountBits. Both must give the same width for the chosen
            // version, or the segment may not fit as computed.
            bits.Append(BitStringFormatter.ᜀ(text.Length, GetCountIndicatorLength(version, mode)));
            if (mode == QRCodeDataMode.Numeric) {
                bits.Append(EncodeNumeric(text));
            } else if (mode == QRCodeDataMode.AlphaNumber) {
                bits.Append(EncodeAlphanumeric(text));
            } else {
                bits.Append(EncodeBytes(text));
            }
            // remaining is the number of free bits. With fewer than 4 free, only zeros fill the
            // gap; otherwise the string from b("", 1) is appended as the terminator.
            int remaining = (QrTables.ᜀ.ᜁ().ajj(version, level) - QrTables.ᜃ[version - 1][(int)level]) * 8 - bits.Length;
            if (remaining < 4) {
                while (remaining > 0) {
                    bits.Append('0');
                    remaining--;
                }
            } else {
                bits.Append(BarCodeFormatException.b("", 1));
            }
            // Pads with zeros up to a multiple of 8; for example, 43 bits get 5 zeros to become
            // 48. When partialBits is 0 the loop body never runs.
            int partialBits = bits.Length % 8;
            for (int i = 0; partialBits > 0 & i < 8 - partialBits; i++) {
                bits.Append('0');
            }
            int dataCodewords = QrTables.ᜀ.ᜁ().ajj(version, level) - QrTables.ᜃ[version - 1][(int)level];
            int usedCodewords = bits.Length / 8;
            string[] padBytes = new string[2];
            padBytes[0] = BarCodeFormatException.b("", 1);
            padBytes[1] = BarCodeFormatException.b("", 1);
            // Pads until dataCodewords bytes are used, taking padBytes[0] and padBytes[1] in turn.
            for (int i = 0; i < dataCodewords - usedCodewords; i++) {
                bits.Append(padBytes[i % 2]);
            }
            return bits;
        }

        /// <summary>
        /// Returns a version. For each version from 1 it counts mode, count and payload bits, and
        /// stops at the first whose data codewords times 8 hold them. Example: 8 digits at version
        /// 1 need 4 + 10 + 20 + 7 = 41 bits. If no version fits, the loop ends with version at 41.
        /// </summary>
        internal static int GetSegmentBitCount(QRCodeDataMode mode, int length, QRCodeECL level) {
            int version;
            for (version = 1; version <= 40; version++) {
                int bitCount = 4 + GetCharacterCountBits(mode, version);
                if (mode == QRCodeDataMode.Numeric) {
                    // Digits cost 10 bits per group of three, plus 4 for one leftover digit or 7
                    // for two.
                    bitCount += 10 * (length / 3);
                    if (length % 3 == 1) {
                        bitCount += 4;
                    } else if (length % 3 == 2) {
                        bitCount += 7;
                    }
                } else if (mode == QRCodeDataMode.AlphaNumber) {
                    // A pair of characters costs 11 bits and a leftover character 6; any other
                    // mode costs 8 bits per character.
                    bitCount += 11 * (length / 2) + 6 * (length % 2);
                } else {
                    bitCount += 8 * length;
                }
                int totalCodewords = QrTables.ᜀ.ᜁ().ajj(version, level);
                int ecCodewords = QrTables.ᜃ[version - 1][(int)level];
                if ((totalCodewords - ecCodewords) * 8 >= bitCount) {
                    return version;
                }
            }
            return version;
        }

        /// <summary>
        /// fits is reset to true and cleared only when a requested Numeric or AlphaNumber mode
        /// rejects the text. Auto picks Numeric if ᜁ accepts the text, else AlphaNumber if ᜀ(text,
        /// false) does, else Byte. A requested Byte mode is returned without a check.
        /// </summary>
        internal static QRCodeDataMode DetermineDataMode(string text, QRCodeDataMode requested, ref bool fits) {
            QRCodeDataMode mode = requested;
            fits = true;
            if (mode == QRCodeDataMode.Auto) {
                if (BitStringFormatter.ᜁ(text)) {
                    mode = QRCodeDataMode.Numeric;
                } else if (BitStringFormatter.ᜀ(text, false)) {
                    mode = QRCodeDataMode.AlphaNumber;
                } else {
                    mode = QRCodeDataMode.Byte;
                }
            } else if (mode == QRCodeDataMode.Numeric) {
                if (!BitStringFormatter.ᜁ(text)) {
                    fits = false;
                }
            } else if (mode == QRCodeDataMode.AlphaNumber) {
                if (!BitStringFormatter.ᜀ(text, false)) {
                    fits = false;
                }
            }
            return mode;
        }

        /// <summary>
        /// Reads count '0'/'1' characters from start as a big-endian number, subtracting 48, the
        /// code of '0'; for example, "00000101" gives 5.
        /// </summary>
        internal static int ReadBitsValue(int start, int count, StringBuilder bits) {
            int value = 0;
            for (int i = 0; i < count; i++) {
                value = value * 2 + (bits[start + i] - 48);
            }
            return value;
        }

        /// <summary>
        /// Picks a row in aje by version band (1–9 gives 0, 10–26 gives 1, anything else 2) and a
        /// column by mode (Numeric 0, AlphaNumber 1, others 2).
        /// </summary>
        private static int GetCountIndicatorLength(int version, QRCodeDataMode mode) {
            int row = 2;
            int column = 2;
            if (version >= 1 && version <= 9) {
                row = 0;
            } else if (version >= 10 && version <= 26) {
                row = 1;
            }
            if (mode == QRCodeDataMode.Numeric) {
                column = 0;
            } else if (mode == QRCodeDataMode.AlphaNumber) {
                column = 1;
            }
            return QrTables.aje[row][column];
        }

        /// <summary>
        /// Returns 0 outside versions 1–40, which leaves only the 4 mode bits in the estimate.
        /// </summary>
        private static int GetCharacterCountBits(QRCodeDataMode mode, int version) {
            if (version >= 1 && version <= 9) {
                if (mode == QRCodeDataMode.Numeric) {
                    return 10;
                }
                if (mode == QRCodeDataMode.AlphaNumber) {
                    return 9;
                }
                return 8;
            }
            if (version >= 10 && version <= 26) {
                if (mode == QRCodeDataMode.Numeric) {
                    return 12;
                }
                if (mode == QRCodeDataMode.AlphaNumber) {
                    return 11;
                }
                return 16;
            }
            if (version >= 27 && version <= 40) {
                if (mode == QRCodeDataMode.Numeric) {
                    return 14;
                }
                if (mode == QRCodeDataMode.AlphaNumber) {
                    return 13;
                }
                return 16;
            }
            return 0;
        }

        /// <summary>
        /// Packs digits three at a time into 10 bits, a trailing pair into 7 and a single digit
        /// into 4, each digit's value being its code minus 48. For example, "12345" gives 123 in 10
        /// bits and then 45 in 7 bits.
        /// </summary>
        private static StringBuilder EncodeNumeric(string text) {
            int index = 0;
            int length = text.Length;
            StringBuilder bits = new StringBuilder();
            while (index < length) {
                int value;
                if (index + 2 < length) {
                    value = (text[index] - 48) * 100 + (text[index + 1] - 48) * 10 + (text[index + 2] - 48);
                    bits.Append(BitStringFormatter.ᜀ(value, 10));
                    index += 3;
                } else if (index + 1 < length) {
                    value = (text[index] - 48) * 10 + (text[index + 1] - 48);
                    index += 2;
                    bits.Append(BitStringFormatter.ᜀ(value, 7));
                } else {
                    value = text[index] - 48;
                    index++;
                    bits.Append(BitStringFormatter.ᜀ(value, 4));
                }
            }
            return bits;
        }

        /// <summary>
        /// Encodes each pair as first value × 45 + second value in 11 bits and an odd last
        /// character alone in 6 bits, with values looked up in ᜂ by character code.
        /// </summary>
        private static StringBuilder EncodeAlphanumeric(string text) {
            int index = 0;
            int length = text.Length;
            StringBuilder bits = new StringBuilder();
            while (index < length) {
                int value;
                if (index + 1 >= length) {
                    value = QrTables.ᜂ[text[index]];
                    index++;
                    bits.Append(BitStringFormatter.ᜀ(value, 6));
                } else {
                    value = QrTables.ᜂ[text[index]] * 45 + QrTables.ᜂ[text[index + 1]];
                    index += 2;
                    bits.Append(BitStringFormatter.ᜀ(value, 11));
                }
            }
            return bits;
        }

        /// <summary>
        /// Each character code becomes 8 bits, which holds because data never contains characters
        /// above 255.
        /// </summary>
        private static StringBuilder EncodeBytes(string text) {
            StringBuilder bits = new StringBuilder();
            for (int i = 0; i < text.Length; i++) {
                bits.Append(BitStringFormatter.ᜀ(text[i], 8));
            }
            return bits;
        }

        /// <summary>
        /// Appends one string per position counted by first.ᜀ(). The branch depends on whether
        /// first has the module set, else second, else neither.
        /// </summary>
        internal static string DescribeModuleDifferences(ModuleColumn first, ModuleColumn second) {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < first.ᜀ(); i++) {
                if (first.ᜁ(i)) {
                    result.Append(BarCodeFormatException.b("", 8));
                } else if (second.ᜁ(i)) {
                    result.Append(BarCodeFormatException.b("", 8));
                } else {
                    result.Append(BarCodeFormatException.b("", 8));
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Clears both grids, draws the fixed patterns, writes the two format copies and, from
        /// version 7, the version blocks. It then fills every unreserved cell with masked data bits
        /// in zigzag order. The fixed patterns must come first because data placement skips
        /// reserved cells.
        /// </summary>
        internal static void PlaceAllModules(StringBuilder bits, QRCodeECL level, int version, int maskPattern, ModuleColumn[] matrix, ModuleColumn[] reserved) {
            int count = matrix.Length;
            for (int i = 0; i < count; i++) {
                matrix[i].ᜀ(false);
                reserved[i].ᜀ(false);
            }
            EmbedBasicPatterns(matrix, reserved);
            EmbedDarkModule(matrix, reserved);
            EmbedAlignmentPatterns(version, matrix, reserved);
            EmbedTimingPatterns(matrix, reserved);
            int size = matrix.Length;
            StringBuilder formatBits = new StringBuilder();
            AppendFormatInfo(level, maskPattern, formatBits);
            // The 15 format bits are taken last to first. Copy one goes to the (column, row) pairs
            // in ᜊ. Copy two goes to column 8, rows size-7 to size-1, for bits 8 and up, and to
            // row 8, columns size-1 down to size-8, for bits 0–7.
            for (int i = 0; i < formatBits.Length; i++) {
                int bit = formatBits[formatBits.Length - 1 - i];
                int column = QrTables.ᜊ[i][0];
                int row = QrTables.ᜊ[i][1];
                SetModule(matrix, reserved, bit, row, column);
                if (i >= 8) {
                    SetModule(matrix, reserved, bit, size - 7 + (i - 8), 8);
                } else {
                    SetModule(matrix, reserved, bit, 8, size - i - 1);
                }
            }
            // The 18 version bits are read from the last index down. Each goes to two mirrored
            // places, row size-11+j column i and row i column size-11+j, forming two 3×6 blocks.
            if (version >= 7) {
                StringBuilder versionBits = new StringBuilder();
                AppendVersionInfo(version, versionBits);
                int versionIndex = 17;
                for (int i = 0; i < 6; i++) {
                    for (int j = 0; j < 3; j++) {
                        int bit = versionBits[versionIndex];
                        versionIndex--;
                        SetModule(matrix, reserved, bit, size - 11 + j, i);
                        SetModule(matrix, reserved, bit, i, size - 11 + j);
                    }
                }
            }
            // Data walks column pairs from the right edge, moving up first and reversing at each
            // edge. Column 6 is skipped, so the pairs after it are 5/4, 3/2 and 1/0. Once the bits
            // run out, the remaining cells get 0 before masking.
            int bitIndex = 0;
            int direction = -1;
            int columnPair = size - 1;
            int currentRow = size - 1;
            while (columnPair > 0) {
                if (columnPair == 6) {
                    columnPair--;
                }
                while (currentRow >= 0 && currentRow < size) {
                    for (int i = 0; i < 2; i++) {
                        int column = columnPair - i;
                        if (reserved[currentRow].ᜁ(column)) {
                            continue;
                        }
                        int bit;
                        if (bitIndex < bits.Length) {
                            bit = bits[bitIndex];
                            bitIndex++;
                        } else {
                            bit = 0;
                        }
                        // A mask of -1 leaves bits unmasked. Otherwise the bit is flipped wherever
                        // the pattern's condition on row and column holds; for example, mask 0
                        // flips cells where row + column is even.
                        if (maskPattern != -1) {
                            bool invert;
                            switch (maskPattern) {
                            case 0:
                                invert = (currentRow + column) % 2 == 0;
                                break;
                            case 1:
                                invert = currentRow % 2 == 0;
                                break;
                            case 2:
                                invert = column % 3 == 0;
                                break;
                            case 3:
                                invert = (currentRow + column) % 3 == 0;
                                break;
                            case 4:
                                invert = (currentRow / 2 + column / 3) % 2 == 0;
                                break;
                            case 5:
                                invert = currentRow * column % 2 + currentRow * column % 3 == 0;
                                break;
                            case 6:
                                invert = (currentRow * column % 2 + currentRow * column % 3) % 2 == 0;
                                break;
                            default:
                                invert = (currentRow * column % 3 + (currentRow + column) % 2) % 2 == 0;
                                break;
                            }
                            bit ^= invert ? 1 : 0;
                        }
                        SetModule(matrix, reserved, bit, currentRow, column);
                    }
                    currentRow += direction;
                }
                direction = -direction;
                currentRow += direction;
                columnPair -= 2;
            }
        }

        /// <summary>
        /// Appends 6 version bits, then a 12-bit remainder from CalculateBchCode with 7973 as the
        /// polynomial, 18 characters in all.
        /// </summary>
        private static void AppendVersionInfo(int version, StringBuilder target) {
            target.Append(BitStringFormatter.ᜀ(version, 6));
            int bchCode = CalculateBchCode(version, 7973);
            target.Append(BitStringFormatter.ᜀ(bchCode, 12));
        }

        /// <summary>
        /// Builds 15 format bits: 5 bits of the level code OR the mask number, then a 10-bit
        /// remainder with 1335 as the polynomial, then each bit XORed with the 15-bit form of
        /// 21522. Example: level M with mask 0 gives value 0 and remainder 0, so the result is just
        /// the bits of 21522.
        /// </summary>
        private static void AppendFormatInfo(QRCodeECL level, int maskPattern, StringBuilder target) {
            int levelBits;
            switch (level) {
            case QRCodeECL.L:
                levelBits = 8;
                break;
            case QRCodeECL.M:
                levelBits = 0;
                break;
            case QRCodeECL.Q:
                levelBits = 24;
                break;
            // Any level other than L, M and Q, including H, uses 16.
            default:
                levelBits = 16;
                break;
            }
            int formatValue = levelBits | maskPattern;
            target.Append(BitStringFormatter.ᜀ(formatValue, 5));
            int bchCode = CalculateBchCode(formatValue, 1335);
            target.Append(BitStringFormatter.ᜀ(bchCode, 10));
            StringBuilder maskBits = new StringBuilder();
            maskBits.Append(BitStringFormatter.ᜀ(21522L, 15));
            for (int i = 0; i < target.Length; i++) {
                target[i] = target[i] != maskBits[i] ? '1' : '0';
            }
        }

        /// <summary>
        /// Divides polynomials over bits: the value is shifted left by the polynomial's bit length
        /// minus one, and the polynomial is XORed in under the top set bit until the value is
        /// shorter than the polynomial. 1335 has 11 bits, so its remainder fits 10 bits; 7973 has
        /// 13, so its remainder fits 12. A value of 0 returns 0.
        /// </summary>
        private static int CalculateBchCode(int value, int polynomial) {
            int polynomialBits = FindMsbSet(polynomial);
            value <<= polynomialBits - 1;
            while (FindMsbSet(value) >= polynomialBits) {
                value ^= polynomial << FindMsbSet(value) - polynomialBits;
            }
            return value;
        }

        /// <summary>
        /// Returns the bit length of a positive value; for example, 5 gives 3 and 0 gives 0.
        /// </summary>
        private static int FindMsbSet(int value) {
            int count = 0;
            while (value != 0) {
                value >>= 1;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Alternates modules along row 6 and column 6 from index 8 to size-9, dark at even indexes
        /// (i = 8 gives 1). Cells already reserved, such as alignment patterns placed earlier, are
        /// left alone.
        /// </summary>
        private static void EmbedTimingPatterns(ModuleColumn[] matrix, ModuleColumn[] reserved) {
            int size = matrix.Length;
            for (int i = 8; i < size - 8; i++) {
                int bit = (i + 1) % 2;
                if (!reserved[6].ᜁ(i)) {
                    SetModule(matrix, reserved, bit, 6, i);
                }
                if (!reserved[i].ᜁ(6)) {
                    SetModule(matrix, reserved, bit, i, 6);
                }
            }
        }

        /// <summary>
        /// Sets the single module at row size-8, column 8 to dark.
        /// </summary>
        private static void EmbedDarkModule(ModuleColumn[] matrix, ModuleColumn[] reserved) {
            int size = matrix.Length;
            SetModule(matrix, reserved, 1, size - 8, 8);
        }

        /// <summary>
        /// Tries every pairing of the version's ᜋ coordinates as a centre, skipping -1 entries and
        /// centres already reserved by earlier patterns. Each pattern is 5×5 with its top-left cell
        /// two up and two left of the centre. Version 1 gets none.
        /// </summary>
        private static void EmbedAlignmentPatterns(int version, ModuleColumn[] matrix, ModuleColumn[] reserved) {
            if (version < 2) {
                return;
            }
            int index = version - 1;
            int[] coordinates = QrTables.ᜋ[index];
            int count = QrTables.ᜋ[index].Length;
            for (int i = 0; i < count; i++) {
                for (int j = 0; j < count; j++) {
                    int row = coordinates[i];
                    int column = coordinates[j];
                    if (column == -1 || row == -1) {
                        continue;
                    }
                    if (!reserved[row].ᜁ(column)) {
                        EmbedAlignmentPattern(column - 2, row - 2, matrix, reserved);
                    }
                }
            }
        }

        /// <summary>
        /// Throws if the ᜉ table is not 5×5 or if any target cell is already reserved.
        /// </summary>
        private static void EmbedAlignmentPattern(int columnStart, int rowStart, ModuleColumn[] matrix, ModuleColumn[] reserved) {
            if (QrTables.ᜉ[0].Length != 5) {
                throw new EncodingException(BarCodeFormatException.b("", 10));
            }
            if (QrTables.ᜉ.Length != 5) {
                throw new EncodingException(BarCodeFormatException.b("", 10));
            }
            for (int row = 0; row < 5; row++) {
                for (int column = 0; column < 5; column++) {
                    if (reserved[rowStart + row].ᜁ(columnStart + column)) {
                        throw new EncodingException();
                    }
                    SetModule(matrix, reserved, QrTables.ᜉ[row][column], rowStart + row, columnStart + column);
                }
            }
        }

        /// <summary>
        /// Treats either the number 1 or the character '1' as dark, so int bits and characters from
        /// bit strings both work. Every write also marks the cell reserved.
        /// </summary>
        private static void SetModule(ModuleColumn[] matrix, ModuleColumn[] reserved, int value, int row, int column) {
            bool isDark = value == 1 || value == '1';
            matrix[row].ᜀ(column, isDark);
            reserved[row].ᜀ(column, true);
        }

        /// <summary>
        /// Draws 7×7 finders at the top-left, top-right and bottom-left corners. It then adds
        /// 8-wide separators on row 7 at both top corners and on row size-8 at the left, and 7-tall
        /// separators on columns 7 and size-8 at the top and on column 7 at the bottom.
        /// </summary>
        private static void EmbedBasicPatterns(ModuleColumn[] matrix, ModuleColumn[] reserved) {
            int size = matrix.Length;
            int finderSize = QrTables.ᜆ[0].Length;
            EmbedFinderPattern(0, 0, matrix, reserved);
            EmbedFinderPattern(size - finderSize, 0, matrix, reserved);
            EmbedFinderPattern(0, size - finderSize, matrix, reserved);
            int separatorWidth = QrTables.ᜇ[0].Length;
            EmbedHorizontalSeparator(0, separatorWidth - 1, matrix, reserved);
            EmbedHorizontalSeparator(size - separatorWidth, separatorWidth - 1, matrix, reserved);
            EmbedHorizontalSeparator(0, size - separatorWidth, matrix, reserved);
            int separatorHeight = QrTables.ᜈ.Length;
            EmbedVerticalSeparator(separatorHeight, 0, matrix, reserved);
            EmbedVerticalSeparator(size - separatorHeight - 1, 0, matrix, reserved);
            EmbedVerticalSeparator(separatorHeight, size - separatorHeight, matrix, reserved);
        }

        private static void EmbedVerticalSeparator(int column, int rowStart, ModuleColumn[] matrix, ModuleColumn[] reserved) {
            if (QrTables.ᜈ[0].Length != 1) {
                throw new EncodingException(BarCodeFormatException.b("", 4));
            }
            if (QrTables.ᜈ.Length != 7) {
                throw new EncodingException(BarCodeFormatException.b("", 4));
            }
            for (int i = 0; i < 7; i++) {
                SetModule(matrix, reserved, QrTables.ᜈ[i][0], rowStart + i, column);
            }
        }

        private static void EmbedHorizontalSeparator(int columnStart, int row, ModuleColumn[] matrix, ModuleColumn[] reserved) {
            if (QrTables.ᜇ[0].Length != 8) {
                throw new EncodingException(BarCodeFormatException.b("", 8));
            }
            if (QrTables.ᜇ.Length != 1) {
                throw new EncodingException(BarCodeFormatException.b("", 8));
            }
            for (int i = 0; i < 8; i++) {
                SetModule(matrix, reserved, QrTables.ᜇ[0][i], row, columnStart + i);
            }
        }

        private static void EmbedFinderPattern(int columnStart, int rowStart, ModuleColumn[] matrix, ModuleColumn[] reserved) {
            if (QrTables.ᜆ[0].Length != 7) {
                throw new EncodingException(BarCodeFormatException.b("", 13));
            }
            if (QrTables.ᜆ.Length != 7) {
                throw new EncodingException(BarCodeFormatException.b("", 13));
            }
            for (int row = 0; row < 7; row++) {
                for (int column = 0; column < 7; column++) {
                    SetModule(matrix, reserved, QrTables.ᜆ[row][column], rowStart + row, columnStart + column);
                }
            }
        }

        /// <summary>
        /// Scores runs of equal modules along rows and then down columns.
        /// </summary>
        internal static int ComputeAdjacentPenalty(ModuleColumn[] matrix) {
            return ComputeRunPenalty(matrix, true) + ComputeRunPenalty(matrix, false);
        }

        /// <summary>
        /// Adds 3 for each 2×2 square of one colour. Overlapping squares count separately, so a
        /// solid 3×3 area scores 12.
        /// </summary>
        internal static int ComputeBlockPenalty(ModuleColumn[] matrix) {
            int size = matrix.Length;
            int penalty = 0;
            int width = size;
            int height = size;
            for (int row = 0; row < height - 1; row++) {
                for (int column = 0; column < width - 1; column++) {
                    bool value = matrix[row].ᜁ(column);
                    if (value == matrix[row].ᜁ(column + 1) && value == matrix[row + 1].ᜁ(column) && value == matrix[row + 1].ᜁ(column + 1)) {
                        penalty += 3;
                    }
                }
            }
            return penalty;
        }

        /// <summary>
        /// Adds 40 for each start, across rows and down columns, of
        /// dark-light-dark-dark-dark-light-dark that is followed by four light modules or, failing
        /// that, preceded by them. Each start counts at most once per direction.
        /// </summary>
        internal static int ComputeFinderPenalty(ModuleColumn[] matrix) {
            int size = matrix.Length;
            int penalty = 0;
            int width = size;
            int height = size;
            for (int row = 0; row < height; row++) {
                for (int column = 0; column < width; column++) {
                    ModuleColumn line = matrix[row];
                    if (column + 6 < width && line.ᜁ(column) && !line.ᜁ(column + 1) && line.ᜁ(column + 2) && line.ᜁ(column + 3) && line.ᜁ(column + 4) && !line.ᜁ(column + 5) && line.ᜁ(column + 6)) {
                        if (column + 10 < width && !line.ᜁ(column + 7) && !line.ᜁ(column + 8) && !line.ᜁ(column + 9) && !line.ᜁ(column + 10)) {
                            penalty += 40;
                        } else if (column - 4 >= 0 && !line.ᜁ(column - 1) && !line.ᜁ(column - 2) && !line.ᜁ(column - 3) && !line.ᜁ(column - 4)) {
                            penalty += 40;
                        }
                    }
                    if (row + 6 < height && matrix[row].ᜁ(column) && !matrix[row + 1].ᜁ(column) && matrix[row + 2].ᜁ(column) && matrix[row + 3].ᜁ(column) && matrix[row + 4].ᜁ(column) && !matrix[row + 5].ᜁ(column) && matrix[row + 6].ᜁ(column)) {
                        if (row + 10 < height && !matrix[row + 7].ᜁ(column) && !matrix[row + 8].ᜁ(column) && !matrix[row + 9].ᜁ(column) && !matrix[row + 10].ᜁ(column)) {
                            penalty += 40;
                        } else if (row - 4 >= 0 && !matrix[row - 1].ᜁ(column) && !matrix[row - 2].ᜁ(column) && !matrix[row - 3].ᜁ(column) && !matrix[row - 4].ᜁ(column)) {
                            penalty += 40;
                        }
                    }
                }
            }
            return penalty;
        }

        /// <summary>
        /// Scores how far the dark share is from half. The signed percentage difference is
        /// truncated, made positive, divided by 5 and multiplied by 10. Example: 58.3% dark gives
        /// 8, then 1, then 10; 41.7% gives -8 and the same 10.
        /// </summary>
        internal static int ComputeBalancePenalty(ModuleColumn[] matrix) {
            int size = matrix.Length;
            int darkCount = 0;
            int width = size;
            int height = size;
            for (int row = 0; row < height; row++) {
                for (int column = 0; column < width; column++) {
                    if (matrix[row].ᜁ(column)) {
                        darkCount++;
                    }
                }
            }
            int total = size * size;
            double darkRatio = (double)darkCount / (double)total;
            return Math.Abs((int)(darkRatio * 100d - 50d)) / 5 * 10;
        }

        /// <summary>
        /// A run that reaches 5 adds 3 and each further module adds 1, so a run of 7 scores 5.
        /// runLength is reset at the end of each line but previousBit is not; either way the next
        /// line's first module starts a run of 1.
        /// </summary>
        private static int ComputeRunPenalty(ModuleColumn[] matrix, bool horizontal) {
            int penalty = 0;
            int runLength = 0;
            int previousBit = -1;
            // For rows, the line count is matrix.Length and the line width is matrix[0].ᜀ(); for
            // columns the two are swapped.
            int outerCount = horizontal ? matrix.Length : matrix[0].ᜀ();
            int innerCount = horizontal ? matrix[0].ᜀ() : matrix.Length;
            for (int i = 0; i < outerCount; i++) {
                for (int j = 0; j < innerCount; j++) {
                    bool isDark = horizontal ? matrix[i].ᜁ(j) : matrix[j].ᜁ(i);
                    int bit = isDark ? 1 : 0;
                    if (bit != previousBit) {
                        runLength = 1;
                        previousBit = bit;
                    } else {
                        runLength++;
                        if (runLength == 5) {
                            penalty += 3;
                        } else if (runLength > 5) {
                            penalty++;
                        }
                    }
                }
                runLength = 0;
            }
            return penalty;
        }
    }
}
