/*
 * Holds one reference owned by a GridSorter: a target, a sort order, a depth and one payload
 * chosen by kind. The payload is a SheetShape, a Cell5 range with a position, or a label string.
 * The kind-setting methods store the payload and switch the kind together. IsEquivalentTo compares
 * only the payload that the current kind selects.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaReference{
   private GridSorter owner;
   private int sortOrder = -1;
   private CellTarget target;
   private CellValueKind kind;
   private SheetShape reference;
   private int depth = -1;
   private Cell5 range;
   private int position;
   private string label;

   internal FormulaReference(GridSorter owner){
      this.owner = owner;
   }

   /// <summary>
   /// Copies all fields but owner and depth. A reference is rebuilt as a new SheetShape created
   /// through this object's own owner and filled by CopyFrom, so the two objects don't share it.
   /// </summary>
   internal void CopyFrom(FormulaReference source){
      this.sortOrder = source.sortOrder;
      this.target = source.target;
      this.kind = source.kind;
      if (source.reference != null)
      {
          this.reference = new SheetShape(this.owner.abff.acym());
          this.reference.CopyFrom(source.reference);
      }
      this.range = source.range;
      this.position = source.position;
      this.label = source.label;
   }

   /// <summary>
   /// Compares target and kind, then only the payload for that kind. sortOrder and depth are
   /// ignored, and kinds outside the three cases count as equal once target and kind match.
   /// </summary>
   internal bool IsEquivalentTo(FormulaReference other){
      if(this.target!=other.target){
         return false;
      }
      if(this.kind!=other.kind){
         return false;
      }
      switch(this.kind){
         case CellValueKind.FirstReference:
         case CellValueKind.SecondReference:
            if(this.reference==null){
               return other.reference==null;
            }
            return this.reference.LayoutEquals(other.reference);
         case CellValueKind.Range:
            if(this.range!=other.range){
               return false;
            }
            return this.position==other.position;
         // Null and empty string count as the same label: this null with other "" gives true, and
         // this "" with other null gives true. Any other differing pair gives false.
         case CellValueKind.Label:
            if(this.label==other.label){
               return true;
            }
            if(this.label!=null){
               if(this.label==""){
                  return other.label==null;
               }
               return false;
            }
            return other.label=="";
      }
      return true;
   }

   internal GridSorter Owner(){
      return this.owner;
   }

   public CellTarget Target(){
      return this.target;
   }

   public void SetTarget(CellTarget target){
      this.target = target;
   }

   public int SortOrder(){
      return this.sortOrder;
   }

   public void SetSortOrder(int sortOrder) {
       this.sortOrder = sortOrder;
   }

   public CellValueKind Kind(){
      return this.kind;
   }

   internal void SetKind(CellValueKind kind) {
       this.kind = kind;
   }

   /// <summary>
   /// Leaves kind unchanged, unlike SetFirstReferenceKind and SetSecondReferenceKind.
   /// </summary>
   internal void AssignReference(SheetShape reference){
      this.reference = reference;
   }

   internal int Depth(){
      return this.depth;
   }

   internal void SetDepth(int depth) {
       this.depth = depth;
   }

   public String Label(){
      return this.label;
   }

   public void SetLabel(String label){
      this.label = label;
      kind = CellValueKind.Label;
   }

   /// <summary>
   /// Stores position without a bounds check; SetRangeChecked is the checked form.
   /// </summary>
   internal void SetRange(Cell5 range, int position){
      kind = CellValueKind.Range;
      this.range = range;
      this.position = position;
   }

   public void SetRangeChecked(Cell5 range, int position){
      kind = CellValueKind.Range;
      this.range = range;
      // Kind and range are already set when this check fails, so a throw leaves them changed while
      // position keeps its old value.
      int limit = CellTokenMapper.GetDataTypeGroup(range);
      if(position<limit){
         this.position = position;
      }
      else{
         throw new RecordException(
            ErrorCode.InvalidArgument,RecordTableEnumerator.b("mkgdxv", 12)+range+
               RecordTableEnumerator.b("我摟敫", 12)+limit);
      }
   }

   public Cell5 Range(){
      return range;
   }

   public int Position(){
      return this.position;
   }

   public SheetShape Reference(){
      return this.reference;
   }

   public void SetFirstReferenceKind(SheetShape reference){
      this.reference = reference;
      this.kind = CellValueKind.FirstReference;
   }

   public SheetShape CurrentReference(){
      return this.reference;
   }

   public void SetSecondReferenceKind(SheetShape reference){
      this.reference = reference;
      this.kind = CellValueKind.SecondReference;
   }
}
