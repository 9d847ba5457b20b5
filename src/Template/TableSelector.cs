/*
 * A WinForms user control that lists the tables of the saved connection in a drop-down. Load lists
 * them once, and only when a data type has been saved; Refresh, or OK in frmDatabase, lists them
 * again and asks Biz to reread the database. Each listing builds a new ISQLFatory from
 * Const.ConfigDataType into the public sqlFatory field, so it follows settings saved in the
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CYRINO.VS2005AddIns.Template
{
    /// <summary>
    /// The table group of the template forms: a list of the tables of the saved connection, a
    /// Refresh button and a button that opens the connection dialog.
    /// </summary>
    public class TableSelector : UserControl
    {
        /// <summary>
        /// Created from the saved data type each time the tables are listed; null until then.
        /// </summary>
        public ISQLFatory sqlFatory;

        public TableSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns an empty string, never null, when nothing is chosen; frmFileTemplate tests
        /// Length == 0 for that.
        /// </summary>
        public string SelectedTable
        {
            get
            {
                if (this.cbTables.SelectedItem == null)
                {
                    return "";
                }
                return this.cbTables.SelectedItem.ToString();
            }
        }

        private void TableSelector_Load(object sender, EventArgs e)
        {
            // Nothing is listed until a connection has been saved for the solution.
            if (Const.ConfigDataType.Length > 0)
            {
                this.LoadTables(false);
            }
        }

        /// <summary>
        /// Biz keeps the list between calls, so only refresh asks the database again.
        /// </summary>
        private void LoadTables(bool refresh)
        {
            // The list is cleared before the try, so a failed listing leaves an empty drop-down
            // and shows the error.
            this.cbTables.Items.Clear();
            try
            {
                sqlFatory = DALFatory.CreateInstance(Const.ConfigDataType);
                foreach (string item in Biz.GetTableList(sqlFatory, refresh))
                {
                    this.cbTables.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.LoadTables(true);
        }

        private void btnDatabase_Click(object sender, EventArgs e)
        {
            using (frmDatabase frm = new frmDatabase())
            {
                // Cancel leaves the list as it is. OK means new settings were saved, so the tables
                // are read again from the database.
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    this.LoadTables(true);
                }
            }
        }

        #region 组件设计器生成的代码

        private IContainer components = null;

        private GroupBox gbTable;
        private ComboBox cbTables;
        private Button btnRefresh;
        private Button btnDatabase;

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
            this.gbTable = new GroupBox();
            this.cbTables = new ComboBox();
            this.btnRefresh = new Button();
            this.btnDatabase = new Button();
            this.gbTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbTable
            // 
            this.gbTable.Controls.Add(this.btnDatabase);
            this.gbTable.Controls.Add(this.btnRefresh);
            this.gbTable.Controls.Add(this.cbTables);
            this.gbTable.Dock = DockStyle.Fill;
            this.gbTable.Location = new Point(0, 0);
            this.gbTable.Name = "gbTable";
            this.gbTable.Size = new Size(411, 51);
            this.gbTable.TabIndex = 0;
            this.gbTable.TabStop = false;
            this.gbTable.Text = "Table";
            // 
            // cbTables
            // 
            this.cbTables.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbTables.FormattingEnabled = true;
            this.cbTables.Location = new Point(15, 20);
            this.cbTables.Name = "cbTables";
            this.cbTables.Size = new Size(180, 20);
            this.cbTables.TabIndex = 0;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new Point(199, 19);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new Size(60, 23);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // btnDatabase
            // 
            this.btnDatabase.Location = new Point(263, 19);
            this.btnDatabase.Name = "btnDatabase";
            this.btnDatabase.Size = new Size(75, 23);
            this.btnDatabase.TabIndex = 2;
            this.btnDatabase.Text = "Database...";
            this.btnDatabase.UseVisualStyleBackColor = true;
            this.btnDatabase.Click += new EventHandler(this.btnDatabase_Click);
            // 
            // TableSelector
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gbTable);
            this.Name = "TableSelector";
            this.Size = new Size(411, 51);
            this.Load += new EventHandler(this.TableSelector_Load);
            this.gbTable.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
