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
    /// (Type names are StatusCode2's: String = PT_UNICODE 0x1F, StringValue = PT_STRING8 0x1E, DateTime = PT_SYSTIME 0x40,
    /// ApplicationTime = PT_APPTIME 7, Error = PT_ERROR 0xA, ...Array = the 0x1000 multi-valued forms.)
    /// Fixed-size scalar types all share the default serializer, and fixed-size multi-value types
    /// share one collection writer. Any type not listed throws, so adding a new type code requires
    /// a case here.
    /// </summary>
    public static PropertySerializer GetSerializer(StatusCode2 type)
    {
        return type switch
        {
            StatusCode2.String => unicodeSerializer, 
            StatusCode2.StringValue => string8Serializer, 
            StatusCode2.Guid => guidSerializer, 
            StatusCode2.Binary => binarySerializer, 
            StatusCode2.Short or StatusCode2.Integer or StatusCode2.Float or StatusCode2.Double or StatusCode2.Currency or StatusCode2.ApplicationTime or StatusCode2.Error or StatusCode2.Boolean or StatusCode2.Object or StatusCode2.Int64 or StatusCode2.DateTime => defaultSerializer, 
            StatusCode2.ShortArray or StatusCode2.IntegerArray or StatusCode2.FloatArray or StatusCode2.DoubleArray or StatusCode2.CurrencyArray or StatusCode2.ApplicationTimeArray or StatusCode2.Int64Array or StatusCode2.DateTimeArray or StatusCode2.GuidArray => multiValueSerializer, 
            StatusCode2.StringValueArray => multiString8Serializer, 
            StatusCode2.StringArray => multiUnicodeSerializer, 
            StatusCode2.BinaryArray => multiBinarySerializer, 
            _ => throw new ArgumentOutOfRangeException("type"), 
        };
    }
}
