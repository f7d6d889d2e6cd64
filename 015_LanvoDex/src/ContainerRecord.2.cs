/*
 * Reads and writes a container record made of a fixed leading header, a name record that is always
 * present, and a chain of optional sub-records. Read first checks the stream against the filter
 * from Create, then tries each optional sub-record in a fixed order and creates it only when
 * ValueFilter.ReadAndMatch accepts that sub-record's header. Write emits the non-null sub-records
 * in the same order, then seeks back and rewrites the header with the length of everything written
 * after it. TextRecord and BoundsRecord each have two slots, and the second pair is tried only
 * after the border slot.
 */
using LanvoDex.Actions;
using System;
using System.IO;
class ContainerRecord : RecordBase
{
    private PackedHeader header;
    private MarkerRecord names;
    private NameRecord nameRecord;
    private ImageRecord image;
    private ColorRecord shape;
    private TextRecord text;
    private BoundsRecord group;
    private StyleRecord style;
    private ActionRecord link;
    private BlockRecord font;
    private TrailerRecord border;
    private TextRecord textSecond;
    private BoundsRecord groupSecond;
    public PackedHeader Header() { return header; }
    public void Header(PackedHeader A_0) { header = A_0; }
    public MarkerRecord Names() { return names; }
    public void Names(MarkerRecord A_0) { names = A_0; }
    public NameRecord NameRecord() { return nameRecord; }
    public void NameRecord(NameRecord A_0) { nameRecord = A_0; }
    public ImageRecord Image() { return image; }
    public void Image(ImageRecord A_0) { image = A_0; }
    public ColorRecord Shape() { return shape; }
    public void Shape(ColorRecord A_0) { shape = A_0; }
    public TextRecord Text() { return text; }
    public void Text(TextRecord A_0) { text = A_0; }
    public BoundsRecord Group() { return group; }
    public void Group(BoundsRecord A_0) { group = A_0; }
    public StyleRecord Style() { return style; }
    public void Style(StyleRecord A_0) { style = A_0; }
    public ActionRecord Link() { return link; }
    public void Link(ActionRecord A_0) { link = A_0; }
    public BlockRecord Font() { return font; }
    public void Font(BlockRecord A_0) { font = A_0; }
    public TrailerRecord Border() { return border; }
    public void Border(TrailerRecord A_0) { border = A_0; }
    public TextRecord TextSecond() { return textSecond; }
    public void TextSecond(TextRecord A_0) { textSecond = A_0; }
    public BoundsRecord GroupSecond() { return groupSecond; }
    public void GroupSecond(BoundsRecord A_0) { groupSecond = A_0; }
    /// <summary>
    /// Builds the filter that describes this record's header. Read uses it to validate the stream,
    /// and Write uses it through BuildEntry to produce the header, so both sides agree on the same
    /// three values.
    /// </summary>
    public static ValueFilter Create()
    {
        ValueFilter @new = new ValueFilter();
        @new.ResetSecondaryShort(15);
        @new.ResetPrimaryShort((short)0);
        @new.ResetInt(61444);
        return @new;
    }
    protected override void Read(BinaryReader A_0)
    {
        // Reading stops with an exception before anything is deserialized when the stream does not
        // match the header described by Create.
        if (!ValueFilter.ReadAndMatch(Create(), A_0))
            throw new Exception(PdfNamedAction.Decrypt("", 15));
        // Header is created in the constructor, so it is never null here.
        Header().Deserialize(A_0);
        if (ValueFilter.ReadAndMatch(MarkerRecord.CreateHeader(), A_0))
        {
            this.Names(new MarkerRecord());
            Names().Deserialize(A_0);
        }
        // The name record is read with no header check because it is mandatory, and the
        // constructor guarantees an instance exists.
        NameRecord().Deserialize(A_0);
        // The image is read only when the name record reports an image and is not empty. Otherwise
        // the Image slot stays null.
        if (NameRecord().HasImage() && !NameRecord().IsEmpty())
        {
            this.Image(new ImageRecord());
            Image().Deserialize(A_0);
        }
        if (ValueFilter.ReadAndMatch(ColorRecord.CreateHeader(), A_0))
        {
            this.Shape(new ColorRecord());
            Shape().Deserialize(A_0);
        }
        if (ValueFilter.ReadAndMatch(TextRecord.CreateHeader(), A_0))
        {
            this.Text(new TextRecord());
            Text().Deserialize(A_0);
        }
        if (ValueFilter.ReadAndMatch(BoundsRecord.CreateHeader(), A_0))
        {
            this.Group(new BoundsRecord());
            Group().Deserialize(A_0);
        }
        if (ValueFilter.ReadAndMatch(StyleRecord.CreateHeader(), A_0))
        {
            this.Style(new StyleRecord());
            Style().Deserialize(A_0);
        }
        if (ValueFilter.ReadAndMatch(ActionRecord.CreateEntry(), A_0))
        {
            this.Link(new ActionRecord());
            Link().Deserialize(A_0);
        }
        if (ValueFilter.ReadAndMatch(BlockRecord.CreateHeader(), A_0))
        {
            this.Font(new BlockRecord());
            Font().Deserialize(A_0);
        }
        if (ValueFilter.ReadAndMatch(TrailerRecord.CreateHeader(), A_0))
        {
            this.Border(new TrailerRecord());
            Border().Deserialize(A_0);
        }
        // A second TextRecord is recognized only at this point, after the border slot. Moving
        // these checks would assign later data to the wrong slot.
        if (ValueFilter.ReadAndMatch(TextRecord.CreateHeader(), A_0))
        {
            this.TextSecond(new TextRecord());
            TextSecond().Deserialize(A_0);
        }
        if (ValueFilter.ReadAndMatch(BoundsRecord.CreateHeader(), A_0))
        {
            this.GroupSecond(new BoundsRecord());
            GroupSecond().Deserialize(A_0);
        }
    }
    protected override void Write(BinaryWriter A_0)
    {
        // The header is rebuilt from Create on every write, so any header values loaded by Read
        // are replaced.
        this.Header(Create().BuildEntry());
        // Remembers where the header starts so it can be rewritten once the body length is known.
        long lo = A_0.BaseStream.Position;
        Header().Serialize(A_0);
        if (Names() != null)
            Names().Serialize(A_0);
        // NameRecord is serialized without a null check, so it must never be set to null.
        NameRecord().Serialize(A_0);
        // Image is written whenever it is set. Reading it back depends on NameRecord reporting an
        // image and not being empty, so these must be kept consistent.
        if (Image() != null)
            Image().Serialize(A_0);
        if (Shape() != null)
            Shape().Serialize(A_0);
        if (Text() != null)
            Text().Serialize(A_0);
        if (Group() != null)
            Group().Serialize(A_0);
        if (Style() != null)
            Style().Serialize(A_0);
        if (Link() != null)
            Link().Serialize(A_0);
        if (Font() != null)
            Font().Serialize(A_0);
        if (Border() != null)
            Border().Serialize(A_0);
        if (TextSecond() != null)
            TextSecond().Serialize(A_0);
        if (GroupSecond() != null)
            GroupSecond().Serialize(A_0);
        long li = A_0.BaseStream.Position;
        A_0.BaseStream.Position = lo;
        // The 8 subtracted is the header's own size, so the offset counts only the body. For
        // example, a header at 100 and an end at 160 give 160 - 100 - 8 = 52.
        Header().Offset(li - lo - 8L);
        // Rewriting in place needs a seekable stream and a header that serializes to the same size
        // both times.
        Header().Serialize(A_0);
        // Returns to the end so later writes append after this record instead of overwriting it.
        A_0.BaseStream.Position = li;
    }
    /// <summary>
    /// Only header and nameRecord are created here, because Read and Write use them
    /// unconditionally. A null in any other slot means that sub-record is absent.
    /// </summary>
    public ContainerRecord()
    {
        header = new PackedHeader();
        nameRecord = new NameRecord();
    }
}
