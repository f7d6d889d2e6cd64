/*
 * Parses a binary object from a byte reader into one of two subclasses and serializes it back
 * through the abstract Serialize. Parse reads its sections in a fixed order and seeks to offsets
 * taken from the header to read the items and the optional font table. SetData and LoadItems
 * replace the arguments and items arrays before output, and ToBytes or SerializeToStream then run
 * the subclass Serialize.
 */
using System;
using System.Collections;
using System.IO;

internal abstract class PdfObjectBase
{
	/// <summary>
	/// Shared placeholder byte array, set once in the static constructor, that LoadItems puts in
	/// place of every excluded item.
	/// </summary>
	private static readonly byte[] _emptyItem;

	protected readonly FontTable scope;
	protected readonly ArrayObject values;
	protected readonly ContentStream source;
	protected readonly ArrayObject keys;
	protected readonly KeyedValueStore header;
	protected ArrayObject items;
	protected ArrayObject arguments;
	public abstract void Serialize(OutputWriter writer);

	protected PdfObjectBase(ContentStream source, ArrayObject arguments, KeyedValueStore header, ArrayObject keys,
		ArrayObject values, ArrayObject items, FontTable scope)
	{
	   this.source = source;
	   this.arguments = arguments;
	   this.header = header;
	   this.keys = keys;
	   this.values = values;
	   this.items = items;
	   this.scope = scope;
	}

	/// <summary>
	/// Reads an object from the given input.
	/// </summary>
	public static PdfObjectBase Parse(ByteReader2 input)
	{
	   ByteReader reader = new ByteReader(input);
	   ContentStream contentSource = ContentStream.Read(reader);
	   ArrayObject names = reader.ReadArray();

	   // Exactly one name and, below, exactly one header entry are accepted; any other count
	   // throws.
	   if (names.Count() != 1)
		  throw new InvalidOperationException("");

	   ArrayObject headers = reader.ReadArray();

	   if (headers.Count() != 1)
		  throw new InvalidOperationException("");

	   KeyedValueStore objectHeader = ObjectFactory.Create(headers.Get(0));
	   ArrayObject strings = reader.ReadArray();
	   ArrayObject globals = reader.ReadArray();

	   // A zero Key17 offset is rejected because the items must be read from there, while a zero
	   // Key15 only means there is no font table.
	   if (objectHeader.GetKey17Value() == 0)
		  throw new InvalidOperationException("");

	   reader.Seek(objectHeader.GetKey17Value());
	   ArrayObject objectItems = reader.ReadArray();
	   ReferenceResolver resolver = ReferenceResolver.Create(reader, objectHeader.GetKey16Value());
	   FontTable fontTable = null;

	   if (objectHeader.GetKey15Value() != 0)
	   {
		  reader.Seek(objectHeader.GetKey15Value());
		  // The font table is sized by the item count, so the items must be read before it.
		  fontTable = FontTable.Read(reader, objectItems.Count());
	   }

	   if (objectHeader.HasKey1230())
		  return new ParsedObject(reader, contentSource, names, objectHeader, strings, globals, objectItems, fontTable);

	   return new IndexedParseResult(reader, contentSource, names, objectHeader, strings, globals, objectItems, fontTable, resolver);
	}

	public void SetData(string data)
	{
	   byte[] encoded = EncodeName(data);
	   ArrayList list = new ArrayList();
	   list.Add(encoded);
	   this.arguments = new ArrayObject(list);
	}

	private static byte[] EncodeName(string value)
	{
	   ByteEncoder encoder = new ByteEncoder();
	   int count = 0;

	   foreach (int c in new CharEnumerator(value))
	   {
		  if (IsRegularCharacter(c))
			 encoder.Append((byte)c);
		  else
			 encoder.Append((byte)'_');

		  // The post-increment check sees the count from before this character, so the break fires
		  // after the 128th character and output is capped at 128 bytes.
		  if (count++ >= 127)
			 break;
	   }

	   return encoder.ToArray();
	}

	private static bool IsRegularCharacter(int c)
	{
	   // Only printable ASCII other than space passes, so control characters, space, DEL and
	   // non-ASCII become '_'; for example "a b/c" encodes to a_b_c.
	   if (c < 33 || c > 126)
		  return false;

	   switch (c)
	   {
		  case '[':
		  case ']':
		  case '(':
		  case ')':
		  case '{':
		  case '}':
		  case '<':
		  case '>':
		  case '/':
		  case '%':
			 return false;
	   }

	   return true;
	}

	public virtual void LoadItems(CharacterSet charset)
	{
	   ArrayList list = new ArrayList();

	   for (int i = 0; i < this.items.Count(); i++)
	   {
		  // The item count and indices are kept, so index i still refers to item i; only the bytes
		  // of excluded items are dropped.
		  list.Add(charset.Contains(i) ? this.items.Get(i) : _emptyItem);
	   }

	   this.items = new ArrayObject(list);
	}

	public byte[] ToBytes()
	{
	   using (MemoryStream stream = new MemoryStream())
	   {
		  this.SerializeToStream(stream);
		  return stream.ToArray();
	   }
	}

	public void SerializeToStream(Stream stream)
	{
	   OutputWriter writer = new OutputWriter(stream);
	   this.Serialize(writer);
	}

	protected void AddHeader(EncodedWriter writer)
	{
	   ArrayList list = new ArrayList();
	   list.Add(this.header.Serialize());
	   ArrayObject array = new ArrayObject(list);
	   array.Write(writer);
	}

	static PdfObjectBase()
	{
	   _emptyItem = new byte[] { 14 };
	}
}
