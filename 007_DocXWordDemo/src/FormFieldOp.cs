/*
 * Builds Word form fields from an XML description and fills them from XML user data.
 * CreateFormField reads /form/section elements, each holding field elements, into a new two-column
 * table. Each section gets one merged header row, then one row per field with the label on the
 * left and a text, drop-down or checkbox form field on the right. Each field is named by its id
 * attribute. FillFormField opens such a form and sets each field from the child of /user whose
 * element name equals the field's name, so the id is what links the form to the user data.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.IO;

namespace DocX_WordDemo
{
    /// <summary>
    /// Provides methods to operate Form field.
    /// </summary>
    public static class FormFieldOp
    {
        public static void CreateFormField(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document();
            // A section is added first so that LastSection has a target for the table.
            document.AddSection();
            // add table
            WelriTec.Table table = document.LastSection.AddTable(true);
            // With two default columns, every added row has a label cell at index 0 and a control
            // cell at index 1; rows are 20 high.
            table.DefaultColumnsNumber = 2;
            table.DefaultRowHeight = 20;
            using (FileStream stream = File.OpenRead(fileName))
            {
                XPathDocument document2 = new XPathDocument(stream);
                XPathNodeIterator iter = document2.CreateNavigator().Select("/form/section");
                // loop the section
                foreach (XPathNavigator navSection in iter)
                {
                    // Section header row: only cell 0 receives text. After the section's field
                    // rows are added, this row is merged across both columns using its row index.
                    WelriTec.TableRow row = table.AddRow();
                    // set cell alignment
                    row.Cells[0].CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
                    WelriTec.Documents.Paragraph paragraph = row.Cells[0].AddParagraph();
                    // append text for cell of table
                    paragraph.AppendText(navSection.GetAttribute("name", ""));
                    XPathNodeIterator iter2 = navSection.Select("field");
                    // loop the fields node
                    foreach (XPathNavigator navField in iter2)
                    {
                        WelriTec.TableRow row2 = table.AddRow();
                        // set cell alignment
                        row2.Cells[0].CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
                        WelriTec.Documents.Paragraph paragraph2 = row2.Cells[0].AddParagraph();
                        // append text  for cell of table
                        paragraph2.AppendText(navField.GetAttribute("label", ""));
                        // set cell alignment
                        row2.Cells[1].CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
                        WelriTec.Documents.Paragraph paragraph3 = row2.Cells[1].AddParagraph();
                        // get id which can be a unique key
                        string key = navField.GetAttribute("id", "");
                        // A type value not listed here matches no case, which leaves the
                        // right-hand cell holding only an empty paragraph.
                        switch (navField.GetAttribute("type", ""))
                        {
                            case "text":
                                // AppendField returns a general field; the as cast yields the
                                // text-input type, whose default and current text are both
                                // cleared.
                                WelriTec.Fields.TextFormField textbox = paragraph3.AppendField(key, WelriTec.FieldType.FieldFormTextInput) as WelriTec.Fields.TextFormField;
                                textbox.DefaultText = "";
                                textbox.Text = "";
                                break;
                            case "list":
                                WelriTec.Fields.DropDownFormField dropdown = paragraph3.AppendField(key, WelriTec.FieldType.FieldFormDropDown) as WelriTec.Fields.DropDownFormField;
                                // Each item element's text node becomes one drop-down entry, in
                                // the order the items appear in the XML.
                                XPathNodeIterator iter3 = navField.Select("item");
                                // add items to DropDownFormField
                                foreach (XPathNavigator navItem in iter3)
                                {
                                    dropdown.DropDownItems.Add(navItem.SelectSingleNode("text()").Value);
                                }
                                break;
                            case "checkbox":
                                paragraph3.AppendField(key, WelriTec.FieldType.FieldFormCheckBox);
                                break;
                        }
                    }
                    // ApplyHorizontalMerge for the header cell
                    table.ApplyHorizontalMerge(row.GetRowIndex(), 0, 1);
                }
            }
            document.SaveToFile(outputFileName);
        }

        /// <summary>
        /// The user data comes from a fixed path relative to the working directory, not from a
        /// parameter. For each form field in the last section's body, the XPath Name/text() is
        /// looked up under /user; a field named Country, for example, reads /user/Country/text().
        /// Fields with no matching element keep their current value.
        /// </summary>
        public static void FillFormField(string fileName, string outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            // get data from XML file
            using (FileStream stream = File.OpenRead("../../Document/User.xml"))
            {
                XPathDocument document2 = new XPathDocument(stream);
                XPathNavigator navUser = document2.CreateNavigator().SelectSingleNode("/user");
                // loop form field of word document
                foreach (WelriTec.Fields.FormField formField in document.LastSection.Body.FormFields)
                {
                    string xpath = string.Format("{0}/text()", formField.Name);
                    XPathNavigator navData = navUser.SelectSingleNode(xpath);
                    // get data
                    if (navData != null)
                    {
                        // set values of FormField by field type
                        switch (formField.Type)
                        {
                            case WelriTec.FieldType.FieldFormTextInput:
                                WelriTec.Fields.TextRange textRange = formField as WelriTec.Fields.TextRange;
                                textRange.Text = navData.Value;
                                break;
                            case WelriTec.FieldType.FieldFormDropDown:
                                WelriTec.Fields.DropDownFormField dropdown = formField as WelriTec.Fields.DropDownFormField;
                                // Selects the first item whose text equals the value, then stops.
                                // For the Country field, an item named Others is selected when the
                                // loop passes it, but a later exact match still overrides it.
                                // Items [Others, France] with value France end at index 1, while
                                // value Peru ends at Others.
                                for (int i = 0; i < dropdown.DropDownItems.Count; i++)
                                {
                                    if (dropdown.DropDownItems[i].Text == navData.Value)
                                    {
                                        dropdown.DropDownSelectedIndex = i;
                                        break;
                                    }
                                    else
                                    {
                                        // deal with dismatched item
                                        if (formField.Name == "Country" && dropdown.DropDownItems[i].Text == "Others")
                                        {
                                            dropdown.DropDownSelectedIndex = i;
                                        }
                                    }
                                }
                                break;
                            case WelriTec.FieldType.FieldFormCheckBox:
                                // Convert.ToBoolean accepts only true or false text,
                                // case-insensitive and trimmed, and throws FormatException for
                                // other text. A false value leaves the checkbox as it was instead
                                // of clearing it.
                                if (Convert.ToBoolean(navData.Value))
                                {
                                    WelriTec.Fields.CheckBoxFormField checkbox = formField as WelriTec.Fields.CheckBoxFormField;
                                    checkbox.Checked = true;
                                }
                                break;
                        }
                    }
                }
            }
            document.SaveToFile(outputFileName);
        }
    }
}
