/*
 * A resizable form that fills itself at construction with one file's text, shown read only in a
 * non-wrapping monospaced box and titled with the file's name.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CYRINO.VS2005AddIns.Template
{
    /// <summary>
    /// Shows the text of a template file, read only.
    /// </summary>
    public class frmViewTemplate : Form
    {
        public frmViewTemplate(string filename)
        {
            // InitializeComponent creates tbTemplate, so it has to run before the text is set
            // below.
            InitializeComponent();

            this.Text = filename;
            this.tbTemplate.Text = Utility.ReadFileByFullname(filename);
        }

        #region Windows 窗体设计器生成的代码

        private IContainer components = null;

        private TextBox tbTemplate;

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
            this.tbTemplate = new TextBox();
            this.SuspendLayout();
            // 
            // tbTemplate
            // 
            this.tbTemplate.Dock = DockStyle.Fill;
            this.tbTemplate.Font = new Font("Courier New", 9F);
            this.tbTemplate.Multiline = true;
            this.tbTemplate.Name = "tbTemplate";
            this.tbTemplate.ReadOnly = true;
            this.tbTemplate.ScrollBars = ScrollBars.Both;
            this.tbTemplate.TabIndex = 0;
            this.tbTemplate.WordWrap = false;
            // 
            // frmViewTemplate
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(600, 450);
            this.Controls.Add(this.tbTemplate);
            this.Name = "frmViewTemplate";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion

    }
}
