/*
 * Holds the items of one list under a label and list type, builds those items from ListInfo
 * numbering, and replays them to an IListVisitor between BeginList and EndList calls.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class ListGroup : Element2 {
   internal ListGroup(string label, ListInfo listInfo) {
      this.label = label;
      this.listType = listInfo.GetListType();
      this.context = listInfo;
      this.itemCount = 0;
   }

   /// <summary>
   /// For a numbered list, adds one synthetic parent item per enclosing level before the real item,
   /// each starting at the absolute value of the last number in its numbering prefix. For example,
   /// level 3 with numbers [2, 5, 1] adds parents for [2] and [2, 5] starting at 2 and 5, then the
   /// item starting at 1. Other list types add just the one item. GetNumbers() must hold at least
   /// GetLevel() entries.
   /// </summary>
   internal void BuildList(ElementContext elementContext, ListInfo listInfo) {
      if (listInfo.GetListType() != LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList) {
         ListItemNode single = new ListItemNode(elementContext, listInfo);
         this.AddItem(single);
         return;
      }

      for (int level = 0; level < listInfo.GetLevel() - 1; level++) {
         ArrayList numbers = new ArrayList(level);
         for (int index = 0; index <= level; index++) {
            numbers.Add(listInfo.GetNumbers()[index]);
         }

         ListInfo parentInfo = new ListInfo(listInfo.GetStyle(), numbers);
         ElementContext parentContext = new ElementContext();
         parentContext.SetAttribute(FormatAttributeEnum.ListStartAt, Math.Abs((int)numbers[numbers.Count - 1]));
         ListItemNode parent = new ListItemNode(parentContext, parentInfo);
         this.AddItem(parent);
      }

      elementContext.SetAttribute(FormatAttributeEnum.ListStartAt, Math.Abs((int)listInfo.GetNumbers()[listInfo.GetNumbers().Count - 1]));
      ListItemNode item = new ListItemNode(elementContext, listInfo);
      this.AddItem(item);
   }

   /// <summary>
   /// Rejects any item that is not a ListItemNode with ArgumentException.
   /// </summary>
   internal override void AddItem(Element2 item) {
      int errorKey = 11;
      ++this.itemCount;
      if (item is ListItemNode) {
         base.AddItem(item);
         return;
      }

      throw new ArgumentException(PdfNamedAction.DecodeString("", errorKey));
   }

   internal override void Accept(IListVisitor visitor) {
      visitor.BeginList(this.listType, this.label);
      foreach (ListItemNode item in this) {
         item.Accept(visitor);
      }

      visitor.EndList();
   }

   internal string Label() {
      return this.label;
   }

   internal ListType ListType() {
      return this.listType;
   }

   internal ListInfo Context() {
      return this.context;
   }

   internal void SetContext(ListInfo value) {
      this.context = value;
   }
}
