/*
 * Encodes text as an Aztec barcode bit matrix and scales it to a requested pixel size. The
 * constructor builds a hint dictionary from the base class's error-correction and layer settings.
 * EncodeText passes those hints with zero width and height, while the public Encode passes no
 * hints and so gets UTF-8, 33 percent correction and layer value 0. EncodeWithOptions reads the
 * hints, encodeLB rejects any format other than AZTEC and hands the text's bytes to
 * BitStreamBuilder, and renderResult enlarges and centers the resulting matrix.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class EncoderBase64Text : EncoderBase, IBarcodeEncoder
{
    private static readonly Encoding DEFAULT_CHARSET = Encoding.GetEncoding("UTF-8");

    private IDictionary<EncodeHintKey, Object> _hints;

    internal EncoderBase64Text(BarcodeOptions encoder)
        : base(encoder)
    {
        // The hint values are taken once, when the encoder is built, and reused by every
        // EncodeText call.
        _hints = new Dictionary<EncodeHintKey, Object>();
        _hints.Add(EncodeHintKey.ERROR_CORRECTION, getErrorCorrectionPercent());
        _hints.Add(EncodeHintKey.AZTEC_LAYERS, getAztecLayers());
    }

    internal override void Refresh()
    {
        getGenerator().calculateBarcode(getGenerator().getCode());
    }

    protected override string ToByteCompatibleText(string content)
    {
        bool isSingleByteOnly = true;
        // The scan stops at the first char above 255, such as '€' (U+20AC), since one such char is
        // enough to need the byte path.
        for (int i = 0; i < content.Length; i++)
        {
            if (content[i] > 255)
            {
                isSingleByteOnly = false;
                break;
            }
        }
        if (isSingleByteOnly)
        {
            return content;
        }
        // Each byte of the charset's encoding becomes one char with the same code, so the result
        // holds only chars 0 to 255.
        byte[] buff = getBytesByCharset().GetBytes(content);
        string str = "";
        foreach (byte db in buff)
        {
            str += (char)db;
        }
        return str;
    }

    internal override string PassThroughText(string content)
    {
        return content;
    }

    internal override string EncodeText(string content)
    {
        // Width and height 0 make renderResult keep the symbol's own size, with a scale of 1 and
        // no padding.
        return EncodeWithOptions(content, getSettings().getFormat(), 0, 0, _hints).toString();
    }

    public BitMatrix Encode(String contents,
                    ImageFormatFlag formatF,
                    int width,
                    int height)
    {
        return EncodeWithOptions(contents, formatF, width, height, null);
    }

    /// <summary>
    /// Encode the contents to Aztec code.
    /// </summary>
    /// <param name="contents">The contents.</param>
    /// <param name="formatF"> The barcode format to generate.</param>
    /// <param name="width">  The preferred width in pixels.</param>
    /// <param name="height"> The preferred height in pixels.</param>
    /// <param name="hints">  Additional parameters to supply to the encoder.</param>
    /// <returns></returns>
    public BitMatrix EncodeWithOptions(String contents,
                    ImageFormatFlag formatF,
                    int width,
                    int height,
                    IDictionary<EncodeHintKey, Object> hints)
    {
        Encoding encoding = DEFAULT_CHARSET;
        // Defaults used when a hint is absent or null.
        int eccPercent = 33;
        int layers = 0;
        if (hints != null)
        {
            if (hints.ContainsKey(EncodeHintKey.CHARACTER_SET))
            {
                Object encodingName = hints[EncodeHintKey.CHARACTER_SET];
                if (encodingName != null)
                {
                    encoding = Encoding.GetEncoding(encodingName.ToString());
                }

            }
            if (hints.ContainsKey(EncodeHintKey.ERROR_CORRECTION))
            {
                Object ecc = hints[EncodeHintKey.ERROR_CORRECTION];
                if (ecc != null)
                {
                    // Convert.ToInt32 accepts a boxed number or a numeric string and throws on
                    // anything else.
                    eccPercent = Convert.ToInt32(ecc);
                }
            }
            if (hints.ContainsKey(EncodeHintKey.AZTEC_LAYERS))
            {
                Object layerN = hints[EncodeHintKey.AZTEC_LAYERS];
                if (layerN != null)
                {
                    layers = Convert.ToInt32(layerN);
                }
            }
        }

        return encodeLB(contents, formatF, width, height, encoding, eccPercent, layers);
    }

    private static BitMatrix encodeLB(String contents,
                             ImageFormatFlag format,
                             int width,
                             int height,
                             Encoding encoding,
                             int eccPercent,
                             int layers)
    {
        if (format != ImageFormatFlag.AZTEC)
        {
            throw new ArgumentException("Can only encode AZTEC code, but got " + format.ToString());
        }
        // The text is turned into bytes with the chosen encoding before BitStreamBuilder sees it.
        return renderResult(BitStreamBuilder.encode(encoding.GetBytes(contents), eccPercent, layers), width, height);
    }

    private static BitMatrix renderResult(EncodedCode code, int width, int height)
    {
        BitMatrix input = code.getMatrix();
        if (input == null)
        {
            throw new InvalidOperationException("No input code matrix");
        }
        int inputWidth = input.getWidth();
        int inputHeight = input.getHeight();
        // The output is never smaller than the symbol, so a smaller requested size is ignored.
        int outputWidth = Math.Max(width, inputWidth);
        int outputHeight = Math.Max(height, inputHeight);

        // Integer division gives the largest whole scale that fits both ways; for a 21x21 symbol
        // in 100x80 it is min(4, 3) = 3, giving 63x63.
        int multiple = Math.Min(outputWidth / inputWidth, outputHeight / inputHeight);
        // The leftover space is split to center the symbol: (100 - 63) / 2 = 18 on the left and
        // (80 - 63) / 2 = 8 on top.
        int leftPadding = (outputWidth - (inputWidth * multiple)) / 2;
        int topPadding = (outputHeight - (inputHeight * multiple)) / 2;

        BitMatrix output = new BitMatrix(outputWidth, outputHeight);
        for (int inputY = 0, outputY = topPadding; inputY < inputHeight; inputY++, outputY += multiple)
        {
            // Write the contents of this row of the barcode
            for (int inputX = 0, outputX = leftPadding; inputX < inputWidth; inputX++, outputX += multiple)
            {
                if (input.get(inputX, inputY))
                {
                    // Each dark module becomes a filled multiple-by-multiple square.
                    output.setRegion(outputX, outputY, multiple, multiple);
                }
            }
        }
        return output;
    }
}
