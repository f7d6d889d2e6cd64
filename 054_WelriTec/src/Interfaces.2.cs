using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

internal delegate void ChangedEventHandler(object sender, PageDescriptor e);

#if WELRITEC_INTERFACES2_ATTRIBUTEWRITER_COPY // IAttributeWriter: the same declaration stands in ICharacterFormatOwner.cs, which is built
internal interface IAttributeWriter {
    void WriteAttribute(WelriTec.Formatting.FormatBase attributes, int key, object value);
}
#endif

internal interface IContentProvider {
    FormatBase2 Format { get; }
}

#if WELRITEC_INTERFACES2_BINARYSERIALIZABLE_COPY // IBinarySerializable: the same one-method interface stands in InternalInterfaces.cs (WriteTo), which its implementers use
internal interface IBinarySerializable {
    void Write(BinaryWriter writer);
}
#endif

internal interface IIndexedValueProvider {
    object GetValue(int index);
}

#if WELRITEC_IREPORTWRITER_UNUSED // IReportWriter: named only by RecordReader.cs and ShapePropertyList.cs (out); SignatureSettings is in no namespace it imports
internal interface IReportWriter {
    void WriteReport(Mapping mapping, SignatureSettings settings, string text);
    void WriteReport(Mapping mapping, SignatureSettings settings, string text, object state);
}
#endif

/// <summary>
/// This COM interface carries the IPropertySetStorage GUID. Calls bind by vtable slot in
/// declaration order, so members must not be reordered or inserted.
/// </summary>
[Guid("0000013a-0000-0000-c000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComConversionLoss]
[CLSCompliant(false)]
internal interface IComStreamHandler {
    void Create(ref Guid formatId, ref Guid classId, uint flags, SaveOptions mode, out IComStorageAccess storage);
    /// <summary>
    /// PreserveSig returns the HRESULT instead of throwing, so a failed open must be detected by a
    /// negative result. The other methods turn a failing HRESULT into an exception.
    /// </summary>
    [PreserveSig]
    int Open(ref Guid formatId, SaveOptions mode, out IComStorageAccess storage);
    void Delete(ref Guid formatId);
    void Enumerate(out IObjectEnumerator enumerator);
}

internal interface IStringTransformer {
    string Transform(string value);
}

/// <summary>
/// This carries the IPropertyStorage GUID. Declaration order is the vtable order, so members must
/// not be reordered.
/// </summary>
[CLSCompliant(false)]
[ComConversionLoss]
[Guid("00000138-0000-0000-c000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IComStorageAccess {
    /// <summary>
    /// count must not exceed the length of either array. The values array is filled in place.
    /// </summary>
    void ReadMultiple(uint count, [In] [MarshalAs(UnmanagedType.LPArray)] PointerPair[] specs, [In] [Out] [MarshalAs(UnmanagedType.LPArray)] ValueUnion[] values);
    /// <summary>
    /// firstId is the lowest id the storage may assign to properties that are given by name rather
    /// than by id.
    /// </summary>
    void WriteMultiple(uint count, [In] [MarshalAs(UnmanagedType.LPArray)] PointerPair[] specs, [In] [MarshalAs(UnmanagedType.LPArray)] ValueUnion[] values, int firstId);
    void DeleteMultiple(uint count, ref PointerPair spec);
    void ReadPropertyNames(uint count, ref uint id, [MarshalAs(UnmanagedType.LPWStr)] out string name);
    void WritePropertyNames(uint count, ref uint id, [MarshalAs(UnmanagedType.LPWStr)] ref string name);
    void DeletePropertyNames(uint count, ref uint id);
    void Commit(uint flags);
    void Revert();
    void Enumerate(out ILegacyEnumerator enumerator);
    void SetTimes(ref System.Runtime.InteropServices.ComTypes.FILETIME created, ref System.Runtime.InteropServices.ComTypes.FILETIME accessed, ref System.Runtime.InteropServices.ComTypes.FILETIME modified);
    void SetClass(ref Guid classId);
    void Stat(ref IStatStorage statistics);
    void ReadIndirect(uint count, ref PointerPair spec, IntPtr buffer);
    void WriteIndirect(uint count, ref PointerPair spec, IntPtr buffer, ColorMask mask);
    void SetFlags(ExportFlags flags);
}

internal interface IDocumentElement {
    bool IsEnabled { get; set; }
    string GetName(int index);
    string GetName(string key);
    int GetCount();
    void Apply(WelriTec.HeaderFooter headerFooter);
    void Apply(WelriTec.Formatting.FormatBase attributes, bool overwrite);
}

internal interface IImageSource {
    void Load(System.Drawing.Image image);
    void Load(Stream stream);
    void Load(string fileName);
    Stream GetStream();
    byte[] GetBytes();
    void Save(Stream stream);
    void Save(string fileName);
    bool HasImage { get; }
    WelriTec.Fields.Shape.ImageSize Size { get; }
    Codec Codec { get; }
    bool IsMetafile { get; }
    bool IsLoaded { get; }
    string FileName { get; set; }
}

internal interface IPropertyBag {
    object Get(int key);
    object Fetch(int key);
    object Read(int key);
    void Set(int key, object value);
    void Remove(int key);
}

internal interface IOleObject : WelriTec.Interface.IParagraphBase {
    WelriTec.Formatting.CharacterFormat CharacterFormat {
        get;
    }
    Stream Container {
        get;
    }
    bool DisplayAsIcon {
        get;
        set;
    }
    string LinkPath {
        get;
        set;
    }
    WelriTec.Documents.OleLinkType LinkType {
        get;
    }
    string ObjectType {
        get;
        set;
    }
    WelriTec.Fields.DocPicture OlePicture {
        get;
    }
    string OleStorageName {
        get;
        set;
    }
    string PackageFileName {
        get;
    }
    void SetNativeData(byte[] data);
}
