/*
 * Reads typed values out of a keyed property table and writes items, byte payloads and encoded
 * text back into it. Each reader looks an item up by its 64-bit key. The string and byte readers
 * retry once with the low 16 bits of the key switched between 30 and 31. CodePage is worked out
 * from two stored integers on first use and then kept. Interface calls are routed to virtual Store
 * and Save methods; most of these throw unless a subclass overrides them, while the record ones
 * put items into the shared table.
 */
using System;
using System.Data;
using System.Text;
using System.Security;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Runtime.CompilerServices;
using System.Diagnostics;
internal abstract class RecordTableBase : PropertyWriter2
{
#region Field Definitions

/// <summary>
/// Cached result of CodePage; zero means it has not been worked out yet, so the first read of
/// CodePage fills it in.
/// </summary>
internal int currentCodePage;
/// <summary>
/// The table every Read and TryRead method searches and that StoreRecord, AppendRecord and the Save
/// methods write into.
/// </summary>
internal PropertyTable records;

#endregion

#region Method Definitions

public abstract void Process(PropertyItem item);

internal RecordTableBase()
{
this.records = new PropertyTable();
}

internal RecordTableBase(PropertyTable table)
{
this.records = table;
}

[SpecialName]
public virtual PropertyTable GetRecords()
{
return this.records;
}

#endregion

#region Properties

public  virtual int CodePage
{
get
{
// Any nonzero cached value is returned at once, so the lookups below run only while the cache is
// still zero.
if (currentCodePage != 0)
return currentCodePage;
int defaultCodePage = 20127;
// TryReadInt writes straight into the cache field; when the key is absent the field is left at
// zero and the default is used instead.
if (!TryReadInt(Constants.abjq, ref currentCodePage))
{
currentCodePage = defaultCodePage;
return currentCodePage;
}
// The value 50000 sends the lookup to a second key, and that key's value replaces it; if the
// second key is absent the default 20127 is used, e.g. 50000 with no second entry gives 20127.
if (currentCodePage == 50000 && !TryReadInt(Constants.abkt, ref currentCodePage))
currentCodePage = defaultCodePage;
// A resolved 50932, whether from the first or the second key, is stored and returned as 50220.
if (currentCodePage == 50932)
currentCodePage = 50220;
return currentCodePage;
}
}

#endregion

#region Explicit Interface Methods

[SpecialName]
 PropertyTable PropertyWriter2.__n5feceb66ffc86f38d952786c()
{
return this.records;
}

#endregion

#region Methods

public String ReadString(long key, int codePage)
{
PropertyItem item = this.records.EntryByKey(key);
if (item != null)
   return item.DecodeString(codePage);
// On a miss, a key whose low 16 bits are 30 or 31 is retried once with the other value and the
// high bits kept, e.g. 0x0037001E retries 0x0037001F. ReadStringAs does no fallback of its own, so
// the retry cannot loop.
switch (key & 65535L)
{
case 30:
return this.ReadStringAs(key & 0xFFFF0000L | 31L, codePage);
case 31:
return this.ReadStringAs(key & 0xFFFF0000L | 30L, codePage);
default:
return null;
}
}

public Byte[] ReadBytes(long key)
{
PropertyItem item = this.records.EntryByKey(key);
if (item != null)
   return item.Bytes();
switch (key & 65535L)
{
case 30:
return this.ReadRawBytes(key & 0xFFFF0000L | 31L);
case 31:
return this.ReadRawBytes(key & 0xFFFF0000L | 30L);
default:
return null;
}
}

public String ReadText(long key)
{
// Only when CodePage is 20127 does the item decode itself through ReadString(); any other page
// goes through the explicit-code-page path.
int codePage = this.CodePage;
if (codePage != 20127)
return this.ReadString(key, codePage);
PropertyItem item = this.records.EntryByKey(key);
if (item != null)
   return item.ReadString();
switch (key & 65535L)
{
case 30:
return this.ReadRawString(key & 0xFFFF0000L | 31L);
case 31:
return this.ReadRawString(key & 0xFFFF0000L | 30L);
default:
return null;
}
}

public String ReadStringAs(long key, int codePage)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return null;
 return item.DecodeString(codePage);
}

public String ReadRawString(long key)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return null;
 return item.ReadString();
}

public Byte[] ReadRawBytes(long key)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return null;
 return item.Bytes();
}

public System.Nullable<int> ReadNullableInt(long key)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return default(System.Nullable<Int32>);
 return new System.Nullable<Int32>(item.ReadInt32());
}

public System.Nullable<long> ReadNullableLong(long key)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return default(System.Nullable<Int64>);
 return new System.Nullable<Int64>(item.ReadInt64());
}

public System.Nullable<short> ReadNullableShort(long key)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return default(System.Nullable<Int16>);
 return new System.Nullable<Int16>(item.ReadInt16());
}

public System.Nullable<bool> ReadNullableBool(long key)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return default(System.Nullable<Boolean>);
 return new System.Nullable<Boolean>(item.ReadBoolean());
}

public System.Nullable<System.DateTime> ReadNullableDateTime(long key)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return default(System.Nullable<DateTime>);
 return new System.Nullable<DateTime>(item.ReadDateTime());
}

/// <summary>
/// Only the exact key decides the result here, so the 30/31 fallback inside ReadString is never
/// reached; the value is simply decoded with the given code page.
/// </summary>
public Boolean TryReadStringAs(long key, ref String value, int codePage)
{
if (this.records.EntryByKey(key) == null)
   return false;
 value = this.ReadString(key, codePage);
return true;
}

public Boolean TryReadText(long key, ref String value)
{
if (this.records.EntryByKey(key) == null)
   return false;
 value = this.ReadText(key);
return true;
}

public Boolean TryReadDateTime(long key, ref System.DateTime value)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return false;
 value = item.ReadDateTime();
return true;
}

public Boolean TryReadLong(long key, ref long value)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return false;
 value = item.ReadInt64();
return true;
}

public Boolean TryReadInt(long key, ref int value)
{
PropertyItem item = this.records.EntryByKey(key);
if (item == null)
   return false;
 value = item.ReadInt32();
return true;
}

void PropertyWriter2.__n5feceb66ffc86f38d952786c(PropertyItem item, long typeCode, long key)
{
this.StoreRecord(item, typeCode, key);
}

void PropertyWriter2.__n5feceb66ffc86f38d952786c(MsgAttachment attachment, long typeCode, long key)
{
// The type code passed in is dropped and PropertyItem.DefaultTypeCode is sent instead; the
// recipient overload below does the same.
this.StoreSection(attachment, PropertyItem.DefaultTypeCode, key);
}

void PropertyWriter2.__n5feceb66ffc86f38d952786c(MapiRecipient recipient, long typeCode, long key)
{
this.StoreBlock(recipient, PropertyItem.DefaultTypeCode, key);
}

void PropertyWriter2.__n5feceb66ffc86f38d952786c(long value, long typeCode, long key)
{
this.StoreKey(value, typeCode, key);
}

void PropertyWriter2.__n5feceb66ffc86f38d952786c(PropertyBag bag, long typeCode, long key)
{
this.StoreNode(bag, typeCode, key);
}

void PropertyWriter2.__n6b86b273ff34fce19d6b804e(PropertyItem item, long typeCode, long key)
{
this.AppendRecord(item, typeCode, key);
}

void PropertyWriter2.__n5feceb66ffc86f38d952786c(MsgPropertyWriter writer)
{
this.ClearHeader(writer);
}

PropertyValue IPathResolver.Resolve(String name)
{
return this.ResolveName(name);
}

/// <summary>
/// These Store and ClearHeader defaults throw NotSupportedException, so a subclass must override
/// whichever ones its callers reach through the interface.
/// </summary>
internal  virtual void StoreSection(MsgAttachment attachment, long typeCode, long key)
{
throw new System.NotSupportedException();
}

internal  virtual void StoreNode(PropertyBag bag, long typeCode, long key)
{
throw new System.NotSupportedException();
}

internal  virtual void StoreBlock(MapiRecipient recipient, long typeCode, long key)
{
throw new System.NotSupportedException();
}

internal  virtual void StoreKey(long value, long typeCode, long key)
{
throw new System.NotSupportedException();
}

/// <summary>
/// StoreRecord and AppendRecord both ignore typeCode and give the item to the records table under
/// key.
/// </summary>
internal  virtual void StoreRecord(PropertyItem item, long typeCode, long key)
{
this.records.__n5feceb66ffc86f38d952786c(key, item);
}

internal  virtual void AppendRecord(PropertyItem item, long typeCode, long key)
{
this.records.__n5feceb66ffc86f38d952786c(key, item);
}

internal  virtual void ClearHeader(MsgPropertyWriter writer)
{
throw new System.NotSupportedException();
}

internal  virtual PropertyValue ResolveName(String name)
{
return EntryFactory.GetInstance().Resolve(name);
}

internal  virtual void SaveBytes(PropertyTable table, PropertyBag bag, long key, Byte[] data, long offset)
{
PropertyItem item;
// A new entry holds the array set through SetDataReference, while an existing entry gets it
// through SetData.
if ((item = table.EntryByKey(key)) == null)
   {
item = new PropertyItem(key, null);
   item.SetDataReference(data);
   table.__n5feceb66ffc86f38d952786c(key, item);
   }
  else
   {
   item.SetData(data);
   // Also updates the matching entry in this object's own records when they hold one.
   if (this.records.ContainsKey(key))
      this.records.EntryByKey(key).SetData(data);
   }
// The bag's own records keep a second entry under the same key, built with type code 6, that
// stores the length and offset, e.g. 10 bytes at offset 512 give the pair (10, 512).
PropertyItem sizeItem;
if ((sizeItem = bag.GetRecords().EntryByKey(key)) == null)
   {
sizeItem = new PropertyItem(key, 6L, null);
   sizeItem.SetPairData(data.Length, offset);
   bag.GetRecords().__n5feceb66ffc86f38d952786c(key, sizeItem);
   return;
   }
  sizeItem.SetPairData(data.Length, offset);
}

internal  virtual void SaveText(PropertyTable table, PropertyBag bag, long key, String text, System.Text.Encoding encoding)
{
PropertyItem item = table.EntryByKey(key);
Byte [] bytes = encoding.GetBytes(text);
// The terminator's length depends on the encoding, e.g. one byte for a single-byte encoding and
// two for UTF-16; it is only counted in the size and never stored with the text.
Byte [] terminator = encoding.GetBytes("\x00");
if (item == null)
   {
item = new PropertyItem(key, null);
   item.SetDataReference(bytes);
   table.__n5feceb66ffc86f38d952786c(key, item);
   }
  else
   {
   item.SetData(bytes);
   // Unlike SaveBytes, this path also adds a new item to this object's records when they do not
   // hold the key yet.
   if (this.records.ContainsKey(key))
      this.records.EntryByKey(key).SetData(bytes);
   else
      this.records.__n5feceb66ffc86f38d952786c(key, new PropertyItem(key, bytes));
   }
// The size entry records encoded length plus terminator, e.g. "abc" in UTF-16 gives 6 + 2 = 8.
PropertyItem sizeItem;
if ((sizeItem = bag.GetRecords().EntryByKey(key)) == null)
   {
sizeItem = new PropertyItem(key, 6L, null);
   sizeItem.SetLongData(bytes.Length + terminator.Length);
   bag.GetRecords().__n5feceb66ffc86f38d952786c(key, sizeItem);
   return;
   }
  sizeItem.SetLongData(bytes.Length + terminator.Length);
}

#endregion

}
