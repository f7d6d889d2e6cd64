/*
 * Settings dialog that copies the shared static configuration in CfgHandle into its controls when
 * loaded and writes user changes back into CfgHandle. Most controls write back as soon as they
 * change, and the watermark, JPG-quality and checkbox handlers then pass the owning MainWindow to
 * CfgHandle.SetMarkValue. The DPI value is stored only by the OK button, while the file number,
 * watermark text and save folder are stored in Window_Closing, which runs for both OK and the
 * close image. The isCanDo flag keeps the guarded handlers from writing back while Window_Loaded
 * fills the controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Point = System.Windows.Point;
using System.Text.RegularExpressions;

namespace comet {
    /// <summary>
    /// otherSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OtherSetWindow : Window {
        /// <summary>
        /// Stays false until Window_Loaded has set every control, so that assigning IsChecked,
        /// Value or SelectedIndex during loading returns early in the guarded handlers instead of
        /// writing the same values back; it becomes true even if loading threw partway.
        /// </summary>
        private Boolean isCanDo = false;


        public OtherSetWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the font combo box from the installed families: with CfgHandle.pLangusge equal to
        /// 0 only families that carry a zh-cn name are listed, under that name, otherwise the en-us
        /// name is used, and families lacking the needed name are left out.
        /// </summary>
        private void GetSystemFonts() {

            foreach (System.Windows.Media.FontFamily font in Fonts.SystemFontFamilies) {
                LanguageSpecificStringDictionary fontNames = font.FamilyNames;
                if (CfgHandle.pLangusge == 0) {
                    if (fontNames.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage("zh-cn"))) {
                        string fontNameZh;
                        if (fontNames.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("zh-cn"), out fontNameZh)) {
                            textMarkFont.Items.Add(fontNameZh);
                        }
                    }
                } else {
                    string fontNameEn;
                    if (fontNames.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("en-us"), out fontNameEn)) {
                        textMarkFont.Items.Add(fontNameEn);
                    }

                }
            }



            // Selects the saved font by exact string match; if the saved name is not in the list,
            // for example because it was stored under the other language's name, the combo box
            // stays without a selection.
            if (textMarkFont.Items.Count > 0) {
                for (int i = 0; i < textMarkFont.Items.Count; i++) {
                    if (textMarkFont.Items[i].ToString() == CfgHandle.WaterMarkObj.MarkFont) {
                        textMarkFont.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the borderless window be dragged by any mouse move over the grid while the left
        /// button is held.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                DragMove();
            }
        }

        /// <summary>
        /// Swaps the close image to its hover picture and back on leave.
        /// </summary>
        private void closebt_MouseEnter(object sender, MouseEventArgs e) {
            closebt.Source = new BitmapImage(new Uri("../images/Close_Hover_S.png", UriKind.Relative));
        }

        private void closebt_MouseLeave(object sender, MouseEventArgs e) {
            closebt.Source = new BitmapImage(new Uri("../images/Close_Normal.png", UriKind.Relative));
        }

        private void closebt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            Close();
        }


        /// <summary>
        /// Handles the OK button.
        /// </summary>
        private void Bt_ok_Click(object sender, RoutedEventArgs e) {

            // An empty DPI box falls back to 300; text that does not parse as an int, such as a
            // value beyond int range, leaves CfgHandle.DpiValue unchanged.
            if (DpiTexBox.Text == "") {
                DpiTexBox.Text = "300";
            }
            int dpiValue;
            if (int.TryParse(DpiTexBox.Text, out dpiValue)) {
                CfgHandle.DpiValue = dpiValue;
            }
            // Closing raises Window_Closing, which saves the remaining fields.
            Close();


        }


        private void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                #region //应用皮肤
                // Replaces any merged resource dictionaries with the one CfgHandle returns for the
                // current language, and keeps the existing ones if it returns null.
                System.Windows.ResourceDictionary resourceDictionary = null;
                resourceDictionary = CfgHandle.GetResourceDictionary(CfgHandle.pLangusge);
                if (resourceDictionary != null) {
                    if (Resources.MergedDictionaries.Count > 0) {
                        Resources.MergedDictionaries.Clear();
                    }
                    Resources.MergedDictionaries.Add(resourceDictionary);
                }

                #endregion
                if (CfgHandle.pShootVoice == false) {
                    VoiceCheck.IsChecked = false;
                } else {
                    VoiceCheck.IsChecked = true;
                }
                SaveFolderTexBox.Text = CfgHandle.FolderPath;
                // The file number is shown as formatted by CfgHandle.SuffixSupplyZero with width
                // argument 4; Window_Closing parses it back to an int.
                NumberTexBox.Text = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                DpiTexBox.Text = Convert.ToString(CfgHandle.DpiValue);

                SliderJpgQuality.Value = CfgHandle.JpgQuality;
                LabelJpgQuality.Content = Convert.ToString(CfgHandle.JpgQuality) + "%";

                // IsAdd and IsAddTime are stored as ints, with 0 meaning unchecked and any other
                // value checked.
                if (CfgHandle.WaterMarkObj.IsAdd == 0) {
                    AddMarkCheck.IsChecked = false;
                } else {
                    AddMarkCheck.IsChecked = true;
                }
                if (CfgHandle.WaterMarkObj.IsAddTime == 0) {
                    AddTimeMarkCheck.IsChecked = false;
                } else {
                    AddTimeMarkCheck.IsChecked = true;
                }

                // txtMarkContent_TextChanged has no isCanDo guard, so this assignment already runs
                // it once during loading.
                txtMarkContent.Text = CfgHandle.WaterMarkObj.MarkContent;

                // Offers sizes in steps of 5: i = 0 gives 10 and i = 39 gives 205.
                for (int i = 0; i < 40; i++) {
                    int j = 10 + i * 5;
                    textMarkSize.Items.Add(j.ToString());
                }
                // A saved MarkSize that is not one of these forty values, such as 12, leaves no
                // size selected.
                for (int i = 0; i < 40; i++) {
                    if (textMarkSize.Items[i].ToString() == Convert.ToString(CfgHandle.WaterMarkObj.MarkSize)) {
                        textMarkSize.SelectedIndex = i;
                        break;
                    }
                }

                GetSystemFonts();

                // The stored font type and color codes are used directly as indexes, so the order
                // of items in these combo boxes must match the stored codes.
                textMarkFtype.SelectedIndex = CfgHandle.WaterMarkObj.MarkFontType;
                textMarkColor.SelectedIndex = CfgHandle.WaterMarkObj.MarkColor;
                textMarkTrans.Value = CfgHandle.WaterMarkObj.MarkTrans;
                // MarkTrans runs 0 to 255 and is shown as a truncated percentage: 128 gives
                // 0.50196, then 50%.
                double dTrans = ((double)CfgHandle.WaterMarkObj.MarkTrans) / 255.0;
                int iTrans = (int)(dTrans * 100.0);
                textTransLabel.Content = iTrans.ToString() + "%";
                textMarkXpos.Value = CfgHandle.WaterMarkObj.MarkXoffset;
                textXposLabel.Content = CfgHandle.WaterMarkObj.MarkXoffset + "%";
                textMarkYpos.Value = CfgHandle.WaterMarkObj.MarkYoffset;
                textYposLabel.Content = CfgHandle.WaterMarkObj.MarkYoffset + "%";

            } catch (Exception) {
            }
            this.isCanDo = true;
            // The DPI radio buttons are set after isCanDo because their Checked handlers are
            // unguarded; setting them here also enables or disables DpiTexBox to match the stored
            // type.
            if (CfgHandle.DpiType == 0) {
                defaultDpi.IsChecked = true;
            } else {
                DiyDpi.IsChecked = true;
            }



        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            try {
                // An emptied number box is refilled from the current CfgHandle.FileNumber;
                // otherwise text such as "0007" parses to 7.
                if (NumberTexBox.Text == "") {
                    NumberTexBox.Text = CfgHandle.SuffixSupplyZero(CfgHandle.FileNumber, 4);
                }
                int fileNumber;
                if (int.TryParse(NumberTexBox.Text, out fileNumber)) {
                    CfgHandle.FileNumber = fileNumber;
                }


                // An emptied watermark text is replaced by the built-in default text before it is
                // stored.
                if (txtMarkContent.Text == "") {
                    txtMarkContent.Text = "水印";
                }
                CfgHandle.WaterMarkObj.MarkContent = txtMarkContent.Text;



                // An emptied folder box restores the current CfgHandle.FolderPath, so the stored
                // path is never set to an empty string here.
                if (SaveFolderTexBox.Text == "") {
                    SaveFolderTexBox.Text = CfgHandle.FolderPath;
                }
                CfgHandle.FolderPath = SaveFolderTexBox.Text;
                MainWindow mw = (MainWindow) this.Owner;
                CfgHandle.SetMarkValue(mw);




            } catch (Exception) {
            }

            // Cleared outside the try block so it is reset even when saving the fields throws.
            CfgHandle.pOtherSetWindowHaveRun = false;

        }

        /// <summary>
        /// Rejects composed text that contains any non-digit character by marking the input
        /// handled, so only digits reach the text box.
        /// </summary>
        public void rlimitnumber(object sender, TextCompositionEventArgs e) {   //屏蔽非法按键
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        public void Dpilimitnumber(object sender, TextCompositionEventArgs e) {   //屏蔽非法按键
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        /// <summary>
        /// Switches to the default DPI type right away and locks the DPI box; DiyDpi_Checked does
        /// the reverse.
        /// </summary>
        private void defaultDpi_Checked(object sender, RoutedEventArgs e) {
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.DpiType = 0;
            DpiTexBox.IsEnabled = false;
        }

        private void DiyDpi_Checked(object sender, RoutedEventArgs e) {
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.DpiType = 1;
            DpiTexBox.IsEnabled = true;
        }

        private void VoiceCheck_Checked(object sender, RoutedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.pShootVoice = true;
        }

        private void VoiceCheck_Unchecked(object sender, RoutedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.pShootVoice = false;
        }

        /// <summary>
        /// Lets the user pick a save folder.
        /// </summary>
        private void bt_browse_Click(object sender, RoutedEventArgs e) {
            try {
                //选择文件夹
                System.Windows.Forms.FolderBrowserDialog Folderdialog = new System.Windows.Forms.FolderBrowserDialog();
                System.Windows.Forms.DialogResult result = Folderdialog.ShowDialog();
                // Cancelling leaves the folder settings untouched.
                if (result == System.Windows.Forms.DialogResult.Cancel) {       //判断是否取消操作
                    return;
                }
                string temp = Folderdialog.SelectedPath.Trim();

                // The chosen path is stored in CfgHandle at once rather than on closing, and a
                // temp subfolder beneath it is created if missing.
                CfgHandle.FolderPath = temp;

                SaveFolderTexBox.Text = CfgHandle.FolderPath;
                CfgHandle.TempFolderPath = CfgHandle.FolderPath + "/temp";
                if (!(Directory.Exists(CfgHandle.TempFolderPath))) {
                    Directory.CreateDirectory(CfgHandle.TempFolderPath);
                }


            } catch (Exception) { }
        }

        private void bt_OpenFolder_Click(object sender, RoutedEventArgs e) {
            CfgHandle.OpenFileAndPreview(SaveFolderTexBox.Text);
        }

        /// <summary>
        /// Stores the slider value truncated to an int and mirrors it in the percentage label.
        /// </summary>
        private void SliderJpgQuality_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.JpgQuality = (int)SliderJpgQuality.Value;
            LabelJpgQuality.Content = Convert.ToString(CfgHandle.JpgQuality) + "%";
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void AddMarkCheck_Checked(object sender, RoutedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.WaterMarkObj.IsAdd = 1;
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void AddMarkCheck_Unchecked(object sender, RoutedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.WaterMarkObj.IsAdd = 0;
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void AddTimeMarkCheck_Checked(object sender, RoutedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.WaterMarkObj.IsAddTime = 1;
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void AddTimeMarkCheck_Unchecked(object sender, RoutedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.WaterMarkObj.IsAddTime = 0;
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void textMarkSize_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            // Reverses the list built in Window_Loaded: index 3 gives 3 * 5 + 10 = 25.
            CfgHandle.WaterMarkObj.MarkSize = textMarkSize.SelectedIndex * 5 + 10;
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void textMarkFont_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            // Stores the displayed font name, which is the zh-cn or en-us name depending on the
            // language chosen in GetSystemFonts.
            CfgHandle.WaterMarkObj.MarkFont = textMarkFont.SelectedItem.ToString();
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void textMarkFtype_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.WaterMarkObj.MarkFontType = textMarkFtype.SelectedIndex;
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void textMarkColor_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.WaterMarkObj.MarkColor = textMarkColor.SelectedIndex;
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void textMarkTrans_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!isCanDo) {
                return;
            }
            // The slider value is truncated to an int and the label is recomputed the same way as
            // in Window_Loaded.
            CfgHandle.WaterMarkObj.MarkTrans = (int)textMarkTrans.Value;
            double dTrans = ((double)CfgHandle.WaterMarkObj.MarkTrans) / 255.0;
            int iTrans = (int)(dTrans * 100.0);
            textTransLabel.Content = iTrans.ToString() + "%";
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void textMarkXpos_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!isCanDo) {
                return;
            }
            // Offsets are stored as whole slider values and shown with a percent sign.
            CfgHandle.WaterMarkObj.MarkXoffset = (int)textMarkXpos.Value;
            textXposLabel.Content = CfgHandle.WaterMarkObj.MarkXoffset + "%";
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        private void textMarkYpos_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!isCanDo) {
                return;
            }
            CfgHandle.WaterMarkObj.MarkYoffset = (int)textMarkYpos.Value;
            textYposLabel.Content = CfgHandle.WaterMarkObj.MarkYoffset + "%";
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }

        /// <summary>
        /// Unlike the other watermark handlers this one has no isCanDo check, so every text change,
        /// including the one made during loading, stores the text and calls SetMarkValue.
        /// </summary>
        private void txtMarkContent_TextChanged(object sender, TextChangedEventArgs e) {
            CfgHandle.WaterMarkObj.MarkContent = txtMarkContent.Text;
            MainWindow win1 = (MainWindow) this.Owner;
            CfgHandle.SetMarkValue(win1);
        }


    }
}
