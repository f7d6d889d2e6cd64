/// <summary>
/// Fills the list box with the names of installed font families, sorted, after clearing it so
/// repeated calls add no duplicates.
/// </summary>
internal class FontFamilyListEditor : Spire.DataExport.PropEditors.ListComponentEditor {
 public override void AdditionalSettings() {
	m_listBox.Sorted = true;
	m_listBox.Items.Clear();
	System.Drawing.FontFamily[] families = new System.Drawing.Text.InstalledFontCollection().Families;
	foreach (System.Drawing.FontFamily family in families)
	{
		m_listBox.Items.Add((object) family.Name);
	}
 }
 public FontFamilyListEditor() {
 }
}
