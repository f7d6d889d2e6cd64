/*
 * Decodes CCITT fax-compressed image data into a packed one-bit-per-pixel buffer. DecodeFax first
 * takes image size from Width/W and Height/H. It then lets DecodeParms values override the size
 * and read K and the alignment flag, through GetIntOrDefault and GetBoolOrDefault. The sign of K
 * picks the decoder. Both lookup helpers fall back to ParseDictionary when DecodeParms is stored
 * as a string.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.General.Render.Decode
{
    public class CCITTFaxDecode
    {
        /// <summary>
        /// The parms argument is ignored; every decode parameter is read again from the DecodeParms
        /// entry of input.
        /// </summary>
        internal static byte[] DecodeBuffer(IStatusHolder input, byte[] rawdataBytes, IStatusHolder parms)
        {
            return DecodeFax(input, rawdataBytes);
        }

        #region CCITT Fax解码
        /// <summary>
        /// CCITT Fax解码
        /// </summary>
        /// <param name="input">图像字典，包含DecodeParms（Rows、Columns、K、EncodedByteAlign等）</param>
        /// <param name="rawdataBytes">编码数据</param>
        /// <returns>解码数据</returns>
        internal static byte[] DecodeFax(IStatusHolder input, byte[] rawdataBytes)
        {
            // Width defaults to 1728 pixels, and the short key W is tried when Width is absent; a
            // reference is resolved before its integer is read.
            int colNum = 1728;
            IStatusHolder widthObj = PdfResolver.GetValue(input, "Width");
            if (widthObj == null)
                widthObj = PdfResolver.GetValue(input, "W");
            if (widthObj != null)
            {
                PdfReference widthRef = widthObj as PdfReference;
                if (widthRef != null)
                    colNum = (widthRef.Resolve() as NumericPrimitive).IntValue;
                else
                    colNum = (widthObj as NumericPrimitive).IntValue;
            }

            //Default : 0
            int rowNum = 0;
            IStatusHolder heightObj = PdfResolver.GetValue(input, "Height");
            if (heightObj == null)
                heightObj = PdfResolver.GetValue(input, "H");
            if (heightObj != null)
            {
                PdfReference heightRef = heightObj as PdfReference;
                if (heightRef != null)
                    rowNum = (heightRef.Resolve() as NumericPrimitive).IntValue;
                else
                    rowNum = (heightObj as NumericPrimitive).IntValue;
            }

            // Columns, Rows and K in DecodeParms take precedence over the image's own Width and
            // Height, which only serve as defaults here.
            int width = GetIntOrDefault(input, "Columns", colNum);
            int rows = GetIntOrDefault(input, "Rows", rowNum);
            int K = GetIntOrDefault(input, "K", 0);

            if (width <= 0 || rows < 0)
                throw new ArgumentOutOfRangeException("input", "Invalid CCITT image dimensions.");

            //Results stored in a byte buffer
            long bufferLength = rows * ((width + 7L) >> 3);
            if (bufferLength > int.MaxValue)
                throw new ArgumentOutOfRangeException("input", "CCITT image dimensions are too large.");
            int bf_len = (int)bufferLength;
            byte[] data = new byte[bf_len];

            bool encodedByteAlign = GetBoolOrDefault(input, "EncodedByteAlign", false);
            CCITTFaxDecoder ccitt = new CCITTFaxDecoder(1, width, rows);
            ccitt.HasAlign = encodedByteAlign;

            // K equal to 0 takes the one-dimensional path, a positive K takes the mixed path, and
            // a negative K takes the TIFFFaxDecoder path.
            if (K == 0)
            {
                if (encodedByteAlign)
                    ccitt.DecodeT41D(data, rawdataBytes, 0, rows);
                else
                    ccitt.DecodeT4(data, rawdataBytes, 0, rows);

                // On failure a fresh decoder retries with DecodeT41D, so state left by the failed
                // attempt is not reused. It writes into the same data buffer.
                if (ccitt.Failed)
                {
                    ccitt = new CCITTFaxDecoder(1, width, rows);
                    ccitt.HasAlign = encodedByteAlign;
                    ccitt.DecodeT41D(data, rawdataBytes, 0, rows);
                }
            }
            else if (K > 0)
            {
                ccitt.DecodeT42D(data, rawdataBytes, 0, rows);
            }
            else
            {
                // This path is sized from the Width/Height values (colNum, rowNum) rather than the
                // DecodeParms overrides, and it passes 4 when EncodedByteAlign is set, otherwise
                // 0.
                TIFFFaxDecoder ccitDecorder = new TIFFFaxDecoder(1L, colNum, rowNum);
                ccitDecorder.DecodeT6(data, rawdataBytes, 0, rowNum, encodedByteAlign ? 4 : 0);
            }

            //假如BlackIs1=false,则图像数据需要取反
            if (!GetBoolOrDefault(input, "BlackIs1", false))
            {
                // Every byte is bitwise inverted, so 0x0F becomes 0xF0; this happens when BlackIs1
                // is false or absent.
                for (int i = 0; i < data.Length; i++) { data[i] = (byte)~(data[i]); }
            }

            return data;
        }
        #endregion

        /// <summary>
        /// Looks up an integer key in DecodeParms in several shapes and returns defaultValue when
        /// nothing numeric is found. A string is parsed first, and if the key is missing there the
        /// search continues below. For an array, the first dictionary (direct or referenced)
        /// holding a numeric value wins. For a reference, only element 0 of the resolved array is
        /// checked.
        /// </summary>
        internal static int GetIntOrDefault(IStatusHolder dictionary, string key, int defaultValue)
        {
            IStatusHolder decodeParms = PdfResolver.GetValue(dictionary, "DecodeParms");
            if (decodeParms == null)
                return defaultValue;

            if (decodeParms is PdfString)
            {
                PdfDictionary parsed = ParseDictionary(decodeParms as PdfString);
                PdfName name = new PdfName(key);
                if (parsed.ContainsKey(name))
                    return (parsed.Get(name) as NumericPrimitive).IntValue;
            }

            if (decodeParms is PdfArray)
            {
                PdfArray parmsArray = decodeParms as PdfArray;
                // For DecodeParms [null <</K -1>>], index 0 yields no dictionary and is skipped,
                // and index 1 returns -1.
                for (int index = 0; index < parmsArray.Count; index++)
                {
                    PdfDictionary item = null;
                    if (parmsArray.GetItem(index) is PdfDictionary)
                        item = parmsArray.GetItem(index) as PdfDictionary;
                    else if (parmsArray.GetItem(index) is PdfReference)
                        item = (parmsArray.GetItem(index) as PdfReference).Resolve() as PdfDictionary;

                    if (item != null && item.ContainsKey(key) && item.Get(key) is NumericPrimitive)
                        return (item.Get(key) as NumericPrimitive).IntValue;
                }
            }
            else if (decodeParms is PdfReference)
            {
                PdfReference parmsRef = decodeParms as PdfReference;
                if (parmsRef.Resolve() is PdfArray && (parmsRef.Resolve() as PdfArray).GetItem(0) is PdfDictionary)
                {
                    PdfDictionary first = (parmsRef.Resolve() as PdfArray).GetItem(0) as PdfDictionary;
                    if (first.ContainsKey(key) && first.Get(key) is NumericPrimitive)
                        return (first.Get(key) as NumericPrimitive).IntValue;
                }
            }

            // The final attempt treats DecodeParms itself as a dictionary. A referenced value is
            // resolved before IntValue is read.
            IStatusHolder value = PdfResolver.GetValue(decodeParms, key);
            if (value is NumericPrimitive)
                return (value as NumericPrimitive).IntValue;
            if (value is PdfReference)
                return ((value as PdfReference).Resolve() as NumericPrimitive).IntValue;
            return defaultValue;
        }

        /// <summary>
        /// Builds a dictionary from a whitespace-and-newline text form in which each line holds
        /// alternating name/value tokens, with a leading slash removed from names. Boolean tokens
        /// become PdfBoolean, and all other values go through int.Parse.
        /// </summary>
        internal static PdfDictionary ParseDictionary(PdfString text)
        {
            PdfDictionary dictionary = new PdfDictionary();
            string content = text.GetValue();
            int startLength = "".Length;
            int start = content.IndexOf("");
            int end = content.IndexOf("");
            content = content.Substring(start + startLength, end - start - startLength);
            string[] lines = content.Split(new char[] { '\n' });
            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                string line = lines[lineIndex].Trim(new char[] { ' ' });
                string[] parts = line.Split(new char[] { ' ' });
                // Tokens are consumed in pairs, so each line is expected to hold an even number of
                // tokens.
                for (int i = 0; i < parts.Length; i += 2)
                {
                    if (parts[i + 1].ToLower() == "" || parts[i + 1].ToLower() == "")
                    {
                        Dictionary<PdfName, IStatusHolder> items = dictionary.GetItems();
                        PdfName name = new PdfName(parts[i].TrimStart(new char[] { '/' }));
                        items.Add(name, new PdfBoolean(parts[i + 1].ToLower() == ""));
                    }
                    else
                    {
                        // int.Parse throws on non-numeric values, so malformed text raises instead
                        // of falling back to a default.
                        dictionary.GetItems().Add(new PdfName(parts[i].TrimStart(new char[] { '/' })), new NumericPrimitive(int.Parse(parts[i + 1])));
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Does the same kind of DecodeParms search for booleans, in a different order. Array
        /// elements must be direct dictionaries, because references are not resolved here. A direct
        /// lookup on DecodeParms follows, and the string form is parsed only after that.
        /// </summary>
        internal static bool GetBoolOrDefault(IStatusHolder dictionary, string key, bool defaultValue)
        {
            IStatusHolder decodeParms = PdfResolver.GetValue(dictionary, "DecodeParms");
            if (decodeParms == null)
                return defaultValue;

            if (decodeParms is PdfArray)
            {
                PdfArray parmsArray = decodeParms as PdfArray;
                for (int index = 0; index < parmsArray.Count; index++)
                {
                    if (parmsArray.GetItem(index) is PdfDictionary)
                    {
                        PdfDictionary item = parmsArray.GetItem(index) as PdfDictionary;
                        if (item.ContainsKey(key) && item.Get(key) is PdfBoolean)
                            return (item.Get(key) as PdfBoolean).BoolValue();
                    }
                }
            }

            IStatusHolder value = PdfResolver.GetValue(decodeParms, key);
            // Any non-null value found here is treated as a PdfBoolean.
            if (value != null)
                return (value as PdfBoolean).BoolValue();

            if (!(decodeParms is PdfString))
                return defaultValue;

            PdfDictionary parsed = ParseDictionary(decodeParms as PdfString);
            if (parsed == null)
                return defaultValue;
            if (parsed.Get(key) is PdfBoolean)
                return (parsed.Get(key) as PdfBoolean).BoolValue();
            return defaultValue;
        }
    }
}
