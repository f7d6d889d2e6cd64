/*
 * Splits a document into barcode items, rewrites each item's application characters into low
 * character codes, optionally verifies a trailing check digit, and renders the items that pass.
 * ProcessItems drives the flow. The converter reads the shared character table filled by the
 * static constructor, and check runs only when the document's projection mode is Checked.
 */
using System;

class Registry2
{
  /// <summary>
  /// Position in this table is the code a character maps to: the entry at index i becomes (char)i.
  /// </summary>
  private static string[] applicationChars;

  static Registry2()
  {
    applicationChars = new string[] { "\u2000", "\u2001", "\u2002", "\u2003", "\u2004", "\u2005", "\u2006", "\u2007", "\u2008", "\u2009", "\u200a", "\u200b", "\u200c", "\u200d", "\u200e", "\u200f", "\u2010", "\u2011", "\u2012", "\u2013", "\u2014", "\u2015", "\u2016", "\u2017", "\u2018", "\u2019", "\u201a", "\u201b", "\u201c", "\u201d", "\u201e", "\u201f", "\u2020", "\u2021", "\u2022", "\u2023", "\u2024", "\u2025", "\u2026", "\u2027", "\u2028", "\u2029", "\u202a", "\u202b", "\u202c", "\u202d", "\u202e", "\u202f", "\u2030", "\u2031", "\u2032", "\u2033", "\u2034", "\u2035", "\u2036", "\u2037", "\u2038", "\u2039", "\u203a", "\u203b", "\u203c", "\u203d", "\u203e", "\u203f", "\u2040", "\u2041", "\u2042", "\u2043", "\u2044", "\u2045", "\u2046", "\u2047", "\u2048", "\u2049", "\u204a", "\u204b", "\u204c", "\u204d", "\u204e", "\u204f", "\u2050", "\u2051", "\u2052", "\u2053", "\u2054", "\u2055", "\u2056", "\u2057", "\u2058", "\u2059", "\u205a", "\u205b", "\u205c", "\u205d", "\u205e", "\u205f", "\u2060", "\u2061", "\u2062", "\u2063", "\u2064", "\u2065", "\u2066", "\u2067", "\u2068", "\u2069", "\u206a", "\u206b", "\u206c", "\u206d", "\u206e", "\u206f", "\u2070", "\u2071", "\u2072", "\u2073", "\u2074", "\u2075", "\u2076", "\u2077", "\u2078", "\u2079", "\u207a", "\u207b", "\u207c", "\u207d", "\u207e", "\u207f" };
  }

  internal static int ProcessItems(Document2 dataString)
  {
    PathBuilderList valuesList = null;
    valuesList = ItemSplitter.Split(dataString, false, (BarcodeTableBase)ServiceLocator.GetRangeTable());
    // An empty split returns zero before any item is touched.
    if (valuesList.Count <= 0)
      return valuesList.Count;
    foreach (BarcodeItem value in valuesList)
    {
      if (value.Text == null)
        continue;
      if (value.Text.Trim() == "")
        continue;
      // Text is converted before any check, so an item that later fails the check still has its
      // chars set.
      value.SetChars(convertApplicationCharToLabelCode(value.Text));
      if ((dataString as ShapeElement).Projection.GetMode() == ProjectionMode.Checked)
      {
        if (!check(value))
          continue;
      }
      dataString.Render(value);
    }
    // The result counts every split item, including skipped or failed ones, not only rendered
    // ones.
    return valuesList.Count;
  }

  private static char[] convertApplicationCharToLabelCode(string sourceStr)
  {
    for (int i = 0; i < applicationChars.Length; i++)
    {
      sourceStr = sourceStr.Replace(applicationChars[i], new string(new char[] { (char)i }));
    }
    return sourceStr.ToCharArray();
  }

  private static bool check(BarcodeItem element)
  {
    String AI = "";
    String adkt;
    CheckDigitBase valueorm1;
    string checkString = null;
    AI = element.Text;
    // The last character is the expected check digit: for "12345" it is "5" and the value is
    // "1234".
    adkt = AI.Substring(AI.Length - 1, 1);
    String valueString = AI.Substring(0, AI.Length - 1);
    valueorm1 = new EncoderFactory().CreateEncoder(EncodingMode.Numeric, valueString);
    if (valueorm1 != null)
    {
      string gs1 = valueorm1.ComputeCheckDigit();
      if (gs1 != null)
        checkString = gs1;
    }

    // A missing encoder or a null computed digit also fails the check.
    if (checkString == null || checkString != adkt)
      return false;
    // On success the digit moves to Title and Text keeps only the value without it.
    element.Title = checkString;
    element.Text = valueString;
    return true;
  }
}
