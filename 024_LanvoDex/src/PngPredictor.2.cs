/*
 * Applies PNG-style row predictors to byte buffers in two ways. UnfilterByType and
 * UnfilterAdaptive hand one FilterRowDelegate to ProcessRows, which cuts the input into
 * fixed-length rows and has the delegate write each row into one output array. With an encoder
 * every output row gains a leading filter-type byte, and with DecodeRow every row loses one.
 * UnfilterImage instead walks rows made of a type byte plus pixel bytes and rebuilds each row in
 * place, using the row rebuilt before it as the row above. The static constructor sets the
 * delegates once.
 */
using System;
using System.Collections.Generic;

internal partial class PngPredictor
{
        private const byte NoneFilter = 0;

        /// <summary>
        /// The static constructor sets these. The four encoders serve UnfilterByType, which runs
        /// ProcessRows with encode true, and rowDecoder serves UnfilterAdaptive.
        /// </summary>
        private static FilterRowDelegate subEncoder;
        private static FilterRowDelegate upEncoder;
        private static FilterRowDelegate averageEncoder;
        private static FilterRowDelegate paethEncoder;
        private static FilterRowDelegate rowDecoder;
        /// <summary>
        /// The numeric values are the filter-type byte that leads each filtered row: EncodePaethRow
        /// writes (byte)Type.Paeth, and DecodeRow casts the byte it reads back to this enum.
        /// </summary>
        internal enum Type
        {
            None = 0,
            Sub,
            Up,
            Average,
            Paeth
        }
        /// <summary>
        /// Picks the encoder for type and runs it over rows of bytesPerRow bytes, so the result
        /// holds one extra byte per row. None returns the same array instance unchanged. Trailing
        /// bytes short of a full row are left out of the result.
        /// </summary>
        public static byte[] UnfilterByType(byte[] data, int bytesPerRow, Type type)
        {
            FilterRowDelegate filter = null;
            if (data == null)
            {
                throw new ArgumentNullException("pieceOfPng");
            }
            if (bytesPerRow <= 0)
            {
                throw new ArgumentException("bytesPerPixel", "bytesPerPixel");
            }
            switch (type)
            {
                case Type.None:
                    return data;
                case Type.Sub:
                    filter = subEncoder;
                    break;
                case Type.Up:
                    filter = upEncoder;
                    break;
                case Type.Average:
                    filter = averageEncoder;
                    break;
                case Type.Paeth:
                    filter = paethEncoder;
                    break;
                default:
                    throw new ArgumentException("pieceOfPng" + type.ToString(), "pieceOfPng");
            }
            return ProcessRows(data, bytesPerRow, filter, true);
        }
        /// <summary>
        /// Each input row is a type byte plus bytesPerRow data bytes, so the row length passed on
        /// is bytesPerRow + 1 and ProcessRows keeps bytesPerRow bytes per row. Example: bytesPerRow
        /// 3 and 8 input bytes give two rows of 4, and 6 output bytes.
        /// </summary>
        public static byte[] UnfilterAdaptive(byte[] data, int bytesPerRow)
        {
            if (data == null)
            {
                throw new ArgumentNullException("pieceOfPng");
            }
            if (bytesPerRow <= 0)
            {
                throw new ArgumentException("bytesPerPixel", "bytesPerPixel");
            }
            return ProcessRows(data, bytesPerRow + 1, rowDecoder, false);
        }
        public static byte[] UnfilterImage(byte[] data, int colors, int columns, int bitsPerComponent)
        {
            List<byte> result = new List<byte>();
            byte[] row = null, previousRow = null;
            int position = 0;
            // The length is counted in bits and then rounded up to whole bytes: 5 columns of 3
            // colors at 1 bit is 15 bits, which gives 2 bytes.
            int rowLength = columns * colors * bitsPerComponent;
            rowLength = (int)Math.Ceiling(rowLength / 8d);
            // Each pass needs the type byte plus a full row, so a shorter tail is dropped.
            while (data.Length - position >= rowLength + 1)
            {
                int filterType = data[position++] & 0xFF;
                row = new byte[rowLength];
                Array.Copy(data, position, row, 0, row.Length);
                position += row.Length;
                // Case 1 adds the byte one pixel to the left, case 2 the byte above, case 3 their
                // floored mean and case 4 the Paeth choice. Any other value leaves the row as
                // stored.
                int filter = filterType;
                switch (filter)
                {
                    case 0:
                        break;
                    case 1:
                        ApplyUpFilter(row, colors, bitsPerComponent);
                        break;
                    case 2:
                        AddRowBytes(row, previousRow);
                        break;
                    case 3:
                        ApplyAverageFilter(row, previousRow, colors, bitsPerComponent);
                        break;
                    case 4:
                        ApplyPaethFilter(row, previousRow, colors, bitsPerComponent);
                        break;
                }
                // row was rebuilt in place, so previousRow holds reconstructed bytes, which the
                // next row's up and upper-left lookups need.
                result.AddRange(row);
                previousRow = row;
            }
            return result.ToArray();
        }
        /// <summary>
        /// Runs forward so that row[leftIndex] is already rebuilt when it is added. Pixel width is
        /// rounded up to whole bytes: 8 bits × 3 colors gives 3 and 1 bit × 1 color gives 1. The
        /// first bytesPerPixel bytes stay unchanged, and += on a byte wraps modulo 256.
        /// </summary>
        internal static void ApplyUpFilter(byte[] row, int colors, int bitsPerComponent)
        {
            int bytesPerPixel = (int)Math.Ceiling((bitsPerComponent * colors) / 8d);
            for (int index = 0; index < row.Length; index++)
            {
                int leftIndex = index - bytesPerPixel;
                if (leftIndex >= 0)
                {
                    row[index] += row[leftIndex];
                }
            }
        }
        /// <summary>
        /// On the first row previousRow is null and the row is left as is. Otherwise previousRow
        /// must be at least as long as row, which holds in UnfilterImage because all rows there
        /// share one length.
        /// </summary>
        internal static void AddRowBytes(byte[] row, byte[] previousRow)
        {
            if (previousRow == null)
            {
                return;
            }
            for (int index = 0; index < row.Length; index++)
            {
                row[index] += previousRow[index];
            }
        }
        /// <summary>
        /// A missing neighbour counts as 0. Example: left 5 and up 8 add floor(13 / 2) = 6 to the
        /// byte. The sum is at most 510, so the mean always fits a byte.
        /// </summary>
        internal static void ApplyAverageFilter(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)
        {
            int bytesPerPixel = (int)Math.Ceiling((bitsPerComponent * colors) / 8d);
            for (int index = 0; index < row.Length; index++)
            {
                int left = 0;
                int up = 0;
                int leftIndex = index - bytesPerPixel;
                if (leftIndex >= 0)
                {
                    left = row[leftIndex] & 0xFF;
                }
                if (previousRow != null)
                {
                    up = previousRow[index] & 0xFF;
                }
                row[index] += (byte)Math.Floor((left + up) / 2m);
            }
        }
        internal static void ApplyPaethFilter(byte[] row, byte[] previousRow, int colors, int bitsPerComponent)
        {
            int bytesPerPixel = (int)Math.Ceiling((bitsPerComponent * colors) / 8d);
            for (int index = 0; index < row.Length; index++)
            {
                int left = 0;
                int up = 0;
                // upperLeft is read only when both a left byte and a previous row exist, and
                // otherwise stays 0. The int arguments select the int overload of PaethPredictor.
                int upperLeft = 0;
                int leftIndex = index - bytesPerPixel;
                if (leftIndex >= 0)
                {
                    left = row[leftIndex] & 0xFF;
                }
                if (previousRow != null)
                {
                    up = previousRow[index] & 0xFF;
                }
                if (leftIndex >= 0 && previousRow != null)
                {
                    upperLeft = previousRow[leftIndex] & 0xFF;
                }
                row[index] += (byte)PaethPredictor(left, up, upperLeft);
            }
        }
        /// <summary>
        /// Estimates left + up - upperLeft and returns the neighbour nearest to it, preferring left
        /// and then up on ties. Example: 10, 20, 15 give estimate 15 and distances 5, 5, 0, so 15
        /// is returned; 50, 40, 30 give 60 and distances 10, 20, 30, so 50 is returned.
        /// </summary>
        internal static int PaethPredictor(int left, int up, int upperLeft)
        {
            int estimate = left + up - upperLeft;
            int leftDistance = Math.Abs(estimate - left);
            int upDistance = Math.Abs(estimate - up);
            int upperLeftDistance = Math.Abs(estimate - upperLeft);
            if (leftDistance <= upDistance && leftDistance <= upperLeftDistance)
            {
                return left;
            }
            if (upDistance <= upperLeftDistance)
            {
                return up;
            }
            return upperLeft;
        }
        /// <summary>
        /// The output row length is rowLength + 1 when encoding and rowLength - 1 when decoding,
        /// and rowCount = length / rowLength sizes the output. Example: encoding 10 bytes with
        /// rowLength 4 gives 2 rows of 5, or 10 bytes, and the last 2 input bytes never reach the
        /// filter.
        /// </summary>
        private static byte[] ProcessRows(byte[] data, int rowLength, FilterRowDelegate filter, bool encode)
        {
            long position = 0, length = data.Length, rowCount = length / rowLength;
            int outputRowLength = rowLength - (encode ? -1 : 1);
            long outputLength = rowCount * outputRowLength;
            byte[] output = new byte[outputLength];
            int outputPosition = 0;
            while (position + rowLength <= length)
            {
                filter(data, position, rowLength, output, outputPosition, outputRowLength);
                outputPosition += outputRowLength;
                position += rowLength;
            }
            return output;
        }
        /// <summary>
        /// Writes the type byte, then each source byte minus its Paeth prediction, with the cast
        /// wrapping the result modulo 256. left is the preceding source byte, up is the byte
        /// rowLength earlier and upperLeft is the byte before up. A neighbour outside the data
        /// counts as 0, and the byte arguments select the byte overload of PaethPredictor.
        /// </summary>
        private static void EncodePaethRow(byte[] source, long sourceIndex, int rowLength, byte[] destination, long destinationIndex, int destinationRowLength)
        {
            long upIndex = sourceIndex - rowLength;
            destination[destinationIndex] = (byte)Type.Paeth;
            destinationIndex++;
            for (int column = 0; column < rowLength; column++)
            {
                byte left = column > 0 ? source[sourceIndex - 1] : (byte)0;
                byte up = upIndex >= 0 ? source[upIndex] : (byte)0;
                byte upperLeft = upIndex >= 1 ? source[upIndex - 1] : (byte)0;
                destination[destinationIndex] = (byte)(source[sourceIndex] - PaethPredictor(left, up, upperLeft));
                destinationIndex++;
                sourceIndex++;
                upIndex++;
            }
        }
        /// <summary>
        /// sourceIndex points at the row's type byte, and each handler gets the index just past it
        /// along with the full rowLength. A byte outside 0 to 4 throws ArgumentException.
        /// </summary>
        private static void DecodeRow(byte[] source, long sourceIndex, int rowLength, byte[] destination, long destinationIndex, int destinationRowLength)
        {
            Type filterType = (Type)source[sourceIndex];
            switch (filterType)
            {
                case Type.None:
                    DecodeNoneRow(source, sourceIndex + 1, rowLength, destination, destinationIndex, destinationRowLength);
                    break;
                case Type.Sub:
                    DecodeSubRow(source, sourceIndex + 1, rowLength, destination, destinationIndex, destinationRowLength);
                    break;
                case Type.Up:
                    DecodeUpRow(source, sourceIndex + 1, rowLength, destination, destinationIndex, destinationRowLength);
                    break;
                case Type.Average:
                    DecodeAverageRow(source, sourceIndex + 1, rowLength, destination, destinationIndex, destinationRowLength);
                    break;
                case Type.Paeth:
                    DecodePaethRow(source, sourceIndex + 1, rowLength, destination, destinationIndex, destinationRowLength);
                    break;
                default:
                    throw new ArgumentException("filterType" + source[sourceIndex].ToString(), "filterType");
            }
        }
        /// <summary>
        /// rowLength counts the type byte, so starting the loop at 1 copies rowLength - 1 data
        /// bytes unchanged.
        /// </summary>
        private static void DecodeNoneRow(byte[] source, long sourceIndex, int rowLength, byte[] destination, long destinationIndex, int destinationRowLength)
        {
            for (int column = 1; column < rowLength; column++)
            {
                destination[destinationIndex] = source[sourceIndex];
                destinationIndex++;
                sourceIndex++;
            }
        }
        /// <summary>
        /// Adds the Paeth prediction to each stored byte, with the byte cast wrapping the sum
        /// modulo 256. The neighbours are read from destination, the output being written, rather
        /// than from source as in EncodePaethRow.
        /// </summary>
        private static void DecodePaethRow(byte[] source, long sourceIndex, int rowLength, byte[] destination, long destinationIndex, int destinationRowLength)
        {
            long upIndex = sourceIndex - rowLength;
            for (int column = 0; column < rowLength; column++)
            {
                byte left = column > 0 ? destination[sourceIndex - 1] : (byte)0;
                byte up = upIndex >= 0 ? destination[upIndex] : (byte)0;
                byte upperLeft = upIndex >= 1 ? destination[upIndex - 1] : (byte)0;
                destination[destinationIndex] = (byte)(source[sourceIndex] + PaethPredictor(left, up, upperLeft));
                destinationIndex++;
                sourceIndex++;
                upIndex++;
            }
        }
        /// <summary>
        /// Uses the same selection as the int overload. The byte arguments are widened to int for
        /// the arithmetic, so an estimate below 0 or above 255 stays exact.
        /// </summary>
        private static byte PaethPredictor(byte left, byte up, byte upperLeft)
        {
            int estimate = left + up - upperLeft;
            int leftDistance = Math.Abs(estimate - left);
            int upDistance = Math.Abs(estimate - up);
            int upperLeftDistance = Math.Abs(estimate - upperLeft);
            if (leftDistance <= upDistance && leftDistance <= upperLeftDistance)
            {
                return left;
            }
            if (upDistance <= upperLeftDistance)
            {
                return up;
            }
            return upperLeft;
        }
        /// <summary>
        /// Runs once before any static member is used, so the delegate fields are set before
        /// UnfilterByType or UnfilterAdaptive read them.
        /// </summary>
        static PngPredictor()
        {
            subEncoder = new FilterRowDelegate(EncodeSubRow);
            upEncoder = new FilterRowDelegate(EncodeUpRow);
            averageEncoder = new FilterRowDelegate(EncodeAverageRow);
            paethEncoder = new FilterRowDelegate(EncodePaethRow);
            rowDecoder = new FilterRowDelegate(DecodeRow);
        }

        /// <summary>
        /// ProcessRows passes the start of each input row in source and of its output row in
        /// destination, together with both row lengths.
        /// </summary>
        private delegate void FilterRowDelegate(byte[] source, long sourceIndex, int rowLength, byte[] destination, long destinationIndex, int destinationRowLength);
    }
