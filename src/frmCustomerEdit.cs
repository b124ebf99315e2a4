/*
 * Shows a modal form that creates or edits one Customer. Passing null starts a new record; passing
 * an existing customer fills the fields from it and later writes back into that same object. The
 * caller also supplies the customer-type and contact-method lists, which fill two editable
 * drop-downs. Nothing is written to CustomerRecord until Save passes its name check; then every
 * field is trimmed and copied in, and the form closes with OK. Cancel only reads from the passed
 * customer, so it stays unchanged.
 */
using BusinessBook.Models;

namespace BusinessBook
{
    internal sealed class frmCustomerEdit : Form
    {
        /// <summary>
        /// Either the customer passed in or a fresh one; Save writes into this object, so an edited
        /// customer is changed in place rather than copied.
        /// </summary>
        internal Customer CustomerRecord { get; }

        private readonly TextBox txtFullName = new();
        private readonly TextBox txtCompany = new();
        private readonly TextBox txtStreet = new();
        private readonly TextBox txtUnit = new();
        private readonly TextBox txtCity = new();
        private readonly TextBox txtProvince = new();
        private readonly TextBox txtPostal = new();
        private readonly TextBox txtCountry = new();
        private readonly TextBox txtPrimaryPhone = new();
        private readonly TextBox txtAlternatePhone = new();
        private readonly TextBox txtEmail = new();
        private readonly ComboBox cboCustomerType = new();
        private readonly ComboBox cboContactMethod = new();
        private readonly TextBox txtNotes = new();
        private readonly CheckBox chkActive = new();
        private readonly Button btnSave = new();
        private readonly Button btnCancel = new();
        private readonly ToolTip helpTip = new();

        internal frmCustomerEdit(Customer customer, IEnumerable<string> customerTypes, IEnumerable<string> contactMethods)
        {
            // A null argument yields a new Customer here. The window text, heading, Active check
            // state and LoadCustomer call below all test the original argument, not
            // CustomerRecord.
            CustomerRecord = customer ?? new Customer();
            Text = customer == null ? "New Customer" : "Edit Customer";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(670, 610);
            BackColor = Color.FromArgb(248, 240, 216);
            Font = new Font("Segoe UI", 9F);
            helpTip.IsBalloon = true;
            helpTip.ShowAlways = true;
            helpTip.AutoPopDelay = 9000;
            helpTip.InitialDelay = 350;
            helpTip.ToolTipTitle = AppBranding.ToolTipTitle;
            helpTip.ToolTipIcon = ToolTipIcon.Info;

            var title = new Label
            {
                AutoSize = true,
                Text = customer == null ? "NEW CUSTOMER" : "EDIT CUSTOMER",
                Font = new Font("Georgia", 17F, FontStyle.Bold),
                ForeColor = Color.FromArgb(42,91,47),
                Location = new Point(25,18)
            };
            Controls.Add(title);

            var subtitle = new Label
            {
                AutoSize = false,
                Size = new Size(610, 38),
                Text = "Enter only the information you want to keep. Nothing is saved until you press SAVE.",
                Font = new Font("Georgia", 9F, FontStyle.Italic),
                ForeColor = Color.FromArgb(94, 70, 42),
                Location = new Point(27, 53)
            };
            Controls.Add(subtitle);

            // Two-column grid: labels sit at x1/x2 and inputs at c1/c2, with rows 34 px apart
            // starting at y 102. Five row steps put the email row at 102 + 5 × 34 = 272 and the
            // combo row at 306.
            int x1 = 28, c1=165, x2=355, c2=470, y=102, h=34;
            AddField("Full Name *", txtFullName, x1, c1, y, 160);
            AddField("Company", txtCompany, x2, c2, y, 165); y += h;
            AddField("Street Address", txtStreet, x1, c1, y, 160);
            AddField("Apt / Unit", txtUnit, x2, c2, y, 165); y += h;
            AddField("City", txtCity, x1, c1, y, 160);
            AddField("Province / State", txtProvince, x2, c2, y, 165); y += h;
            AddField("Postal / ZIP", txtPostal, x1, c1, y, 160);
            AddField("Country", txtCountry, x2, c2, y, 165); y += h;
            AddField("Primary Phone", txtPrimaryPhone, x1, c1, y, 160);
            AddField("Alternate Phone", txtAlternatePhone, x2, c2, y, 165); y += h;
            // Email spans both columns at 470 px wide.
            AddField("Email", txtEmail, x1, c1, y, 470); y += h;
            AddComboField("Customer Type", cboCustomerType, x1, c1, y, 160, customerTypes);
            // The extra 5 px leaves a gap, so the notes box starts at y 345 while its label sits
            // at 347.
            AddComboField("Preferred Contact", cboContactMethod, x2, c2, y, 165, contactMethods); y += h + 5;

            var notesLabel = MakeLabel("Notes / Preferences", x1, y+2);
            Controls.Add(notesLabel);
            txtNotes.Location = new Point(c1, y);
            txtNotes.Size = new Size(470, 115);
            txtNotes.Multiline = true;
            txtNotes.ScrollBars = ScrollBars.Vertical;
            txtNotes.AcceptsReturn = true;
            Controls.Add(txtNotes);
            helpTip.SetToolTip(txtNotes, "Optional free-form notes or customer preferences.\r\nYou may leave this blank.");
            // Steps past the 115 px notes box plus a margin, which puts the Active check box at y
            // 475.
            y += 130;

            chkActive.Text = "Active customer";
            chkActive.AutoSize = true;
            chkActive.Location = new Point(c1, y);
            // A new customer starts active; for an existing one this value is set again by
            // LoadCustomer.
            chkActive.Checked = customer?.IsActive ?? true;
            Controls.Add(chkActive);
            helpTip.SetToolTip(chkActive, "Clear this later if you want to keep the customer record\r\nwithout showing it in the Active customer filter.");

            btnSave.Text = "SAVE";
            btnSave.Size = new Size(105,32);
            btnSave.Location = new Point(430, 558);
            btnSave.BackColor = Color.FromArgb(42,91,47); btnSave.ForeColor=Color.White; btnSave.FlatStyle=FlatStyle.Flat;
            btnSave.Click += btnSave_Click;
            Controls.Add(btnSave);

            btnCancel.Text = "CANCEL";
            btnCancel.Size = new Size(105,32);
            btnCancel.Location = new Point(545, 558);
            btnCancel.BackColor = Color.FromArgb(239, 227, 194); btnCancel.ForeColor=Color.FromArgb(65,52,36); btnCancel.FlatStyle=FlatStyle.Flat;
            btnCancel.DialogResult=DialogResult.Cancel;
            Controls.Add(btnCancel);

            AcceptButton = btnSave;
            CancelButton = btnCancel;
            // Fields are filled only when editing; for a new customer every box stays empty.
            if (customer != null) LoadCustomer(customer);
            // Puts the caret in the name box, the one field Save requires.
            txtFullName.Select();
        }

        private void AddField(string caption, TextBox box, int labelX, int controlX, int y, int width)
        {
            // The label is placed 3 px below the input's top edge.
            Controls.Add(MakeLabel(caption, labelX, y + 3));
            box.Location = new Point(controlX, y);
            box.Size = new Size(width, 25);
            Controls.Add(box);
        }

        private void AddComboField(string caption, ComboBox box, int labelX, int controlX, int y, int width, IEnumerable<string> values)
        {
            Controls.Add(MakeLabel(caption, labelX, y + 3));
            box.Location = new Point(controlX, y);
            box.Size = new Size(width, 25);
            // DropDown style lets the user type a value that is not in the list; Save reads Text,
            // so typed and picked values are treated alike.
            box.DropDownStyle = ComboBoxStyle.DropDown;
            // Blank or whitespace-only entries are skipped, and duplicates are added as they come.
            foreach (var value in values.Where(v => !string.IsNullOrWhiteSpace(v))) box.Items.Add(value);
            Controls.Add(box);
            helpTip.SetToolTip(box, "This is a user-controlled field.\r\nExisting choices come from the book's list manager.\r\nYou may also type a value while building the database.");
        }

        private static Label MakeLabel(string text, int x, int y)
        {
            return new Label { AutoSize=true, Text=text, Font=new Font("Segoe UI", 8.7F, FontStyle.Bold), ForeColor=Color.FromArgb(62,48,34), Location=new Point(x,y) };
        }

        /// <summary>
        /// Copies each property into its control; the combo boxes receive the value as Text, so a
        /// value missing from their lists still shows.
        /// </summary>
        private void LoadCustomer(Customer customer)
        {
            txtFullName.Text = customer.FullName;
            txtCompany.Text = customer.CompanyOrganization;
            txtStreet.Text = customer.StreetAddress;
            txtUnit.Text = customer.AptUnit;
            txtCity.Text = customer.City;
            txtProvince.Text = customer.ProvinceState;
            txtPostal.Text = customer.PostalZip;
            txtCountry.Text = customer.Country;
            txtPrimaryPhone.Text = customer.PrimaryPhone;
            txtAlternatePhone.Text = customer.AlternatePhone;
            txtEmail.Text = customer.Email;
            cboCustomerType.Text = customer.CustomerType;
            cboContactMethod.Text = customer.PreferredContactMethod;
            txtNotes.Text = customer.Notes;
            chkActive.Checked = customer.IsActive;
        }

        /// <summary>
        /// Only the full name is required; the other fields may all be empty.
        /// </summary>
        private void btnSave_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtFullName.Text))
            {
                // Shows the warning as a balloon just below the name box for 7 seconds, then
                // returns without touching CustomerRecord, so a failed save changes nothing.
                helpTip.Show("A customer needs a name before the record can be saved.\r\n\r\nEnter the customer's name, then press SAVE again.", txtFullName, new Point(0, txtFullName.Height + 4), 7000);
                txtFullName.Focus();
                return;
            }

            // Every text value is trimmed before it is stored, so " x " is saved as "x" and an
            // empty optional field is saved as an empty string.
            CustomerRecord.FullName = txtFullName.Text.Trim();
            CustomerRecord.CompanyOrganization = txtCompany.Text.Trim();
            CustomerRecord.StreetAddress = txtStreet.Text.Trim();
            CustomerRecord.AptUnit = txtUnit.Text.Trim();
            CustomerRecord.City = txtCity.Text.Trim();
            CustomerRecord.ProvinceState = txtProvince.Text.Trim();
            CustomerRecord.PostalZip = txtPostal.Text.Trim();
            CustomerRecord.Country = txtCountry.Text.Trim();
            CustomerRecord.PrimaryPhone = txtPrimaryPhone.Text.Trim();
            CustomerRecord.AlternatePhone = txtAlternatePhone.Text.Trim();
            CustomerRecord.Email = txtEmail.Text.Trim();
            CustomerRecord.CustomerType = cboCustomerType.Text.Trim();
            CustomerRecord.PreferredContactMethod = cboContactMethod.Text.Trim();
            CustomerRecord.Notes = txtNotes.Text.Trim();
            CustomerRecord.IsActive = chkActive.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
