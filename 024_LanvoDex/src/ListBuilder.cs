/*
 * Decides which list group a list paragraph belongs to, reusing a group it continues or creating a
 * new named group. BuildList first derives formatting attributes from the paragraph's text. It
 * then scans the shared collection in order and stops at the first group that matches.
 * NextListName advances a counter so that each new group gets its own numbered name.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListBuilder
{
  private int listCounter;
  private readonly ElementCollection lists;

  internal ListBuilder(ElementCollection element)
  {
    this.lists = element;
  }

  /// <summary>
  /// num always receives the paragraph's level, whether a group is reused or created.
  /// </summary>
  internal ListGroup BuildList(ListLevel2 document, out int num)
  {
    ListGroup result = (ListGroup) null;
    num = document.Level();
    bool sameKind = false;
    FormatAttributes attributes = this.CreateAttributes(document);
    bool found = false;
    foreach (ListGroup group in this.lists)
    {
      if (!document.IsContinuationOf(group.Definition()))
        continue;
      // At or beyond the group's existing levels, continuation alone is enough to match; sameKind
      // then decides whether a level element is appended below.
      if (document.Level() >= group.ChildCount())
      {
        sameKind = document.IsSameListKind(group.Definition());
        found = true;
      }
      else
      {
        // Otherwise the existing element at that level must accept the new attributes; the flag
        // tells it whether the group is a bullet list.
        FormatElement element = (FormatElement) group.__n5feceb66ffc86f38d952786c(document.Level());
        if (element.__n5feceb66ffc86f38d952786c(attributes, group.ListType() == ListType.BulletList))
          found = true;
      }
      if (found)
      {
        result = group;
        // The matched group's definition is replaced by this paragraph before the loop ends.
        group.Definition(document);
        break;
      }
    }
    // A new group builds its items from these attributes and is added to the shared collection, so
    // later paragraphs can continue it.
    if (!found)
    {
      result = new ListGroup(this.NextListName(), document);
      result.BuildItems(attributes, document);
      this.lists.Add(result);
      return result;
    }
    if (sameKind)
      result.Add(new FormatElement(attributes, document));
    return result;
  }

  private FormatAttributes CreateAttributes(ListLevel2 document)
  {
    FormatAttributes attributes = new FormatAttributes();
    attributes.SetAttribute(FormatAttributeEnum.FontFace, (object) document.Text().__nc2356069e9d1e79ca9243781());
    attributes.SetAttribute(FormatAttributeEnum.FontSize, (object) document.Text().__n5f9c4ab08cac7457e9111a30());
    attributes.SetAttribute(FormatAttributeEnum.FontStyle, (object) document.Text().__n6f4b6612125fb3a0daecd279());
    attributes.SetAttribute(FormatAttributeEnum.ListLevel, (object) document.Level());
    // Kind 0 gets a number format made from the text minus its last character; a 3-character text
    // keeps 2. An empty text makes Substring throw.
    if ((int) document.ListKind() == 0)
      attributes.SetAttribute(FormatAttributeEnum.ListNumberFormat, (object) document.Text().__n3fdba35f04dc8c462986c992().Substring(0, document.Text().__n3fdba35f04dc8c462986c992().Length - 1));
    LayoutItem layoutItem = document.Text().lhh().lhh().lhh();
    // The text's top-left corner is mapped through the item reached by three lhh calls, and the X
    // of the result is the number position.
    PointF pointF = layoutItem.__nd4735e3a265e16eee03f5971(new PointF(document.Text().__ne7f6c011776e8db7cd330b54().Left, document.Text().__ne7f6c011776e8db7cd330b54().Top));
    attributes.SetAttribute(FormatAttributeEnum.ListNumberPosition, (object) pointF.X);
    // Both later attributes get the same sum: number X plus text width plus gap, for example 10 +
    // 12 + 6 = 28.
    float num2 = pointF.X + document.Text().__ne7f6c011776e8db7cd330b54().Width + document.GapWidth();
    attributes.SetAttribute((FormatAttributeEnum) 16, (object) num2);
    float num3 = pointF.X + document.Text().__ne7f6c011776e8db7cd330b54().Width + document.GapWidth();
    attributes.SetAttribute((FormatAttributeEnum) 14, (object) num3);
    return attributes;
  }

  private string NextListName()
  {
    // Pre-increment makes the first generated name end in 1.
    return PdfNamedAction.b("_\u0006~uN\u000B7\u0006 v\u00016{_e", 18) + (object) ++this.listCounter;
  }
}
