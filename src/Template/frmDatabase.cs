/*
 * A modal dialog for the connection settings; Load fills the fields from Const, which rereads
 * config.ini. The List and OK buttons each build an ISQLFatory for the chosen data type through
 * DALFatory, and they stop after a prompt when none is made. OK calls CheckCanAccess with the
 * field values. It writes the five keys through IniHelper only when that returns true; otherwise
 * it shows the message and keeps the dialog open. A DialogResult of OK thus tells the caller, such
 * as TableSelector, that settings changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CYRINO.VS2005AddIns.Template
{
    /// <summary>
    /// Connection dialog: opens with the saved settings and saves them to the solution's
    /// config.ini only after the connection has been checked.
    /// </summary>
    public class frmDatabase : Form
    {
        public frmDatabase()
        {
            InitializeComponent();
        }

        private void frmDatabase_Load(object sender, EventArgs e)
        {
            // cbDataType is a DropDownList, so the saved text can only select one of its five
            // items; an empty or unknown value leaves no item selected.
            this.cbDataType.Text = Const.ConfigDataType;
            this.tbServer.Text = Const.ConfigServer;
            this.tbUserId.Text = Const.ConfigUserId;
            this.tbPassword.Text = Const.ConfigPassword;
            this.cbDatabase.Text = Const.ConfigDatabase;
        }

        private ISQLFatory GetSQLFatory()
        {
            // A null result is reported here, so each caller only has to return.
            ISQLFatory dal = DALFatory.CreateInstance(this.cbDataType.Text);
            if (dal == null)
            {
                MessageBox.Show("Please select a data type.");
                this.cbDataType.Focus();
            }
            return dal;
        }

        /// <summary>
        /// A null list with no message means the engine has no database list, as for the file
        /// databases; with a message the list could not be read.
        /// </summary>
        private void btnListDatabase_Click(object sender, EventArgs e)
        {
            ISQLFatory dal = this.GetSQLFatory();
            if (dal == null)
            {
                return;
            }

            string message = "";
            List<string> list = dal.GetDatabaseList(this.tbServer.Text, this.tbUserId.Text, this.tbPassword.Text, ref message);
            // Old items are removed before the null check, so a failed or list-less engine leaves
            // nothing to pick from.
            this.cbDatabase.Items.Clear();
            if (list == null)
            {
                if (message.Length > 0)
                {
                    MessageBox.Show(message);
                }
                return;
            }
            foreach (string item in list)
            {
                this.cbDatabase.Items.Add(item);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            ISQLFatory dal = this.GetSQLFatory();
            if (dal == null)
            {
                return;
            }

            string message = "";
            // The database in cbDatabase is passed as well, although the SQLite engine does not
            // use it.
            if (dal.CheckCanAccess(this.tbServer.Text, this.tbUserId.Text, this.tbPassword.Text, this.cbDatabase.Text, ref message))
            {
                // The dialog saves settings only after they pass the check. All five keys are
                // written, even empty ones such as user and password for a file database.
                IniHelper.Write("datatype", this.cbDataType.Text);
                IniHelper.Write("server", this.tbServer.Text);
                IniHelper.Write("userid", this.tbUserId.Text);
                IniHelper.Write("password", this.tbPassword.Text);
                IniHelper.Write("database", this.cbDatabase.Text);
                // Setting DialogResult before Close makes ShowDialog return OK to the caller.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show(message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #region Windows 窗体设计器生成的代码

        private IContainer components = null;

        private Label lbDataType;
        private ComboBox cbDataType;
        private Label lbServer;
        private TextBox tbServer;
        private Label lbUserId;
        private TextBox tbUserId;
        private Label lbPassword;
        private TextBox tbPassword;
        private Label lbDatabase;
        private ComboBox cbDatabase;
        private Button btnListDatabase;
        private Label lbSplit;
        private Button btnOK;
        private Button btnCancel;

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
            this.lbDataType = new Label();
            this.cbDataType = new ComboBox();
            this.lbServer = new Label();
            this.tbServer = new TextBox();
            this.lbUserId = new Label();
            this.tbUserId = new TextBox();
            this.lbPassword = new Label();
            this.tbPassword = new TextBox();
            this.lbDatabase = new Label();
            this.cbDatabase = new ComboBox();
            this.btnListDatabase = new Button();
            this.lbSplit = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lbDataType
            // 
            this.lbDataType.AutoSize = true;
            this.lbDataType.Location = new Point(12, 15);
            this.lbDataType.Name = "lbDataType";
            this.lbDataType.Text = "Data Type:";
            // 
            // cbDataType
            // 
            this.cbDataType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDataType.FormattingEnabled = true;
            this.cbDataType.Items.AddRange(new object[] { "Access", "MSSQL", "MySQL", "Oracle", "SQLite" });
            this.cbDataType.Location = new Point(90, 12);
            this.cbDataType.Name = "cbDataType";
            this.cbDataType.Size = new Size(200, 20);
            this.cbDataType.TabIndex = 0;
            // 
            // lbServer
            // 
            this.lbServer.AutoSize = true;
            this.lbServer.Location = new Point(12, 42);
            this.lbServer.Name = "lbServer";
            this.lbServer.Text = "Server:";
            // 
            // tbServer
            // 
            this.tbServer.Location = new Point(90, 39);
            this.tbServer.Name = "tbServer";
            this.tbServer.Size = new Size(270, 21);
            this.tbServer.TabIndex = 1;
            // 
            // lbUserId
            // 
            this.lbUserId.AutoSize = true;
            this.lbUserId.Location = new Point(12, 69);
            this.lbUserId.Name = "lbUserId";
            this.lbUserId.Text = "User ID:";
            // 
            // tbUserId
            // 
            this.tbUserId.Location = new Point(90, 66);
            this.tbUserId.Name = "tbUserId";
            this.tbUserId.Size = new Size(200, 21);
            this.tbUserId.TabIndex = 2;
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new Point(12, 96);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Text = "Password:";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new Point(90, 93);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new Size(200, 21);
            this.tbPassword.TabIndex = 3;
            // 
            // lbDatabase
            // 
            this.lbDatabase.AutoSize = true;
            this.lbDatabase.Location = new Point(12, 123);
            this.lbDatabase.Name = "lbDatabase";
            this.lbDatabase.Text = "Database:";
            // 
            // cbDatabase
            // 
            this.cbDatabase.FormattingEnabled = true;
            this.cbDatabase.Location = new Point(90, 120);
            this.cbDatabase.Name = "cbDatabase";
            this.cbDatabase.Size = new Size(200, 20);
            this.cbDatabase.TabIndex = 4;
            // 
            // btnListDatabase
            // 
            this.btnListDatabase.Location = new Point(294, 119);
            this.btnListDatabase.Name = "btnListDatabase";
            this.btnListDatabase.Size = new Size(66, 23);
            this.btnListDatabase.TabIndex = 5;
            this.btnListDatabase.Text = "List";
            this.btnListDatabase.UseVisualStyleBackColor = true;
            this.btnListDatabase.Click += new EventHandler(this.btnListDatabase_Click);
            // 
            // lbSplit
            // 
            this.lbSplit.BorderStyle = BorderStyle.Fixed3D;
            this.lbSplit.Location = new Point(1, 154);
            this.lbSplit.Name = "lbSplit";
            this.lbSplit.Size = new Size(372, 2);
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(204, 166);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(285, 166);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // frmDatabase
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(373, 201);
            this.Controls.Add(this.lbDataType);
            this.Controls.Add(this.cbDataType);
            this.Controls.Add(this.lbServer);
            this.Controls.Add(this.tbServer);
            this.Controls.Add(this.lbUserId);
            this.Controls.Add(this.tbUserId);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.lbDatabase);
            this.Controls.Add(this.cbDatabase);
            this.Controls.Add(this.btnListDatabase);
            this.Controls.Add(this.lbSplit);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDatabase";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Database";
            this.Load += new EventHandler(this.frmDatabase_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
