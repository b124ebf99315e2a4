/*
 * Edits one appointment in a dialog. The caller passes the record (or null for a new one), the
 * customers, past appointments and orders, and the reusable type, method and status choices. For a
 * new appointment, choosing a customer fills in blank fields from that customer's latest
 * appointment, latest order and customer record; an existing appointment shows its saved values
 * and is never prefilled. The record is untouched until SAVE, which checks the subject, writes
 * every field into Appointment and closes with DialogResult.OK, while CANCEL closes without
 * writing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BusinessBook.Models;

namespace BusinessBook
{
    internal sealed class frmAppointmentEdit : Form
    {
        /// <summary>
        /// The object being edited. When the caller passed a record, Save writes into that same
        /// instance; otherwise it writes into the new record created here.
        /// </summary>
        internal AppointmentRecord Appointment { get; }
        private readonly List<Customer> customers;
        private readonly ComboBox cboCustomer = new(), cboType = new(), cboMethod = new(), cboStatus = new();
        private readonly DateTimePicker dtpWhen = new();
        private readonly TextBox txtSubject = new(), txtNotes = new();
        private readonly ToolTip tip = new();
        /// <summary>
        /// The caller's sequences are copied into lists once here, so the prefill can search them
        /// many times without enumerating them again.
        /// </summary>
        private readonly List<AppointmentRecord> priorAppointments;
        private readonly List<BusinessOrder> priorOrders;
        /// <summary>
        /// True only when no record was passed in; prefill runs only when this is set.
        /// </summary>
        private readonly bool isNewAppointment;
        /// <summary>
        /// Re-entry guard held while prefill runs, so any nested selection change during it returns
        /// at once.
        /// </summary>
        private bool applyingCustomerDefaults;

        internal frmAppointmentEdit(AppointmentRecord item, IEnumerable<Customer> customerList, IEnumerable<AppointmentRecord> appointmentHistory, IEnumerable<BusinessOrder> orderHistory, IEnumerable<string> types, IEnumerable<string> methods, IEnumerable<string> statuses)
        {
            Appointment = item ?? new AppointmentRecord();
            customers = customerList.ToList();
            priorAppointments = appointmentHistory.ToList();
            priorOrders = orderHistory.ToList();
            isNewAppointment = item == null;
            Text = item == null ? "New Appointment" : "Edit Appointment";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(650, 485);
            BackColor = Color.FromArgb(248, 240, 216);
            Font = new Font("Segoe UI", 9f);
            tip.IsBalloon = true;
            tip.ShowAlways = true;
            tip.AutoPopDelay = 8000;
            tip.InitialDelay = 350;
            tip.ReshowDelay = 150;
            tip.ToolTipTitle = AppBranding.ToolTipTitle;
            tip.ToolTipIcon = ToolTipIcon.Info;
            Controls.Add(new Label { AutoSize = true, Text = item == null ? "NEW APPOINTMENT" : "EDIT APPOINTMENT", Font = new Font("Georgia", 17f, FontStyle.Bold), ForeColor = Color.FromArgb(48, 104, 105), Location = new Point(25, 18) });
            Controls.Add(new Label { AutoSize = false, Size = new Size(585, 38), Text = "Schedule a customer or business appointment. Nothing is saved until you press SAVE.", Font = new Font("Georgia", 9f, FontStyle.Italic), ForeColor = Color.FromArgb(94, 70, 42), Location = new Point(27, 54) });

            AddLabel("Customer", 28, 110);
            cboCustomer.SetBounds(165, 105, 220, 25);
            cboCustomer.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (var customer in customers) cboCustomer.Items.Add(customer);
            Controls.Add(cboCustomer);
            tip.SetToolTip(cboCustomer, "Choose a customer.\r\nThe book will reuse available saved details.");

            AddLabel("Date / Time *", 28, 150);
            dtpWhen.SetBounds(165, 145, 220, 25);
            dtpWhen.Format = DateTimePickerFormat.Custom;
            dtpWhen.CustomFormat = "MMM dd, yyyy   h:mm tt";
            Controls.Add(dtpWhen);
            tip.SetToolTip(dtpWhen, "Required. Choose when this appointment is due to happen.");

            AddCombo("Appointment Type", cboType, 28, 165, 185, 220, types, "Describe the kind of appointment.\r\nSaved values become reusable choices.");
            AddCombo("Location / Method", cboMethod, 28, 165, 225, 220, methods, "Enter where or how it will happen.\r\nSaved values become reusable choices.");
            AddCombo("Status", cboStatus, 28, 165, 265, 220, statuses, "Enter the current appointment status.\r\nSaved values become reusable choices.");

            AddLabel("Subject / Purpose *", 28, 310);
            txtSubject.SetBounds(165, 305, 430, 25);
            Controls.Add(txtSubject);
            tip.SetToolTip(txtSubject, "Required. Briefly describe the reason for this appointment.");

            AddLabel("Notes", 28, 350);
            txtNotes.SetBounds(165, 345, 430, 70);
            txtNotes.Multiline = true;
            txtNotes.ScrollBars = ScrollBars.Vertical;
            txtNotes.AcceptsReturn = true;
            Controls.Add(txtNotes);
            tip.SetToolTip(txtNotes, "Optional details, instructions, or reminders for this appointment.");

            var save = new Button { Text = "SAVE", Location = new Point(425, 435), Size = new Size(80, 30), BackColor = Color.FromArgb(48, 104, 105), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            var cancel = new Button { Text = "CANCEL", Location = new Point(515, 435), Size = new Size(80, 30), DialogResult = DialogResult.Cancel, FlatStyle = FlatStyle.Flat };
            save.Click += Save_Click;
            Controls.Add(save);
            Controls.Add(cancel);
            tip.SetToolTip(save, "Save this appointment to the business book.");
            tip.SetToolTip(cancel, "Exit this form without saving changes.");
            AcceptButton = save;
            CancelButton = cancel;

            // The handler is attached before saved values load. Selecting the saved customer below
            // raises this event, but prefill returns immediately because the appointment is not
            // new.
            cboCustomer.SelectedIndexChanged += (_, _) => ApplySelectedCustomerDefaults();

            if (item != null)
            {
                dtpWhen.Value = item.AppointmentDateTime;
                cboType.Text = item.AppointmentType;
                cboMethod.Text = item.LocationMethod;
                cboStatus.Text = item.Status;
                txtSubject.Text = item.Subject;
                txtNotes.Text = item.Notes;
                if (item.CustomerId.HasValue)
                {
                    // If the saved customer id is not in the list, the combo stays empty and SAVE
                    // will clear the appointment's customer link.
                    var c = customers.FirstOrDefault(x => x.Id == item.CustomerId.Value);
                    if (c != null) cboCustomer.SelectedItem = c;
                }
            }
            else
            {
                // With exactly one customer it is selected automatically, which raises
                // SelectedIndexChanged and runs the prefill. With zero or several customers, index
                // -1 leaves nothing selected.
                cboCustomer.SelectedIndex = cboCustomer.Items.Count == 1 ? 0 : -1;
                // This direct call covers the case where setting the index raised no change event;
                // with no selection it returns at once. A second run after the event touches only
                // fields that are still blank, apart from the date, which it sets to the same
                // value again.
                ApplySelectedCustomerDefaults();
                txtSubject.Select();
            }
        }

        /// <summary>
        /// Fills only blank fields, so text the user typed, or values prefilled from an earlier
        /// customer, survive a switch of customer. The date is the exception: it is replaced
        /// whenever the latest order has a required time in the future.
        /// </summary>
        private void ApplySelectedCustomerDefaults()
        {
            if (!isNewAppointment || applyingCustomerDefaults || cboCustomer.SelectedItem is not Customer customer) return;

            // Latest by appointment time; null when the customer has no appointments, which the ?.
            // checks below allow for.
            var lastAppointment = priorAppointments
                .Where(a => a.CustomerId == customer.Id)
                .OrderByDescending(a => a.AppointmentDateTime)
                .FirstOrDefault();

            // Orders are ranked by required time, falling back to order date when none is set. For
            // example, an order dated day 5 with no required time outranks one required on day 3.
            var lastOrder = priorOrders
                .Where(o => o.CustomerId == customer.Id)
                .OrderByDescending(o => o.RequiredDateTime ?? o.OrderDate)
                .FirstOrDefault();

            applyingCustomerDefaults = true;
            try
            {
                // Type comes from the latest appointment's type if set, then from the latest
                // order's type.
                if (string.IsNullOrWhiteSpace(cboType.Text))
                {
                    if (!string.IsNullOrWhiteSpace(lastAppointment?.AppointmentType))
                        cboType.Text = lastAppointment.AppointmentType;
                    else if (!string.IsNullOrWhiteSpace(lastOrder?.OrderType))
                        cboType.Text = lastOrder.OrderType;
                }

                // Method tries, in order, the latest appointment's method, the latest order's
                // fulfilment method, then the customer's preferred contact method.
                if (string.IsNullOrWhiteSpace(cboMethod.Text))
                {
                    if (!string.IsNullOrWhiteSpace(lastAppointment?.LocationMethod))
                        cboMethod.Text = lastAppointment.LocationMethod;
                    else if (!string.IsNullOrWhiteSpace(lastOrder?.FulfillmentMethod))
                        cboMethod.Text = lastOrder.FulfillmentMethod;
                    else if (!string.IsNullOrWhiteSpace(customer.PreferredContactMethod))
                        cboMethod.Text = customer.PreferredContactMethod;
                }

                // Status is taken only from a past appointment, never from an order.
                if (string.IsNullOrWhiteSpace(cboStatus.Text))
                {
                    if (!string.IsNullOrWhiteSpace(lastAppointment?.Status))
                        cboStatus.Text = lastAppointment.Status;
                }

                var requiredAt = lastOrder?.RequiredDateTime;
                // Only a future required time is used, so a past order never moves the picker
                // back. This runs even when a date was already chosen.
                if (requiredAt.HasValue && requiredAt.Value > DateTime.Now)
                    dtpWhen.Value = requiredAt.Value;

                if (string.IsNullOrWhiteSpace(txtSubject.Text))
                {
                    if (!string.IsNullOrWhiteSpace(lastOrder?.OrderType))
                        txtSubject.Text = lastOrder.OrderType;
                }

                if (string.IsNullOrWhiteSpace(txtNotes.Text))
                {
                    var notes = new List<string>();
                    if (!string.IsNullOrWhiteSpace(customer.Notes)) notes.Add("Customer: " + customer.Notes.Trim());
                    if (!string.IsNullOrWhiteSpace(lastOrder?.Notes)) notes.Add("Order: " + lastOrder.Notes.Trim());
                    // The parts are trimmed and separated by a blank line. For example, customer
                    // notes of " VIP " with no order notes give "Customer: VIP", and with neither
                    // set the box stays empty.
                    txtNotes.Text = string.Join(Environment.NewLine + Environment.NewLine, notes);
                }
            }
            finally
            {
                // Cleared in finally so that an exception during prefill cannot leave it switched
                // off for the rest of the form's life.
                applyingCustomerDefaults = false;
            }
        }

        private void AddLabel(string text, int x, int y)
        {
            Controls.Add(new Label
            {
                AutoSize = true,
                Text = text,
                Font = new Font("Segoe UI", 8.7f, FontStyle.Bold),
                ForeColor = Color.FromArgb(62, 48, 34),
                Location = new Point(x, y)
            });
        }

        private void AddCombo(string label, ComboBox box, int lx, int cx, int y, int width, IEnumerable<string> values, string help)
        {
            // The label is shifted 4 pixels down so that it lines up with the combo's text.
            AddLabel(label, lx, y + 4);
            box.SetBounds(cx, y, width, 25);
            // DropDown, unlike the customer combo's DropDownList, lets users type values that are
            // not in the list.
            box.DropDownStyle = ComboBoxStyle.DropDown;
            // Null or blank choices are left out of the list.
            foreach (var v in values.Where(v => !string.IsNullOrWhiteSpace(v))) box.Items.Add(v);
            Controls.Add(box);
            tip.SetToolTip(box, help);
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // Only the subject is checked; the date picker always holds a value and the combos may
            // be left blank.
            if (string.IsNullOrWhiteSpace(txtSubject.Text))
            {
                tip.Show("Enter the appointment purpose before SAVE.", txtSubject, new Point(0, txtSubject.Height + 3), 6000);
                txtSubject.Focus();
                return;
            }
            // With no customer selected, a null id and an empty name are stored.
            Appointment.CustomerId = (cboCustomer.SelectedItem as Customer)?.Id;
            Appointment.CustomerName = (cboCustomer.SelectedItem as Customer)?.FullName ?? string.Empty;
            Appointment.AppointmentDateTime = dtpWhen.Value;
            // Combo text is trimmed, so a typed value with stray spaces is saved without them.
            Appointment.AppointmentType = cboType.Text.Trim();
            Appointment.LocationMethod = cboMethod.Text.Trim();
            Appointment.Status = cboStatus.Text.Trim();
            Appointment.Subject = txtSubject.Text.Trim();
            Appointment.Notes = txtNotes.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
