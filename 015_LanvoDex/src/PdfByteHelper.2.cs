/*
 * Declares nested types of PdfByteHelper: two singly linked node classes, two callback delegate
 * signatures, and an enumeration of post-decode methods.
 */
using System;

internal partial class PdfByteHelper : IDisposable
{
    private class DecodeNode
    {
        public PdfByteHelper.DecodeNode next;

        public FaxFilterBase target;
    }

    private class DecodeRequest
    {
        public PdfByteHelper.DecodeRequest next;

        public object state;

        public string label;
    }

    public delegate void ProcessBlockCallback(byte[] buffer, int offset, int[] values, int start, int count, int stride);

    public delegate void DecoderCallback(PdfByteHelper helper);

    internal enum PostDecodeMethodType
    {
        /// <summary>
        /// Values follow declaration order, from pdmNone as 0 to pdmSwab64Bit as 4.
        /// </summary>
        pdmNone,
        pdmSwab16Bit,
        pdmSwab24Bit,
        pdmSwab32Bit,
        pdmSwab64Bit
    }
}
