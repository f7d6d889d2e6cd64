/*
 * Moves custom XML parts between a compound file's storage tree and a CustomXmlPartCollection.
 * SaveParts reads each child storage under a named root entry, taking raw bytes from one stream
 * and the id and schema list from another; ReadPart and its two helpers walk that XML with
 * DocumentReader. BuildPartTable goes the other way, making one child storage per part, with
 * WritePart producing the properties stream. The names of storages, streams, elements and
 * attributes all come from BookmarkStart.HasPropertyValue.
 */
using System.Collections;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents.Markup;

internal class CustomXmlSerializer
{
    private CustomXmlSerializer()
    {
    }

    #region Methods
    internal static void SaveParts(CompoundFile2 file, CustomXmlPartCollection customXmlParts)
    {
        IPackageItem storage = file.Root().GetValue(BookmarkStart.HasPropertyValue("\x006D", 7));
        if (storage == null)
        {
            // Without that root entry the collection is left unchanged.
            return;
        }
        foreach (DictionaryEntry entry in storage)
        {
            // One part is created for each child entry; each entry's value is cast to
            // IPackageItem, so any other type throws.
            CustomXmlPart part = new CustomXmlPart();
            IPackageItem partStorage = (IPackageItem)entry.Value;
            foreach (DictionaryEntry item in partStorage)
            {
                string keyName = (string)item.Key;
                if (keyName == BookmarkStart.HasPropertyValue("\x006D", 7))
                {
                    // The whole stream becomes the part's raw content.
                    part.Data = StringHelper.ReadBytes((Stream)item.Value);
                }
                else if (keyName == BookmarkStart.HasPropertyValue("\x006D", 7))
                {
                    ReadPart((Stream)item.Value, part);
                }
            }
            // Parts are added in the storage's enumeration order.
            customXmlParts.Add(part);
        }
    }

    internal static void ReadPart(Stream stream, CustomXmlPart customXmlPart)
    {
        // An empty stream leaves the part's Id and Schemas at whatever they already hold, and no
        // reader is created.
        if (stream.Length == 0)
        {
            return;
        }
        DocumentReader reader = new DocumentReader(stream);
        // Only the root element's attributes are scanned here; a matching name supplies the Id,
        // and a later match overwrites an earlier one.
        while (reader.MoveToNextAttribute())
        {
            if (reader.GetName() == BookmarkStart.HasPropertyValue("\x006D", 16))
            {
                customXmlPart.Id = reader.ReadValue();
            }
        }
        // The reader must return from the attributes to the element before ReadNextChild can walk
        // its children.
        reader.MoveToElement();
        while (reader.ReadNextChild(BookmarkStart.HasPropertyValue("\x006D", 16)))
        {
            if (reader.GetName() == BookmarkStart.HasPropertyValue("\x006D", 16))
            {
                ReadSchemaReferences(reader, customXmlPart);
            }
            else
            {
                // Unrecognised children are skipped whole, so the reader stays aligned on the next
                // sibling.
                reader.Skip();
            }
        }
    }

    private static void ReadSchemaReferences(DocumentReader reader, CustomXmlPart customXmlPart)
    {
        while (reader.ReadNextChild(BookmarkStart.HasPropertyValue("\x006D", 17)))
        {
            if (reader.GetName() == BookmarkStart.HasPropertyValue("\x006D", 17))
            {
                ReadSchemaReference(reader, customXmlPart);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private static void ReadSchemaReference(DocumentReader reader, CustomXmlPart customXmlPart)
    {
        while (reader.MoveToNextAttribute())
        {
            if (reader.GetName() == BookmarkStart.HasPropertyValue("\x006D", 9))
            {
                // Every matching attribute appends, so repeated schemas are kept as duplicates.
                customXmlPart.Schemas.Add(reader.ReadValue());
            }
        }
    }

    internal static IPackageItem BuildPartTable(CustomXmlPartCollection customXmlParts)
    {
        // An empty collection yields null instead of an empty storage.
        if (customXmlParts.Count == 0)
        {
            return null;
        }
        IPackageItem list = new IPackageItem();
        int i = 0;
        CustomXmlPart part;
        IPackageItem dictStorage;
        Stream mainStream;
        BaseWriter store;
        for (i = 0; i < customXmlParts.Count; i++)
        {
            part = customXmlParts[i];
            dictStorage = new IPackageItem();
            dictStorage.SetValue(BookmarkStart.HasPropertyValue("\x006D", 13), new MemoryStream(part.Data));
            mainStream = new MemoryStream();
            store = new BaseWriter(mainStream, Encoding.UTF8, false);
            // The namespace is registered only when the writer's settings hold none yet.
            if (store.GetSettings().GetNamespaces().Count == 0)
            {
                store.GetSettings().GetNamespaces().Add(BookmarkStart.HasPropertyValue("\x006D", 13), BookmarkStart.HasPropertyValue("\x006D", 13));
            }
            WritePart(part, store);
            dictStorage.Add(BookmarkStart.HasPropertyValue("\x006D", 13), mainStream);
            // The child's name is formatted from the index, so parts get distinct names by
            // position 0 to Count-1.
            list.SetValue(string.Format(BookmarkStart.HasPropertyValue("\x006D", 13), i), dictStorage);
        }
        return list;
    }

    /// <summary>
    /// Writes the part through BaseWriter in a fixed sequence: an opening call, the id and one
    /// constant value, then three calls per schema, and closing calls. ReadPart expects the id on
    /// the root element and the schemas on nested children.
    /// </summary>
    internal static void WritePart(CustomXmlPart customXmlPart, BaseWriter store)
    {
        store.WriteStart(BookmarkStart.HasPropertyValue("\x006D", 15));
        store.WriteValue(BookmarkStart.HasPropertyValue("\x006D", 15), customXmlPart.Id);
        store.WriteValue(BookmarkStart.HasPropertyValue("\x006D", 15), BookmarkStart.HasPropertyValue("\x006D", 15));
        store.WriteEndFlag(BookmarkStart.HasPropertyValue("\x006D", 15));
        foreach (string schema in customXmlPart.Schemas)
        {
            store.WriteEndFlag(BookmarkStart.HasPropertyValue("\x006D", 15));
            store.WriteValue(BookmarkStart.HasPropertyValue("\x006D", 15), schema);
            store.WriteEnd(BookmarkStart.HasPropertyValue("\x006D", 15));
        }
        store.WriteEnd(BookmarkStart.HasPropertyValue("\x006D", 15));
        store.WriteFlag();
    }
    #endregion
}
