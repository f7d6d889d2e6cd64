/*
 * Represents a combo box form field loaded from an existing PDF dictionary and builds its visual
 * appearance. The constructor wraps each kid dictionary as a widget item, so WidgetItems lines up
 * by index with the Kids array, and both Draw and BeginSave rely on that alignment. Draw paints
 * the chosen text through templates onto the page of each kid, or of the field itself, while
 * BeginSave writes a new normal appearance template into each widget annotation dictionary. Both
 * paths end in the private canvas Draw, which replays the stored appearance string, reads a font
 * size from it and shows the text of the item whose value matches the stored selection.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using System.Drawing;

namespace LanvoDex.Widget
{
    public class PdfComboBoxWidgetFieldWidget : PdfChoiceWidgetFieldWidget
    {
        private int comboBoxIndex;
        private int[] selectedIndex;
        private PdfComboBoxWidgetItemCollection itemsCollection;

        /// <summary>
        /// Indicates whether the combo widget is editable.
        /// </summary>
        public bool Editable
        {
            // Only the Edit bit of Flags is read or changed; the OR and AND-NOT masks keep every
            // other flag bit as it was.
            get { return (FieldFlags.Edit & Flags) != 0; }
            set
            {
                if (value)
                    Flags |= Fields.FieldFlags.Edit;
                else
                    Flags &= ~Fields.FieldFlags.Edit;
            }
        }
        /// <summary>
        /// Gets Combo Box Widget Items in the combobox.
        /// </summary>
        public PdfComboBoxWidgetItemCollection WidgetItems
        {
            get { return itemsCollection; }
        }
        /// <summary>
        /// Indicates the selected item.
        /// </summary>
        internal int SelectedIndex
        {
            // Reads only the first element of the array from GetSelectedIndex; the setter wraps
            // the value in a one-element array, replacing the whole selection.
            get { return GetSelectedIndex()[0]; }
            set { SetSelectedIndex(new[]{value}); }
        }

        public string SelectedValue
        {
            // Same single-entry view as SelectedIndex, but over the selected values.
            get { return GetSelectedValue()[0]; }
            set { SetSelectedValue(new[]{value}); }
        }

        /// <summary>
        /// Items are created in kid order and given index i, so WidgetItems[i] matches Kids entry
        /// i; with no Kids the collection stays empty.
        /// </summary>
        internal PdfComboBoxWidgetFieldWidget(PdfObjectDictionary dictionary, PdfFileWriter crossTable) : base(dictionary, crossTable)
        {
            PdfArray2 kids = Kids;
            itemsCollection = new PdfComboBoxWidgetItemCollection();
            if (kids != null)
            {
                for (int i = 0; i < kids.ItemCount(); i++)
                {
                    PdfObjectDictionary dic = crossTable.WriteObject(kids.IndexOf(i)) as PdfObjectDictionary;
                    PdfComboBoxWidgetWidgetItem item = new PdfComboBoxWidgetWidgetItem(this, i, dic);
                    itemsCollection.Add(item);
                }
            }
        }
        internal override void Draw()
        {
            base.Draw();
            RectangleF bounds = Bounds;
            bounds.Location = PointF.Empty;
            string text = string.Empty;
            // With a selected index the first selected item's text is drawn; otherwise the text
            // falls back to the string stored under the g_oeKX((char) 8) key, and stays empty if
            // that key is absent.
            if (SelectedIndex != -1)
            {
                #region combox items

                text = SelectedItem[0].Text;

                #endregion
            }
            else
            {
                if (Dictionary.ContainsName(PdfNamedAction.g_oeKX((char) 8)))
                {
                    text = (Dictionary.GetValue(PdfNamedAction.g_oeKX((char) 8)) as PdfString).GetText();
                }
            }
            Graphics.PdfTemplate template = new PdfTemplate(bounds.Size);
            PdfArray2 kidsArray = Kids;
            // Only with more than one kid does each kid get its own template, font and brush; with
            // one kid or none the field's own bounds, font and page are used.
            if (kidsArray != null && kidsArray.ItemCount() > 1)
            {
                for (int i = 0; i < kidsArray.ItemCount(); i++)
                {
                    PdfFieldWidgetItem item = WidgetItems[i];
                    template = new PdfTemplate(item.Size);
                    bounds = item.Bounds;
                    // The template's drawing space starts at the origin, so the location is zeroed
                    // here and the item's real position is applied only by DrawTemplate.
                    bounds.Location = PointF.Empty;
                    Draw(template.Graphics, item);
                    template.Graphics.DrawString(text, item.Font, item.ForeBrush, bounds, item.StringFormat);
                    item.Page.Canvas.DrawTemplate(template, item.Bounds.Location);
                }
            }
            else
            {
                Draw(template.Graphics, null);
                template.Graphics.DrawString(text, Font, ForeBrush, bounds, StringFormat);
                Page.Canvas.DrawTemplate(template, Bounds.Location);
            }
        }
        internal override void BeginSave()
        {
            base.BeginSave();
            PdfArray2 kids = Kids;
            if (kids == null)
            {
                // Without kids the field has a single widget, whose annotation dictionary comes
                // from GetWidgetAnnoDictionary.
                PdfObjectDictionary dic = GetWidgetAnnoDictionary(Dictionary, CrossTable);
                Draw(dic, null);
            }
            else
            {
                for (int i = 0; i < kids.ItemCount(); i++)
                {
                    PdfObjectDictionary dic = CrossTable.WriteObject(kids.IndexOf(i)) as PdfObjectDictionary;
                    // Pairs each kid dictionary with WidgetItems[i], so WidgetItems must hold at
                    // least as many entries as Kids.
                    Draw(dic, WidgetItems[i]);
                }
            }
        }
        /// <summary>
        /// Makes sure an appearance subdictionary exists under g_oeKX((char) 9), creating and
        /// attaching one if needed. It then drops the g_oeKX((char) 2) entry and stores a freshly
        /// drawn template as an indirect object under g_oeKX((char) 6). A null dictionary only sets
        /// Form.NeedAppearances, and only when Form.SetAppearanceDictionary is true.
        /// </summary>
        private void Draw(PdfObjectDictionary dictionary, PdfFieldWidgetItem item)
        {
            if (dictionary != null)
            {
                PdfObjectDictionary normal = null;
                if (!dictionary.ContainsName(PdfNamedAction.g_oeKX((char) 9)))
                {
                    normal = new PdfObjectDictionary();
                    dictionary.PutEntry(PdfNamedAction.g_oeKX((char) 9), normal);
                }
                else
                {
                    normal =
                        CrossTable.WriteObject(dictionary.GetValue(PdfNamedAction.g_oeKX((char) 9))) as PdfObjectDictionary;
                }
                if (normal.ContainsName(PdfNamedAction.g_oeKX((char) 2)))
                    normal.RemoveName(PdfNamedAction.g_oeKX((char) 2));
                // The template takes the item's size when an item is given, otherwise the field's
                // own size.
                RectangleF bounds = (item != null) ? item.Bounds : Bounds;
                PdfTemplate normalTemplate = new PdfTemplate(bounds.Size);
                Draw(normalTemplate.Graphics, item);
                normal.PutEntry(PdfNamedAction.g_oeKX((char) 6), new IndirectObjectEntry(normalTemplate));
            }
            else if (Form.SetAppearanceDictionary)
            {
                Form.NeedAppearances = true;
            }
        }
        private void Draw(PdfCanvas template, PdfFieldWidgetItem item)
        {
            PdfObjectDictionary dr = (item == null) ? Dictionary : item.Dictionary;
            PdfObjectDictionary formDictionary = FormWidget.Dictionary;
            RectangleF bounds = new RectangleF(new PointF(0, 0), template.Size);
            // The appearance string is looked up first in the item's or field's dictionary, then
            // in the form dictionary.
            PdfString appearance = dr.ResolveObjectPath(PdfNamedAction.g_oeKX((char) 4), PdfNamedAction.g_oeKX((char) 0)) as PdfString;
            if (appearance == null)
                appearance = formDictionary.GetText(PdfNamedAction.g_oeKX((char) 4));
            float fSize = 0;
            #region combox items
            // Each operator named g_oeKX((char) 2) overwrites fSize with its second operand parsed
            // in the invariant culture, so the last one wins; operands {"/F1", "9.5"} give 9.5.
            // Without an appearance string fSize stays 0.
            if (appearance != null)
            {
                ContentStreamParser parser = new ContentStreamParser(appearance.GetRawBytes());
                OperatorCollection operations = parser.ParseOperations();
                foreach (ContentOperator operation in operations)
                {
                    if (operation.OperatorName() == PdfNamedAction.g_oeKX((char) 2))
                    {
                        fSize = float.Parse(operation.Operands()[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            #endregion
            PdfString selectedItem = new PdfString(string.Empty);
            IEnabledState value = dr.GetValue(PdfNamedAction.g_oeKX((char) 8));
            // The stored value may be an array; only its first element is used, and an empty array
            // counts as no value.
            if (value is PdfArray2)
            {
                if (((PdfArray2) value).ItemCount() > 0)
                    value = ((PdfArray2) value).IndexOf(0);
                else
                    value = null;
            }
            if (value != null)
            {
                PdfListWidgetItemCollection items = LoadItems();
                // Compares each item's Value with the stored text; when several match, the last
                // match's Text is used, and no match leaves the text empty.
                foreach (PdfListWidgetItem it in items)
                {
                    if (it.Value.Equals((value as PdfString).GetText()))
                    {
                        selectedItem = new PdfString(it.Text);
                    }
                }
            }
            // The marked content, graphics state and text object are opened here and closed below
            // in reverse order, so the stream nests correctly. The text is clipped to the template
            // bounds.
            template.StreamWriter.BeginMarkedContent(PdfNamedAction.g_oeKX((char) 3));
            template.StreamWriter.SaveGraphicsState();
            template.StreamWriter.AppendRectangle(bounds);
            template.StreamWriter.ClipPath(false);
            template.StreamWriter.BeginText();
            if (appearance != null)
            {
                ((IStreamSource) template.StreamWriter).Write(appearance.GetRawBytes());
            }
            ((IStreamSource) template.StreamWriter).Write(PdfNamedAction.g_oeKX((char) 5));
            if (!(string.IsNullOrEmpty(selectedItem.GetText())))
            {
                // The text position moves up by fSize before showing the text; with fSize 0 the
                // text stays at the current position.
                template.StreamWriter.MoveTextPosition(0, fSize);
                template.StreamWriter.ShowText(selectedItem);
            }
            template.StreamWriter.EndText();
            template.StreamWriter.RestoreGraphicsState();
            template.StreamWriter.EndMarkedContent();
        }
        /// <summary>
        /// Measures each selected item's text at size 12 and scales 12 by the usable width over the
        /// widest text. Example: width 100, border 1 and widest 48 give 12 * 96 / 48 = 24.
        /// </summary>
        internal override float GetFontHeight(PdfFontFamily family)
        {
            List<float> widthList = new List<float>();
            foreach (PdfListWidgetItem item in SelectedItem)
            {
                PdfFont font = new PdfFont(family, 12);
                widthList.Add(font.MeasureString(item.Text).Width);
            }
            widthList.Sort();
            float result = 0f;

            float fontSizeXForDA = 12;
            {
                result = fontSizeXForDA*
                         (this.Bounds.Size.Width - 4*this.BorderWidth)/
                         widthList[widthList.Count - 1];
            }
            return result;
        }
    }
}
