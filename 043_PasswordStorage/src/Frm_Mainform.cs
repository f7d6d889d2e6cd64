/*
 * Generates random account names and passwords from checkbox-selected character pools, records
 * them as rows in the dgvHistory grid, and persists that grid. Frm_Mainform_Load appends a
 * delete-button column and then calls Read to restore rows from mygrid.bin beside the executable.
 * btnCreate_Click fills a new row through GetRandomUser and GetRandomPW, both of which draw
 * characters with PickRandom. Write and SaveToExcel both snapshot the whole grid: Write to the
 * binary file that Read expects, and SaveToExcel to an xlsx built through GetDgvToTable. The grid
 * is the only shared state, and edits stay in memory until a save runs.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using MellaRio;
using System.Data;
using System.Linq;

namespace PasswordStorage
{
    public partial class Frm_Mainform : Form
    {
        public Frm_Mainform()
        {
            InitializeComponent();
        }
        //窗体加载时
        private void Frm_Mainform_Load(object sender, EventArgs e)
        {
            // The column must exist before Read runs, because Write counts it in the saved column
            // count and Read indexes cells by that count.
            DataGridViewButtonColumn delBtnCol = new DataGridViewButtonColumn();//实例化一个按钮列添加到dgvHistory上
            delBtnCol.Name = "del";
            delBtnCol.HeaderText = " ";
            // NullValue is only what the button cell displays; its Value stays null, so saving
            // stores this cell as an empty entry.
            delBtnCol.DefaultCellStyle.NullValue = "删";
            delBtnCol.FillWeight = 30;


            dgvHistory.Columns.Add(delBtnCol);
            Read();

        }

        /// <summary>
        /// 生成账号
        /// </summary>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public string GetRandomUser(int length)
        {
            //可用来作为密码的字符   
            string BaseNumber = "0123456789";
            string BaseUpper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string BaseLower = "abcdefghijklmnopqrstuvwxyz";


            // Pool order is digits, then upper case, then lower case; with all three boxes checked
            // it holds 62 characters.
            string baseChar = string.Empty;
            if (cbUsersNum.Checked)
            {
                baseChar += BaseNumber;
            }
            if (cbUserUpper.Checked)
            {
                baseChar += BaseUpper;
            }
            if (cbUserLower.Checked)
            {
                baseChar += BaseLower;
            }
            // An empty pool means no box is checked; the caller treats the empty result as that
            // error.
            if (string.IsNullOrEmpty(baseChar))
            {
                return "";
            }
            string CodingStr = PickRandom(baseChar, length);

            return CodingStr;
        }

        /// <summary>
        /// 生成密码
        /// </summary>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public string GetRandomPW(int length)
        {
            //可用来作为密码的字符    
            string BaseNumber = "0123456789";
            string BaseUpper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string BaseLower = "abcdefghijklmnopqrstuvwxyz";
            string BaseSymbol = "/*=+~!@#$%^&*()_+[];',./?:{}`";


            string baseChar = string.Empty;
            if (cbPWNum.Checked)
            {
                baseChar += BaseNumber;
            }
            if (cbPWUpper.Checked)
            {
                baseChar += BaseUpper;
            }
            if (cbPWLower.Checked)
            {
                baseChar += BaseLower;
            }
            if (cbPWSymbol.Checked)
            {
                baseChar += BaseSymbol;
            }
            // Same empty-pool rule as GetRandomUser, here over four boxes.
            if (string.IsNullOrEmpty(baseChar))
            {
                return "";
            }
            string CodingStr = PickRandom(baseChar, length);

            return CodingStr;
        }

        /// <summary>
        /// Each character comes from a fresh 4-byte value of the cryptographic generator, reduced
        /// modulo the pool size. Example: with the 62-character account pool, a value of 1000 gives
        /// 1000 % 62 = 8, which selects '8' because digits come first. A length of 0 returns an
        /// empty string. Callers only pass a non-empty pool.
        /// </summary>
        private static string PickRandom(string pool, int length)
        {
            char[] result = new char[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                // One buffer is reused for every draw; GetBytes overwrites all four bytes each
                // time.
                byte[] buf = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    rng.GetBytes(buf);
                    result[i] = pool[(int)(BitConverter.ToUInt32(buf, 0) % (uint)pool.Length)];
                }
            }
            return new string(result);
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // cbUser and cbPassword decide which halves of the row get filled; with neither
            // checked, no row is added.
            if (cbUser.Checked==false&& cbPassword.Checked == false)
            {
                MessageBox.Show("生成失败，密码和账号都未选中");
                return;
            }
            // The row is added before generation so both halves write into the same index, and
            // each failure path below removes it again.
            int index = dgvHistory.Rows.Add();//添加一行 并返回当前行的索引
            //写入当前时间
            dgvHistory.Rows[index].Cells["CreateDate"].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (cbUser.Checked)
            {
                // Length comes from the editable text box, not the track bar, so any integer typed
                // there is used. int.Parse throws on non-numeric text after the row has already
                // been added.
                int len = int.Parse(txtUserLen.Text);
                string strU = GetRandomUser(len);
                // A length of 0 also yields an empty string, so that case shows this same message.
                if (string.IsNullOrEmpty(strU))
                {
                    MessageBox.Show("生成失败，请至少勾选一个用户条件");
                    dgvHistory.Rows.RemoveAt(index);
                    return;
                }
                txtUsers.Text = strU;
                dgvHistory.Rows[index].Cells["User"].Value = strU;
            }
            if (cbPassword.Checked)
            {
                int len = int.Parse(txtPWLen.Text);
                string strPW = GetRandomPW(len);
                // If the account part already succeeded, txtUsers keeps the new account even
                // though the row is removed here.
                if (string.IsNullOrEmpty(strPW))
                {
                    MessageBox.Show("生成失败，请至少勾选一个密码条件");
                    dgvHistory.Rows.RemoveAt(index);
                    return;
                }
                txtPasswords.Text = strPW;
                dgvHistory.Rows[index].Cells["Password"].Value = strPW;
            }
            // Auto-save overwrites mygrid.bin and ExportDataToExcel.xlsx with the whole grid.
            // Unlike btnSave_Click, exceptions from these calls are not caught here.
            if (cbSave.Checked)
            {
                Write();
                SaveToExcel("ExportDataToExcel.xlsx");
            }
        }
        //账号 滑动条值改变时
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            txtUserLen.Text = trackBar1.Value.ToString();
        }
        //密码 滑动条值改变时
        private void trackBar2_Scroll(object sender, EventArgs e)
        {
            txtPWLen.Text = trackBar2.Value.ToString();
        }

        /// <summary>
        /// 把dataGridView保存为二进制文件 create保存模式
        /// </summary>
        private void Write()
        {
            // File layout is an int column count, then an int row count, then each cell row by
            // row. A cell is a bool flag followed by a length-prefixed string when true, or by a
            // second false flag when null. FileMode.Create replaces any earlier file, so each save
            // is a full snapshot.
            using (BinaryWriter writer = new BinaryWriter(File.Open(Application.StartupPath + "\\mygrid.bin", FileMode.Create)))
            {
                //写入列数
                writer.Write(dgvHistory.Columns.Count);
                // New-row placeholders are excluded; with AllowUserToAddRows off, this equals
                // Rows.Count.
                int rowCount = dgvHistory.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);
                //写入行数
                writer.Write(rowCount);
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < dgvHistory.Columns.Count; j++)
                    {
                        //单元格的值
                        object value = dgvHistory.Rows[i].Cells[j].Value;
                        if (value == null)
                        {
                            //用bool值标识是否为空值
                            writer.Write(false);
                            writer.Write(false);

                        }
                        else
                        {
                            //用bool值表示非空值
                            writer.Write(true);
                            // Values are stored via ToString, so Read restores every cell as a
                            // string.
                            writer.Write(value.ToString());
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 读取二进制文件数据
        /// </summary>
        private void Read()
        {
            // Existing rows are cleared first, so calling this reloads rather than appends; with
            // no file, the grid stays empty.
            dgvHistory.Rows.Clear();
            string path = Application.StartupPath + "\\mygrid.bin";
            if (File.Exists(path))
            {
                using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open)))
                {
                    int colsCount = reader.ReadInt32();//读取列数
                    int rowsCount = reader.ReadInt32();//读取行数
                    for (int i = 0; i < rowsCount; i++)
                    {
                        // Cells are filled by position, so the saved column order must match the
                        // grid's current order, delete column included.
                        dgvHistory.Rows.Add();

                        for (int j = 0; j < colsCount; j++)
                        {
                            bool bl = reader.ReadBoolean();
                            if (bl)
                            {
                                dgvHistory.Rows[i].Cells[j].Value = reader.ReadString();

                            }
                            else
                            {
                                // Consumes the second flag that Write emits for a null cell,
                                // keeping the stream aligned for the next cell.
                                reader.ReadBoolean();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletion and link opening act only on the in-memory grid; deletions reach disk only on
        /// the next save.
        /// </summary>
        private void dgvHistory_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {


            //判断是否点击的是删除按钮
            if (dgvHistory.Columns[e.ColumnIndex].Name == "del")
            {
                if (!dgvHistory.Rows[e.RowIndex].IsNewRow && MessageBox.Show("确定删除该行数据？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    dgvHistory.Rows.RemoveAt(e.RowIndex);
                }
            }
            //判断是否点击的网址单元格
            else if (dgvHistory.Columns[e.ColumnIndex].Name == "WebSite")
            {
                if (dgvHistory.Rows[e.RowIndex].Cells["WebSite"].Value != null)
                {

                    string url = dgvHistory.Rows[e.RowIndex].Cells["WebSite"].Value.ToString();
                    if (!string.IsNullOrEmpty(url))
                    {
                        if (MessageBox.Show("是否打开该网址？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            // The cell text is passed to Process.Start as is, so the shell decides
                            // how to open it.
                            System.Diagnostics.Process.Start(url);
                        }

                    }
                }

            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            //数据保存到二进制文件 及xlsx
            try
            {
                // The binary file goes to the executable's folder, while the xlsx name is relative
                // and so resolves against the current working directory.
                Write();
                SaveToExcel("ExportDataToExcel.xlsx");
            }
            catch (Exception)
            {
                MessageBox.Show("保存失败，请确定当前目录权限能正常创建文件（可以尝试用管理员权限打开 或者 把程序放C盘以外的盘符）", "提示");
                return;
            }
            //是否写入成功
            if (File.Exists(Application.StartupPath + "\\mygrid.bin"))
            {
                // Success is judged only by mygrid.bin existing after both calls returned without
                // an exception.
                MessageBox.Show("保存成功", "提示");
            }
            else
            {
                MessageBox.Show("保存失败，请确定当前目录权限能正常创建文件（可以尝试用管理员权限打开 或者 把程序放C盘以外的盘符）", "提示");

            }
        }

        private void btnUser_Save_Click(object sender, EventArgs e)
        {
            // Copies the text box rather than the grid, so it holds the last generated account or
            // any hand edit.
            Clipboard.SetDataObject(txtUsers.Text);
        }

        private void btnPWSave_Click(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(txtPasswords.Text);
        }

        /// <summary>
        /// Columns are named by HeaderText, so the delete column becomes a column titled " ", and
        /// header texts must stay distinct for DataTable to accept them. Every cell goes through
        /// Convert.ToString, so null cells become empty strings.
        /// </summary>
        public DataTable GetDgvToTable(DataGridView dgv)
        {
            DataTable dt = new DataTable();
            // 列强制转换
            for (int count = 0; count < dgv.Columns.Count; count++)
            {
                DataColumn dc = new DataColumn(dgv.Columns[count].HeaderText.ToString());
                dt.Columns.Add(dc);
            }

            // 循环行
            for (int count = 0; count < dgv.Rows.Count; count++)
            {
                DataRow dr = dt.NewRow();
                for (int countsub = 0; countsub < dgv.Columns.Count; countsub++)
                {
                    dr[countsub] = Convert.ToString(dgv.Rows[count].Cells[countsub].Value);
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }
        //利用组件MellaRio 库 需要引用组件dll  MellaRio
        private void SaveToExcel(string File)
        {
            //实例化一个Workbook的对象
            Workbook wk = new Workbook();
            //指定版本
            wk.Version = ExcelVersion.Version2007;
            //启用名为"Sheet1"的worksheet（工作表）
            Worksheet sheet = wk.Worksheets[0];

            // Inside this method, File names the string parameter and shadows System.IO.File. A
            // relative path resolves against the working directory.
            DataTable dataTable = GetDgvToTable(this.dgvHistory);
            sheet.InsertDataTable(dataTable, true, 1, 1);
            // 自动调整行高
            sheet.AllocatedRange.AutoFitRows();
            sheet.AllocatedRange.AutoFitColumns();

            wk.SaveToFile(File, ExcelVersion.Version2007);
        }

        private void btnSaveExcel_Click(object sender, EventArgs e)
        {
            // The suggested name is the fixed prefix plus today's date in yyyyMMdd form; the user
            // can change it in the dialog.
            string path = "账号密码" + "(" + System.DateTime.Now.ToString("yyyyMMdd") + ")";

            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.DefaultExt = "xlsx";
            saveFileDialog1.Filter = "xlsx文件|*.xlsx";
            saveFileDialog1.FileName = path + ".xlsx";
            // Cancelling leaves nothing written.
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            path = saveFileDialog1.FileName;

            // Only the xlsx is written here; mygrid.bin is untouched.
            SaveToExcel(path);
        }

        private void btnAddd_Click(object sender, EventArgs e)
        {
            // The new row carries only a timestamp and stays in memory until a save, where Write
            // stores its empty cells as null entries.
            int index = dgvHistory.Rows.Add();//添加一行 并返回当前行的索引
            //写入当前时间
            dgvHistory.Rows[index].Cells["CreateDate"].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            MessageBox.Show("新增成功，编辑完成记得点保存！", "提示");
        }

        /// <summary>
        /// The designer connects this handler to trackBar1's Scroll event; it keeps the length box
        /// in step with the bar, whose range is 5 to 20.
        /// </summary>
        private void trackBar1_Scroll_1(object sender, EventArgs e)
        {
            txtUserLen.Text = trackBar1.Value.ToString();
        }

        /// <summary>
        /// Same as above, for trackBar2 and the password length box.
        /// </summary>
        private void trackBar2_Scroll_1(object sender, EventArgs e)
        {
            txtPWLen.Text = trackBar2.Value.ToString();
        }
    }
}
