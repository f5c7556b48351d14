/*
 * Builds a password dialog whose OK and Cancel buttons end it with their DialogResult, also
 * reached by Enter and Escape through AcceptButton and CancelButton; the caller reads the text
 * from tboxPass, capped at Program.MaxPassLen characters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IDS;
using IDS.Translate;

namespace ScreenBlur
{
    /// <summary>
    /// The password dialog: the prompt, the password box, a button that hides or shows the typed
    /// text, and OK and Cancel.
    /// </summary>
    internal class FormPass : Form
    {
        internal TextBox tboxPass;
        internal Button btnHide;
        private Button btnOK;
        private Button btnCancel;
        private Label labPrompt;
        private TableLayoutPanel tablePass;

        internal FormPass(string prompt)
        {
            InitializeComponent();
            Font = Sett.Font;
            Text = Sett.Product;
            labPrompt.Text = prompt;
            Trans.Set(btnOK, btnCancel);
        }

        /// <summary>
        /// The typed text is hidden behind spaces (Str.SPC); a second click shows it again.
        /// </summary>
        private void BtnHide_Click(object sender, EventArgs e)
        {
            // The text starts visible ('\0'); each click swaps between that and masking every
            // character with Str.SPC.
            tboxPass.PasswordChar = tboxPass.PasswordChar == Str.SPC ? '\0' : Str.SPC;
            btnHide.Text = tboxPass.PasswordChar == Str.SPC ? "Show" : "Hide";
            // Focus returns to the box so typing goes on after the click.
            tboxPass.Focus();
        }

        private void InitializeComponent()
        {
            tablePass = new TableLayoutPanel();
            labPrompt = new Label();
            tboxPass = new TextBox();
            btnHide = new Button();
            btnOK = new Button();
            btnCancel = new Button();
            tablePass.SuspendLayout();
            SuspendLayout();
            // tablePass
            tablePass.AutoSize = true;
            tablePass.ColumnCount = 3;
            tablePass.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tablePass.ColumnStyles.Add(new ColumnStyle());
            tablePass.ColumnStyles.Add(new ColumnStyle());
            tablePass.Controls.Add(labPrompt, 0, 0);
            tablePass.Controls.Add(tboxPass, 0, 1);
            tablePass.Controls.Add(btnHide, 2, 1);
            tablePass.Controls.Add(btnOK, 1, 2);
            tablePass.Controls.Add(btnCancel, 2, 2);
            tablePass.SetColumnSpan(labPrompt, 3);
            tablePass.SetColumnSpan(tboxPass, 2);
            tablePass.Dock = DockStyle.Fill;
            tablePass.Padding = new Padding(10);
            tablePass.RowCount = 3;
            // labPrompt
            labPrompt.AutoSize = true;
            labPrompt.Margin = new Padding(3, 3, 3, 10);
            // tboxPass
            tboxPass.Dock = DockStyle.Fill;
            tboxPass.MaxLength = Program.MaxPassLen;
            tboxPass.Name = "tboxPass";
            // btnHide
            btnHide.AutoSize = true;
            btnHide.Name = "btnHide";
            btnHide.Text = "Hide";
            btnHide.Click += BtnHide_Click;
            // btnOK
            btnOK.AutoSize = true;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            // btnCancel
            btnCancel.AutoSize = true;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            // FormPass
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(420, 140);
            Controls.Add(tablePass);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "FormPass";
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            tablePass.ResumeLayout(false);
            tablePass.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
