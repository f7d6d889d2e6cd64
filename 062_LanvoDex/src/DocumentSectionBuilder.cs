/*
 * Sends a section's child elements to a visitor and then emits the section's property records. In
 * flow mode, elements of type sprᷙ are sorted and visited ahead of all others, and the first one
 * after sorting is flagged. In layout mode, a hidden marker paragraph may be inserted first. The
 * other elements are then visited in order, the sorted sprᷙ ones follow, and a closing styled
 * paragraph comes last. WriteSectionProperties then builds a sprm list from fixed operands and the
 * section's geometry and hands it to the loader.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Collections;
using System.Drawing;

internal class DocumentSectionBuilder
{
  /// <summary>
  /// Null children are skipped. The ordering comes from sprᷙ's own comparison, and the ᜇ flag is
  /// set on the first sorted item before any of them is visited.
  /// </summary>
  private void WriteFlowContent(sprἘ A_0, ContentVisitor A_1)
  {
    ContentElement element = (ContentElement) null;
    ArrayList arrayList1 = new ArrayList();
    ArrayList arrayList2 = new ArrayList();
    foreach (ContentElement item in A_0.Children())
    {
      element = item;
      if (element == null)
        continue;
      if (element is sprᷙ)
        arrayList1.Add((object) element);
      else
        arrayList2.Add((object) element);
    }
    if (arrayList1.Count > 0)
    {
      arrayList1.Sort();
      ((sprᷙ) arrayList1[0]).ᜇ = true;
      foreach (ContentElement item in arrayList1)
        item.ApplyVisitor(A_1);
    }
    foreach (ContentElement item in arrayList2)
      item.ApplyVisitor(A_1);
  }

  /// <summary>
  /// Inserting at index 0 puts the hidden paragraph before every existing child; its single style
  /// has a border width of 10 and a red fill.
  /// </summary>
  private void InsertMarkerParagraph(sprἘ A_0)
  {
    Paragraph paragraph = new Paragraph();
    paragraph.visible = false;
    TextStyle style = new TextStyle();
    style.Name(PdfNamedAction.DecryptString("", 0));
    style.Border().ᜀ(PdfNamedAction.DecryptString("", 0));
    style.Border().ᜀ(10f);
    style.FillColor(Color.Red);
    paragraph.Children.Add((object) style);
    A_0.Children().Insert(0, (object) paragraph);
  }

  private void WriteLayoutContent(sprἘ A_0, ContentVisitor A_1)
  {
    ArrayList arrayList = new ArrayList();
    // The marker is added only when the loader's ᜊ value differs from the decrypted string that is
    // also used for the trailing style below.
    if (A_1.Loader().ᜁ().ᜊ != PdfNamedAction.DecryptString("", 6))
      this.InsertMarkerParagraph(A_0);
    foreach (ContentElement item in A_0.Children())
    {
      if (item == null)
        continue;
      if (item is sprᷙ)
        arrayList.Add((object) item);
      else
        item.ApplyVisitor(A_1);
    }
    if (arrayList.Count > 0)
    {
      arrayList.Sort();
      foreach (ContentElement item in arrayList)
        item.ApplyVisitor(A_1);
    }
    // This paragraph, with a red style and border width 7, is visited after all children, so it
    // always closes the layout output.
    TextStyle a = new TextStyle();
    a.Name(PdfNamedAction.DecryptString("", 6));
    a.Border().ᜀ(PdfNamedAction.DecryptString("", 6));
    a.Border().ᜀ(7f);
    a.FillColor(Color.Red);
    Paragraph xdVar = new Paragraph();
    xdVar.Children.Add((object) a);
    A_1.Visit(xdVar);
  }

  public void WriteSectionProperties(sprἘ A_0, RecognitionMode A_1, ContentVisitor A_2)
  {
    // The two mode checks are independent, so any other mode visits no children but still writes
    // the properties.
    if (A_1 == RecognitionMode.Layout)
      this.WriteLayoutContent(A_0, A_2);
    if (A_1 == RecognitionMode.Flow)
      this.WriteFlowContent(A_0, A_2);
    sprᤷ properties = new sprᤷ();
    properties.ᜀ().Add((object) SprmRecord.CreateFromBytes(SprmEnum.sprmSRsid, new byte[4]
    {
      (byte) 32,
      (byte) 75,
      (byte) 221,
      (byte) 0
    }));
    properties.ᜀ().Add((object) SprmRecord.CreateFromInt16(SprmEnum.sprmSDyaLinePitch, (short) 31680));
    ArrayList arrayList1 = properties.ᜀ();
    int num1 = 12306;
    byte[] numArray1 = new byte[1];
    arrayList1.Add((object) SprmRecord.CreateFromBytes((SprmEnum) num1, numArray1));
    ArrayList arrayList2 = properties.ᜀ();
    int num3 = 20508;
    byte[] numArray2 = new byte[2];
    numArray2[0] = (byte) 1;
    arrayList2.Add((object) SprmRecord.CreateFromBytes((SprmEnum) num3, numArray2));
    // Each geometry value is converted from points to twips and then cast to short, so results
    // above 32767 do not fit in 16 bits.
    properties.ᜀ().Add((object) SprmRecord.CreateFromInt16(SprmEnum.sprmSXaPage, (short) Units.TwipsFromPoints((double) A_0.Left())));
    properties.ᜀ().Add((object) SprmRecord.CreateFromInt16(SprmEnum.sprmSYaPage, (short) Units.TwipsFromPoints((double) A_0.Top())));
    properties.ᜀ().Add((object) SprmRecord.CreateFromInt16(SprmEnum.sprmSDxaLeft, (short) Units.TwipsFromPoints((double) A_0.Width())));
    properties.ᜀ().Add((object) SprmRecord.CreateFromInt16(SprmEnum.sprmSDxaRight, (short) Units.TwipsFromPoints((double) A_0.Height())));
    properties.ᜀ().Add((object) SprmRecord.CreateFromInt16(SprmEnum.sprmSDyaTop, (short) Units.TwipsFromPoints((double) A_0.Right())));
    properties.ᜀ().Add((object) SprmRecord.CreateFromInt16(SprmEnum.sprmSDyaBottom, (short) Units.TwipsFromPoints((double) A_0.Rotation())));
    ArrayList arrayList3 = properties.ᜀ();
    int num5 = 28740;
    byte[] numArray3 = new byte[4];
    numArray3[0] = (byte) 1;
    arrayList3.Add((object) SprmRecord.CreateFromBytes((SprmEnum) num5, numArray3));
    // The header top, header bottom and column spacing records all use the operand bytes 208 then
    // 2, which as a little-endian 16-bit value is 2*256+208 = 720.
    properties.ᜀ().Add((object) SprmRecord.CreateFromBytes(SprmEnum.sprmSDyaHdrTop, new byte[2]
    {
      (byte) 208,
      (byte) 2
    }));
    properties.ᜀ().Add((object) SprmRecord.CreateFromBytes(SprmEnum.sprmSDyaHdrBottom, new byte[2]
    {
      (byte) 208,
      (byte) 2
    }));
    properties.ᜀ().Add((object) SprmRecord.CreateFromBytes(SprmEnum.sprmSDxaColumns, new byte[2]
    {
      (byte) 208,
      (byte) 2
    }));
    // The finished property list goes to the loader's ᜃ object together with a value read from its
    // ᜁ object.
    A_2.Loader().ᜃ().ᜀ(properties, A_2.Loader().ᜁ().ᜂ());
  }
}
