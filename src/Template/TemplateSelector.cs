/*
 * A row control for one template: a check box whose caption holds the template text, a text box
 * for the output location, and a picture that opens a folder browser. LocationPath turns the
 * stored text into a folder. The browse handler stores folders under Config.LocalPath as relative
 * text, so the two round-trip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CYRINO.VS2005AddIns.Template
{
    public class TemplateSelector : UserControl
    {
        public TemplateSelector()
        {
            InitializeComponent();
        }

        public bool CheckState
        {
            get
            {
                return this.cbIsChecked.Checked;
            }
            set
            {
                this.cbIsChecked.Checked = value;
            }
        }
        /// <summary>
        /// Gets and sets the check box caption. Its designer default is /DAL.xsl.
        /// </summary>
        public string NameText
        {
            get
            {
                return this.cbIsChecked.Text;
            }
            set
            {
                this.cbIsChecked.Text = value;
            }
        }
        public string LocationText
        {
            get
            {
                return this.tbLocation.Text;
            }
            set
            {
                this.tbLocation.Text = value;
            }
        }

        /// <summary>
        /// A location that is not an existing folder is resolved against Config.LocalPath. A
        /// leading slash or backslash is kept as is; otherwise "/" is inserted, so C:\t with tpl
        /// gives C:\t/tpl. frmFileTemplate writes into the same folder.
        /// </summary>
        public string LocationPath
        {
            get
            {
                string initialDirectory = Config.LocalPath;
                // Empty location text gives Config.LocalPath itself.
                if( this.LocationText.Length >0) {
                    if( Utility.CheckIsFolder(this.LocationText)) { //绝对
                        initialDirectory = this.LocationText;
                    } else {
                        if (this.LocationText.Substring(0, 1) != "/"
                            && this.LocationText.Substring(0, 1) != "\\")
                            initialDirectory = initialDirectory + "/" + this.LocationText;
                        else
                            initialDirectory += this.LocationText;
                    }
                }
                return initialDirectory;
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = this.LocationPath;
            dialog.ShowNewFolderButton = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // If the chosen path is LocalPath or a folder under it, LocalPath.Length characters
                // are removed from the front and the separator is kept. C:\t\x is stored as \x,
                // which LocationPath turns back into C:\t\x; C:\t2 is kept whole.
                if( (dialog.SelectedPath + System.IO.Path.DirectorySeparatorChar).StartsWith(Config.LocalPath + System.IO.Path.DirectorySeparatorChar) ) {
                    this.LocationText = dialog.SelectedPath.Substring(Config.LocalPath.Length);
                } else {
                    // A path outside LocalPath is stored in full. LocationPath uses it as is only
                    // while that folder exists; otherwise the text is appended to LocalPath.
                    this.LocationText = dialog.SelectedPath;
                }
            }
        }

        #region 组件设计器生成的代码

        private IContainer components = null;

        private CheckBox cbIsChecked;
        private TextBox tbLocation;
        private PictureBox pictureBox1;

        /// <summary>
        /// Disposes the designer container if one was created. The base class disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the check box, a 320-pixel location box and an 18-pixel browse picture on a 450
        /// by 25 row. The picture's image is loaded from this control's resources, and its Click is
        /// the only event wired.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TemplateSelector));
            this.cbIsChecked = new CheckBox();
            this.tbLocation = new TextBox();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // cbIsChecked
            // 
            this.cbIsChecked.AutoSize = true;
            this.cbIsChecked.Location = new Point(2, 4);
            this.cbIsChecked.Name = "cbIsChecked";
            this.cbIsChecked.Size = new Size(72, 16);
            this.cbIsChecked.TabIndex = 0;
            this.cbIsChecked.Text = "/DAL.xsl";
            this.cbIsChecked.UseVisualStyleBackColor = true;
            // 
            // tbLocation
            // 
            this.tbLocation.Location = new Point(109, 2);
            this.tbLocation.Name = "tbLocation";
            this.tbLocation.Size = new Size(320, 21);
            this.tbLocation.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = Cursors.Hand;
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(430, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(18, 18);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            // 
            // TemplateSelector
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.tbLocation);
            this.Controls.Add(this.cbIsChecked);
            this.Name = "TemplateSelector";
            this.Size = new Size(450, 25);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
