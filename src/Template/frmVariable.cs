/*
 * A dialog that lets the user edit the texts of a template's variables. Assigning Value builds one
 * label and text box row per XSLExtModel, 27 pixels apart, and keeps the boxes in textBoxes in the
 * same order as the list. OK copies each box back into ExtValue[1] of the matching model, so the
 * caller reads the edits through the list it passed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CYRINO.VS2005AddIns.Template.Model;

namespace CYRINO.VS2005AddIns.Template
{
    /// <summary>
    /// Asks for the text of each xsl:variable of a template before it is generated.
    /// </summary>
    public class frmVariable : Form
    {
        public frmVariable()
        {
            InitializeComponent();
        }

        private List<XSLExtModel> variables;
        /// <summary>
        /// Index i here matches index i of variables; the Value setter rebuilds both together.
        /// </summary>
        private List<TextBox> textBoxes = new List<TextBox>();

        /// <summary>
        /// Setting it adds one row of name and text a variable; OK writes the texts back into
        /// ExtValue[1] and leaves ExtValue[0], the element that is replaced later.
        /// </summary>
        public List<XSLExtModel> Value
        {
            get
            {
                return variables;
            }
            set
            {
                variables = value;
                this.pnlVariables.Controls.Clear();
                textBoxes.Clear();
                // Each ExtValue needs at least two items, since index 1 is read. For i = 2 the
                // label sits at y = 60 and the box at y = 57.
                for (int i = 0; i < variables.Count; i++)
                {
                    Label label = new Label();
                    label.AutoSize = true;
                    label.Location = new Point(3, 6 + i * 27);
                    label.Text = variables[i].ExtName;
                    TextBox textBox = new TextBox();
                    textBox.Location = new Point(120, 3 + i * 27);
                    textBox.Size = new Size(250, 21);
                    textBox.Text = variables[i].ExtValue[1];
                    this.pnlVariables.Controls.Add(label);
                    this.pnlVariables.Controls.Add(textBox);
                    textBoxes.Add(textBox);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < variables.Count; i++)
            {
                // The edits change the caller's own models in place, and the getter returns that
                // same list.
                variables[i].ExtValue[1] = textBoxes[i].Text;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel writes nothing back, so the models keep the values they had.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #region Windows 窗体设计器生成的代码

        private IContainer components = null;

        private Panel pnlVariables;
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
            this.pnlVariables = new Panel();
            this.lbSplit = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // pnlVariables
            // 
            this.pnlVariables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlVariables.AutoScroll = true;
            this.pnlVariables.Location = new Point(12, 12);
            this.pnlVariables.Name = "pnlVariables";
            this.pnlVariables.Size = new Size(390, 140);
            this.pnlVariables.TabIndex = 0;
            // 
            // lbSplit
            // 
            this.lbSplit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbSplit.BorderStyle = BorderStyle.Fixed3D;
            this.lbSplit.Location = new Point(1, 160);
            this.lbSplit.Name = "lbSplit";
            this.lbSplit.Size = new Size(412, 2);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(246, 172);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.Location = new Point(327, 172);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // frmVariable
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(414, 207);
            this.Controls.Add(this.pnlVariables);
            this.Controls.Add(this.lbSplit);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmVariable";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Variables";
            this.ResumeLayout(false);
        }

        #endregion

    }
}
