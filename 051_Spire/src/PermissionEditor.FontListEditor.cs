using System.Drawing;
using System.Drawing.Design;

/// <summary>
/// Lists the installed font families.
/// </summary>
internal class FontListEditor : Spire.DataExport.PropEditors.ListComponentEditor {

   /// <summary>
   /// Builds the list of installed font names
   /// </summary>
   public override void AdditionalSettings()
   {
      m_listBox.Sorted = true;
      m_listBox.Items.Clear();
      System.Drawing.FontFamily[] families = (new System.Drawing.Text.InstalledFontCollection()).Families;
      System.Drawing.FontFamily[] ffs = families;
      for (int i = 0; i < ffs.Length; i++)
      {
         System.Drawing.FontFamily ff = ffs[i];
         m_listBox.Items.Add(ff.Name);
      }
   }

   public FontListEditor()
   {
   }

} // End of FontListEditor class
