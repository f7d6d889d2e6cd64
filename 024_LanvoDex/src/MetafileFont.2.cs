/// <summary>
/// Reads one font record from either a 16-bit or a 32-bit record reader into fields, cleans the
/// face name, and later turns those fields into a font handle. Both Read overloads read the same
/// sequence of height, escapement, weight, three style flags and a charset, skipping the fields in
/// between, and finish with a 32-unit face name. Only the 32-bit record starts with an object
/// index. The 16-bit face name is decoded with an encoding chosen from the charset. CreateFont
/// takes the absolute height as the size, or 12 when the height is zero, and builds the style from
/// weight and flags.
/// </summary>
internal class MetafileFont : IGdiObject
{
  public const string DefaultFaceName = "Microsoft Sans Serif";
  public const float DefaultSize = 12f;
  private int charSet;
  private int escapement;
  private string faceName;
  private System.Drawing.FontStyle style;
  private int objectIndex;
  private int height;
  private bool italic;
  private bool strikeOut;
  private bool underline;
  private int weight;
  
  internal MetafileFont()
  {
    height = 0;
    escapement = 0;
    weight = 0;
    style = System.Drawing.FontStyle.Regular;
    italic = false;
    underline = false;
    strikeOut = false;
    faceName = LanvoDex.Actions.PdfNamedAction.b("", 1);
  }
  
  internal System.Text.Encoding GetTextEncoding()
  {
    // The charset read from the record and 1252 go to the resolver; the resulting code page
    // selects the Encoding for the 16-bit face name.
    int codePage = CodePageResolver.aaxq(GetCharSet(), 1252);
    return System.Text.Encoding.GetEncoding(codePage);
  }
  
  internal float GetPointSize()
  {
    // Divides the stored escapement by ten; for example 900 gives 90.
    return escapement / 10f;
  }
  
  internal string GetFaceName()
  {
    return faceName;
  }
  
  internal void SetFaceName(string value)
  {
    faceName = value;
  }
  
  internal int GetCharSet()
  {
    return charSet;
  }
  
  LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType IGdiObject.__nd4735e3a265e16eee03f5971()
  {
    return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Font;
  }
  
  public int GetObjectIndex()
  {
    return objectIndex;
  }
  
  /// <summary>
  /// Sets objectIndex to the given index and returns nothing.
  /// </summary>
  public void GetObjectType(int index)
  {
    objectIndex = index;
  }
  
  internal void Read(Record16Reader reader)
  {
    height = reader.ReadInt16();
    reader.ReadInt16();
    escapement = reader.ReadInt16();
    reader.ReadInt16();
    weight = reader.ReadInt16();
    italic = reader.ReadBoolean();
    underline = reader.ReadBoolean();
    strikeOut = reader.ReadBoolean();
    charSet = reader.ReadByte();
    reader.ReadByte();
    reader.ReadByte();
    reader.ReadByte();
    reader.ReadByte();
    // The face name is read last, so NormalizeFaceName can still rescale the height already read
    // from this record.
    ApplyFaceName(reader.nwd(32, GetTextEncoding()));
  }
  
  internal void Read(Record32Reader reader)
  {
    // Only the 32-bit record carries the object index, and it comes before the height.
    objectIndex = reader.ReadInt32();
    height = reader.ReadInt32();
    reader.ReadInt32();
    escapement = reader.ReadInt32();
    reader.ReadInt32();
    weight = reader.ReadInt32();
    italic = reader.ReadBoolean();
    underline = reader.ReadBoolean();
    strikeOut = reader.ReadBoolean();
    charSet = reader.ReadByte();
    reader.ReadByte();
    reader.ReadByte();
    reader.ReadByte();
    reader.ReadByte();
    ApplyFaceName(reader.anye(32));
  }
  
  private void ApplyFaceName(string name)
  {
    name = BitFlags.aawb(name);
    name = FaceNameTrimmer.aeqn(name);
    faceName = name;
    NormalizeFaceName();
  }
  
  private void NormalizeFaceName()
  {
    if (faceName.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 5)))
    {
      // A face name with this prefix shrinks the height to 0.8 of its value (20 becomes 16 before
      // the ByteConverter conversion), and one leading character is dropped.
      height = ByteConverter.aixz(height * 0.8);
      faceName = faceName.Substring(1, faceName.Length - 1);
    }
  }
  
  internal FontHandle CreateFont()
  {
    return GraphicselneTras.wir().__n5feceb66ffc86f38d952786c(faceName, GetFontSize(), GetFontStyle(), LanvoDex.Actions.PdfNamedAction.b("", 10));
  }
  
  private System.Drawing.FontStyle GetFontStyle()
  {
    // style is never reset by Read, so once it holds any flag, later calls return it unchanged
    // even when the fields change; an all-false result stays Regular and is rebuilt on each call.
    if (style != System.Drawing.FontStyle.Regular)
    {
      return style;
    }
    
    // Weight 700 or more counts as bold; for example 400 does not.
    if (weight >= 700)
    {
      style |= System.Drawing.FontStyle.Bold;
    }
    
    if (italic)
    {
      style |= System.Drawing.FontStyle.Italic;
    }
    
    if (underline)
    {
      style |= System.Drawing.FontStyle.Underline;
    }
    
    if (strikeOut)
    {
      style |= System.Drawing.FontStyle.Strikeout;
    }
    
    return style;
  }
  
  private float GetFontSize()
  {
    if (height != 0)
    {
      // Heights are taken by magnitude, so -16 and 16 both give size 16.
      return System.Math.Abs(height);
    }
    
    return DefaultSize;
  }
}
