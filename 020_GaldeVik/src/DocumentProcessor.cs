/*
 * Builds barcode items from a document and rewrites each item's text as decimal character codes.
 * It attaches the items to the document, checking a trailing check digit first for one projection
 * value.
 */
using System.Collections.Generic;
using System.Text;

internal class DocumentProcessor
{
  internal static int ProcessDocument(Document2 document)
  {
    List<BarcodeItem> itemList = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetPayloadParser());
    using (List<BarcodeItem>.Enumerator enumerator = itemList.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        BarcodeItem current = enumerator.Current;
        StringBuilder stringBuilder = DocumentProcessor.FormatBinary(current.Text());
        current.SetChars(stringBuilder.ToString().ToCharArray());
        if (((object) document as ShapeElement).Projection.ᜂ() != sprំ.ᜁ || DocumentProcessor.ValidateCheckDigit(current))
          document.ᜁ(current);
      }
    }
    // The count includes items that failed the check and were not added.
    return itemList.Count;
  }

  private static bool ValidateCheckDigit(BarcodeItem item)
  {
    string str1 = item.Text();
    // Treats the last character as the check digit and the rest as data. For "12345", if the
    // encoder computes "5" from "1234", the item keeps "1234" as its text and "5" as its title.
    string str2 = str1.Substring(str1.Length - 1, 1);
    string str3 = null;
    string s = str1.Substring(0, str1.Length - 1);
    CheckDigitBase st = new EncoderFactory().CreateEncoder(item.Category, s);
    if (st != null)
    {
      string itemCode = st.ᜀ();
      if (itemCode != null)
        str3 = itemCode;
    }
    if (str3 == null || str3 != str2)
      return false;
    item.Title(str3);
    item.Text(s);
    return true;
  }

  internal static StringBuilder FormatBinary(string text)
  {
    StringBuilder stringBuilder = new StringBuilder();
    string str = text;
    for (int index = 0; index < str.Length; ++index)
    {
      // Each character becomes its decimal code, padded to two digits. Char 5 gives "05", 'A'
      // gives "65", and codes of 100 or more give three digits.
      int num = str[index];
      if (num < 10)
        stringBuilder.Append('0');
      stringBuilder.Append(num);
    }
    return stringBuilder;
  }
}
