/*
 * Keeps a PDF stream's dictionary together with its content bytes in a growable MemoryStream, plus
 * animation, views, label and number values that are written as extra dictionary entries. Content
 * enters through the constructors, the Write methods or ReplaceBuffer, which wipes the buffer
 * before writing. ResolveReferences runs the buffer through each filter named in the dictionary,
 * and Initialize passes it once through the security handler. WriteObject raises the changed
 * event, may deflate the buffer, fills in the entries and the length, writes the dictionary,
 * markers and bytes, and then raises the saving event. The static helpers copy bytes out of
 * arbitrary Streams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.HtmlConverter;
using LanvoDex.Lists;
using LanvoDex.Security;
using LanvoDex.Xmp;
using LanvoDex.Xmp.Schemas.XmpRightsManagement;

internal class Pdf3DStream : PdfDictionary, IPdfElement, PdfObject {
    const string StreamStart = "stream";
    const string StreamEnd = "endstream";
    /// <summary>
    /// Only the Data accessors use this array; WriteObject and the filters work on buffer instead.
    /// </summary>
    byte[] data;
    Pdf3DAnimation animation;
    int number;
    string label;
    /// <summary>
    /// Only the parameterless constructor creates this collection, so a stream built from a parsed
    /// dictionary returns null from Views() until something else sets it.
    /// </summary>
    Pdf3DViewCollection views;
    /// <summary>
    /// Holds the current content; decoding, decryption and writes replace or append to it, and
    /// WriteObject reads it back through GetBytes.
    /// </summary>
    MemoryStream buffer;
    /// <summary>
    /// Set only by MarkModified; EncryptContent skips encryption once it is true.
    /// </summary>
    bool modified;
    /// <summary>
    /// Guards Initialize so the handler transforms the buffer at most once.
    /// </summary>
    bool decrypted;
    /// <summary>
    /// WriteObject deflates the buffer only while this is true, and removes an entry after saving
    /// when it is true.
    /// </summary>
    bool isEmpty;
    public Pdf3DAnimation Animation () { return animation; }
    public void Animation (Pdf3DAnimation value) { animation = value; }
    public byte[] Data () { return data; }
    public void Data (byte[] value) { data = value; }
    public int Number () { return number; }
    public void Number (int value) { number = value; }
    public string Label () { return label; }
    public void Label (string value) { label = value; }
    public Pdf3DViewCollection Views () { return views; }
    internal MemoryStream Buffer () { return buffer; }
    internal byte[] GetBytes () { return buffer.ToArray (); }
    /// <summary>
    /// SetLength(0) drops old content before the write, so the new bytes never mix with a longer
    /// previous buffer; the position is left at the end, ready for appends.
    /// </summary>
    internal void ReplaceBuffer (byte[] value) { buffer.SetLength (0); buffer.Write (value, 0, value.Length); MarkDirty (); }
    internal bool IsEmpty () { return isEmpty; }
    internal void IsEmpty (bool value) { isEmpty = value; MarkDirty (); }
        /// <summary>
        /// Starts with an empty 100-byte-capacity buffer, isEmpty set, and an empty view
        /// collection.
        /// </summary>
        internal Pdf3DStream  ()
            : base()
        {
            buffer = new System.IO.MemoryStream(100);
            isEmpty = true;
            views = new Pdf3DViewCollection ();
        }

        /// <summary>
        /// Copies content into the buffer; ReplaceBuffer marks the object dirty, and isEmpty is
        /// cleared afterwards so WriteObject will not deflate these bytes again.
        /// </summary>
        internal Pdf3DStream (PdfDictionary dictionary, byte[] content)
            : base(dictionary)
        {
            buffer = new MemoryStream(content.Length);
            ReplaceBuffer (content);
            isEmpty = false;
        }

        /// <summary>
        /// Throws on null, otherwise reads with wholeStream false, so how much is read depends on
        /// the stream's current position.
        /// </summary>
        public static byte[]  ReadStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString(".", 14));
            }

            return ReadAllBytes(stream, false);
        }

        /// <summary>
        /// Reads from offset 0 and puts the caller's position back afterwards. With wholeStream
        /// false, a stream at position 5 yields its first 5 bytes, while a stream at position 0
        /// yields all of it; with wholeStream true the full Length is always read.
        /// </summary>
        public static byte[]  ReadAllBytes(Stream stream, bool wholeStream)
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("$/", 10));
            }

            long position = stream.Position;
            long num2 = (position != 0) ? position : stream.Length;
            long num = wholeStream ? stream.Length : num2;
            byte[] array = new byte[num];
            stream.Position = 0L;
            stream.Read(array, 0, (int)num);
            stream.Position = position;
            return array;
        }

        /// <summary>
        /// Treats the bytes as little-endian UTF-16 and re-encodes them as big-endian, so the pair
        /// 41 00 becomes 00 41.
        /// </summary>
        public static byte[]  ConvertToBigEndian(Stream stream)
        {
            byte[] array = ReadStream (stream);
            return System.Text.Encoding.Convert(System.Text.Encoding.Unicode, System.Text.Encoding.BigEndianUnicode, array);
        }

        internal void WriteChar(char value)
        {
            WriteString(value.ToString());
        }

        /// <summary>
        /// Appends the UTF-8 bytes of text, so a character such as é adds two bytes; an empty
        /// string throws ArgumentException instead of writing nothing.
        /// </summary>
        internal void WriteString(string text)
        {
            if (text == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("$,", 0));
            }

            if (text.Length > 0)
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
                WriteBytes(bytes);
                return;
            }

            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("$+", 0), LanvoDex.Actions.PdfNamedAction.DecodeString("&'", 0));
        }

        /// <summary>
        /// Appends to the end of the buffer; an empty array throws ArgumentException rather than
        /// being ignored.
        /// </summary>
        internal void WriteBytes(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("$*", 4));
            }

            if (bytes.Length > 0)
            {
                buffer.Write(bytes, 0, bytes.Length);
                MarkDirty ();
                return;
            }

            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("$'", 4), LanvoDex.Actions.PdfNamedAction.DecodeString("$\"", 4));
        }

        internal void MarkModified()
        {
            modified = true;
        }

        /// <summary>
        /// Decodes the buffer in place using the entry read below, which may be one name, an array
        /// of names or an indirect reference to either; any other object type throws
        /// PdfDocumentException.
        /// </summary>
        internal void ResolveReferences()
        {
            PdfObject filter = GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11));
            if (filter is IndirectReference)
            {
                IndirectReference reference = (object)filter as IndirectReference;
                filter = reference.GetInnerObject();
            }

            if (filter != null)
            {
                // A single name means one decoding pass over the whole buffer.
                if (filter is PdfName)
                {
                    PdfName name = (object)filter as PdfName;
                    ReplaceBuffer(ApplyFilter(GetBytes(), name.GetValue()));
                }
                else if (filter is PdfArray)
                {
                    // Names are applied in array order, each pass decoding the output of the one
                    // before it; a name whose value is null throws PdfDocumentException.
                    PdfArray filters = (object)filter as PdfArray;
                    string text = null;
                    IEnumerator enumerator = filters.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            PdfObject current = (PdfObject)enumerator.Current;
                            text = ((object)current as PdfName).GetValue();
                            if (text == null)
                            {
                                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11));
                            }

                            ReplaceBuffer(ApplyFilter(GetBytes(), text));
                        }
                    }
                    finally
                    {
                        System.IDisposable disposable = enumerator as System.IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                else
                {
                    throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("m", 11));
                }
            }

            // isEmpty is set after decoding, so WriteObject will deflate the decoded bytes again
            // when saving.
            Remove(LanvoDex.Actions.PdfNamedAction.DecodeString("r", 11));
            isEmpty = true;
        }

        /// <summary>
        /// Empties the buffer, rewinds it, removes an entry and sets isEmpty, so later writes start
        /// from offset 0 and the next save compresses again.
        /// </summary>
        internal void Reset()
        {
            Buffer().SetLength(0L);
            Buffer().Position = 0L;
            Remove(LanvoDex.Actions.PdfNamedAction.DecodeString("&,", 2));
            isEmpty = true;
            MarkDirty();
        }

        /// <summary>
        /// Raises the changed event before the content is compressed, so handlers can still change
        /// the buffer; the saving event fires only after every byte has been written.
        /// </summary>
        public override void WriteObject(IDocumentStream writer)
        {
            ISignatureContext changedArgs = new ISignatureContext(writer);
            OnObjectChanged (changedArgs);
            // Must run before the length entry is set, because compression may shrink the bytes
            // and also add a filter name to the dictionary.
            byte[] array = CompressContent(writer);
            SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("-,", 18), (PdfObject)new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("@$", 18)));
            SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18), (PdfObject)new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18)));
            if (animation != null)
            {
                SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("+\"", 18), (PdfObject)new IndirectReference((IBrushProvider)animation));
            }

            SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("*+", 18), (PdfObject)new PdfNumber(number));
            // Each view goes into the array as an indirect reference; an empty or null collection
            // writes no entry at all.
            if (views != null && views.Count > 0)
            {
                PdfArray viewArray = new PdfArray();
                for (int index = 0; index < views.Count; index++)
                {
                    viewArray.Insert(index, (PdfObject)new IndirectReference((IBrushProvider)views[index]));
                }

                SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString(":$", 18), (PdfObject)new PdfArray(viewArray));
            }

            if (label != null)
            {
                SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("\"(", 18), (PdfObject)new IndirectReference((PdfObject)new PdfString(label)));
            }

            // The length is the size of the bytes actually written, which may be the compressed
            // ones, not the buffer's size.
            SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("+$", 18), (PdfObject)new PdfNumber(array.Length));
            WriteTo(writer, false);
            writer.Write(LanvoDex.Actions.PdfNamedAction.DecodeString("#)", 18));
            writer.Write(LanvoDex.Actions.PdfNamedAction.DecodeString(";)\n", 18));
            // An empty body writes neither the bytes nor the marker that follows them, only the
            // opening and closing markers.
            if (array.Length > 0)
            {
                writer.Write(array);
                writer.Write(LanvoDex.Actions.PdfNamedAction.DecodeString(";,", 18));
            }

            writer.Write(LanvoDex.Actions.PdfNamedAction.DecodeString("\")", 18));
            writer.Write(LanvoDex.Actions.PdfNamedAction.DecodeString("#,", 18));
            ISignatureContext savingArgs = new ISignatureContext(writer);
            OnObjectSaving(savingArgs);
            // After saving, a stream still flagged isEmpty has one entry taken out of its
            // dictionary again.
            if (isEmpty)
            {
                Remove(LanvoDex.Actions.PdfNamedAction.DecodeString("\"/", 18));
            }
        }

        public bool IsReadOnly()
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("3&", 14));
        }

        public bool IsDecrypted()
        {
            return decrypted;
        }

        /// <summary>
        /// A null handler returns without setting decrypted, so a later call with a handler still
        /// runs; after one transform, further calls do nothing.
        /// </summary>
        public void Initialize (StandardSecurityHandler handler, long objectNumber)
        {
            if (handler == null)
            {
                return;
            }

            if (decrypted)
            {
                return;
            }

            decrypted = true;
            // The handler's result replaces the buffer; this call passes false, while
            // EncryptContent passes true.
            ReplaceBuffer(handler.ComputeObjectKey(objectNumber, GetBytes(), false));
        }

        byte[] ApplyFilter(byte[] content, string filterName)
        {
            if (content == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("2(", 16));
            }

            if (filterName == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
            }

            // Empty content is returned unchanged without looking up a filter, so an unknown
            // filter name on an empty stream raises no error.
            if (content.Length == 0)
            {
                return content;
            }

            ICompressible filter = GetFilter(filterName);
            // The predictor step runs on the decompressed output, and only for one filter name.
            return ApplyPredictor(filter.Decompress(content), filterName);
        }

        /// <summary>
        /// Two names map to the Flate and LZW filter objects; any other name throws
        /// PdfDocumentException with the name in its message.
        /// </summary>
        ICompressible GetFilter(string filterName)
        {
            if (filterName == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("z(", 15));
            }

            if (filterName == LanvoDex.Actions.PdfNamedAction.DecodeString("4(", 15))
            {
                return new FlateFilter2();
            }

            if (filterName == LanvoDex.Actions.PdfNamedAction.DecodeString("i(", 15))
            {
                return new LzwCompressor();
            }

            throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("`(", 15) + filterName + LanvoDex.Actions.PdfNamedAction.DecodeString("b(", 15));
        }

        /// <summary>
        /// Reads the parameters dictionary; a missing entry or predictor 1 leaves the content
        /// unchanged, and a parameters value that is not a dictionary throws.
        /// </summary>
        byte[] ApplyPredictor(byte[] content, string filterName)
        {
            if (!(filterName == LanvoDex.Actions.PdfNamedAction.DecodeString(">(", 15)))
            {
                return content;
            }

            PdfObject item = GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
            if (item == null)
            {
                return content;
            }

            PdfDictionary parameters = (object)item as PdfDictionary;
            if (parameters == null)
            {
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("l(", 15));
            }

            int predictor = 1;
            PdfNumber predictorNumber = (object)parameters.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)) as PdfNumber;
            if (predictorNumber != null)
            {
                predictor = predictorNumber.IntValue();
            }

            // Predictor defaults to 1 when absent, so only an explicit number other than 1 goes
            // further.
            if (predictor == 1)
            {
                return content;
            }

            if (predictor == 2)
            {
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("s(", 15));
            }

            // Predictor 2 and anything from 16 up, or 0 and below, throw, which leaves only 3
            // through 15 for the scanline decoder.
            if (predictor >= 16 || predictor <= 2)
            {
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("s(", 15) + predictor.ToString());
            }

            // Defaults of one colour, one column and eight bits apply to any parameter that is
            // absent.
            int colors = 1;
            int columns = 1;
            int bitsPerComponent = 8;
            item = parameters.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
            if (item != null)
            {
                colors = ((object)item as PdfNumber).IntValue();
            }

            item = parameters.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
            if (item != null)
            {
                columns = ((object)item as PdfNumber).IntValue();
            }

            item = parameters.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
            if (item != null)
            {
                bitsPerComponent = ((object)item as PdfNumber).IntValue();
            }

            return PngFilterCodec.ExtractScanlines(content, colors, columns, bitsPerComponent);
        }

        /// <summary>
        /// Collapses a one-element filter array into its single element, so [X] becomes X; longer
        /// arrays are left as they are.
        /// </summary>
        void SimplifyFilterArray()
        {
            PdfArray filters = (object)GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("uj", 9)) as PdfArray;
            if (filters != null && filters.GetCount() == 1)
            {
                SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("oj", 9), filters.GetElement(0));
            }
        }

        /// <summary>
        /// Writes the document's compression level before reading it back; the buffer is deflated
        /// at that level only when the level is not BestSpeed and isEmpty is set, and then a filter
        /// name is added so readers decode it.
        /// </summary>
        byte[] CompressContent(IDocumentStream writer)
        {
            writer.GetDocument().CompressionLevel = PdfCompressionLevel.AboveNormal;
            PdfCompressionLevel compressionLevel = writer.GetDocument().CompressionLevel;
            bool flag = compressionLevel != PdfCompressionLevel.BestSpeed;
            byte[] array = GetBytes();
            if (flag)
            {
                if (isEmpty)
                {
                    FlateFilter2 filter = new FlateFilter2(compressionLevel);
                    array = filter.Compress(array);
                    AddFilter(LanvoDex.Actions.PdfNamedAction.DecodeString("4#", 2));
                }
            }

            return array;
        }

        /// <summary>
        /// Prepends the new filter name: none existing gives a single name, name A becomes the
        /// array [new, A], and an existing array gains the name at index 0. Putting the newest
        /// filter first matches ResolveReferences, which decodes array entries from first to last.
        /// </summary>
        void AddFilter (string filterName)
        {
            PdfObject filter = GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
            if (filter is IndirectReference)
            {
                filter = ((IndirectReference)(object)filter).GetInnerObject ();
            }

            PdfArray filters = (object)filter as PdfArray;
            PdfName name = (object)filter as PdfName;
            // A single name is turned into a one-element array and stored, so the insert below has
            // an array to extend.
            if (name != null)
            {
                filters = new PdfArray();
                filters.Insert(0, (PdfObject)name);
                SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("4$", 16), (PdfObject)filters);
            }

            name = new PdfName(filterName);
            if (filters == null)
            {
                SetValue2(LanvoDex.Actions.PdfNamedAction.DecodeString("4%", 16), (PdfObject)name);
                return;
            }

            // When the entry was an indirect reference to an array, this insert changes that
            // referenced array itself.
            filters.Insert(0, (PdfObject)name);
        }

        /// <summary>
        /// Runs the content through the document's encryptor with the number of the object
        /// currently being saved, but only when the encryptor requires a password and MarkModified
        /// has not been called; otherwise the bytes come back unchanged.
        /// </summary>
        byte[] EncryptContent(byte[] content, IDocumentStream writer)
        {
            PdfDocumentBase pdfDocumentBase = writer.GetDocument();
            StandardSecurityHandler encryptor = pdfDocumentBase.Security.Encryptor;
            if (encryptor.RequiresPassword() && !modified)
            {
                content = encryptor.ComputeObjectKey(pdfDocumentBase.CurrentSavingObj.ObjectNumber, content, true);
            }

            return content;
        }
}
