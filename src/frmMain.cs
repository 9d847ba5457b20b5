/*
 * A small standalone window whose two buttons share one click handler: each click attaches to a
 * running Visual Studio 2005 through COM and opens the matching template dialog modally with that
 * instance. Any failure on the way only shows its message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using CYRINO.VS2005AddIns.Template;

namespace CYRINO.VS2005AddIns
{
    /// <summary>
    /// Main window outside the IDE: each button attaches to the running Visual Studio 2005 and
    /// opens its template dialog with it.
    /// </summary>
    public class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws when no Visual Studio 2005 is running, or where there is no COM.
        /// </summary>
        private static EnvDTE80.DTE2 GetApplication()
        {
            // Config.Init finds the templates folder beside the program, as under Connect.
            Config.StartupPath = Application.StartupPath;
            // GetActiveObject looks the ProgID up in the COM running object table rather than
            // starting Visual Studio, and the cast gives the DTE2 view that the dialogs take.
            return (EnvDTE80.DTE2)Marshal.GetActiveObject("VisualStudio.DTE.8.0");
        }

        /// <summary>
        /// Both buttons: each opens its own dialog, as the add-in's commands do.
        /// </summary>
        private void btnTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                EnvDTE80.DTE2 application = GetApplication();
                // The sender picks the dialog: btnCodeTemplate gives frmCodeTemplate and any other
                // sender, here btnFileTemplate, gives frmFileTemplate. The using disposes the
                // dialog after ShowDialog returns, since a form shown modally is not disposed when
                // it closes.
                using (Form template = sender == this.btnCodeTemplate ? (Form)new frmCodeTemplate(application) : new frmFileTemplate(application))
                {
                    template.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region Windows 窗体设计器生成的代码

        private IContainer components = null;

        private Button btnCodeTemplate;
        private Button btnFileTemplate;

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
            this.btnCodeTemplate = new Button();
            this.btnFileTemplate = new Button();
            this.SuspendLayout();
            // 
            // btnCodeTemplate
            // 
            this.btnCodeTemplate.Location = new Point(12, 12);
            this.btnCodeTemplate.Name = "btnCodeTemplate";
            this.btnCodeTemplate.Size = new Size(120, 23);
            this.btnCodeTemplate.TabIndex = 0;
            this.btnCodeTemplate.Text = "Code Template";
            this.btnCodeTemplate.UseVisualStyleBackColor = true;
            this.btnCodeTemplate.Click += new EventHandler(this.btnTemplate_Click);
            // 
            // btnFileTemplate
            // 
            this.btnFileTemplate.Location = new Point(138, 12);
            this.btnFileTemplate.Name = "btnFileTemplate";
            this.btnFileTemplate.Size = new Size(120, 23);
            this.btnFileTemplate.TabIndex = 1;
            this.btnFileTemplate.Text = "File Template";
            this.btnFileTemplate.UseVisualStyleBackColor = true;
            this.btnFileTemplate.Click += new EventHandler(this.btnTemplate_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(270, 47);
            this.Controls.Add(this.btnCodeTemplate);
            this.Controls.Add(this.btnFileTemplate);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VS2005AddIns";
            this.ResumeLayout(false);
        }

        #endregion

    }
}
