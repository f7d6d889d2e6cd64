/*
 * Data holder for one header or footer field, made up of its field type, a StyleNameHolder text
 * format and its text, each as a plain get/set property.
 */
using System.Windows.Forms;


internal class HeaderFooterField : FieldBase {
  internal MellaRio.Conversion.Element.HeaderFooter.HFFieldType FieldType {
    get { return fieldType; }
    set { fieldType = value; }
  }

  internal StyleNameHolder TextFormat {
    get { return textFormat; }
    set { textFormat = value; }
  }

  internal string Text {
    get { return text; }
    set { text = value; }
  }

  private MellaRio.Conversion.Element.HeaderFooter.HFFieldType fieldType;
  private StyleNameHolder textFormat;
  private string text;
}
