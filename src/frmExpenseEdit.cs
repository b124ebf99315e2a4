/*
 * Edits one expense in a dialog: date, optional code, vendor, category and payment method as
 * reusable choice lists, subtotal and tax with the total shown, the receipt file and notes. The
 * expense is untouched until SAVE, which needs a vendor, writes every field into Expense and
 * closes with OK; CANCEL closes without writing.
 */
using BusinessBook.Models;

namespace BusinessBook
{
    /// <summary>
    /// Expense is either the record passed in or a new one, and SAVE writes straight into that same
    /// object, so after OK the caller's own record already holds the edited values; after CANCEL it
    /// is unchanged.
    /// </summary>
    internal sealed class frmExpenseEdit : Form
    {
        internal ExpenseRecord Expense { get; }
        private readonly DateTimePicker dtpDate = new();
        private readonly TextBox txtCode = new(), txtReceipt = new(), txtNotes = new();
        private readonly ComboBox cboVendor = new(), cboCategory = new(), cboPayment = new();
        private readonly NumericUpDown nudSubtotal = new(), nudTax = new();
        private readonly Label lblTotal = new();
        /// <summary>
        /// One tooltip serves two uses: the hover hints on the three choice lists and the balloon
        /// that Save_Click shows when the vendor is blank.
        /// </summary>
        private readonly ToolTip tip = new();

        /// <summary>
        /// A null expense means a new record, and it also decides the window title and the heading
        /// text. Each of the three value lists fills one combo box.
        /// </summary>
        internal frmExpenseEdit(ExpenseRecord? expense, IEnumerable<string> vendors, IEnumerable<string> categories, IEnumerable<string> paymentMethods)
        {
            Expense = expense ?? new ExpenseRecord();
            Text = expense == null ? "New Expense" : "Edit Expense";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(650, 520);
            BackColor = Color.FromArgb(248, 240, 216);
            Font = new Font("Segoe UI", 9F);
            tip.IsBalloon = true;
            tip.ShowAlways = true;
            tip.AutoPopDelay = 9000;
            tip.InitialDelay = 350;
            tip.ToolTipTitle = AppBranding.ToolTipTitle;
            tip.ToolTipIcon = ToolTipIcon.Info;

            Controls.Add(new Label { AutoSize = true, Text = expense == null ? "NEW EXPENSE" : "EDIT EXPENSE", Font = new Font("Georgia", 17, FontStyle.Bold), ForeColor = Color.FromArgb(137, 67, 62), Location = new Point(25, 18) });
            Controls.Add(new Label { AutoSize = false, Size = new Size(585, 38), Text = "Record what the business spent. Nothing is saved until you press SAVE.", Font = new Font("Georgia", 9F, FontStyle.Italic), ForeColor = Color.FromArgb(94, 70, 42), Location = new Point(27, 53) });

            Controls.Add(MakeLabel("Date", 28, 108));
            // Every input starts at x 165, the same column that AddField, AddCombo and AddAmount
            // use, so the fields line up under one another.
            dtpDate.SetBounds(165, 105, 160, 25);
            dtpDate.Format = DateTimePickerFormat.Custom;
            dtpDate.CustomFormat = "MMM dd, yyyy";
            Controls.Add(dtpDate);
            AddField("Expense ID / Code", txtCode, 143, 160);
            AddCombo("Vendor *", cboVendor, 181, vendors);
            AddCombo("Category", cboCategory, 219, categories);
            AddCombo("Payment Method", cboPayment, 257, paymentMethods);
            AddAmount("Subtotal", nudSubtotal, 295);
            AddAmount("Tax", nudTax, 333);
            // The total sits on the Tax row, to the right of the 120-wide amount box. That box
            // ends at 165 + 120 = 285, which leaves a 15-pixel gap before x 300.
            lblTotal.SetBounds(300, 333, 250, 25);
            lblTotal.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            Controls.Add(lblTotal);
            // Both amounts refresh the same label, so the shown total follows a change to either
            // one.
            nudSubtotal.ValueChanged += (_, _) => ShowTotal();
            nudTax.ValueChanged += (_, _) => ShowTotal();

            AddField("Receipt File", txtReceipt, 371, 300);
            // The receipt box spans 165 to 465 (width 300), so this button at x 475 follows it
            // with a 10-pixel gap.
            var browse = new Button { Text = "BROWSE...", Location = new Point(475, 370), Size = new Size(90, 27), FlatStyle = FlatStyle.Flat };
            browse.Click += Browse_Click;
            Controls.Add(browse);

            Controls.Add(MakeLabel("Notes", 28, 412));
            txtNotes.SetBounds(165, 409, 400, 55);
            txtNotes.Multiline = true;
            txtNotes.ScrollBars = ScrollBars.Vertical;
            txtNotes.AcceptsReturn = true;
            Controls.Add(txtNotes);

            var save = new Button { Text = "SAVE", Size = new Size(105, 32), Location = new Point(345, 475), BackColor = Color.FromArgb(137, 67, 62), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            // CANCEL closes through its DialogResult with no handler. SAVE has no DialogResult
            // set, so Save_Click can refuse to close when the vendor is missing.
            var cancel = new Button { Text = "CANCEL", Size = new Size(105, 32), Location = new Point(460, 475), BackColor = Color.FromArgb(239, 227, 194), FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.Cancel };
            save.Click += Save_Click;
            Controls.Add(save);
            Controls.Add(cancel);
            // Enter runs Save_Click, vendor check included; inside Notes, AcceptsReturn makes
            // Enter add a line instead.
            AcceptButton = save;
            CancelButton = cancel;

            dtpDate.Value = Expense.ExpenseDate;
            txtCode.Text = Expense.ExpenseCode;
            cboVendor.Text = Expense.Vendor;
            cboCategory.Text = Expense.Category;
            cboPayment.Text = Expense.PaymentMethod;
            // Setting Value outside Minimum..Maximum would throw, so the stored amount is clamped
            // into 0..1,000,000 first. For example, a subtotal of -5 shows 0 and one of 2,500,000
            // shows 1,000,000, and SAVE writes the shown value back.
            nudSubtotal.Value = Math.Min(nudSubtotal.Maximum, Math.Max(0m, Expense.Subtotal));
            nudTax.Value = Math.Min(nudTax.Maximum, Math.Max(0m, Expense.Tax));
            txtReceipt.Text = Expense.ReceiptPath;
            txtNotes.Text = Expense.Notes;
            // This is called directly because assigning a Value equal to the current one, such as
            // 0 to a fresh box, raises no ValueChanged, and the label would otherwise stay empty.
            ShowTotal();
            cboVendor.Select();
        }

        private void ShowTotal()
        {
            // The total is computed from the two boxes rather than Expense.Total, since Expense is
            // not updated before SAVE. C2 formats with the current culture, so 100 and 13 show as
            // 113.00 with that culture's currency sign.
            lblTotal.Text = $"Total: {nudSubtotal.Value + nudTax.Value:C2}";
        }

        private static Label MakeLabel(string text, int x, int y) => new() { AutoSize = true, Text = text, Font = new Font("Segoe UI", 8.7F, FontStyle.Bold), ForeColor = Color.FromArgb(62, 48, 34), Location = new Point(x, y) };

        private void AddField(string caption, TextBox box, int y, int width)
        {
            Controls.Add(MakeLabel(caption, 28, y + 3));
            box.SetBounds(165, y, width, 25);
            Controls.Add(box);
        }

        private void AddCombo(string caption, ComboBox box, int y, IEnumerable<string> values)
        {
            Controls.Add(MakeLabel(caption, 28, y + 3));
            box.SetBounds(165, y, 240, 25);
            // DropDown lets a new choice be typed; it becomes reusable after SAVE.
            box.DropDownStyle = ComboBoxStyle.DropDown;
            // Blank and whitespace-only values are skipped; duplicates are not removed.
            foreach (string v in values.Where(v => !string.IsNullOrWhiteSpace(v))) box.Items.Add(v);
            Controls.Add(box);
            tip.SetToolTip(box, "Choose a value or type a new one.\r\nSaved values become reusable choices.");
        }

        private void AddAmount(string caption, NumericUpDown box, int y)
        {
            Controls.Add(MakeLabel(caption, 28, y + 3));
            box.SetBounds(165, y, 120, 25);
            box.DecimalPlaces = 2;
            // Minimum stays at the control's default of 0, so neither amount can be negative; two
            // decimal places hold cents.
            box.Maximum = 1000000;
            box.ThousandsSeparator = true;
            Controls.Add(box);
        }

        private void Browse_Click(object? sender, EventArgs e)
        {
            using OpenFileDialog dialog = new() { Title = "Choose Receipt File", Filter = "All Files|*.*", CheckFileExists = true };
            // Only the chosen path is put in the box; the file itself is not copied, and
            // cancelling the picker leaves the old path.
            if (dialog.ShowDialog(this) == DialogResult.OK) txtReceipt.Text = dialog.FileName;
        }

        private void Save_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(cboVendor.Text))
            {
                // The balloon appears 4 pixels below the combo box and stays for 7 seconds.
                tip.Show("An expense needs a vendor before it can be saved.\r\n\r\nEnter the vendor, then press SAVE again.", cboVendor, new Point(0, cboVendor.Height + 4), 7000);
                cboVendor.Focus();
                return;
            }
            // Date drops the time of day, so the stored date is at midnight.
            Expense.ExpenseDate = dtpDate.Value.Date;
            // Text fields are trimmed, so "  Acme " is saved as "Acme". Total is never set here,
            // since it is always derived from Subtotal and Tax.
            Expense.ExpenseCode = txtCode.Text.Trim();
            Expense.Vendor = cboVendor.Text.Trim();
            Expense.Category = cboCategory.Text.Trim();
            Expense.PaymentMethod = cboPayment.Text.Trim();
            Expense.Subtotal = nudSubtotal.Value;
            Expense.Tax = nudTax.Value;
            Expense.ReceiptPath = txtReceipt.Text.Trim();
            Expense.Notes = txtNotes.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
