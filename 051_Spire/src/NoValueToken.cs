/*
 * An Area3dToken created with a null first argument and a fixed text form.
 */
using Spire.DataExport.XLS.Formula;

internal class NoValueToken: Area3dToken {
	
	public NoValueToken(FormulaTokenCode code)
	: base(null, code) {
	}
	
	public override string __n5feceb66ffc86f38d952786c() {
		return "";
	}
}
