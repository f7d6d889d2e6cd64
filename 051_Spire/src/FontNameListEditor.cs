/*
 * Fills an inherited list box with the name of every installed font family, shown in sorted order.
 */
using System.Drawing;
using System.Drawing.Text;

internal class FontNameListEditor : Spire.DataExport.PropEditors.ListComponentEditor
{
  public override void AdditionalSettings()
  {
    m_listBox.Sorted = true;
    // Clearing first keeps repeated calls from listing any font name twice.
    m_listBox.Items.Clear();
    using (InstalledFontCollection fontCollection = new InstalledFontCollection())
    {
      FontFamily[] families = fontCollection.Families;
      foreach (FontFamily fontFamily in families)
        m_listBox.Items.Add((object) fontFamily.Name);
    }
  }
}
