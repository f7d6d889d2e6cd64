/*
 * Holds a PDF stream object whose body is kept in an in-memory buffer, alongside animation, view
 * and name settings that become dictionary entries when it is written. Content can be loaded from
 * parsed data, appended as text or bytes, or replaced. LoadContent decodes it through the
 * dictionary's Filter chain. WriteBody compresses modified content, records the filter, rewrites
 * the dictionary and emits the stream body. The modified flag links these steps: it decides
 * whether writing recompresses the buffer and whether RenderingData is dropped.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Exceptions;

internal class PdfAnimatedContent : PdfObjectDictionary, IPdfEncodable, IEnabledState
{
        private const string StreamKeyword = "stream";
        private const string EndStreamKeyword = "endstream";
        private byte[] rawData;
        private Pdf3DAnimation animation;
        private int viewIndex;
        private string viewName;
        private Pdf3DViewCollection views;
        /// <summary>
        /// Stream body bytes. Writes go at the current position, so callers that reset the length
        /// also rely on the position being at the end.
        /// </summary>
        private MemoryStream content;
        private bool encrypted;
        /// <summary>
        /// Set once EncryptContent has transformed the buffer, so the transform is never applied
        /// twice.
        /// </summary>
        private bool decrypted;
        /// <summary>
        /// True when the buffer no longer matches what was parsed. CompressContent only compresses
        /// and adds a filter when this is set.
        /// </summary>
        private bool modified;

        public Pdf3DAnimation GetAnimation()
        {
            return animation;
        }

        public void SetAnimation(Pdf3DAnimation obj)
        {
            animation = obj;
        }

        public byte[] GetRawData()
        {
            return rawData;
        }

        public void SetRawData(byte[] value)
        {
            rawData = value;
        }

        public int GetViewIndex()
        {
            return viewIndex;
        }

        public void SetViewIndex(int value)
        {
            viewIndex = value;
        }

        public string GetViewName()
        {
            return viewName;
        }

        public void SetViewName(string value)
        {
            viewName = value;
        }

        public Pdf3DViewCollection GetViews()
        {
            return views;
        }

        internal MemoryStream GetContentBuffer()
        {
            return content;
        }

        internal byte[] GetContentBytes()
        {
            return content.ToArray();
        }

        internal void ReplaceContent(byte[] value)
        {
            // MemoryStream.SetLength(0) also moves the position back to 0, so the write below
            // starts at the beginning and leaves the position at the end for later appends.
            content.SetLength(0L);
            content.Write(value, 0, value.Length);
            MarkDirty();
        }

        internal bool IsModified()
        {
            return modified;
        }

        /// <summary>
        /// Sets the local flag and, separately, notifies the base dictionary through MarkDirty. The
        /// two are not the same state.
        /// </summary>
        internal void SetDirty(bool value)
        {
            modified = value;
            MarkDirty();
        }

        /// <summary>
        /// Objects built from scratch start out modified, so their first write compresses the
        /// buffer.
        /// </summary>
        internal PdfAnimatedContent()
        {
            content = new MemoryStream(100);
            modified = true;
            views = new Pdf3DViewCollection();
        }

        /// <summary>
        /// ReplaceContent sets the base dirty state. The local flag is then cleared so parsed
        /// bytes, which may already be encoded, are not compressed again on write.
        /// </summary>
        internal PdfAnimatedContent(PdfObjectDictionary obj, byte[] data) : base(obj)
        {
            content = new MemoryStream(data.Length);
            this.ReplaceContent(data);
            modified = false;
        }

        public static byte[] ReadAllBytes(Stream obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("objStream");
            }
            return ReadStreamBytes(obj, false);
        }

        /// <summary>
        /// Copies bytes from the start of the stream and restores the caller's position. With flag
        /// false, a non-zero position limits the read to the bytes before it. For example, a
        /// 10-byte stream at position 4 yields 4 bytes, while at position 0, or with flag true, it
        /// yields all 10.
        /// </summary>
        public static byte[] ReadStreamBytes(Stream obj, bool flag)
        {
            long position = 0L;
            long length = 0L;
            byte[] buffer;
            if (obj == null)
            {
                throw new ArgumentNullException("objStream");
            }
            position = obj.Position;
            if (obj.Position != 0L)
            {
                length = obj.Position;
            }
            else
            {
                length = obj.Length;
            }
            if (flag)
            {
                length = obj.Length;
            }
            buffer = new byte[length];
            obj.Position = 0L;
            obj.Read(buffer, 0, (int)length);
            obj.Position = position;
            return buffer;
        }

        public static byte[] ReadUnicodeBytesBigEndian(Stream obj)
        {
            // Treats the stream as UTF-16 little-endian and swaps each code unit's byte order, so
            // the bytes 41 00 become 00 41.
            byte[] buffer = ReadAllBytes(obj);
            return Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, buffer);
        }

        internal void AppendChar(char value)
        {
            AppendText(value.ToString());
        }

        /// <summary>
        /// Empty strings are rejected as well as null, since AppendBytes refuses zero-length input.
        /// Text is stored as UTF-8.
        /// </summary>
        internal void AppendText(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }
            if (s.Length <= 0)
            {
                throw new ArgumentException("n", "s");
            }
            this.AppendBytes(Encoding.UTF8.GetBytes(s));
        }

        internal void AppendBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data.Length <= 0)
            {
                throw new ArgumentException("data", "data");
            }
            content.Write(data, 0, data.Length);
            MarkDirty();
        }

        internal void MarkEncrypted()
        {
            encrypted = true;
        }

        /// <summary>
        /// Resolves an indirect Filter entry first. Each GetContentBytes call reads the buffer as
        /// the previous decode left it, so an array of filters is applied in order, each one on the
        /// previous result. Afterwards the object counts as modified, so the next write compresses
        /// it again.
        /// </summary>
        internal void LoadContent()
        {
            IEnabledState filter = GetItem("Filter");
            if (filter is IndirectObjectEntry)
            {
                filter = ((IndirectObjectEntry)filter).GetOrCreateObject();
            }
            if (filter != null)
            {
                if (filter is PdfName)
                {
                    ReplaceContent(this.Decode(GetContentBytes(), ((PdfName)filter).Encoded()));
                }
                else if (filter is PdfArray2)
                {
                    foreach (IEnabledState item in (PdfArray2)filter)
                    {
                        string filterName = (item as PdfName).Encoded();
                        if (filterName == null)
                        {
                            throw new PdfDocumentException("Object filter error");
                        }
                        ReplaceContent(this.Decode(GetContentBytes(), filterName));
                    }
                }
                else
                {
                    throw new PdfDocumentException("Object filter error");
                }
            }
            // The decoded buffer no longer matches any stored RenderingData entry, so that entry
            // is removed.
            RemoveName("RenderingData");
            modified = true;
        }

        /// <summary>
        /// Empties the buffer and rewinds it explicitly, so later appends start at offset 0.
        /// </summary>
        internal void ResetContent()
        {
            GetContentBuffer().SetLength(0L);
            GetContentBuffer().Position = 0L;
            RemoveName("RenderingData");
            modified = true;
            MarkDirty();
        }

        /// <summary>
        /// The order matters here. CompressContent runs before the dictionary is written because it
        /// may add a Filter entry, and Length must be the size of the compressed bytes.
        /// WriteWithSecurity then writes the dictionary, followed by the stream keyword, the data
        /// and endstream, each ending in CRLF.
        /// </summary>
        public override void WriteBody(IStreamSource obj)
        {
            PayloadEventArgs changingArgs;
            byte[] arrayForCompress;
            PayloadEventArgs changedArgs;
            PdfArray2 viewArray = null;
            int i = 0;
            changingArgs = new PayloadEventArgs(obj);
            this.OnChanging(changingArgs);
            arrayForCompress = this.CompressContent(obj);
            this.SetItem("Type", new PdfName("Type"));
            this.SetItem("DL", new PdfName("DL"));
            if (animation != null)
            {
                this.SetItem("Animation", new IndirectObjectEntry((IProvider2)animation));
            }
            this.SetItem("Subtype", new PdfNumber(viewIndex));
            // Views are written as an array of indirect references, in collection order, and only
            // when the collection is non-empty.
            if ((views != null) && (views.Count > 0))
            {
                viewArray = new PdfArray2();
                for (i = 0; i < views.Count; i++)
                {
                    viewArray.Insert(i, new IndirectObjectEntry((IProvider2)views[i]));
                }
                this.SetItem("Views", new PdfArray2(viewArray));
            }
            if (viewName != null)
            {
                this.SetItem("Name", new IndirectObjectEntry((IEnabledState)new PdfString(viewName)));
            }
            this.SetItem("Length", new PdfNumber(arrayForCompress.Length));
            this.WriteWithSecurity(obj, false);
            obj.Write(StreamKeyword);
            obj.Write("\r\n");
            // An empty body writes no data line, so endstream follows the stream keyword's CRLF
            // directly.
            if (arrayForCompress.Length > 0)
            {
                obj.Write(arrayForCompress);
                obj.Write("\r\n");
            }
            obj.Write(EndStreamKeyword);
            obj.Write("\r\n");
            changedArgs = new PayloadEventArgs(obj);
            OnChanged(changedArgs);
            if (modified)
            {
                RemoveName("RenderingData");
            }
        }

        public bool IsReadOnly()
        {
            throw new Exception("blank");
        }

        public bool IsDecrypted()
        {
            return decrypted;
        }

        /// <summary>
        /// Runs only when a security handler is given and the content has not already been
        /// transformed. The whole buffer is replaced by the output of ComputeObjectKey for this
        /// object id.
        /// </summary>
        public void EncryptContent(PdfStandardSecurity obj, long id)
        {
            if ((obj != null) && !decrypted)
            {
                decrypted = true;
                ReplaceContent(obj.ComputeObjectKey(id, GetContentBytes(), false));
            }
        }

        /// <summary>
        /// Empty input is returned as is without choosing a compressor. Otherwise the data is
        /// decompressed and then passed to the predictor step, keyed by the same name.
        /// </summary>
        private byte[] Decode(byte[] arrayForDecrypt, string key)
        {
            if (arrayForDecrypt == null)
            {
                throw new ArgumentNullException("arrayForDecrypt");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (arrayForDecrypt.Length == 0)
            {
                return arrayForDecrypt;
            }
            ICompressor transform = this.GetCompressor(key);
            return this.ApplyPredictor(transform.Decompress(arrayForDecrypt), key);
        }

        /// <summary>
        /// Only the names Views and RenderingData map to a compressor, Flate and LZW respectively.
        /// Animation, and any other name, raises a PdfDocumentException.
        /// </summary>
        private ICompressor GetCompressor(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (key != "Animation")
            {
                if (key == "Views")
                {
                    return new FlateStreamCompressor();
                }
                if (key == "RenderingData")
                {
                    return new LzwCodec();
                }
            }
            throw new PdfDocumentException("Object " + key + " encrypt error");
        }

        /// <summary>
        /// Undoing the predictor applies only when the name is FlateDecode and DecodeParms is
        /// present. A Predictor of 1, or none at all, returns the data unchanged. A value of 2 is
        /// reported as unsupported. Values from 3 to 15 go to the PNG predictor, and anything else
        /// is an error. For example, Predictor 12 with Columns 5 and no Colors or BitsPerComponent
        /// calls DecodeImage(data, 1, 5, 8).
        /// </summary>
        private byte[] ApplyPredictor(byte[] arrayForDecrypt, string filterName)
        {
            if (filterName != "FlateDecode")
            {
                return arrayForDecrypt;
            }
            IEnabledState entry = GetItem("DecodeParms");
            if (entry == null)
            {
                return arrayForDecrypt;
            }
            PdfObjectDictionary decodeParms = entry as PdfObjectDictionary;
            if (decodeParms == null)
            {
                throw new PdfDocumentException("DecodeParms error");
            }
            int predictor = 1;
            PdfNumber predictorNumber = decodeParms.GetItem("Predictor") as PdfNumber;
            if (predictorNumber != null)
            {
                predictor = predictorNumber.IntValue();
            }
            if (predictor == 1)
            {
                return arrayForDecrypt;
            }
            if (predictor == 2)
            {
                throw new PdfDocumentException("Unsupported predictor");
            }
            if ((predictor >= 16) || (predictor <= 2))
            {
                throw new PdfDocumentException("Predictor error " + predictor.ToString());
            }
            int colors = 1;
            int columns = 1;
            int bitsPerComponent = 8;
            entry = decodeParms.GetItem("Colors");
            if (entry != null)
            {
                colors = (entry as PdfNumber).IntValue();
            }
            entry = decodeParms.GetItem("Columns");
            if (entry != null)
            {
                columns = (entry as PdfNumber).IntValue();
            }
            entry = decodeParms.GetItem("BitsPerComponent");
            if (entry != null)
            {
                bitsPerComponent = (entry as PdfNumber).IntValue();
            }
            return PngPredictor.DecodeImage(arrayForDecrypt, colors, columns, bitsPerComponent);
        }

        /// <summary>
        /// The document's compression level is set to AboveNormal before it is read back, so the
        /// level checked and passed to the compressor is AboveNormal. Compression happens only when
        /// that level is not BestSpeed and the content is marked modified.
        /// </summary>
        private byte[] CompressContent(IStreamSource obj)
        {
            PdfCompressionLevel oldLevel;
            bool changeCompress;
            byte[] byteRenderingData;

            obj.GetDocument().CompressionLevel = PdfCompressionLevel.AboveNormal;
            oldLevel = obj.GetDocument().CompressionLevel;
            changeCompress = oldLevel != PdfCompressionLevel.BestSpeed;
            byteRenderingData = this.GetContentBytes();
            if (changeCompress && modified)
            {
                FlateStreamCompressor compressor;
                compressor = new FlateStreamCompressor(oldLevel);
                byteRenderingData = compressor.Compress(byteRenderingData);
                this.AddFilter("FlateDecode");
            }
            return byteRenderingData;
        }

        /// <summary>
        /// The new filter is placed first, because PDF decoders apply the Filter list from first to
        /// last. For example, an existing single name /X becomes the array [/FlateDecode /X], an
        /// existing array gets FlateDecode inserted at index 0, and when there is no Filter entry
        /// the name is stored on its own.
        /// </summary>
        private void AddFilter(string filterName)
        {
            PdfArray2 filterArray;
            PdfName token;
            IEnabledState filter;

            filter = GetItem("Filter");
            if (filter is IndirectObjectEntry)
            {
                filter = ((IndirectObjectEntry)filter).GetOrCreateObject();
            }
            filterArray = filter as PdfArray2;
            token = filter as PdfName;
            if (token != null)
            {
                filterArray = new PdfArray2();
                filterArray.Insert(0, token);
                this.SetItem("Filter", filterArray);
            }
            token = new PdfName(filterName);
            if (filterArray != null)
            {
                filterArray.Insert(0, token);
            }
            else
            {
                this.SetItem("Filter", token);
            }
        }
}
