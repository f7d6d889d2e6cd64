/// <summary>
/// Record with no fields of its own; only the base record data is read or written.
/// </summary>
internal class EmptyRecord : RecordBase {
	public EmptyRecord() {
	}
}
