/*
 * A dialog that lists code templates and lets the user pick one, plus a table for templates whose
 * version is "table". It then runs the template and inserts the output into the DTE's active
 * document. Choosing a template stores its text, file name and version in fields that the View and
 * Generate buttons read later. The DTE constructor stores the application and initialises Config,
 * and the insertion step needs both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CYRINO.VS2005AddIns.Template.Model;


namespace CYRINO.VS2005AddIns.Template
{
    public class frmCodeTemplate : Form
    {
        public frmCodeTemplate()
        {
            InitializeComponent();
        }

        public frmCodeTemplate(EnvDTE80.DTE2 application)
        {
            InitializeComponent();

            applicationDTE2 = application;
            Config.Init(application);
        }

        /// <summary>
        /// The table selector stays disabled until a template with version "table" is chosen.
        /// </summary>
        private void frmCodeTemplate_Load(object sender, EventArgs e)
        {
            this.ucTableSelector1.Enabled = false;

            this.LoadTemplates();
            this.SetButtonState();
        }

        private EnvDTE80.DTE2 applicationDTE2;
        private string version;
        private string xslfile;
        private string xsltext;

        /// <summary>
        /// Templates come from both the system and local template folders. When exactly one is
        /// found it is selected, which raises SelectedIndexChanged and loads it. A load error is
        /// shown in full, and the list may then be empty or partial.
        /// </summary>
        private void LoadTemplates()
        {
            this.cbTemplates.Items.Clear();

            try
            {
                List<string> list = Biz.GetTemplateList(Config.SystemConfigTemplateCodePath, Config.LocalConfigTemplateCodePath);
                foreach (string item in list)
                {
                    this.cbTemplates.Items.Add(item);
                }
                if (list.Count == 1)
                {
                    this.cbTemplates.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            Utility.SetComboBoxWidth(this.cbTemplates, 120);
            this.ResizeControlsPosition();
        }

        private void ResizeControlsPosition()
        {
            // Keeps the View button two pixels to the right of the combo box after its width
            // changes.
            this.btnViewTemplate.Left = this.cbTemplates.Left + this.cbTemplates.Width + 2;
        }
        private void SetButtonState()
        {
            if (this.cbTemplates.SelectedItem == null)
            {
                this.btnViewTemplate.Enabled = false;
            }
            else
            {
                this.btnViewTemplate.Enabled = true;
            }
        }

        private void cbTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            // xslfile is passed by ref and may be replaced, so the View button opens the name left
            // in xslfile rather than the list entry.
            xslfile = cbTemplates.SelectedItem.ToString();
            xsltext = Utility.GetExactlyTempalteText(Config.SystemConfigTemplateCodePath, Config.LocalConfigTemplateCodePath, ref xslfile);
            version = Biz.GetXSLVersion(xsltext);
            // Only the exact version "table" enables table selection. Any other value, including
            // null, runs the template without a table.
            if (version == "table")
            {
                this.ucTableSelector1.Enabled = true;
            }
            else
            {
                this.ucTableSelector1.Enabled = false;
            }
            this.SetButtonState();
        }

        private void btnViewTemplate_Click(object sender, EventArgs e)
        {
            using (frmViewTemplate frm = new frmViewTemplate(xslfile))
            {
                frm.ShowDialog();
            }
            
        }

        private void btnGenerate_Click(object sender, EventArgs e)
        {
            if (xsltext == null || xsltext.Length == 0)
            {
                MessageBox.Show("Please select a template.");
                cbTemplates.Focus();
                return;
            }

            if (version == "table")
            {
                if (this.ucTableSelector1.SelectedTable.Length == 0)
                {
                    MessageBox.Show("Please select a table.");
                    this.ucTableSelector1.Focus();
                    return;
                }
            }

            try
            {
                string saveFilename;
                // A null result means the variable dialog was cancelled, so the form stays open
                // and nothing is inserted. saveFilename is not used here.
                string result = Generate(xsltext, version, this.ucTableSelector1, out saveFilename);
                if (result == null)
                    return;

                // The output goes through an edit point at the selection's active point. Errors
                // from generation or insertion are shown as messages and leave the form open.
                EnvDTE.TextSelection selection = (EnvDTE.TextSelection)applicationDTE2.ActiveDocument.Selection;
                selection.ActivePoint.CreateEditPoint().Insert(result);

                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs a template as both template forms do: asks for its variables, then transforms it
        /// over the selected table or over none. Returns null when the variable dialog is
        /// cancelled; saveFilename is what the template's SaveFilename parameter gives.
        /// </summary>
        internal static string Generate(string xsltext, string version, TableSelector tableSelector, out string saveFilename)
        {
            // An out parameter must be assigned on every path, including the early return on
            // cancel.
            saveFilename = "";
            // Variables are written into this copy of the template text before the param and
            // select lists are read, so those lists see the substituted text and the next run asks
            // for them again. Cancelling the variable dialog stops without inserting anything.
            List<XSLExtModel> listVariables = Biz.GetXSLVariableList(xsltext);
            if (listVariables.Count > 0)
            {
                using (frmVariable frm = new frmVariable())
                {
                    frm.Value = listVariables;
                    frm.ShowDialog();
                    if (frm.DialogResult == DialogResult.OK)
                    {
                        listVariables = frm.Value;
                        Biz.SetXSLVariableToText(ref xsltext, listVariables);
                    }
                    else
                        return null;
                }
            }

            List<XSLExtModel> listParams = Biz.GetXSLParamList(xsltext);
            List<XSLExtModel> listSelects = Biz.GetXSLSelectList(xsltext);

            string result = "";
            if (version == "table")
            {
                // Columns are read through the selector's own sqlFatory for the table it reports
                // as selected.
                string tablename = tableSelector.SelectedTable;
                ISQLFatory dal = tableSelector.sqlFatory;
                List<ColumnModel> listColumn = Biz.GetColumnList(dal, tablename);
                result = Biz.TransformTable(tablename, listColumn, xsltext, listVariables, listParams, listSelects);
            }
            else
            {
                result = Biz.TransformCustom(xsltext, listVariables, listParams, listSelects);
            }

            // The save name is computed from the final variable list and the param list, after the
            // substitution above.
            saveFilename = Biz.GetSaveFilename(listVariables, listParams);
            return result;
        }

        #region Windows 窗体设计器生成的代码

        private IContainer components = null;

        private ComboBox cbTemplates;
        private Label lbSplit;
        private Button btnGenerate;
        private GroupBox gbTemplate;
        private Button btnViewTemplate;
        private TableSelector ucTableSelector1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the template group, the table selector, a separator line and the Generate button
        /// in a fixed 435 by 185 dialog without maximize or minimize. The template box is a
        /// drop-down list, so only listed templates can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbTemplates = new ComboBox();
            this.lbSplit = new Label();
            this.btnGenerate = new Button();
            this.gbTemplate = new GroupBox();
            this.btnViewTemplate = new Button();
            this.ucTableSelector1 = new TableSelector();
            this.gbTemplate.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbTemplates
            // 
            this.cbTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbTemplates.FormattingEnabled = true;
            this.cbTemplates.Location = new Point(15, 20);
            this.cbTemplates.Name = "cbTemplates";
            this.cbTemplates.Size = new Size(120, 20);
            this.cbTemplates.TabIndex = 4;
            this.cbTemplates.SelectedIndexChanged += new EventHandler(this.cbTemplates_SelectedIndexChanged);
            // 
            // lbSplit
            // 
            this.lbSplit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbSplit.BorderStyle = BorderStyle.Fixed3D;
            this.lbSplit.Location = new Point(1, 134);
            this.lbSplit.Name = "lbSplit";
            this.lbSplit.Size = new Size(434, 2);
            this.lbSplit.TabIndex = 6;
            // 
            // btnGenerate
            // 
            this.btnGenerate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnGenerate.Location = new Point(348, 150);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Size = new Size(75, 23);
            this.btnGenerate.TabIndex = 7;
            this.btnGenerate.Text = "Generate";
            this.btnGenerate.UseVisualStyleBackColor = true;
            this.btnGenerate.Click += new EventHandler(this.btnGenerate_Click);
            // 
            // gbTemplate
            // 
            this.gbTemplate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbTemplate.Controls.Add(this.btnViewTemplate);
            this.gbTemplate.Controls.Add(this.cbTemplates);
            this.gbTemplate.Location = new Point(12, 12);
            this.gbTemplate.Name = "gbTemplate";
            this.gbTemplate.Size = new Size(411, 51);
            this.gbTemplate.TabIndex = 8;
            this.gbTemplate.TabStop = false;
            this.gbTemplate.Text = "Template";
            // 
            // btnViewTemplate
            // 
            this.btnViewTemplate.Location = new Point(139, 19);
            this.btnViewTemplate.Name = "btnViewTemplate";
            this.btnViewTemplate.Size = new Size(50, 23);
            this.btnViewTemplate.TabIndex = 10;
            this.btnViewTemplate.Text = "View";
            this.btnViewTemplate.UseVisualStyleBackColor = true;
            this.btnViewTemplate.Click += new EventHandler(this.btnViewTemplate_Click);
            // 
            // ucTableSelector1
            // 
            this.ucTableSelector1.Location = new Point(12, 69);
            this.ucTableSelector1.Name = "ucTableSelector1";
            this.ucTableSelector1.Size = new Size(411, 51);
            this.ucTableSelector1.TabIndex = 12;
            // 
            // frmCodeTemplate
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(435, 185);
            this.Controls.Add(this.gbTemplate);
            this.Controls.Add(this.btnGenerate);
            this.Controls.Add(this.ucTableSelector1);
            this.Controls.Add(this.lbSplit);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCodeTemplate";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Code Template";
            this.Load += new EventHandler(this.frmCodeTemplate_Load);
            this.gbTemplate.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
