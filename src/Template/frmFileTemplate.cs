/*
 * A form that generates several file templates in one pass against one table. Load adds one
 * TemplateSelector row per template that Biz.GetTemplateList returns, stacked by height, each with
 * the folder last saved for it. Generate walks the checked rows in panel order. For each row it
 * resolves the template text through Utility.GetExactlyTempalteText, reads its version, and runs
 * frmCodeTemplate.Generate with the shared TableSelector. It writes the result into the row's
 * folder under the SaveFilename the template gives, then saves that folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CYRINO.VS2005AddIns.Template
{
    /// <summary>
    /// File template form: one row a file template, each with the folder it is written to, and
    /// the table for "table" templates; every checked template is generated into its file.
    /// </summary>
    public class frmFileTemplate : Form
    {
        /// <summary>
        /// Config.Init runs here, as in frmCodeTemplate, because Load reads the Config paths.
        /// </summary>
        public frmFileTemplate(EnvDTE80.DTE2 application)
        {
            InitializeComponent();

            applicationDTE2 = application;
            Config.Init(application);
        }

        private EnvDTE80.DTE2 applicationDTE2;

        /// <summary>
        /// The location last used for each template is kept in the FileTemplate section of
        /// config.ini, under the template's name.
        /// </summary>
        private void frmFileTemplate_Load(object sender, EventArgs e)
        {
            this.pnlTemplates.Controls.Clear();

            try
            {
                List<string> list = Biz.GetTemplateList(Config.SystemConfigTemplateFilePath, Config.LocalConfigTemplateFilePath);
                for (int i = 0; i < list.Count; i++)
                {
                    TemplateSelector selector = new TemplateSelector();
                    selector.NameText = list[i];
                    selector.LocationText = IniHelper.Read("FileTemplate", list[i]);
                    // The Panel has no layout of its own, so rows are placed by index times
                    // height; with a 30-pixel row, the third row (i = 2) sits at y = 60.
                    selector.Location = new Point(0, i * selector.Height);
                    this.pnlTemplates.Controls.Add(selector);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnGenerate_Click(object sender, EventArgs e)
        {
            int count = 0;
            try
            {
                // Controls are visited in the order Load added them. Each is cast to
                // TemplateSelector, which holds because Load adds nothing else to the panel.
                foreach (TemplateSelector selector in this.pnlTemplates.Controls)
                {
                    if (!selector.CheckState)
                    {
                        continue;
                    }
                    count++;

                    string xslfile = selector.NameText;
                    // The name is passed by ref, and the call may change it. Messages and the
                    // saved key use the selector's own NameText.
                    string xsltext = Utility.GetExactlyTempalteText(Config.SystemConfigTemplateFilePath, Config.LocalConfigTemplateFilePath, ref xslfile);
                    string version = Biz.GetXSLVersion(xsltext);
                    // Only "table" templates need a selected table; other versions run with none.
                    if (version == "table" && this.ucTableSelector1.SelectedTable.Length == 0)
                    {
                        MessageBox.Show("Please select a table.");
                        this.ucTableSelector1.Focus();
                        return;
                    }

                    string saveFilename;
                    string result = frmCodeTemplate.Generate(xsltext, version, this.ucTableSelector1, out saveFilename);
                    // A null result stops the whole pass with no message here. Files already
                    // written for earlier rows stay on disk.
                    if (result == null)
                    {
                        return;
                    }
                    // SaveFilename comes out of the template, so a template that does not set it
                    // cannot be written as a file.
                    if (saveFilename.Length == 0)
                    {
                        MessageBox.Show("Please set SaveFilename in " + selector.NameText + ".");
                        return;
                    }

                    // If saveFilename is a rooted path, Path.Combine returns it alone and the
                    // row's folder is ignored.
                    Utility.WriteFileByFullname(Path.Combine(selector.LocationPath, saveFilename), result);
                    IniHelper.Write("FileTemplate", selector.NameText, selector.LocationText);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the pass and the form stays open; earlier rows stay written,
                // with their folders saved.
                MessageBox.Show(ex.Message);
                return;
            }

            // count rises only for checked rows, so zero means none was checked. The form closes
            // only after every checked row was written.
            if (count == 0)
            {
                MessageBox.Show("Please select a template.");
                return;
            }
            this.Close();
        }

        #region Windows 窗体设计器生成的代码

        private IContainer components = null;

        private GroupBox gbTemplates;
        private Panel pnlTemplates;
        private TableSelector ucTableSelector1;
        private Label lbSplit;
        private Button btnGenerate;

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
            this.gbTemplates = new GroupBox();
            this.pnlTemplates = new Panel();
            this.ucTableSelector1 = new TableSelector();
            this.lbSplit = new Label();
            this.btnGenerate = new Button();
            this.gbTemplates.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbTemplates
            // 
            this.gbTemplates.Controls.Add(this.pnlTemplates);
            this.gbTemplates.Location = new Point(12, 12);
            this.gbTemplates.Name = "gbTemplates";
            this.gbTemplates.Size = new Size(474, 150);
            this.gbTemplates.TabIndex = 0;
            this.gbTemplates.TabStop = false;
            this.gbTemplates.Text = "Templates";
            // 
            // pnlTemplates
            // 
            this.pnlTemplates.AutoScroll = true;
            this.pnlTemplates.Dock = DockStyle.Fill;
            this.pnlTemplates.Name = "pnlTemplates";
            this.pnlTemplates.TabIndex = 0;
            // 
            // ucTableSelector1
            // 
            this.ucTableSelector1.Location = new Point(12, 168);
            this.ucTableSelector1.Name = "ucTableSelector1";
            this.ucTableSelector1.Size = new Size(411, 51);
            this.ucTableSelector1.TabIndex = 1;
            // 
            // lbSplit
            // 
            this.lbSplit.BorderStyle = BorderStyle.Fixed3D;
            this.lbSplit.Location = new Point(1, 230);
            this.lbSplit.Name = "lbSplit";
            this.lbSplit.Size = new Size(496, 2);
            // 
            // btnGenerate
            // 
            this.btnGenerate.Location = new Point(411, 242);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Size = new Size(75, 23);
            this.btnGenerate.TabIndex = 2;
            this.btnGenerate.Text = "Generate";
            this.btnGenerate.UseVisualStyleBackColor = true;
            this.btnGenerate.Click += new EventHandler(this.btnGenerate_Click);
            // 
            // frmFileTemplate
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(498, 277);
            this.Controls.Add(this.gbTemplates);
            this.Controls.Add(this.ucTableSelector1);
            this.Controls.Add(this.lbSplit);
            this.Controls.Add(this.btnGenerate);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFileTemplate";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "File Template";
            this.Load += new EventHandler(this.frmFileTemplate_Load);
            this.gbTemplates.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
