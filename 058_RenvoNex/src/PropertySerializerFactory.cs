using System;

/// <summary>
/// Maps a property type to a shared serializer instance; the instances are created once and reused
/// for every property.
/// </summary>
internal static class PropertySerializerFactory
{
    private static PropertySerializer defaultSerializer;

    private static UnicodeTextWriter unicodeSerializer;

    private static PlainTextWriter string8Serializer;

    private static BlobPropertySerializer binarySerializer;

    private static ArrayPropertySerializer guidSerializer;

    private static CollectionWriter multiValueSerializer;

    private static MultiValuePropertySerializer multiUnicodeSerializer;

    private static StringListSerializer multiString8Serializer;

    private static BinaryPropertySerializer multiBinarySerializer;

    static PropertySerializerFactory()
    {
        defaultSerializer = new PropertySerializer();
        unicodeSerializer = new UnicodeTextWriter();
        string8Serializer = new PlainTextWriter();
        binarySerializer = new BlobPropertySerializer();
        guidSerializer = new ArrayPropertySerializer();
        multiValueSerializer = new CollectionWriter();
        multiUnicodeSerializer = new MultiValuePropertySerializer();
        multiString8Serializer = new StringListSerializer();
        multiBinarySerializer = new BinaryPropertySerializer();
    }

    /// <summary>
    /// Fixed-size scalar types all share the default serializer, and fixed-size multi-value types
    /// share one collection writer. Any type not listed throws, so adding a new type code requires
    /// a case here.
    /// </summary>
    public static PropertySerializer GetSerializer(StatusCode2 type)
    {
        return type switch
        {
            StatusCode2.Unicode => unicodeSerializer, 
            StatusCode2.String8 => string8Serializer, 
            StatusCode2.Guid => guidSerializer, 
            StatusCode2.Binary => binarySerializer, 
            StatusCode2.Integer16 or StatusCode2.Integer32 or StatusCode2.Floating32 or StatusCode2.Floating64 or StatusCode2.Currency or StatusCode2.FloatingTime or StatusCode2.ErrorCode or StatusCode2.Boolean or StatusCode2.Object or StatusCode2.Integer64 or StatusCode2.SystemTime => defaultSerializer, 
            StatusCode2.MultipleInteger16 or StatusCode2.MultipleInteger32 or StatusCode2.MultipleFloating32 or StatusCode2.MultipleFloating64 or StatusCode2.MultipleCurrency or StatusCode2.MultipleFloatingTime or StatusCode2.MultipleInteger64 or StatusCode2.MultipleSystemTime or StatusCode2.MultipleGuid => multiValueSerializer, 
            StatusCode2.MultipleString8 => multiString8Serializer, 
            StatusCode2.MultipleUnicode => multiUnicodeSerializer, 
            StatusCode2.MultipleBinary => multiBinarySerializer, 
            _ => throw new ArgumentOutOfRangeException("type"), 
        };
    }
}
