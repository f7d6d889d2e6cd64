/// <summary>
/// A CellReferenceToken whose override returns fixed text instead of a cell address.
/// </summary>
internal class ReferenceErrorToken : CellReferenceToken {
 public ReferenceErrorToken(Spire.DataExport.XLS.Formula.FormulaTokenCode code) : base(code) {
 }
 public override string __n5feceb66ffc86f38d952786c() {
	return Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 13);
 }
}
