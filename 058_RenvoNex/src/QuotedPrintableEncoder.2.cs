internal partial class QuotedPrintableEncoder : TransformBase
{
    internal sealed override TransformBase Duplicate()
    {
        // The clone also takes the pending escape bytes and step, so it resumes a half-read escape
        // where this instance stopped.
        QuotedPrintableEncoder copy = MemberwiseClone() as QuotedPrintableEncoder;
        copy.jvr = jvr;
        copy.jvs = jvs;
        copy.jvt = jvt;
        return copy;
    }

    internal sealed override void __n5feceb66ffc86f38d952786c(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, ParseOptions options)
    {
        TransformBase.frn(input, inputOffset, inputCount, output, outputOffset, outputCount);
        // The starting offsets are saved here and subtracted at the end, which leaves the counts
        // of bytes consumed and produced in options.
        options.EndOffset = outputOffset;
        options.StartOffset = inputOffset;
        int end = inputOffset + inputCount;
        // This is set when a resumed escape still lacks its second digit, so the step below is
        // kept instead of reset.
        bool carried = false;

        if (input != null)
        {
            // This resumes an escape split by the previous call. EqualsSign still needs both
            // digits and FirstDigit only the second; SkipByte drops one input byte, and
            // PendingEquals writes the '=' that a flush had no room for.
            switch (jvt)
            {
                case EncodeStep.EqualsSign:
                    jvr = input[inputOffset++];
                    if (inputOffset >= end)
                    {
                        jvt = EncodeStep.FirstDigit;
                        carried = true;
                        break;
                    }
                    jvs = input[inputOffset++];
                    if (TryDecodeHexPair(out output[outputOffset]))
                    {
                        outputOffset++;
                        outputCount--;
                    }
                    break;
                case EncodeStep.FirstDigit:
                    jvs = input[inputOffset++];
                    if (TryDecodeHexPair(out output[outputOffset]))
                    {
                        outputOffset++;
                        outputCount--;
                    }
                    break;
                case EncodeStep.SkipByte:
                    inputOffset++;
                    break;
                case EncodeStep.PendingEquals:
                    output[outputOffset++] = (byte)'=';
                    outputCount--;
                    break;
            }
        }

        if (!carried)
        {
            jvt = EncodeStep.None;
        }
        int start = inputOffset;

        // Plain bytes are copied as whole runs from start, not one by one, and the second
        // condition keeps the pending run within the output space left.
        while (inputOffset < end && inputOffset - start < outputCount)
        {
            if (input[inputOffset] != '=')
            {
                inputOffset++;
                continue;
            }

            if (start < inputOffset)
            {
                int count = inputOffset - start;
                System.Array.Copy(input, start, output, outputOffset, count);
                outputOffset += count;
                outputCount -= count;
            }

            inputOffset++;
            // Fewer than two bytes follow the '='. With none, the escape waits for the next call.
            // With one, a byte that is neither '\r' nor a table value of 15 or less is written as
            // a literal '=', and the next call drops one input byte.
            if (inputOffset + 1 >= end)
            {
                if (inputOffset == end)
                {
                    jvt = EncodeStep.EqualsSign;
                }
                else
                {
                    jvr = input[inputOffset++];
                    if (jvr != '\r' && TransformBase.Base64Tables.frr[jvr] > 15)
                    {
                        output[outputOffset++] = (byte)'=';
                        jvt = EncodeStep.SkipByte;
                    }
                    // Otherwise the byte after '=' is carried into the next call as a pending
                    // first digit.
                    else
                    {
                        jvt = EncodeStep.FirstDigit;
                    }
                }
                break;
            }

            // Both escape bytes are consumed and the plain run restarts after them, so a "\r\n"
            // soft break adds nothing to the output.
            jvr = input[inputOffset++];
            jvs = input[inputOffset++];
            start = inputOffset;
            if (TryDecodeHexPair(out output[outputOffset]))
            {
                outputOffset++;
                outputCount--;
            }
        }

        // The trailing plain run is copied only when no escape is pending.
        if (jvt == EncodeStep.None)
        {
            if (start < inputOffset)
            {
                int remaining = inputOffset - start;
                System.Array.Copy(input, start, output, outputOffset, remaining);
                outputOffset += remaining;
            }
        }
        else if (flush)
        {
            // On flush a dangling escape is given up. Any held digit is dropped and only the '='
            // is written, or the '=' is deferred as PendingEquals when the output has no room
            // left.
            if (jvt == EncodeStep.SkipByte)
            {
                jvt = EncodeStep.None;
            }
            else if (outputCount <= 0)
            {
                jvt = EncodeStep.PendingEquals;
            }
            else
            {
                output[outputOffset++] = (byte)'=';
                jvt = EncodeStep.None;
            }
        }

        options.StartOffset = inputOffset - options.StartOffset;
        options.EndOffset = outputOffset - options.EndOffset;
        // The transform is closed only when all input was consumed and no escape or deferred '='
        // remains.
        options.IsClosed = inputOffset == end && jvt == EncodeStep.None;
    }

    internal sealed override int __n5feceb66ffc86f38d952786c(int inputCount)
    {
        return inputCount;
    }

    internal sealed override void __n5feceb66ffc86f38d952786c()
    {
        jvt = EncodeStep.None;
    }

    /// <summary>
    /// The method maps both bytes through the table and joins them as high and low nibbles: mapped
    /// values 4 and 1 give (4 &lt;&lt; 4) | 1 = 65. A "\r\n" pair returns false, so nothing is
    /// counted. Any mapped value above 15 yields a literal '=' and drops both characters.
    /// </summary>
    private bool TryDecodeHexPair(out byte value)
    {
        if (jvr == '\r' && jvs == '\n')
        {
            value = 0;
            return false;
        }

        jvr = TransformBase.Base64Tables.frr[jvr];
        jvs = TransformBase.Base64Tables.frr[jvs];
        if (jvr > 15 || jvs > 15)
        {
            value = (byte)'=';
            return true;
        }

        value = (byte)((jvr << 4) | jvs);
        return true;
    }
}
