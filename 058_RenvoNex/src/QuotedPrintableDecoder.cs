/*
 * Decodes quoted-printable bytes from an input buffer into an output buffer in chunks, keeping a
 * small state machine between calls so an escape split across two chunks is finished on the next
 * call. Literal runs are block-copied, each '=' plus two bytes becomes one byte through
 * TryDecodeByte, and '=' followed by CR LF is dropped. The progress object ends up holding the
 * bytes consumed and produced, and whether all input was used with nothing pending.
 */
using System;
using RenvoNex.Implementation.Parsing.Mime;

internal partial class QuotedPrintableDecoder : Base64Transform
{
    internal sealed override Base64Transform Clone()
    {
        // The clone carries the pending escape bytes and state, so it resumes a half-read escape
        // exactly as the original would.
        var result = MemberwiseClone() as QuotedPrintableDecoder;
        result.firstHexDigit = firstHexDigit;
        result.secondHexDigit = secondHexDigit;
        result.state = state;
        return result;
    }

    internal sealed override void __n5feceb66ffc86f38d952786c(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, ValidationOptions progress)
    {
        Base64Transform.epo(input, inputOffset, inputCount, output, outputOffset, outputCount);
        // Starting offsets are stored here and replaced at the end by the counts of bytes read and
        // written.
        progress.SetLimit(outputOffset);
        progress.SetDepth(inputOffset);
        int end = inputOffset + inputCount;
        int unprocessedGroupStart = 0;
        bool awaitingInput = false;

        if (input != null)
        {
            // First finish any escape the previous call left open; one step runs before the main
            // loop.
            switch (state)
            {
                case QPDecodeerState.ExpectFirstByte:
                    firstHexDigit = input[inputOffset++];
                    // Only '=' and one byte were available, so the second byte is awaited on the
                    // next call.
                    if (inputOffset >= end)
                    {
                        state = QPDecodeerState.ExpectSecondByte;
                        awaitingInput = true;
                        break;
                    }
                    secondHexDigit = input[inputOffset++];
                    if (TryDecodeByte(out output[outputOffset]))
                    {
                        outputOffset++;
                        outputCount--;
                    }
                    break;

                case QPDecodeerState.ExpectSecondByte:
                    secondHexDigit = input[inputOffset++];
                    if (TryDecodeByte(out output[outputOffset]))
                    {
                        outputOffset++;
                        outputCount--;
                    }
                    break;

                case QPDecodeerState.OmmitNextByte:
                    inputOffset++;
                    break;

                // A flush found no output room for the trailing '=' last time, so it is written
                // now.
                case QPDecodeerState.WriteEqualsSign:
                    output[outputOffset++] = 61;
                    outputCount--;
                    break;
            }
        }

        if (!awaitingInput)
        {
            if (input != null)
            {
                state = QPDecodeerState.Normal;
            }
            unprocessedGroupStart = inputOffset;

            // The scan also stops once the pending literal run would outgrow the remaining output
            // room.
            while (inputOffset < end && inputOffset - unprocessedGroupStart < outputCount)
            {
                if (input[inputOffset] != 61)
                {
                    inputOffset++;
                    continue;
                }

                if (unprocessedGroupStart < inputOffset)
                {
                    int copied = inputOffset - unprocessedGroupStart;
                    Array.Copy(input, unprocessedGroupStart, output, outputOffset, copied);
                    outputOffset += copied;
                    outputCount -= copied;
                }

                inputOffset++;
                // Fewer than two bytes follow the '=', so the escape is parked in the state for
                // the next call.
                if (inputOffset + 1 >= end)
                {
                    if (inputOffset == end)
                    {
                        state = QPDecodeerState.ExpectFirstByte;
                    }
                    else
                    {
                        firstHexDigit = input[inputOffset++];
                        // A CR, or a byte whose looked-up value is a digit, may start an escape;
                        // otherwise '=' is written literally and one more input byte is skipped
                        // next call.
                        if (firstHexDigit == 13 || Base64Transform.aj.eps[firstHexDigit] <= 15)
                        {
                            state = QPDecodeerState.ExpectSecondByte;
                        }
                        else
                        {
                            output[outputOffset++] = 61;
                            state = QPDecodeerState.OmmitNextByte;
                        }
                    }
                    break;
                }

                firstHexDigit = input[inputOffset++];
                secondHexDigit = input[inputOffset++];
                unprocessedGroupStart = inputOffset;
                // For looked-up values 4 and 1 this writes 4 << 4 | 1 = 65; a CR LF pair writes
                // nothing.
                if (TryDecodeByte(out output[outputOffset]))
                {
                    outputOffset++;
                    outputCount--;
                }
            }
        }

        if (state == QPDecodeerState.Normal)
        {
            if (unprocessedGroupStart < inputOffset)
            {
                int octetsCount = inputOffset - unprocessedGroupStart;
                Array.Copy(input, unprocessedGroupStart, output, outputOffset, octetsCount);
                outputOffset += octetsCount;
            }
        }
        else if (flush)
        {
            // On flush a pending skip is dropped, and an unfinished '=' is written literally, or
            // deferred when output is full.
            if (state == QPDecodeerState.OmmitNextByte)
            {
                state = QPDecodeerState.Normal;
            }
            else if (outputCount <= 0)
            {
                state = QPDecodeerState.WriteEqualsSign;
            }
            else
            {
                output[outputOffset++] = 61;
                state = QPDecodeerState.Normal;
            }
        }

        progress.SetDepth(inputOffset - progress.GetDepth());
        progress.SetLimit(outputOffset - progress.GetLimit());
        // True only when all input was consumed and no escape is pending.
        progress.SetStrict(inputOffset == end && state == QPDecodeerState.Normal);
    }

    internal sealed override int __n5feceb66ffc86f38d952786c(int count)
    {
        return count;
    }

    internal sealed override void __n5feceb66ffc86f38d952786c()
    {
        state = QPDecodeerState.Normal;
    }

    private bool TryDecodeByte(out byte value)
    {
        // '=' followed by CR LF is a soft line break and produces no byte.
        if (firstHexDigit == 13 && secondHexDigit == 10)
        {
            value = 0;
            return false;
        }

        firstHexDigit = Base64Transform.aj.eps[firstHexDigit];
        secondHexDigit = Base64Transform.aj.eps[secondHexDigit];

        // A looked-up value above 15 is not a digit, so the escape yields one literal '=' and its
        // two bytes are dropped.
        if (firstHexDigit > 15 || secondHexDigit > 15)
        {
            value = 61;
            return true;
        }

        value = (byte)(firstHexDigit << 4 | secondHexDigit);
        return true;
    }
}
