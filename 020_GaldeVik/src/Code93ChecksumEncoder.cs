/*
 * Prepares text for the Code93Encoder3 encoding. It strips and pads the text to a length of 17,
 * applies three fixed substitutions, computes a check value for Source.Symbology and writes it
 * over the character at index 8. The adjusted content becomes the display text and is then handed,
 * behind a fixed prefix, to the base Decode.
 */
using System;
using System.Collections.Generic;
using GaldeVik.WebUI;

internal class Code93ChecksumEncoder : Code93Encoder3
{
    internal Code93ChecksumEncoder(BarcodeControl control) : base(control)
    {
    }

    internal override string Decode(string text)
    {
        int index = 9;
        string content = EncodingTables.StripAndPad(text, EncodingTables.MiddlePattern, 17);
        content = content.Replace(BarCodeHtmlHelper.DecodeString("", index), BarCodeHtmlHelper.DecodeString("", index));
        content = content.Replace(BarCodeHtmlHelper.DecodeString("", index), BarCodeHtmlHelper.DecodeString("", index));
        content = content.Replace(BarCodeHtmlHelper.DecodeString("", index), BarCodeHtmlHelper.DecodeString("", index));

        EncodedSegment segment = new CheckDigitCalculator().Calculate(Source.Symbology, content);
        if (segment != null)
        {
            string checkSum = segment.ToSelfString();
            if (checkSum != null)
            {
                SetCheckSumText(checkSum);
                // Remove throws ArgumentOutOfRangeException unless content has at least nine
                // characters, and a checkSum longer than one character makes the string longer.
                content = content.Remove(8, 1);
                content = content.Insert(8, checkSum);
            }
        }

        SetDisplayText(content);
        return base.Decode(BarCodeHtmlHelper.DecodeString("", index) + content);
    }
}
