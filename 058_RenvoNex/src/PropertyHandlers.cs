using System;

/// <summary> Summarizes the possible readers given a Message Property type. </summary>
internal static class PropertyHandlers
{
 /// <summary>
 /// One reader of each kind is created once in the static constructor and shared by every caller,
 /// so readers must not keep per-call state.
 /// </summary>
 private static NamedPropertyReader typedValueReader;
 private static NamedPropertyReader guidReader;
 private static NamedPropertyReader listHandler;
 private static NamedPropertyReader textLoader;
 private static NamedPropertyReader unicodeReader;
 private static NamedPropertyReader chunkedReader;
 private static NamedPropertyReader binaryParser;

 /// <summary> static constructor of PropertyHandlers</summary>
 static PropertyHandlers()
 {
  PropertyHandlers.typedValueReader = new TypedValueReader();
  PropertyHandlers.guidReader = new GuidPropertyReader();
  PropertyHandlers.listHandler = new ListPropertyHandler();
  PropertyHandlers.textLoader = new TextContentLoader();
  PropertyHandlers.unicodeReader = new UnicodeStringReader();
  PropertyHandlers.chunkedReader = new ChunkedRecordReader();
  PropertyHandlers.binaryParser = new BinaryPartParser();
 }

 /// <summary>
 /// Returns the object which can return the actual 'Value' of the Message Property.
 /// Throws an exception in case the type is not supported.
 /// </summary>
 /// <param name="type">Type of Message Property</param>
 /// <returns>Reader of the Message Property 'Value'</returns>
 public static NamedPropertyReader GetHandler(PropertyType type)
 {
  // Fixed-size single values share one reader, and multi-valued fixed-size types, including Guid,
  // share another.
  switch (type)
  {
   case PropertyType.Integer16:
   case PropertyType.Integer32:
   case PropertyType.Floating32:
   case PropertyType.Floating64:
   case PropertyType.Currency:
   case PropertyType.FloatingTime:
   case PropertyType.ErrorCode:
   case PropertyType.Boolean:
   case PropertyType.Object:
   case PropertyType.Integer64:
   case PropertyType.Time:
    return typedValueReader;

   case PropertyType.Guid:
    return guidReader;

   // Single Binary values go to the list handler, while MultipleBinary goes to the same parser as
   // the multi-valued strings.
   case PropertyType.Binary:
    return listHandler;

   case PropertyType.String8:
    return textLoader;

   case PropertyType.String:
    return unicodeReader;

   case PropertyType.MultipleInteger16:
   case PropertyType.MultipleInteger32:
   case PropertyType.MultipleFloating32:
   case PropertyType.MultipleFloating64:
   case PropertyType.MultipleCurrency:
   case PropertyType.MultipleFloatingTime:
   case PropertyType.MultipleInteger64:
   case PropertyType.MultipleTime:
   case PropertyType.MultipleGuid:
    return chunkedReader;

   case PropertyType.MultipleString8:
   case PropertyType.MultipleString:
   case PropertyType.MultipleBinary:
    return binaryParser;

   default:
    // Any type not listed, including ones added to PropertyType later, throws here rather than
    // returning null.
    throw new System.ArgumentOutOfRangeException("propertyType");
  }
 }
}
