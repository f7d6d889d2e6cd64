/*
 * Holds the sections of one record set and serializes them in a fixed order. ReadFields first
 * requires a leading tag built by CreateDefault. It then reads the header and meta sections
 * unconditionally, and reads every other section only when its tag matcher accepts the reader,
 * creating that object just before reading it. WriteFields emits the same order and skips null
 * sections. Afterwards it seeks back to rewrite the header with the size of what followed it.
 */
using System;
using System.IO;

internal partial class RecordSet : SerializableRecord
{
  [System.Runtime.CompilerServices.SpecialName]
  public PackedRecord Header() { return zpr; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetHeader(PackedRecord A_0) { zpr = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public Section2 Section() { return zps; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetSection(Section2 A_0) { zps = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public MetaInfo Meta() { return zpt; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetMeta(MetaInfo A_0) { zpt = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public TableRecord Table() { return zpu; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetTable(TableRecord A_0) { zpu = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public IndexRecord Index() { return zpv; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetIndex(IndexRecord A_0) { zpv = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public ItemList Entries() { return zpw; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetEntries(ItemList A_0) { zpw = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public BlockRef Cache()
  {
    return zpx;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetCache(BlockRef A_0)
  {
    zpx = A_0;
  }
  
  [System.Runtime.CompilerServices.SpecialName]
  public CacheBlock Extra() { return zpy; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetExtra(CacheBlock A_0) { zpy = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public StampRecord Stamp() { return zpz; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetStamp(StampRecord A_0) { zpz = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public PayloadRecord Payload() { return zqa; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetPayload(PayloadRecord A_0) { zqa = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public NoteRecord Note() { return zqb; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetNote(NoteRecord A_0) { zqb = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public ItemList Lookup() { return zqc; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetLookup(ItemList A_0) { zqc = A_0; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public BlockRef Reserve() { return zqd; } 
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetReserve(BlockRef A_0) { zqd = A_0; } 
  
  /// <summary>
  /// Builds a new TagMatcher on each call from oug(15) and two oue values. ReadFields uses it to
  /// check the leading tag, and WriteFields takes the header from its oue().
  /// </summary>
  public static TagMatcher CreateDefault()
  {
    TagMatcher instance = new TagMatcher();

    instance.oug(15); 
    instance.oue((short)0); 
    instance.oue(61444); 

    return instance;
  }

  protected override void ReadFields(BinaryReader A_0)
  {
    // A reader that doesn't match the leading tag is rejected with an exception before any section
    // is read.
    if (!TagMatcher.oud(CreateDefault(), A_0))
    {
      throw new Exception("");
    }
    Header().__n19581e27de7ced00ff1ce50b(A_0);

    if (TagMatcher.oud(Section2.vig(), A_0))
    {
      SetSection(new Section2());
      Section().__n19581e27de7ced00ff1ce50b(A_0);
    }

    Meta().__n19581e27de7ced00ff1ce50b(A_0);

    // Table is read only when the meta just read has yhv() true and yhs() false, so Meta must be
    // read before this check.
    if (Meta().yhv() && !Meta().yhs())
    {
      SetTable(new TableRecord());
      Table().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (TagMatcher.oud(IndexRecord.yii(), A_0))
    {
      SetIndex(new IndexRecord());
      Index().__n19581e27de7ced00ff1ce50b(A_0);
    }

    // ItemList.lyr() and BlockRef.fmu() are each tested twice: the first match fills Entries or
    // Cache, and a later match fills Lookup or Reserve, so reordering these blocks changes which
    // property gets which data.
    if (TagMatcher.oud(ItemList.lyr(), A_0))
    {
      SetEntries(new ItemList());
      Entries().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (TagMatcher.oud(BlockRef.fmu(), A_0))
    {
      SetCache(new BlockRef());
      Cache().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (TagMatcher.oud(CacheBlock.ova(), A_0))
    {
      SetExtra(new CacheBlock());
      Extra().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (TagMatcher.oud(StampRecord.vir(), A_0))
    {
      SetStamp(new StampRecord());
      Stamp().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (TagMatcher.oud(PayloadRecord.wuy(), A_0))
    {
      SetPayload(new PayloadRecord());
      Payload().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (TagMatcher.oud(NoteRecord.wuv(), A_0))
    {
      SetNote(new NoteRecord());
      Note().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (TagMatcher.oud(ItemList.lyr(), A_0))
    {
      SetLookup(new ItemList());
      Lookup().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (TagMatcher.oud(BlockRef.fmu(), A_0))
    {
      SetReserve(new BlockRef());
      Reserve().__n19581e27de7ced00ff1ce50b(A_0);
    }
  }
  
  protected override void WriteFields(BinaryWriter A_0)
  {
    // The header is rebuilt from a new default matcher on every write, replacing any header read
    // earlier; this first write only reserves its space.
    SetHeader(CreateDefault().oue());
    // The start of the header is kept to seek back later, which needs a seekable stream.
    long padLoc1 = A_0.BaseStream.Position;
    Header().__n19581e27de7ced00ff1ce50b(A_0);

    if (Section() != null)
    {
      Section().__n19581e27de7ced00ff1ce50b(A_0);
    }

    Meta().__n19581e27de7ced00ff1ce50b(A_0);

    // Table is written whenever it is set, but ReadFields reads it back only when Meta has yhv()
    // true and yhs() false, so the two must agree.
    if (Table() != null)
    {
      Table().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Index() != null)
    {
      Index().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Entries() != null)
    {
      Entries().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Cache() != null)
    {
      Cache().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Extra() != null)
    {
      Extra().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Stamp() != null)
    {
      Stamp().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Payload() != null)
    {
      Payload().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Note() != null)
    {
      Note().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Lookup() != null)
    {
      Lookup().__n19581e27de7ced00ff1ce50b(A_0);
    }

    if (Reserve() != null)
    {
      Reserve().__n19581e27de7ced00ff1ce50b(A_0);
    }

    long tPos = A_0.BaseStream.Position;
    A_0.BaseStream.Position = padLoc1;
    // The offset is the span from the header start to the end of the last section, minus 8. With
    // the header at 100 and the end at 340, that is 340 - 100 - 8 = 232. The rewrite lands over
    // the first copy, so the header must encode to the same length, and the position then returns
    // to the end.
    Header().SetOffset(tPos - padLoc1 - 8);
    Header().__n19581e27de7ced00ff1ce50b(A_0);
    A_0.BaseStream.Position = tPos;
  }

  public RecordSet()
  {
    // Header and meta are created here because both passes use them without a null check; the
    // other sections stay null until read or set.
    zpr = new PackedRecord(); 
    zpt = new MetaInfo();
  }
}
