namespace PasswordStorage
{
    partial class Frm_Mainform
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnCreate = new System.Windows.Forms.Button();
            this.dgvHistory = new System.Windows.Forms.DataGridView();
            this.gbUser = new System.Windows.Forms.GroupBox();
            this.cbUserLower = new System.Windows.Forms.CheckBox();
            this.cbUserUpper = new System.Windows.Forms.CheckBox();
            this.cbUsersNum = new System.Windows.Forms.CheckBox();
            this.txtUserLen = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.txtUsers = new System.Windows.Forms.TextBox();
            this.gbPassword = new System.Windows.Forms.GroupBox();
            this.cbPWSymbol = new System.Windows.Forms.CheckBox();
            this.cbPWLower = new System.Windows.Forms.CheckBox();
            this.cbPWUpper = new System.Windows.Forms.CheckBox();
            this.cbPWNum = new System.Windows.Forms.CheckBox();
            this.txtPWLen = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.trackBar2 = new System.Windows.Forms.TrackBar();
            this.txtPasswords = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.cbSave = new System.Windows.Forms.CheckBox();
            this.cbUser = new System.Windows.Forms.CheckBox();
            this.cbPassword = new System.Windows.Forms.CheckBox();
            this.btnUser_Save = new System.Windows.Forms.Button();
            this.btnPWSave = new System.Windows.Forms.Button();
            this.CreateDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.User = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Password = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WebSite = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Reamrk = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSaveExcel = new System.Windows.Forms.Button();
            this.btnAddd = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHistory)).BeginInit();
            this.gbUser.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.gbPassword.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(436, 140);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(83, 144);
            this.btnCreate.TabIndex = 2;
            this.btnCreate.Text = "生成";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // dgvHistory
            // 
            this.dgvHistory.AllowUserToAddRows = false;
            this.dgvHistory.AllowUserToDeleteRows = false;
            this.dgvHistory.AllowUserToResizeRows = false;
            this.dgvHistory.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvHistory.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dgvHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CreateDate,
            this.User,
            this.Password,
            this.WebSite,
            this.Reamrk});
            this.dgvHistory.Location = new System.Drawing.Point(561, 17);
            this.dgvHistory.Name = "dgvHistory";
            this.dgvHistory.RowTemplate.Height = 23;
            this.dgvHistory.Size = new System.Drawing.Size(674, 351);
            this.dgvHistory.TabIndex = 16;
            this.dgvHistory.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvHistory_CellContentClick);
            // 
            // gbUser
            // 
            this.gbUser.Controls.Add(this.btnUser_Save);
            this.gbUser.Controls.Add(this.cbUserLower);
            this.gbUser.Controls.Add(this.cbUserUpper);
            this.gbUser.Controls.Add(this.cbUsersNum);
            this.gbUser.Controls.Add(this.txtUserLen);
            this.gbUser.Controls.Add(this.label1);
            this.gbUser.Controls.Add(this.trackBar1);
            this.gbUser.Controls.Add(this.txtUsers);
            this.gbUser.Location = new System.Drawing.Point(15, 17);
            this.gbUser.Name = "gbUser";
            this.gbUser.Size = new System.Drawing.Size(388, 166);
            this.gbUser.TabIndex = 17;
            this.gbUser.TabStop = false;
            this.gbUser.Text = "账号生成";
            // 
            // cbUserLower
            // 
            this.cbUserLower.AutoSize = true;
            this.cbUserLower.Checked = true;
            this.cbUserLower.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUserLower.Location = new System.Drawing.Point(237, 20);
            this.cbUserLower.Name = "cbUserLower";
            this.cbUserLower.Size = new System.Drawing.Size(72, 16);
            this.cbUserLower.TabIndex = 18;
            this.cbUserLower.Text = "小写字母";
            this.cbUserLower.UseVisualStyleBackColor = true;
            // 
            // cbUserUpper
            // 
            this.cbUserUpper.AutoSize = true;
            this.cbUserUpper.Checked = true;
            this.cbUserUpper.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUserUpper.Location = new System.Drawing.Point(130, 20);
            this.cbUserUpper.Name = "cbUserUpper";
            this.cbUserUpper.Size = new System.Drawing.Size(72, 16);
            this.cbUserUpper.TabIndex = 17;
            this.cbUserUpper.Text = "大写字母";
            this.cbUserUpper.UseVisualStyleBackColor = true;
            // 
            // cbUsersNum
            // 
            this.cbUsersNum.AutoSize = true;
            this.cbUsersNum.Checked = true;
            this.cbUsersNum.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUsersNum.Location = new System.Drawing.Point(37, 20);
            this.cbUsersNum.Name = "cbUsersNum";
            this.cbUsersNum.Size = new System.Drawing.Size(48, 16);
            this.cbUsersNum.TabIndex = 16;
            this.cbUsersNum.Text = "数字";
            this.cbUsersNum.UseVisualStyleBackColor = true;
            // 
            // txtUserLen
            // 
            this.txtUserLen.Location = new System.Drawing.Point(200, 114);
            this.txtUserLen.Name = "txtUserLen";
            this.txtUserLen.Size = new System.Drawing.Size(63, 21);
            this.txtUserLen.TabIndex = 15;
            this.txtUserLen.Text = "10";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 123);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 14;
            this.label1.Text = "长度";
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(52, 112);
            this.trackBar1.Maximum = 20;
            this.trackBar1.Minimum = 5;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(142, 45);
            this.trackBar1.TabIndex = 13;
            this.trackBar1.Value = 10;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll_1);
            // 
            // txtUsers
            // 
            this.txtUsers.Location = new System.Drawing.Point(19, 54);
            this.txtUsers.Multiline = true;
            this.txtUsers.Name = "txtUsers";
            this.txtUsers.Size = new System.Drawing.Size(290, 37);
            this.txtUsers.TabIndex = 12;
            // 
            // gbPassword
            // 
            this.gbPassword.Controls.Add(this.btnPWSave);
            this.gbPassword.Controls.Add(this.cbPWSymbol);
            this.gbPassword.Controls.Add(this.cbPWLower);
            this.gbPassword.Controls.Add(this.cbPWUpper);
            this.gbPassword.Controls.Add(this.cbPWNum);
            this.gbPassword.Controls.Add(this.txtPWLen);
            this.gbPassword.Controls.Add(this.label2);
            this.gbPassword.Controls.Add(this.trackBar2);
            this.gbPassword.Controls.Add(this.txtPasswords);
            this.gbPassword.Location = new System.Drawing.Point(15, 208);
            this.gbPassword.Name = "gbPassword";
            this.gbPassword.Size = new System.Drawing.Size(388, 166);
            this.gbPassword.TabIndex = 18;
            this.gbPassword.TabStop = false;
            this.gbPassword.Text = "密码生成";
            // 
            // cbPWSymbol
            // 
            this.cbPWSymbol.AutoSize = true;
            this.cbPWSymbol.Checked = true;
            this.cbPWSymbol.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPWSymbol.Location = new System.Drawing.Point(278, 33);
            this.cbPWSymbol.Name = "cbPWSymbol";
            this.cbPWSymbol.Size = new System.Drawing.Size(72, 16);
            this.cbPWSymbol.TabIndex = 23;
            this.cbPWSymbol.Text = "常见符号";
            this.cbPWSymbol.UseVisualStyleBackColor = true;
            // 
            // cbPWLower
            // 
            this.cbPWLower.AutoSize = true;
            this.cbPWLower.Checked = true;
            this.cbPWLower.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPWLower.Location = new System.Drawing.Point(194, 33);
            this.cbPWLower.Name = "cbPWLower";
            this.cbPWLower.Size = new System.Drawing.Size(72, 16);
            this.cbPWLower.TabIndex = 22;
            this.cbPWLower.Text = "小写字母";
            this.cbPWLower.UseVisualStyleBackColor = true;
            // 
            // cbPWUpper
            // 
            this.cbPWUpper.AutoSize = true;
            this.cbPWUpper.Checked = true;
            this.cbPWUpper.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPWUpper.Location = new System.Drawing.Point(98, 33);
            this.cbPWUpper.Name = "cbPWUpper";
            this.cbPWUpper.Size = new System.Drawing.Size(72, 16);
            this.cbPWUpper.TabIndex = 21;
            this.cbPWUpper.Text = "大写字母";
            this.cbPWUpper.UseVisualStyleBackColor = true;
            // 
            // cbPWNum
            // 
            this.cbPWNum.AutoSize = true;
            this.cbPWNum.Checked = true;
            this.cbPWNum.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPWNum.Location = new System.Drawing.Point(21, 33);
            this.cbPWNum.Name = "cbPWNum";
            this.cbPWNum.Size = new System.Drawing.Size(48, 16);
            this.cbPWNum.TabIndex = 20;
            this.cbPWNum.Text = "数字";
            this.cbPWNum.UseVisualStyleBackColor = true;
            // 
            // txtPWLen
            // 
            this.txtPWLen.Location = new System.Drawing.Point(215, 117);
            this.txtPWLen.Name = "txtPWLen";
            this.txtPWLen.Size = new System.Drawing.Size(63, 21);
            this.txtPWLen.TabIndex = 19;
            this.txtPWLen.Text = "10";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(32, 126);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 18;
            this.label2.Text = "长度";
            // 
            // trackBar2
            // 
            this.trackBar2.Location = new System.Drawing.Point(67, 115);
            this.trackBar2.Maximum = 20;
            this.trackBar2.Minimum = 5;
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.Size = new System.Drawing.Size(142, 45);
            this.trackBar2.TabIndex = 17;
            this.trackBar2.Value = 10;
            this.trackBar2.Scroll += new System.EventHandler(this.trackBar2_Scroll_1);
            // 
            // txtPasswords
            // 
            this.txtPasswords.Location = new System.Drawing.Point(21, 74);
            this.txtPasswords.Multiline = true;
            this.txtPasswords.Name = "txtPasswords";
            this.txtPasswords.Size = new System.Drawing.Size(290, 37);
            this.txtPasswords.TabIndex = 16;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(797, 374);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(179, 63);
            this.btnSave.TabIndex = 19;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // cbSave
            // 
            this.cbSave.AutoSize = true;
            this.cbSave.Checked = true;
            this.cbSave.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSave.Location = new System.Drawing.Point(423, 103);
            this.cbSave.Name = "cbSave";
            this.cbSave.Size = new System.Drawing.Size(108, 16);
            this.cbSave.TabIndex = 20;
            this.cbSave.Text = "生成后自动保存";
            this.cbSave.UseVisualStyleBackColor = true;
            // 
            // cbUser
            // 
            this.cbUser.AutoSize = true;
            this.cbUser.Checked = true;
            this.cbUser.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUser.Location = new System.Drawing.Point(423, 37);
            this.cbUser.Name = "cbUser";
            this.cbUser.Size = new System.Drawing.Size(72, 16);
            this.cbUser.TabIndex = 21;
            this.cbUser.Text = "生成账号";
            this.cbUser.UseVisualStyleBackColor = true;
            // 
            // cbPassword
            // 
            this.cbPassword.AutoSize = true;
            this.cbPassword.Checked = true;
            this.cbPassword.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPassword.Location = new System.Drawing.Point(423, 71);
            this.cbPassword.Name = "cbPassword";
            this.cbPassword.Size = new System.Drawing.Size(72, 16);
            this.cbPassword.TabIndex = 22;
            this.cbPassword.Text = "生成密码";
            this.cbPassword.UseVisualStyleBackColor = true;
            // 
            // btnUser_Save
            // 
            this.btnUser_Save.Location = new System.Drawing.Point(324, 58);
            this.btnUser_Save.Name = "btnUser_Save";
            this.btnUser_Save.Size = new System.Drawing.Size(49, 28);
            this.btnUser_Save.TabIndex = 19;
            this.btnUser_Save.Text = "复制";
            this.btnUser_Save.UseVisualStyleBackColor = true;
            this.btnUser_Save.Click += new System.EventHandler(this.btnUser_Save_Click);
            // 
            // btnPWSave
            // 
            this.btnPWSave.Location = new System.Drawing.Point(324, 75);
            this.btnPWSave.Name = "btnPWSave";
            this.btnPWSave.Size = new System.Drawing.Size(49, 28);
            this.btnPWSave.TabIndex = 20;
            this.btnPWSave.Text = "复制";
            this.btnPWSave.UseVisualStyleBackColor = true;
            this.btnPWSave.Click += new System.EventHandler(this.btnPWSave_Click);
            // 
            // CreateDate
            // 
            this.CreateDate.FillWeight = 90F;
            this.CreateDate.HeaderText = "生成日期";
            this.CreateDate.Name = "CreateDate";
            this.CreateDate.ReadOnly = true;
            // 
            // User
            // 
            this.User.FillWeight = 70F;
            this.User.HeaderText = "账号";
            this.User.Name = "User";
            // 
            // Password
            // 
            this.Password.FillWeight = 70F;
            this.Password.HeaderText = "密码";
            this.Password.Name = "Password";
            // 
            // WebSite
            // 
            this.WebSite.FillWeight = 65F;
            this.WebSite.HeaderText = "对应网址";
            this.WebSite.Name = "WebSite";
            // 
            // Reamrk
            // 
            this.Reamrk.FillWeight = 95F;
            this.Reamrk.HeaderText = "备注";
            this.Reamrk.Name = "Reamrk";
            // 
            // btnSaveExcel
            // 
            this.btnSaveExcel.Location = new System.Drawing.Point(1001, 374);
            this.btnSaveExcel.Name = "btnSaveExcel";
            this.btnSaveExcel.Size = new System.Drawing.Size(179, 63);
            this.btnSaveExcel.TabIndex = 23;
            this.btnSaveExcel.Text = "另存为xlsx";
            this.btnSaveExcel.UseVisualStyleBackColor = true;
            this.btnSaveExcel.Click += new System.EventHandler(this.btnSaveExcel_Click);
            // 
            // btnAddd
            // 
            this.btnAddd.Location = new System.Drawing.Point(588, 375);
            this.btnAddd.Name = "btnAddd";
            this.btnAddd.Size = new System.Drawing.Size(179, 63);
            this.btnAddd.TabIndex = 24;
            this.btnAddd.Text = "新增一行空白";
            this.btnAddd.UseVisualStyleBackColor = true;
            this.btnAddd.Click += new System.EventHandler(this.btnAddd_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(62, 380);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(347, 12);
            this.label3.TabIndex = 25;
            this.label3.Text = "提示1：双击某一单元格或选中单元格后按下F2键可进入编辑状态";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(62, 428);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(143, 12);
            this.label4.TabIndex = 26;
            this.label4.Text = "提示3：回车可换到下一行";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(62, 404);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(317, 12);
            this.label5.TabIndex = 27;
            this.label5.Text = "提示2：单击想要复制的账号或密码 按下 ctrl+c 可以复制";
            // 
            // Frm_Mainform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1272, 450);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnAddd);
            this.Controls.Add(this.btnSaveExcel);
            this.Controls.Add(this.cbPassword);
            this.Controls.Add(this.cbUser);
            this.Controls.Add(this.cbSave);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.gbPassword);
            this.Controls.Add(this.gbUser);
            this.Controls.Add(this.dgvHistory);
            this.Controls.Add(this.btnCreate);
            this.Name = "Frm_Mainform";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "账号密码存储生成1.3      By：示例作者";
            this.Load += new System.EventHandler(this.Frm_Mainform_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvHistory)).EndInit();
            this.gbUser.ResumeLayout(false);
            this.gbUser.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.gbPassword.ResumeLayout(false);
            this.gbPassword.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.DataGridView dgvHistory;
        private System.Windows.Forms.GroupBox gbUser;
        private System.Windows.Forms.CheckBox cbUserLower;
        private System.Windows.Forms.CheckBox cbUserUpper;
        private System.Windows.Forms.CheckBox cbUsersNum;
        private System.Windows.Forms.TextBox txtUserLen;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.TextBox txtUsers;
        private System.Windows.Forms.GroupBox gbPassword;
        private System.Windows.Forms.CheckBox cbPWSymbol;
        private System.Windows.Forms.CheckBox cbPWLower;
        private System.Windows.Forms.CheckBox cbPWUpper;
        private System.Windows.Forms.CheckBox cbPWNum;
        private System.Windows.Forms.TextBox txtPWLen;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar trackBar2;
        private System.Windows.Forms.TextBox txtPasswords;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.CheckBox cbSave;
        private System.Windows.Forms.CheckBox cbUser;
        private System.Windows.Forms.CheckBox cbPassword;
        private System.Windows.Forms.Button btnUser_Save;
        private System.Windows.Forms.Button btnPWSave;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreateDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn User;
        private System.Windows.Forms.DataGridViewTextBoxColumn Password;
        private System.Windows.Forms.DataGridViewTextBoxColumn WebSite;
        private System.Windows.Forms.DataGridViewTextBoxColumn Reamrk;
        private System.Windows.Forms.Button btnSaveExcel;
        private System.Windows.Forms.Button btnAddd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
    }
}
