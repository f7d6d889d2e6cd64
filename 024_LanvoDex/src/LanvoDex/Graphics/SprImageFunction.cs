/*
 * Reads an image stream that must begin with the bytes 0xFF 0xD8 and scans its marker segments
 * once, during construction, to collect dimensions, resolution, a flag and a profile split into
 * chunks; Save later writes those values as entries of the wrapped stream object. Every
 * constructor ends in the Stream overload, which keeps the raw source in ᜟ, wraps it in Stream and
 * then calls PrepareFile. PrepareFile fills qlx, qly, ᜧ, ᜨ, ᜫ, ᜬ, ᜠ and qmb, which the properties
 * and Save read. Save runs at most once because of ᝇ, and it then disposes the source stream, so
 * nothing can parse it again afterwards.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;

using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
    internal sealed partial class sprᷕ : PdfImage
    {
        #region ctors

        /// <summary>
        /// Loads the whole file into memory and hands the bytes to the array overload.
        /// </summary>
        public sprᷕ(string path)
            : this(File.ReadAllBytes(path))
        {
        }

        /// <summary>
        /// Wraps the bytes in a MemoryStream so that parsing goes through the Stream overload.
        /// </summary>
        public sprᷕ(byte[] array)
            : this(new MemoryStream(array))
        {
        }

        public sprᷕ(Stream stream)
            : base()
        {
            ᜣ = float.NaN;
            ᜤ = float.NaN;
            ᜩ = -1;
            ᜫ = -1;
            ᜬ = 1;
            // Defaults are set before parsing so that any value PrepareFile never reaches, for
            // example after an early failure, keeps a known value.
            ᜱ = PdfNamedAction.b("", 3);
            qlw = Guid.Empty;
            qmj = 100f;

            ᜟ = stream;
            // The source stays in ᜟ for PrepareFile, which rewinds it to position 0 itself, so the
            // position left by tv.ᜀ does not affect the scan.
            Stream = new sprᭉ(tv.ᜀ(stream));
            PrepareFile();
        }

        #endregion

        #region メソッド

        public override float HorizontalResolution
        {
            // Uses the density parsed into qlx when it is positive and otherwise falls back to
            // PdfUnitConvertor.dzq.
            get
            {
                return (qlx > 0) ? qlx : PdfUnitConvertor.dzq;
            }
        }

        public override float VerticalResolution
        {
            // Same rule as HorizontalResolution, using qly with PdfUnitConvertor.ᜁ as the
            // fallback.
            get
            {
                return (qly > 0) ? (qly) : (PdfUnitConvertor.ᜁ);
            }
        }

        public override int Width
        {
            // Truncates ᜧ to an int, and ᜧ is the second of the two dimension values read in
            // PrepareFile.
            get { return (int)ᜧ; }
        }

        public override int Height
        {
            // Truncates ᜨ, the first dimension value read after the byte check in PrepareFile.
            get { return (int)ᜨ; }
        }

        internal override Image Image
        {
            // No System.Drawing image is built, because the encoded bytes are passed through as
            // they are.
            get { return null; }
        }

        /// <summary>
        /// Checks the tables in order ᝁ, ᝂ, ᝃ and returns 0, 1 or 2 for the first table that holds
        /// the marker, or -1 when none does; for example 193 gives 0 and 208 gives 2.
        /// </summary>
        private static int GetMarkerType(int marker)
        {
            for (int i = 0; i < ᝁ.Length; i++)
            {
                if (marker == ᝁ[i])
                {
                    return 0;
                }
            }

            for (int i = 0; i < ᝂ.Length; i++)
            {
                if (marker == ᝂ[i])
                {
                    return 1;
                }
            }

            for (int i = 0; i < ᝃ.Length; i++)
            {
                if (marker == ᝃ[i])
                {
                    return 2;
                }
            }

            return -1;
        }

        /// <summary>
        /// Any exception inside the try, including the IOExceptions it throws itself, is caught
        /// silently, so a failed parse just stops and leaves the constructor defaults in place.
        /// </summary>
        private void PrepareFile()
        {
            ᜟ.Position = 0;
            try
            {
                if (ᜟ.ReadByte() != 0xFF)
                {
                    throw new IOException(PdfNamedAction.b("", 6));
                }
                if (ᜟ.ReadByte() != 0xD8)
                {
                    throw new IOException(PdfNamedAction.b("", 6));
                }

                bool firstSegment = true;
                while (true)
                {
                    int value = ᜟ.ReadByte();
                    if (value < 0)
                    {
                        throw new IOException(PdfNamedAction.b("", 6));
                    }
                    // Bytes other than 0xFF are skipped one at a time until a marker prefix turns
                    // up.
                    if (value != 0xFF)
                    {
                        continue;
                    }

                    int marker = ᜟ.ReadByte();
                    // A 0xE0 segment is parsed only when it is the first segment after the start
                    // bytes; a later one reaches the final else, where GetMarkerType gives -1 and
                    // it is skipped by its length.
                    if (firstSegment && marker == 0xE0)
                    {
                        firstSegment = false;
                        int length = brt.ᜆ(ᜟ);
                        // The length counts its own two bytes, hence the -2; segments too short to
                        // hold the signature and densities are skipped whole.
                        if (length < 16)
                        {
                            brt.ᜀ(ᜟ, length - 2);
                            continue;
                        }

                        byte[] header = new byte[ᝄ.Length];
                        int read = ᜟ.Read(header, 0, header.Length);
                        if (read != header.Length)
                        {
                            throw new IOException(PdfNamedAction.b("", 6));
                        }

                        bool isJfif = true;
                        for (int k = 0; k < header.Length; k++)
                        {
                            if (header[k] != ᝄ[k])
                            {
                                isJfif = false;
                                break;
                            }
                        }

                        // When the signature does not match ᝄ, the rest of the segment is skipped:
                        // length minus the two length bytes minus the signature bytes already
                        // read.
                        if (!isJfif)
                        {
                            brt.ᜀ(ᜟ, length - 2 - header.Length);
                            continue;
                        }

                        // Two bytes between the signature and the units byte are passed over.
                        brt.ᜀ(ᜟ, 2);
                        int units = ᜟ.ReadByte();
                        int densityX = brt.ᜆ(ᜟ);
                        int densityY = brt.ᜆ(ᜟ);
                        // Units 1 keeps the densities as they are; units 2 multiplies by 2.54 and
                        // rounds, for example 118 becomes 118 × 2.54 + 0.5 = 300.22 and then 300;
                        // any other unit leaves qlx and qly unchanged.
                        if (units == 1)
                        {
                            qlx = densityX;
                            qly = densityY;
                        }
                        else if (units == 2)
                        {
                            qlx = (int)(densityX * 2.54f + 0.5f);
                            qly = (int)(densityY * 2.54f + 0.5f);
                        }
                        // The 7 covers the bytes consumed after the signature: 2 skipped, 1 units
                        // byte and two 2-byte densities.
                        brt.ᜀ(ᜟ, length - 2 - header.Length - 7);
                    }
                    else if (marker == 0xEE)
                    {
                        // The payload is read byte by byte; at the end of the stream ReadByte
                        // gives -1, which the byte cast stores as 255.
                        int length = brt.ᜆ(ᜟ) - 2;
                        byte[] data = new byte[length];
                        for (int k = 0; k < length; k++)
                        {
                            data[k] = (byte)ᜟ.ReadByte();
                        }

                        // Sets the flag ᜠ when the first five ASCII bytes match the name, ignoring
                        // case; Save uses ᜠ only when ᜫ is 4.
                        if (data.Length >= 12)
                        {
                            string name = Encoding.ASCII.GetString(data, 0, 5);
                            if (name.Equals(PdfNamedAction.b("", 6), StringComparison.CurrentCultureIgnoreCase))
                            {
                                ᜠ = true;
                            }
                        }
                    }
                    else if (marker == 0xE2)
                    {
                        int length = brt.ᜆ(ᜟ) - 2;
                        byte[] data = new byte[length];
                        for (int k = 0; k < length; k++)
                        {
                            data[k] = (byte)ᜟ.ReadByte();
                        }

                        if (data.Length >= 14)
                        {
                            // Bytes 12 and 13 hold this chunk's 1-based order and the total chunk
                            // count, and values below 1 are raised to 1.
                            string name = Encoding.ASCII.GetString(data, 0, 11);
                            if (name.Equals(PdfNamedAction.b("", 6)))
                            {
                                int order = data[12] & 255;
                                int count = data[13] & 255;
                                if (order < 1)
                                {
                                    order = 1;
                                }
                                if (count < 1)
                                {
                                    count = 1;
                                }
                                // The slot array is sized from the count of the first accepted
                                // chunk, so a later chunk whose order exceeds that size is
                                // dropped.
                                if (ᝆ == null)
                                {
                                    ᝆ = new byte[count][];
                                }
                                if (order > ᝆ.Length)
                                {
                                    continue;
                                }
                                ᝆ[order - 1] = data;
                            }
                        }
                    }
                    else if (marker == 0xED)
                    {
                        int length = brt.ᜆ(ᜟ) - 2;
                        byte[] data = new byte[length];
                        for (int k = 0; k < length; k++)
                        {
                            data[k] = (byte)ᜟ.ReadByte();
                        }

                        int pos = 0;
                        // Searches the payload for the byte sequence ᝅ; when it is not found, pos
                        // ends past the usable range and the check below skips the segment.
                        while (pos < length - ᝅ.Length)
                        {
                            bool found = true;
                            for (int k = 0; k < ᝅ.Length; k++)
                            {
                                if (data[pos + k] != ᝅ[k])
                                {
                                    found = false;
                                    break;
                                }
                            }
                            if (found)
                            {
                                break;
                            }
                            pos++;
                        }

                        pos += ᝅ.Length;
                        if (pos >= length - ᝅ.Length)
                        {
                            continue;
                        }

                        // The name field, counted with its own length byte, is padded to an even
                        // size: a stored length of 0 gives 1, which rounds up to 2, while 3 gives
                        // 4 and stays 4.
                        byte nameLength = data[pos];
                        nameLength++;
                        if (nameLength % 2 == 1)
                        {
                            nameLength++;
                        }
                        pos += nameLength;
                        if (pos + 20 > length)
                        {
                            continue;
                        }

                        // A big-endian 32-bit size, and only a 16-byte block is accepted.
                        int size = (data[pos] << 24) + (data[pos + 1] << 16) + (data[pos + 2] << 8) + data[pos + 3];
                        if (size != 16)
                        {
                            continue;
                        }

                        // The block is four 4-byte groups, and only the first two bytes of each
                        // are read as a big-endian value: resolution X, unit X, resolution Y, unit
                        // Y.
                        pos += 4;
                        int resolutionX = (data[pos] << 8) + (data[pos + 1] & 255);
                        pos += 4;
                        int unitX = (data[pos] << 8) + (data[pos + 1] & 255);
                        pos += 4;
                        int resolutionY = (data[pos] << 8) + (data[pos + 1] & 255);
                        pos += 4;
                        int unitY = (data[pos] << 8) + (data[pos + 1] & 255);

                        // Unit 2 is converted with the same ×2.54 rounding as the 0xE0 branch, and
                        // a value is stored only when qlx is still 0, so densities from an earlier
                        // 0xE0 segment take precedence.
                        if (unitX == 1 || unitX == 2)
                        {
                            if (unitX == 2)
                            {
                                resolutionX = (int)(resolutionX * 2.54f + 0.5f);
                            }
                            if (qlx == 0)
                            {
                                qlx = resolutionX;
                            }
                        }

                        if (unitY == 1 || unitY == 2)
                        {
                            if (unitY == 2)
                            {
                                resolutionY = (int)(resolutionY * 2.54f + 0.5f);
                            }
                            if (qly == 0)
                            {
                                qly = resolutionY;
                            }
                        }
                    }
                    else
                    {
                        firstSegment = false;
                        int type = GetMarkerType(marker);
                        // A marker in ᝁ ends the scan: after 2 skipped bytes it requires the byte
                        // 8, then reads the height into ᜨ, the width into ᜧ and one more byte into
                        // ᜫ.
                        if (type == 0)
                        {
                            brt.ᜀ(ᜟ, 2);
                            if (ᜟ.ReadByte() != 8)
                            {
                                throw new IOException(PdfNamedAction.b("", 6));
                            }
                            ᜨ = brt.ᜆ(ᜟ);
                            ᜧ = brt.ᜆ(ᜟ);
                            ᜫ = ᜟ.ReadByte();
                            ᜬ = 8;
                            break;
                        }
                        if (type == 1)
                        {
                            // Markers in ᝂ are rejected outright, which through the catch stops
                            // parsing.
                            throw new IOException(PdfNamedAction.b("", 6));
                        }
                        // Markers in ᝃ carry no length field, so nothing is skipped for them; all
                        // other markers skip their segment body.
                        if (type != 2)
                        {
                            brt.ᜀ(ᜟ, brt.ᜆ(ᜟ) - 2);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Runs even after a failed parse, so ᜥ and ᜦ then copy whatever Width and Height hold.
            ᜥ = Width;
            ᜦ = Height;

            if (ᝆ == null)
            {
                return;
            }

            // Every chunk slot must be filled, otherwise the profile is discarded; for example two
            // 1000-byte chunks give 2 × (1000 − 14) = 1972 profile bytes.
            int total = 0;
            for (int k = 0; k < ᝆ.Length; k++)
            {
                if (ᝆ[k] == null)
                {
                    ᝆ = null;
                    return;
                }
                total += ᝆ[k].Length - 14;
            }

            byte[] profile = new byte[total];
            total = 0;
            for (int k = 0; k < ᝆ.Length; k++)
            {
                Array.Copy(ᝆ[k], 14, profile, total, ᝆ[k].Length - 14);
                total += ᝆ[k].Length - 14;
            }

            try
            {
                // A failure in bxb.ᜀ leaves qmb null, so Save falls back to the branch without a
                // profile.
                qmb = bxb.ᜀ(profile, ᜫ);
            }
            catch
            {
            }
            // The chunk buffers are released after joining, whether or not building the profile
            // worked.
            ᝆ = null;
        }

        internal override void Save()
        {
            // ᝇ makes Save run at most once, which matters because the first call disposes the
            // source.
            if (ᝇ == true)
            {
                return;
            }

            Stream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
            Stream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
            Stream.ᜀ(PdfNamedAction.b("", 3), new azq(Width));
            Stream.ᜀ(PdfNamedAction.b("", 3), new azq(Height));
            Stream.ᜀ(PdfNamedAction.b("", 3), new azq(ᜬ));

            // With a profile, a two-element array is written: an item built from PdfNamedAction.b,
            // then a separate stream holding the profile bytes passed through brt.ᜁ, whose entries
            // depend on ᜫ and on the result of qmb.ᜁ().
            if (qmb != null)
            {
                cbd colorSpace = new cbd();
                colorSpace.ᜃ(new azr(PdfNamedAction.b("", 3)));
                byte[] array = brt.ᜁ(qmb.ᜀ());
                sprᭉ profileStream = new sprᭉ();
                profileStream.ᜁ(array);

                switch (ᜫ)
                {
                    case 1:
                        profileStream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
                        break;
                    case 3:
                        profileStream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
                        break;
                    default:
                        profileStream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
                        break;
                }

                profileStream.ᜀ(PdfNamedAction.b("", 3), new azq(array.Length));
                profileStream.ᜀ(PdfNamedAction.b("", 3), new azq(qmb.ᜁ()));
                profileStream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
                profileStream.ᜀ(false);
                colorSpace.ᜃ(new sprᝒ(profileStream));
                Stream.ᜀ(PdfNamedAction.b("", 3), new sprᝒ(colorSpace));
            }
            else
            {
                switch (ᜫ)
                {
                    case 1:
                        Stream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
                        break;
                    case 3:
                        Stream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
                        break;
                    default:
                        Stream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
                        break;
                }
            }

            // This integer array is written only when the 0xEE branch set ᜠ and ᜫ equals 4.
            if (ᜠ && ᜫ == 4)
            {
                Stream.ᜀ(PdfNamedAction.b("", 3), new cbd(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
            }

            // The result of brt.ᜁ replaces the stream content only when it is shorter than the
            // current content, and only then is the two-name filter array written; otherwise a
            // single name entry is written.
            byte[] data = brt.ᜁ(Stream.ᜃ());
            if (data.Length >= Stream.ᜃ().Length)
            {
                Stream.ᜀ(PdfNamedAction.b("", 3), new azr(PdfNamedAction.b("", 3)));
            }
            else
            {
                Stream.ᜁ(data);
                cbd filters = new cbd();
                filters.ᜀ(new ih[] { new azr(PdfNamedAction.b("", 3)), new azr(PdfNamedAction.b("", 3)) });
                Stream.ᜀ(PdfNamedAction.b("", 3), filters);
            }

            // The object is marked as saved and the source stream is released only after all
            // entries are written.
            Stream.ᜀ(false);
            ᝇ = true;
            this.Dispose();
        }

        internal override void Save(int fileId)
        {
            // fileId is ignored, so this behaves exactly like Save().
            Save();
        }


        /// <summary>
        /// Releases ᜟ and drops the profile; repeated calls do nothing because both are set to
        /// null.
        /// </summary>
        private void Dispose()
        {
            if (ᜟ != null)
            {
                ᜟ.Dispose();
                ᜟ = null;
            }
            if (qmb != null)
            {
                qmb = null;
            }
        }

        #endregion

        #region 配置

        /// <summary>
        /// Fills the marker tables that GetMarkerType searches and the byte sequences that
        /// PrepareFile compares against.
        /// </summary>
        static sprᷕ()
        {
            ᜰ = 0L;
            ᝁ = new int[]{192, 193, 194};
            ᝂ = new int[]{195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207};
            ᝃ = new int[]{208, 209, 210, 211, 212, 213, 214, 215, 216, 1};
            ᝄ = new byte[]{74, 70, 73, 70, 0};
            ᝅ = new byte[]{56, 66, 73, 77, 3, 237};
        }

        #endregion
    }
}
