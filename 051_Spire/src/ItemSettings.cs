/// <summary>
/// Mutable holder of an index, a length and a label that starts empty, not null.
/// </summary>
internal class ItemSettings {
 private int index;
 private int length;
 private string label = string.Empty;
 public ItemSettings() {
 }
 public int Index {
	get { return index; }
	set { index = value; }
 }
 public string Label {
	get { return label; }
	set { label = value; }
 }
 public int Length {
	get { return length; }
	set { length = value; }
 }
}
