/*
 * Main window of a batch tool that converts documents to PDF. Files come in by drag and drop or
 * through a folder dialog, pass an extension filter, and are listed with their size and
 * timestamps. FileNames mirrors the list view row for row, so each add, remove and reorder handler
 * changes both at the same index. The output folder and watermark file are read from, and written
 * back to, the exe's appSettings on every use rather than kept in fields. buttonDelete2_Click
 * converts each listed file through ConverterFactory and drops it from both collections once it
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ShellDll;
using ZalviTraer.Properties;

namespace ZalviTraer
{
    public partial class FormMain : Form
    {
        #region ---● Import functions ●---
        /// <summary>
        /// Resolves a shell name into an item ID list; ExcuteFile uses it to get the ID list of the
        /// shell:Personal folder.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHParseDisplayName([MarshalAs(UnmanagedType.LPWStr)] string pszName, IntPtr pbc,
            out IntPtr ppidl, uint sfgaoIn, out uint psfgaoOut);

        /// <summary>
        /// Changes a window attribute; FixFlicker uses it to overwrite the window style value.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);
        #endregion

        #region ---● Override methods ●---
        /// <summary>
        /// Disposes the designer-created components, such as the context menu and image list,
        /// before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ---● Constructors ●---
        public FormMain()
        {
            InitializeComponent();
        }
        #endregion

        #region ---● Public properties ●---
        /// <summary>
        /// Backing list whose order matches the listViewFiles rows index for index; the move
        /// handlers rely on this by calling RemoveAt and Insert with the same index on both.
        /// </summary>
        private List<string> fileNames = new List<string>();
        /// <summary>
        /// Returns the live list itself, so callers that change it change what buttonAdd1_Click
        /// rebuilds the rows from.
        /// </summary>
        public List<string> FileNames
        {
            get
            {
                return fileNames;
            }
        }
        #endregion

        #region ---● Event handles ●---
        /// <summary>
        /// Wired to buttonDelete2, this runs the conversion. It needs at least one listed file and
        /// a saved output path, and, when a watermark file is configured, that file must exist on
        /// disk. Each file's converter comes from ConverterFactory by its full path.
        /// </summary>
        private void buttonDelete2_Click(object sender, EventArgs e)
        {
            if (listViewFiles.Items.Count > 0)
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                if (string.IsNullOrEmpty(config.AppSettings.Settings[SettingKey.DefaultPath].Value))
                {
                    MessageBox.Show("请先选择PDF输出路径");
                }
                else if (!string.IsNullOrEmpty(config.AppSettings.Settings[SettingKey.WaterMarkFileName].Value) &&
                    !File.Exists(config.AppSettings.Settings[SettingKey.WaterMarkFileName].Value))
                {
                    MessageBox.Show(string.Format("水印文件 [{0}] 不存在", config.AppSettings.Settings[SettingKey.WaterMarkFileName].Value));
                }
                else
                {

                    // Disabling the whole form blocks edits to the list while the loop removes
                    // rows, since Application.DoEvents below lets queued input run.
                    Enabled = false;

                    // One progress step per file, e.g. 5 files give Maximum 5. A step is taken
                    // only after a successful conversion, so failures leave the bar short of full.
                    progressBar.Maximum = listViewFiles.Items.Count;
                    progressBar.Value = 0;

                    foreach (ListViewItem item in listViewFiles.Items)
                    {
                        FileInfo fileInfo = new FileInfo(item.SubItems[0].Text);
                        IConvertable converter = ConverterFactory.GetConverter(fileInfo.FullName);
                        try
                        {
                            converter.Convert(fileInfo.FullName);
                            this.FileNames.Remove(fileInfo.FullName);
                            // A converted file leaves both FileNames and the list, so after the
                            // run only files that failed remain listed.
                            listViewFiles.Items.Remove(item);
                            labelTotal.Text = string.Format("共 [{0}] 个文件", this.listViewFiles.Items.Count);

                            progressBar.Value++;
                            Application.DoEvents();
                        }
                        catch (Exception ex)
                        {
                            // A failure shows its message and the loop goes on with the next file;
                            // the item stays in both collections.
                            MessageBox.Show(ex.Message);
                        }
                    }

                    Enabled = true;
                    MessageBox.Show("转换完毕");
                }
            }
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // The license key and owner are stored encrypted in appSettings and decrypted before
            // being handed to LicenseManager. A failed check opens the verification dialog
            // modally, and loading continues after it closes.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // 检查是否注册
            LicenseManager.SetLicenseKey(StringCipher.Decrypt(config.AppSettings.Settings["LicenseKey"].Value));
            LicenseManager.SetLicenseOwner(StringCipher.Decrypt(config.AppSettings.Settings["LicenseOwner"].Value));
            if (!LicenseManager.CheckLicense())
            {
                new FormVerification().ShowDialog();
            }

            // Reopened so the settings are read from the file as it stands after the verification
            // dialog.
            config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // An empty output path defaults to the user's Documents folder and is saved straight
            // back, so later handlers that read DefaultPath find a value.
            if (string.IsNullOrEmpty(config.AppSettings.Settings[SettingKey.DefaultPath].Value))
            {
                config.AppSettings.Settings[SettingKey.DefaultPath].Value = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            textBoxDes.Text = config.AppSettings.Settings[SettingKey.DefaultPath].Value;

            config.Save(ConfigurationSaveMode.Minimal);

            // Columns are built in code in the order the row builders fill subitems: path, size,
            // creation time, then the time from GetLastAccessTimeUtc.
            ColumnHeader columnName = new ColumnHeader();
            ColumnHeader columnSize = new ColumnHeader();
            ColumnHeader columnCTime = new ColumnHeader();
            ColumnHeader columnMTime = new ColumnHeader();

            columnName.Text = "文件路径";
            columnName.Width = 350;
            columnSize.Text = "大小(KB)";
            columnSize.Width = 100;
            columnCTime.Text = "创建时间";
            columnCTime.Width = 100;
            columnMTime.Text = "修改时间";
            columnMTime.Width = 100;

            columnName.TextAlign =
            columnSize.TextAlign =
            columnCTime.TextAlign =
            columnMTime.TextAlign = HorizontalAlignment.Center;
            listViewFiles.Columns.AddRange(new ColumnHeader[] { columnName, columnSize, columnCTime, columnMTime });

            // Runs here because it reads the window handle, which the loading form already has.
            FixFlicker();
        }

        /// <summary>
        /// Wired to buttonClear, which the designer starts disabled; opens the encryption dialog
        /// owned by this form.
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            new FormEncryption().ShowDialog(this);
        }

        /// <summary>
        /// Wired to button1; the chosen folder is shown in the box and saved as DefaultPath at
        /// once.
        /// </summary>
        private void buttonOpen_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                textBoxDes.Text = folderBrowserDialog.SelectedPath;
                config.AppSettings.Settings[SettingKey.DefaultPath].Value = textBoxDes.Text;
                config.Save(ConfigurationSaveMode.Minimal);
            }
        }

        /// <summary>
        /// Wired to buttonConvert; opens the output folder through the shell. With an empty box it
        /// prompts, runs the folder picker and returns without opening anything, even if a folder
        /// was picked.
        /// </summary>
        private void buttonOut_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxDes.Text))
            {
                MessageBox.Show("请先选择PDF输出路径", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                buttonOpen_Click(sender, e);
                return;
            }

            System.Diagnostics.Process.Start(textBoxDes.Text);
        }

        /// <summary>
        /// Closing the form and then calling Application.Exit also closes any other open forms and
        /// ends the message loop.
        /// </summary>
        private void windowTitleBoxes_Close(object sender, EventArgs e)
        {
            this.Close();
            Application.Exit();
        }

        private void windowTitleBoxes_Minimum(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// The borderless form is dragged by the title control, which reports each mouse move as an
        /// offset. For example, bounds at (100, 200) with offset (5, -3) move to (105, 197) with
        /// the size unchanged.
        /// </summary>
        private void windowTitleBoxes_MoveBy(object sender, Point offset)
        {
            int x = this.Bounds.X + offset.X;
            int y = this.Bounds.Y + offset.Y;
            this.Bounds = new Rectangle(x, y, this.Bounds.Width, this.Bounds.Height);
        }

        /// <summary>
        /// Validates the trimmed text when focus leaves the box. An existing directory becomes the
        /// saved DefaultPath; anything else is rejected and the box is reset to the saved value.
        /// </summary>
        private void textBoxDes_Leave(object sender, EventArgs e)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (Directory.Exists(textBoxDes.Text.Trim()))
            {
                config.AppSettings.Settings[SettingKey.DefaultPath].Value = textBoxDes.Text.Trim();
                config.Save(ConfigurationSaveMode.Minimal);
            }
            else
            {
                MessageBox.Show("您输入的路径无效");
                textBoxDes.Text = config.AppSettings.Settings[SettingKey.DefaultPath].Value;
            }
        }

        /// <summary>
        /// Selecting all on focus or on hover lets a new path be typed straight over the old one.
        /// </summary>
        private void textBoxDes_Enter(object sender, EventArgs e)
        {
            textBoxDes.SelectAll();
        }

        private void textBoxDes_MouseEnter(object sender, EventArgs e)
        {
            textBoxDes.SelectAll();
        }

        /// <summary>
        /// 全部删除
        /// </summary>
        private void deleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Wired to miDeleteAll and buttonAdd2; BeginUpdate and EndUpdate hold off redraws
            // while both collections are emptied.
            listViewFiles.BeginUpdate();
            listViewFiles.Items.Clear();
            this.FileNames.Clear();
            listViewFiles.EndUpdate();
            labelTotal.Text = string.Format("共 [{0}] 个文件", listViewFiles.Items.Count);
        }

        /// <summary>
        /// Moves only the first selected row to the top of both collections. For example, rows A,
        /// B, C with C selected: oldIndex is 2, removal leaves A, B, and inserting at 0 gives C, A,
        /// B.
        /// </summary>
        private void buttonTop_Click(object sender, EventArgs e)
        {
            if (listViewFiles.SelectedItems.Count > 0)
            {
                listViewFiles.BeginUpdate();
                var listViewItem = listViewFiles.SelectedItems[0];
                //原Item在Items中的下标
                int oldIndex = listViewFiles.SelectedItems[0].Index;
                //获取源item的文件路径
                string fileName = listViewFiles.SelectedItems[0].Text;
                //原Items中删除Items的name值
                this.FileNames.RemoveAt(oldIndex);
                //原Item中删除Items
                listViewFiles.Items.RemoveAt(oldIndex);
                //在插入的FileItem中添加原Items的name值
                this.FileNames.Insert(0, fileName);
                //在listViewFile的最上面插入Items
                listViewFiles.Items.Insert(0, listViewItem);
                listViewFiles.EndUpdate();
                // The focus steps run only if a row is still selected after the move.
                if ((listViewFiles.SelectedItems.Count == 0))
                    return;
                listViewFiles.Focus();
                listViewFiles.SelectedItems[0].Focused = true;
                listViewFiles.SelectedItems[0].EnsureVisible();
            }
        }

        /// <summary>
        /// Wired to buttonDOWN. Moves the first selected row up one place unless it is already
        /// first; for example, B at index 1 of A, B, C is removed and reinserted at 0, giving B, A,
        /// C.
        /// </summary>
        private void buttonUP_Click(object sender, EventArgs e)
        {
            if (listViewFiles.SelectedItems.Count > 0)
            {
                listViewFiles.BeginUpdate();
                if (listViewFiles.SelectedItems[0].Index > 0)
                {
                    var listViewItem = listViewFiles.SelectedItems[0];
                    //原Item在Items中的下标
                    int oldIndex = listViewFiles.SelectedItems[0].Index;
                    //获取源item的文件路径
                    string fileName = listViewFiles.SelectedItems[0].Text;
                    //原Items中删除Items的name值
                    this.FileNames.RemoveAt(listViewFiles.SelectedItems[0].Index);
                    //原Item中删除Items
                    listViewFiles.Items.RemoveAt(listViewFiles.SelectedItems[0].Index);
                    //在插入的FileItem中添加原Items的name值
                    this.FileNames.Insert(oldIndex - 1, fileName);
                    //在listViewFile的上一个插入Items
                    listViewFiles.Items.Insert(oldIndex - 1, listViewItem);
                }
                listViewFiles.EndUpdate();
                if ((listViewFiles.SelectedItems.Count == 0))
                    return;
                listViewFiles.Focus();
                listViewFiles.SelectedItems[0].Focused = true;
                listViewFiles.SelectedItems[0].EnsureVisible();
            }
        }

        /// <summary>
        /// Wired to buttonUP. Moves the first selected row to the end: after removal Count is one
        /// less, so inserting at Count appends. For example, A selected in A, B, C gives B, C, A.
        /// </summary>
        private void buttonBottom_Click(object sender, EventArgs e)
        {
            if (listViewFiles.SelectedItems.Count > 0)
            {
                listViewFiles.BeginUpdate();
                var listViewItem = listViewFiles.SelectedItems[0];
                //原Item在Items中的下标
                int oldIndex = listViewItem.Index;
                //获取源item的文件路径
                string fileName = listViewFiles.SelectedItems[0].Text;
                //原Items中删除Items的name值
                this.FileNames.RemoveAt(oldIndex);
                //原Item中删除Items
                listViewFiles.Items.RemoveAt(oldIndex);
                //在插入的FileItem中添加原Items的name值
                this.FileNames.Insert(listViewFiles.Items.Count, fileName);
                //在listViewFile的最下面插入Items
                listViewFiles.Items.Insert(listViewFiles.Items.Count, listViewItem);
                listViewFiles.EndUpdate();
                if (listViewFiles.SelectedItems.Count == 0)
                    return;
                listViewFiles.Focus();
                listViewFiles.SelectedItems[0].Focused = true;
                listViewFiles.SelectedItems[0].EnsureVisible();
            }
        }

        /// <summary>
        /// Wired to buttonBottom. Moves every selected row down one place, but only when the last
        /// selected row is not already the last row.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            if (listViewFiles.SelectedItems.Count > 0)
            {
                listViewFiles.BeginUpdate();
                int index = listViewFiles.SelectedItems[listViewFiles.SelectedItems.Count - 1].Index;
                if (index < listViewFiles.Items.Count - 1)
                {
                    // Walking the selection from the bottom up frees each target slot before the
                    // row above it moves. For example, A, B, C, D with B and C selected: C goes to
                    // index 3, giving A, B, D, C, then B to index 2, giving A, D, B, C.
                    for (int i = listViewFiles.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        ListViewItem listViewItem = listViewFiles.SelectedItems[i];
                        //原Item在Items中的下标
                        int oldIndex = listViewItem.Index;
                        //获取源item的文件路径
                        string fileName = listViewFiles.SelectedItems[i].Text;
                        //原Items中删除Items的name值
                        this.FileNames.RemoveAt(oldIndex);
                        //原Item中删除Items
                        listViewFiles.Items.RemoveAt(oldIndex);
                        //在插入的FileItem中添加原Items的name值
                        this.FileNames.Insert(oldIndex + 1, fileName);
                        //在listViewFile的下一个插入Items
                        listViewFiles.Items.Insert(oldIndex + 1, listViewItem);
                    }
                }
                listViewFiles.EndUpdate();
                if (listViewFiles.SelectedItems.Count == 0)
                    return;
                listViewFiles.Focus();
                listViewFiles.SelectedItems[listViewFiles.SelectedItems.Count - 1].Focused = true;
                listViewFiles.SelectedItems[listViewFiles.SelectedItems.Count - 1].EnsureVisible();
            }
        }

        /// <summary>
        /// Opens the folder dialog and, on OK, rebuilds every row from FileNames, so entries added
        /// to it while the dialog was open show up.
        /// </summary>
        private void buttonAdd1_Click(object sender, EventArgs e)
        {
            if ((new FormFolder()).ShowDialog(this) == DialogResult.OK)
            {
                listViewFiles.Items.Clear();
                foreach (string filename in FileNames)
                {
                    FileInfo file = new FileInfo(filename);
                    listViewFiles.Items.Add(filename);
                    // Size in KB rounded to two decimals, e.g. 1536 bytes gives 1.5KB; ExcuteFile
                    // rounds to whole KB instead.
                    listViewFiles.Items[listViewFiles.Items.Count - 1].SubItems.Add(Math.Round(file.Length / 1024d, 2) + "KB");
                    listViewFiles.Items[listViewFiles.Items.Count - 1].SubItems.Add(File.GetCreationTimeUtc(filename).ToString());
                    listViewFiles.Items[listViewFiles.Items.Count - 1].SubItems.Add(File.GetLastAccessTimeUtc(filename).ToString());
                    // The count label is set inside the loop, so an empty FileNames leaves its
                    // previous text.
                    labelTotal.Text = string.Format("共 [{0}] 个文件", listViewFiles.Items.Count);
                }
            }
        }

        /// <summary>
        /// Shared by the form and the list view; only file drops are accepted, and any other data
        /// gets no drop effect.
        /// </summary>
        private void listView_DragEnter(object sender, DragEventArgs e)
        {
            //判断拖进控制的内容是否是文件
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.All;
            else
                e.Effect = DragDropEffects.None;
        }

        private void listView_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string filePath in paths)
                {
                    // A dropped folder adds only the files directly inside it, not those in its
                    // subfolders.
                    if (Directory.Exists(filePath))
                    {
                        string[] fileEntries = Directory.GetFiles(filePath);
                        foreach (string fileEntry in fileEntries)
                        {
                            ExcuteFile(fileEntry);
                        }
                    }
                    // The dropped path itself also goes through ExcuteFile, where a folder is
                    // filtered out unless its name ends in a supported extension. Nothing checks
                    // for duplicates, so dropping the same file twice lists it twice.
                    ExcuteFile(filePath);
                }
                labelTotal.Text = string.Format("共 [{0}] 个文件", this.listViewFiles.Items.Count);
            }
        }

        /// <summary>
        /// Wired to buttonNone, which the designer starts disabled; opens the watermark dialog.
        /// </summary>
        private void buttonNone_Click(object sender, EventArgs e)
        {
            new FormWaterMark().ShowDialog();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            new AboutForm().ShowDialog();
        }

        #endregion

        #region ---● Private methods ●---
        // 支持转换的文件类型
        private static readonly string[] SupportedExtensions =
        {
            ".doc", ".docx", ".docm", ".dot", ".dotx", ".dotm",
            ".rtf", ".txt", ".odt", ".xml", ".htm", ".html"
        };

        /// <summary>
        /// Adds one file to FileNames and to the list if it passes the filters; the caller updates
        /// the count label.
        /// </summary>
        void ExcuteFile(string fileName)
        {
            FileInfo fi = new FileInfo(fileName);

            // -- 判断是否支持的文件类型 -- //
            bool isSupported = false;
            foreach (string extension in SupportedExtensions)
            {
                // Case-insensitive suffix match, so REPORT.DOCX is accepted.
                if (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                {
                    isSupported = true;
                    break;
                }
            }

            // -- 判断是否隐藏的临时文件 -- //
            bool isHidden = fi.Name.StartsWith("~$") && (fi.Attributes | FileAttributes.Hidden) == fi.Attributes;

            // OR-ing Hidden into the attributes leaves them unchanged only when Hidden is already
            // set. So a file is skipped as a temporary file when its name starts with ~$ and it is
            // hidden.
            if (!isSupported || isHidden)
                return;

            string displayFileName = fileName;
            uint pdwAttributes = 0;
            IntPtr pidl = IntPtr.Zero;
            // Gets the ID list of the Documents shell folder, then its display name through
            // SHGetFileInfo with the PIDL flag.
            SHParseDisplayName("shell:Personal", IntPtr.Zero, out pidl, pdwAttributes, out pdwAttributes);
            ShellAPI.SHFILEINFO shinfo = new ShellAPI.SHFILEINFO();
            ShellAPI.SHGetFileInfo(
                pidl,
                0,
                ref shinfo,
                ShellAPI.cbFileInfo,
                ShellAPI.SHGFI.DISPLAYNAME | ShellAPI.SHGFI.PIDL
                );

            // -- 路径以该显示名称开头时，改为“我的文档”下的同名文件 -- //
            if (fileName.StartsWith(shinfo.szDisplayName))
            {
                displayFileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), System.IO.Path.GetFileName(fileName));
            }

            FileNames.Add(displayFileName);
            // The size below is read from this possibly replaced path, while both timestamps still
            // come from the original one.
            FileInfo file = new FileInfo(displayFileName);
            listViewFiles.Items.Add(displayFileName);
            // Whole KB by Math.Round, which rounds halves to even: 1536 bytes gives 2KB, and 2560
            // bytes also gives 2KB.
            listViewFiles.Items[listViewFiles.Items.Count - 1].SubItems.Add(Math.Round(file.Length / 1024d) + "KB");
            listViewFiles.Items[listViewFiles.Items.Count - 1].SubItems.Add(File.GetCreationTimeUtc(fileName).ToString());
            listViewFiles.Items[listViewFiles.Items.Count - 1].SubItems.Add(File.GetLastAccessTimeUtc(fileName).ToString());
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Wired to miDelete and buttonAdd3. Each selected row is removed from the list, and
            // the first matching path is removed from FileNames.
            if (listViewFiles.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in listViewFiles.SelectedItems)
                {
                    FileNames.Remove(item.Text);
                    listViewFiles.Items.Remove(item);
                }
                labelTotal.Text = string.Format("共 [{0}] 个文件", listViewFiles.Items.Count);
            }
        }


        private void FixFlicker()
        {
            const int WS_SYSMENU = 524288;
            const int WS_MINIMIZEBOX = 131072;
            const int GWL_STYLE = -16;

            // Replaces the entire window style at GWL_STYLE with only the system menu and minimize
            // box flags; any other style bits already set are dropped.
            SetWindowLong(new HandleRef(this, this.Handle), GWL_STYLE, WS_SYSMENU | WS_MINIMIZEBOX);
        }
        #endregion
    }
}
