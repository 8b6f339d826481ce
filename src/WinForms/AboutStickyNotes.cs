/*
 * Shows a small fixed dialog with the program's product name and version, closed by its OK button
 * or Enter.
 */
using System;
using System.Windows.Forms;

namespace StickyNotes
{
    public class AboutStickyNotes : Form
    {
        private Label lblProduct;
        private Button btnOK;

        public AboutStickyNotes()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblProduct = new Label();
            btnOK = new Button();
            SuspendLayout();
            // 
            // lblProduct
            // 
            lblProduct.AutoSize = true;
            lblProduct.Location = new System.Drawing.Point(12, 15);
            lblProduct.Name = "lblProduct";
            lblProduct.Text = Application.ProductName + " " + Application.ProductVersion;
            // 
            // btnOK
            // 
            btnOK.Location = new System.Drawing.Point(137, 45);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 0;
            btnOK.Text = "OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // AboutStickyNotes
            // 
            AcceptButton = btnOK;
            ClientSize = new System.Drawing.Size(224, 80);
            Controls.Add(lblProduct);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutStickyNotes";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "About Sticky Notes";
            ResumeLayout(false);
            PerformLayout();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
