/*
 * Reads a message stored in a compound document, together with its recipients and attachments. The
 * public constructor opens the document and uses its root storage both for the message's own
 * properties and as the named-property container. MsgObjInit reads the counts from the header of
 * the properties stream and picks a text encoding from a code-page record. OpenReader, GetItems
 * and OpenWriter then decode 16-byte property records from the root, from the indexed recipient
 * substorages and from the indexed attachment substorages. Embedded messages are read by nested
 * instances that share the top-level named-property container. Every public reader fails once
 * Dispose has run.
 */
using System;
using System.Text;
using System.IO;

internal sealed partial class MessageDocument : RenvoNex.ResourceScope, IDisposable {
	
	/// <summary>
	/// Defaults for a top-level message: its property records start at byte 32, recipient and
	/// attachment records at byte 8, embedded message records at byte 24, and each record is 16
	/// bytes.
	/// </summary>
	private MessageDocument() {
		BodyOffset = 32;
		PropertyHeaderSize = 8;
		ItemHeaderSize = 8;
		ChildOffset = 24;
		RecordSize = 16;
	    TextCodec = new EncodingOptions();
	}
	
	public MessageDocument(Stream stream) : this() {
	    if (stream == null) {
	        throw new ArgumentNullException("stream");
	    }
	    
	    var mf = new CompoundDocument(stream);
	    
	    // A top-level message keeps its named properties in its own root, so the root is passed
	    // twice.
	    MsgObjInit(mf.Root(), mf.Root());
	}

    private MessageDocument(CompoundStorage root, CompoundStorage namedPropertiesContainer, int dicOffset) : this() {
        // Replaces the default of 32 before MsgObjInit, because both the code-page scan and
        // OpenReader start at BodyOffset.
        BodyOffset = dicOffset;
        MsgObjInit(root, namedPropertiesContainer);
    }

    private void MsgObjInit(CompoundStorage root, CompoundStorage namedPropertiesContainer) {
        MemoryStream mem = null;
        byte[] buf = null;
        int cdPage = 0;

        if (root == null) {
            throw new ArgumentNullException("root");
        }
        
        if (namedPropertiesContainer == null) {
            throw new ArgumentNullException("namedPropertiesContainer");
        }

        RootStorage = root;
        NamedStorage = namedPropertiesContainer;
        mem = RootStorage.GetStream(SubstorageNames.PropertiesStreamName());
            
        if (mem == null) {
            throw new ArgumentException("No message object data");
        }
        
        // The header values at byte offsets 8, 12, 16 and 20 of the properties stream set how far
        // the later loops run, so they must be read before any table is opened.
        TableOffset = PropertyStreamHelper.nir(mem, 8L);
        TableSize = PropertyStreamHelper.nir(mem, 12L);
	    ItemCount = PropertyStreamHelper.nir(mem, 16L);
	    RecordCount = PropertyStreamHelper.nir(mem, 20L);
	    // Bytes 8 to 11 of the matching record hold the code page; if no record matches, TextCodec
	    // keeps the encoding set in the constructor.
	    buf = WstreamFindMapi(ConstantTable.abiw, mem, BodyOffset);
	    
	    if (buf != null) {
	        cdPage = BitConverter.ToInt32(buf, 8);
	        
	        // GetEncoding throws for a code page the platform does not know, and the catch leaves
	        // the default encoding in place.
	        try {
                var encoding = Encoding.GetEncoding(cdPage);
	            TextCodec.Encoding(encoding);
	        }
	        catch (Exception) { // Stay in default charset.
	        }
	    }
	    
	    mem.Position = 0;
    }

    public override ComponentKeyedCollection OpenReader() {
        CheckDisposed();
        return WstreamGetTableV2(RootStorage, BodyOffset);
    }
    
    public override System.Collections.ObjectModel.Collection<EntryReference> OpenWriter() {
        CompoundStorage dirEntry;
        CompoundStorage dataStorage;
        EntryReference table;
        bool hasData = false;
        PropertyItem2 methodItem;
        int methodValue;
        MessageDocument embedded;
        MessageModel message;
        BlobCache blobs;
        System.Collections.ObjectModel.Collection<EntryReference> ret = new System.Collections.ObjectModel.Collection<EntryReference>();
        
        CheckDisposed();
        
        int i = 0;
        // Indices run from 0 to RecordCount - 1, and a missing substorage only skips that index,
        // so gaps in the numbering do not end the loop.
        while (i < RecordCount) {
            dirEntry = RootStorage.GetStorage(SubstorageNames.BuildAttachmentName(i));
            
            if (dirEntry == null) {
                i++;
                continue;
            }
            
            table = new EntryReference(WstreamGetTableV2(dirEntry, PropertyHeaderSize));
            // The entry is added before its data is checked, so an attachment with no data storage
            // or no method property still appears in the result.
            ret.Add(table);
            hasData = dirEntry.ContainsKey(SubstorageNames.Stream3701Name());
            
            if (hasData) {
                dataStorage = dirEntry[SubstorageNames.Stream3701Name()] as CompoundStorage;
            }
            else {
                dataStorage = null;
            }
            
            // A data key that exists but does not hold a storage means the file is malformed.
            if (hasData && dataStorage == null) {
                throw new CorruptionException("Invalid structure");
            }
            
            if (dataStorage == null) {
                i++;
                continue;
            }
            
            methodItem = table.Components().Find(ConstantTable.yvq);
            
            if (methodItem == null) {
                i++;
                continue;
            }
            
            methodValue = methodItem.AsInt();
            
            // Method value 5 opens the data storage as an embedded message; the top-level
            // named-property container supplies its named properties.
            if (methodValue == 5) {
                message = null;
                // ChildOffset (24) is passed because an embedded message's records start there;
                // its OpenWriter call recurses into any nested attachments.
                embedded = new MessageDocument(dataStorage, NamedStorage, ChildOffset);
                try {
                    message = new MessageModel(embedded.OpenReader(), embedded.GetItems(), embedded.OpenWriter());
                }
                finally {
                    if (embedded != null) {
                        embedded.Dispose();
                    }
                }
                
                table.Source(message);
            }
            else if (methodValue == 6) {
                // For method value 6, every stream in the data storage is copied into the cache as
                // a byte array under its own name; other method values leave the entry without a
                // source or target.
                blobs = new BlobCache();
                
                foreach (string key in dataStorage.Keys) {
                    MemoryStream stream = dataStorage.GetStream(key);
                    blobs.Blobs.Add(key, stream.ToArray());
                }
                
                table.Target(blobs);
            }
            
            i++;
        }
        
        return ret;
    }

    public override ItemCollection4 GetItems() {
        CompoundStorage dirEntry;
        ItemCollection4 ret;
        StorageItem table;
        
        CheckDisposed();
        
        ret = new ItemCollection4();
        int i = 0;
        while (i < ItemCount) {
            dirEntry = RootStorage.GetStorage(SubstorageNames.BuildRecipientName(i));
            
            if (dirEntry == null) {
                i++;
                continue;
            }
            
            // Recipient records start after an 8-byte header (ItemHeaderSize).
            table = new StorageItem(WstreamGetTableV2(dirEntry, ItemHeaderSize));
            ret.Add(table);
            i++;
        }
        
        return ret;
    }
    
    private byte[] WstreamFindMapi(long propertyType, MemoryStream stm, int offs) {
        long tmp;
        byte[] buf;
        
        stm.Position = offs;
        buf = new byte[16];
        
        int i = 0;
        // Only whole records are scanned, because integer division drops a trailing partial one; a
        // 116-byte stream with offs 32 gives (116 - 32) / 16 = 5 records.
        while (i < (stm.Length - offs) / RecordSize) {
            stm.Read(buf, 0, RecordSize);
            
            tmp = BitConverter.ToUInt32(buf, 0);
            if (tmp == propertyType) {
                // Both exits reset the position to 0.
                stm.Position = 0;
                return buf;
            }
            
            i++;
        }
        
        stm.Position = 0;
        return null;
    }

    private ComponentKeyedCollection WstreamGetTableV2(CompoundStorage e, int offs) {
        ComponentKeyedCollection ret;
        MemoryStream mem;
        byte[] buf = null;
        
        ret = new ComponentKeyedCollection();
        mem = e.GetStream(SubstorageNames.PropertiesStreamName());
        
        if (mem == null) {
            // A storage without a properties stream yields an empty collection and not an error.
            return ret;
        }
        
        mem.Position = offs;
        
        int i = 0;
        while (i < (mem.Length - offs) / RecordSize) {
            StatusCode2 wstreamType;
            PropertyItem2 propVal;
            // A new buffer is allocated for each record, so no two records share one array.
            buf = new byte[16];
            mem.Read(buf, 0, RecordSize);
            // The first two bytes of the record give the property type, which selects the reader
            // that decodes the record.
            wstreamType = (StatusCode2) BitConverter.ToUInt16(buf, 0);
            propVal = PropertyReaderFactory.GetReader(wstreamType).ReadNamedProperties(e, NamedStorage, TextCodec, buf);
            ret.Add(propVal);
            i++;
        }

        mem.Position = 0;
        return ret;
    }
	
    private void CheckDisposed() {
        if (disposed) {
            throw new ObjectDisposedException("Disposed");
        }
    }

    public override void Dispose() {
        Dispose8(true);
    }
    
    protected void Dispose8(bool disposing) {
        // A second call does nothing; only RootStorage is cleared, while NamedStorage stays set.
        if( ! disposed) {
            RootStorage = null;
            disposed = true;
        }
    }
}
