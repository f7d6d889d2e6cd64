/*
 * Serializes a record made of a header, a trailer and optional typed parts, in one fixed order
 * that Read and Write share. Read first checks the stream against CreateDefault and throws if the
 * check fails. It then reads each optional part only when ValueRecord.oqs returns true for that
 * part's probe record. Write emits every non-null part, then rewinds and rewrites the header with
 * a length derived from the bytes written. The constructor creates the header and trailer, which
 * both methods use without null checks.
 */
using System.IO;

internal partial class PdfActionSerializer : RecordBase {
        public ElementHeader Header {
            get { return header; }
            set { header = value; }
        }

        public NameEntry Name {
            get { return name; }
            set { name = value; }
        }

        public TrailerBlock Trailer {
            get { return trailer; }
            set { trailer = value; }
        }

        public PageRange Range {
            get { return range; }
            set { range = value; }
        }

        public ColorSpec Color {
            get { return color; }
            set { color = value; }
        }

        public NumberValue Number {
            get { return number; }
            set { number = value; }
        }

        public StringValue Text {
            get { return text; }
            set { text = value; }
        }

        public ArrayValue Items {
            get { return items; }
            set { items = value; }
        }

        public VersionInfo Version {
            get { return version; }
            set { version = value; }
        }

        public ReferenceValue Reference {
            get { return reference; }
            set { reference = value; }
        }

        public StreamValue Stream {
            get { return stream; }
            set { stream = value; }
        }

        public NumberValue Integer {
            get { return integer; }
            set { integer = value; }
        }

        public StringValue Title {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Builds a fresh reference record on each call. Read checks the stream against it, and
        /// Write takes its header from it.
        /// </summary>
        public static ValueRecord CreateDefault() {
            ValueRecord record = new ValueRecord();
            record.oqv(15);
            record.oqt((short)0);
            record.oqt(61444);
            return record;
        }

        protected override void Read(BinaryReader reader) {
            // Reading stops with an exception before any field is filled if the leading record
            // does not pass the check.
            if (!ValueRecord.oqs(CreateDefault(), reader)) {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 18));
            }

            // The header is always read, straight into the instance created by the constructor.
            Header.__n5feceb66ffc86f38d952786c(reader);

            if (ValueRecord.oqs(NameEntry.vej(), reader)) {
                Name = new NameEntry();
                Name.__n5feceb66ffc86f38d952786c(reader);
            }

            Trailer.__n5feceb66ffc86f38d952786c(reader);

            // Range is read only when the trailer reports ydw true and ydt false, so it depends on
            // a part that was already read rather than on a probe.
            if (Trailer.ydw() && !Trailer.ydt()) {
                Range = new PageRange();
                Range.__n5feceb66ffc86f38d952786c(reader);
            }

            if (ValueRecord.oqs(ColorSpec.yej(), reader)) {
                Color = new ColorSpec();
                Color.__n5feceb66ffc86f38d952786c(reader);
            }

            if (ValueRecord.oqs(NumberValue.lve(), reader)) {
                Number = new NumberValue();
                Number.__n5feceb66ffc86f38d952786c(reader);
            }

            if (ValueRecord.oqs(StringValue.fjv(), reader)) {
                Text = new StringValue();
                Text.__n5feceb66ffc86f38d952786c(reader);
            }

            if (ValueRecord.oqs(ArrayValue.oro(), reader)) {
                Items = new ArrayValue();
                Items.__n5feceb66ffc86f38d952786c(reader);
            }

            if (ValueRecord.oqs(VersionInfo.veu(), reader)) {
                Version = new VersionInfo();
                Version.__n5feceb66ffc86f38d952786c(reader);
            }

            if (ValueRecord.oqs(ReferenceValue.wrf(), reader)) {
                Reference = new ReferenceValue();
                Reference.__n5feceb66ffc86f38d952786c(reader);
            }

            if (ValueRecord.oqs(StreamValue.wrc(), reader)) {
                Stream = new StreamValue();
                Stream.__n5feceb66ffc86f38d952786c(reader);
            }

            // Integer uses the same probe as Number, and Title below uses the same probe as Text.
            // Which property gets filled therefore depends on position: Number and Text are tried
            // first, and Integer and Title follow only if the probe matches again.
            if (ValueRecord.oqs(NumberValue.lve(), reader)) {
                Integer = new NumberValue();
                Integer.__n5feceb66ffc86f38d952786c(reader);
            }

            if (ValueRecord.oqs(StringValue.fjv(), reader)) {
                Title = new StringValue();
                Title.__n5feceb66ffc86f38d952786c(reader);
            }
        }

        protected override void Write(BinaryWriter writer) {
            // Any header assigned through the property is replaced on every write by one taken
            // from CreateDefault.
            Header = CreateDefault().oqt();
            // The start position is taken before the header so that the header can later be
            // rewritten in place.
            long start = writer.BaseStream.Position;
            Header.__n353767b239099863e13ca954(writer);

            if (Name != null) {
                Name.__n353767b239099863e13ca954(writer);
            }

            // The trailer is always written, which matches Read, where it is always read.
            Trailer.__n353767b239099863e13ca954(writer);

            if (Range != null) {
                Range.__n353767b239099863e13ca954(writer);
            }

            if (Color != null) {
                Color.__n353767b239099863e13ca954(writer);
            }

            if (Number != null) {
                Number.__n353767b239099863e13ca954(writer);
            }

            if (Text != null) {
                Text.__n353767b239099863e13ca954(writer);
            }

            if (Items != null) {
                Items.__n353767b239099863e13ca954(writer);
            }

            if (Version != null) {
                Version.__n353767b239099863e13ca954(writer);
            }

            if (Reference != null) {
                Reference.__n353767b239099863e13ca954(writer);
            }

            if (Stream != null) {
                Stream.__n353767b239099863e13ca954(writer);
            }

            if (Integer != null) {
                Integer.__n353767b239099863e13ca954(writer);
            }

            if (Title != null) {
                Title.__n353767b239099863e13ca954(writer);
            }

            // The length is patched after the body is written. For example, if start is 100 and
            // end is 164, qnp gets 56, which is the span less 8. The stream must support setting
            // Position.
            long end = writer.BaseStream.Position;
            writer.BaseStream.Position = start;
            Header.qnp(end - start - 8L);
            Header.__n353767b239099863e13ca954(writer);
            // The position is restored to end so that later writes follow this record instead of
            // overwriting it.
            writer.BaseStream.Position = end;
        }

        /// <summary>
        /// Only the header and trailer are created here; every optional part stays null until Read
        /// or a caller sets it.
        /// </summary>
        public PdfActionSerializer() {
            this.header = new ElementHeader();
            this.trailer = new TrailerBlock();
        }
    }
