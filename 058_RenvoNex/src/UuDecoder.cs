/*
 * Decodes uuencoded text in steps. Decode gathers input bytes into lineBuffer until a newline,
 * ProcessLine sorts each line into a begin header, a data line or an end marker and sets
 * remainingLength and linePosition, and the decode loop turns each four-character group into three
 * bytes. Fields such as parseState, endFound, pendingCount and outputBuffer carry a half-read line
 * or an undelivered group across calls, so input and output can arrive in pieces of any size. A
 * flush call that consumes all input with nothing pending returns parseState to ms.Initial, and
 * Reset does the same while also dropping the name taken from the begin line.
 */
using System;
using System.Text;

internal partial class UuDecoder : EncoderBase {
    /// <summary>
    /// Copies every buffer so a clone and its source never share a partial line, pending bytes or
    /// the captured name.
    /// </summary>
    internal sealed override EncoderBase Clone() {
        UuDecoder copy = MemberwiseClone() as UuDecoder;
        copy.outputBuffer = outputBuffer.Clone() as byte[];
        copy.lineBuffer = lineBuffer.Clone() as byte[];
        if (decodedData != null) {
            copy.decodedData = decodedData.Clone() as byte[];
        }
        return copy;
    }

    /// <summary>
    /// Width and Height first hold the starting input and output offsets and are later overwritten
    /// with the bytes consumed and produced, while Visible reports whether decoding has completed.
    /// </summary>
    internal sealed override void Decode(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, WindowSettings settings) {
        EncoderBase.fqt(input, inputOffset, inputCount, output, outputOffset, outputCount);
        // Counters are cleared only on the first call after a restart, so later calls can resume a
        // half-processed line.
        if (parseState == ms.Initial) {
            endFound = false;
            lineLength = 0;
            remainingLength = 0;
            pendingCount = 0;
            parseState = ms.AwaitingBegin;
        }
        int end = inputOffset + inputCount;
        settings.SetWidth(inputOffset);
        settings.SetHeight(outputOffset);
        // These are bytes of a group decoded by an earlier call but not yet delivered. count is
        // between 0 and 3, so the two bit tests copy exactly count bytes.
        if (pendingCount != 0) {
            int count = Math.Min(outputCount, pendingCount);
            if ((count & 2) != 0) {
                output[outputOffset++] = outputBuffer[outputIndex++];
                output[outputOffset++] = outputBuffer[outputIndex++];
            }
            if ((count & 1) != 0) {
                output[outputOffset++] = outputBuffer[outputIndex++];
            }
            outputCount -= count;
            pendingCount -= count;
            // Output is still too small, so the call returns having consumed no input.
            if (pendingCount != 0) {
                settings.SetWidth(0);
                settings.SetHeight(count);
                settings.SetVisible(false);
                return;
            }
            outputIndex = 0;
        }
        byte[] values = new byte[4];
        // endFound means a parsed data line still has bytes left, so decoding resumes before any
        // more input is read.
        bool decode = endFound;
        while (true) {
            if (decode) {
                // Only whole groups that fit are decoded here. With outputCount 10 and
                // remainingLength 45 this gives 3 groups and 9 bytes.
                int groups = Math.Min(outputCount / 3, remainingLength / 3);
                for (int i = 0; i < groups; i++) {
                    values[0] = DecodeChar(lineBuffer[linePosition]);
                    values[1] = DecodeChar(lineBuffer[linePosition + 1]);
                    values[2] = DecodeChar(lineBuffer[linePosition + 2]);
                    values[3] = DecodeChar(lineBuffer[linePosition + 3]);
                    // Four 6-bit values pack into three bytes. For example, values 1, 2, 3 and 4
                    // give bytes 4, 32 and 196.
                    output[outputOffset] = (byte)(values[0] << 2 | values[1] >> 4);
                    output[outputOffset + 1] = (byte)(values[1] << 4 | values[2] >> 2);
                    output[outputOffset + 2] = (byte)(values[2] << 6 | values[3]);
                    linePosition += 4;
                    outputOffset += 3;
                }
                remainingLength -= 3 * groups;
                outputCount -= 3 * groups;
                pendingCount = 0;
                // The last group is decoded into outputBuffer. pendingCount is capped by
                // remainingLength, so padding in a line's final group is dropped, and any bytes
                // that do not fit wait for the next call.
                if (outputCount > 0 && remainingLength > 0) {
                    values[0] = DecodeChar(lineBuffer[linePosition]);
                    values[1] = DecodeChar(lineBuffer[linePosition + 1]);
                    values[2] = DecodeChar(lineBuffer[linePosition + 2]);
                    values[3] = DecodeChar(lineBuffer[linePosition + 3]);
                    pendingCount = Math.Min(remainingLength, 3);
                    outputIndex = 0;
                    outputBuffer[0] = (byte)(values[0] << 2 | values[1] >> 4);
                    outputBuffer[1] = (byte)(values[1] << 4 | values[2] >> 2);
                    outputBuffer[2] = (byte)(values[2] << 6 | values[3]);
                    remainingLength -= pendingCount;
                    linePosition += 4;
                    int count = Math.Min(outputCount, pendingCount);
                    if ((count & 2) != 0) {
                        output[outputOffset++] = outputBuffer[outputIndex++];
                        output[outputOffset++] = outputBuffer[outputIndex++];
                    }
                    if ((count & 1) != 0) {
                        output[outputOffset++] = outputBuffer[outputIndex++];
                    }
                    outputCount -= count;
                    pendingCount -= count;
                }
                // The line is used up, so the buffer is cleared for the next line.
                if (remainingLength == 0) {
                    linePosition = 0;
                    lineLength = 0;
                    endFound = false;
                }
                if (outputCount == 0) {
                    break;
                }
            }
            byte current;
            if (end != inputOffset) {
                current = input[inputOffset++];
            } else if (flush && lineLength != 0) {
                current = 10;
            } else {
                // Input is used up, so the loop stops unless a parsed line still has bytes to
                // decode.
                if (!endFound) {
                    break;
                }
                decode = true;
                continue;
            }
            if (current != 10) {
                // A line longer than the 130-byte buffer is rejected.
                if (lineLength == lineBuffer.Length) {
                    throw new DecodingException2("Invalid data");
                }
                lineBuffer[lineLength++] = current;
                decode = false;
                continue;
            }
            if (!ProcessLine()) {
                throw new DecodingException2("Invalid data");
            }
            // Header, blank, end and skipped lines yield no data, so a new line starts.
            if (remainingLength == 0) {
                lineLength = 0;
                decode = false;
                continue;
            }
            endFound = true;
            decode = true;
        }
        settings.SetWidth(inputOffset - settings.Width);
        settings.SetHeight(outputOffset - settings.Height);
        bool completed;
        // The call is incomplete while input remains. With flush it also stays incomplete while
        // any pending byte or undecoded line is left.
        if (end != inputOffset) {
            completed = false;
        } else if (!flush) {
            completed = true;
        } else if (pendingCount != 0) {
            completed = false;
        } else {
            completed = !endFound;
        }
        settings.SetVisible(completed);
        if (flush && settings.Visible) {
            parseState = ms.Initial;
        }
    }

    protected override void fqt(bool value) {
        base.fqt(value);
    }

    /// <summary>
    /// Subtracts 3 for each full 63 input bytes, then rounds up to groups of four at three bytes
    /// each. For 126, this gives 2, then 120, then 124 / 4 * 3 = 93.
    /// </summary>
    internal sealed override int GetMaxDecodedLength(int length) {
        int lines = length / 63;
        length -= lines * 3;
        return (length + 4) / 4 * 3;
    }

    /// <summary>
    /// The next Decode call sees ms.Initial and clears its counters.
    /// </summary>
    internal sealed override void Reset() {
        parseState = ms.Initial;
        decodedData = null;
    }

    /// <summary>
    /// 96 decodes to 0, the same as 32. Any other byte has 32 subtracted and keeps its low six
    /// bits, so 33 decodes to 1.
    /// </summary>
    private static byte DecodeChar(byte value) {
        if (value != 96) {
            return (byte)(value - 32 & 63);
        }
        return 0;
    }

    /// <summary>
    /// Returns false only for a data line whose length check fails and that does not match
    /// endMarker. remainingLength stays 0 for every line that carries no data.
    /// </summary>
    private bool ProcessLine() {
        remainingLength = 0;
        int originalLength = lineLength;
        // Trailing bytes for which fqt is true are trimmed. originalLength is kept so that trimmed
        // data bytes can be reclaimed.
        while (lineLength > 0 && EncoderBase.fqt(lineBuffer[lineLength - 1])) {
            lineLength--;
        }
        if (lineLength == 0) {
            return true;
        }
        if (parseState == ms.AwaitingBegin) {
            // After the marker come octal digits (48 to 55), then separator bytes, then a name of
            // at most 128 bytes copied into decodedData. A malformed header is ignored and the
            // state stays ms.AwaitingBegin.
            if (EncoderBase.fqt(lineBuffer, 0, beginMarker, lineLength)) {
                int remaining = lineLength - 6;
                int position = 6;
                while (remaining != 0 && EncoderBase.fqt(lineBuffer[position])) {
                    position++;
                    remaining--;
                }
                if (remaining == 0 || lineBuffer[position] < 48 || lineBuffer[position] > 55) {
                    return true;
                }
                do {
                    position++;
                    remaining--;
                } while (remaining != 0 && lineBuffer[position] >= 48 && lineBuffer[position] <= 55);
                if (remaining == 0 || !EncoderBase.fqt(lineBuffer[position])) {
                    return true;
                }
                do {
                    position++;
                    remaining--;
                } while (remaining != 0 && EncoderBase.fqt(lineBuffer[position]));
                if (remaining > 128) {
                    return true;
                }
                decodedData = new byte[remaining];
                EncoderBase.fqt(lineBuffer, position, decodedData, 0, remaining);
                return true;
            }
        } else if (parseState == ms.Finished) {
            return true;
        } else if (EncoderBase.fqt(lineBuffer, 0, beginMarker, lineLength)) {
            return true;
        }
        // The first character gives the data byte count. For a count of 4, partial becomes 2,
        // padding becomes 2 and expected becomes 7.
        int length = DecodeChar(lineBuffer[0]);
        int padding = 0;
        int partial = length % 3;
        if (partial != 0) {
            partial++;
            padding = 4 - partial;
        }
        int expected = 4 * (length / 3) + partial + 1;
        if (lineLength < expected) {
            // If trimming removed bytes the line needs, the trimmed bytes are restored, as long as
            // the untrimmed line was long enough.
            if (originalLength < expected) {
                return IsEndLine();
            }
            lineLength = expected;
        }
        // One extra trailing byte is tolerated and dropped. Any other length is accepted only when
        // the line matches the end marker.
        if (lineLength != expected && lineLength != expected + padding) {
            if (lineLength == expected + 1 || lineLength == expected + padding + 1) {
                lineLength--;
            } else {
                return IsEndLine();
            }
        }
        remainingLength = length;
        // Appends 32s, which decode to 0, so that the final group has four characters for the
        // decode loop.
        if (padding != 0 && lineLength == expected) {
            lineBuffer[expected] = 32;
            if (padding > 1) {
                lineBuffer[expected + 1] = 32;
            }
            lineLength += padding;
        }
        // Excludes the length character, and decoding starts just after it.
        lineLength--;
        linePosition = 1;
        // A line with a count of 0 ends the data.
        if (remainingLength != 0) {
            parseState = ms.Body;
        } else {
            parseState = ms.Finished;
        }
        return true;
    }

    private bool IsEndLine() {
        if (!EncoderBase.fqt(lineBuffer, 0, endMarker, lineLength)) {
            return false;
        }
        parseState = ms.Finished;
        return true;
    }

    /// <summary>
    /// Returns the name taken from the begin header as ASCII, or an empty string when no header
    /// supplied one.
    /// </summary>
    public string DecodedText() {
        if (decodedData != null) {
            return Encoding.ASCII.GetString(decodedData);
        }
        return "";
    }

    /// <summary>
    /// outputBuffer holds one decoded group, and lineBuffer sets the longest line that is accepted.
    /// </summary>
    public UuDecoder() {
        outputBuffer = new byte[3];
        lineBuffer = new byte[130];
    }

    static UuDecoder() {
        endMarker = Encoding.ASCII.GetBytes("end");
        beginMarker = Encoding.ASCII.GetBytes("begin ");
    }
}
