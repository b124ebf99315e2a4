/*
 * Edits one order in a dialog: the customer, the dates, the four reusable choices (order type,
 * pickup / delivery, order status and payment status), the lines chosen from the available menu
 * items, the tax and the notes. A line's total is its quantity times its unit price, rounded to
 * cents, the subtotal is the sum of the lines and the total adds the tax. The order is untouched
 * until SAVE, which needs a customer and at least one line, writes every field into Order and
 * closes with OK; CANCEL closes without writing.
 */
using BusinessBook.Models;

namespace BusinessBook
{
    internal sealed class frmOrderEdit : Form
    {
        /// <summary>
        /// The order passed in, or a new one; SAVE writes into this instance.
        /// </summary>
        internal BusinessOrder Order { get; }
        private readonly ComboBox cboCustomer = new(), cboType = new(), cboFulfillment = new(), cboStatus = new(), cboPayment = new(), cboProduct = new();
        private readonly DateTimePicker dtpOrderDate = new(), dtpRequired = new();
        private readonly CheckBox chkRequired = new();
        private readonly NumericUpDown nudQuantity = new(), nudUnitPrice = new(), nudTax = new();
        private readonly DataGridView dgvLines = new();
        private readonly Label lblTotals = new();
        private readonly TextBox txtNotes = new();
        private readonly ToolTip tip = new();
        /// <summary>
        /// The lines being edited; they replace Order.Items only on SAVE.
        /// </summary>
        private readonly List<BusinessOrderItem> lines;

        /// <summary>
        /// Each list fills the matching choice control. The customers sequence is enumerated twice,
        /// once to fill the box and again to select the order's customer.
        /// </summary>
        internal frmOrderEdit(BusinessOrder? order, IEnumerable<Customer> customers, IEnumerable<MenuProduct> menuItems, IEnumerable<string> orderTypes, IEnumerable<string> fulfillmentMethods, IEnumerable<string> orderStatuses, IEnumerable<string> paymentStatuses)
        {
            Order = order ?? new BusinessOrder();
            // Each item is copied into a new BusinessOrderItem, so ADD and REMOVE change only
            // these copies. CANCEL therefore leaves Order.Items as it was.
            lines = Order.Items.Select(i => new BusinessOrderItem { MenuItemId = i.MenuItemId, ProductCode = i.ProductCode, ProductName = i.ProductName, Quantity = i.Quantity, UnitPrice = i.UnitPrice, LineTotal = i.LineTotal, ImagePath = i.ImagePath, Notes = i.Notes }).ToList();
            Text = order == null ? "New Order" : "Edit Order";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(690, 640);
            BackColor = Color.FromArgb(248, 240, 216);
            Font = new Font("Segoe UI", 9f);
            tip.IsBalloon = true;
            tip.ShowAlways = true;
            tip.AutoPopDelay = 8000;
            tip.InitialDelay = 350;
            tip.ToolTipTitle = AppBranding.ToolTipTitle;
            tip.ToolTipIcon = ToolTipIcon.Info;
            // When editing, the heading also shows the order's code.
            Controls.Add(new Label { AutoSize = true, Text = order == null ? "NEW ORDER" : "EDIT ORDER " + order.OrderCode, Font = new Font("Georgia", 17f, FontStyle.Bold), ForeColor = Color.FromArgb(151, 78, 55), Location = new Point(25, 18) });
            Controls.Add(new Label { AutoSize = false, Size = new Size(630, 22), Text = "Choose the customer and the items ordered. Nothing is saved until you press SAVE.", Font = new Font("Georgia", 9f, FontStyle.Italic), ForeColor = Color.FromArgb(94, 70, 42), Location = new Point(27, 54) });

            AddLabel("Customer *", 28, 90);
            cboCustomer.SetBounds(165, 86, 220, 25);
            cboCustomer.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (Customer customer in customers) cboCustomer.Items.Add(customer);
            Controls.Add(cboCustomer);

            AddLabel("Order Date", 400, 90);
            dtpOrderDate.SetBounds(485, 86, 180, 25);
            dtpOrderDate.Format = DateTimePickerFormat.Custom;
            dtpOrderDate.CustomFormat = "MMM dd, yyyy   h:mm tt";
            Controls.Add(dtpOrderDate);

            chkRequired.Text = "Required";
            chkRequired.Font = new Font("Segoe UI", 8.7f, FontStyle.Bold);
            chkRequired.SetBounds(26, 124, 130, 22);
            Controls.Add(chkRequired);
            dtpRequired.SetBounds(165, 122, 220, 25);
            dtpRequired.Format = DateTimePickerFormat.Custom;
            dtpRequired.CustomFormat = "MMM dd, yyyy   h:mm tt";
            Controls.Add(dtpRequired);
            // CheckedChanged fires only on a change, so the picker's starting enabled state is set
            // separately once the order's values are loaded.
            chkRequired.CheckedChanged += (_, _) => dtpRequired.Enabled = chkRequired.Checked;
            tip.SetToolTip(chkRequired, "Tick to give the date and time the order is needed.");

            // The arguments are the label x, the box x and the row y. The label is drawn four
            // pixels lower to line up with the box.
            AddCombo("Order Type", cboType, 28, 165, 158, orderTypes);
            AddCombo("Pickup / Delivery", cboFulfillment, 400, 515, 158, fulfillmentMethods);
            AddCombo("Order Status", cboStatus, 28, 165, 194, orderStatuses);
            AddCombo("Payment Status", cboPayment, 400, 515, 194, paymentStatuses);

            AddLabel("Item", 28, 240);
            cboProduct.SetBounds(165, 236, 220, 25);
            cboProduct.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (MenuProduct product in menuItems) cboProduct.Items.Add(product);
            Controls.Add(cboProduct);
            // Picking an item fills in its menu price, which can still be edited before ADD. The
            // price is capped at the box's Maximum because setting a NumericUpDown value above
            // Maximum throws; for example, 1,500,000 becomes 1,000,000. No selection gives 0.
            cboProduct.SelectedIndexChanged += (_, _) => nudUnitPrice.Value = Math.Min(nudUnitPrice.Maximum, (cboProduct.SelectedItem as MenuProduct)?.Price ?? 0m);
            AddLabel("Qty", 395, 240);
            nudQuantity.SetBounds(425, 236, 60, 25);
            // Quantities may be fractional, such as 1.5, up to 100,000.
            nudQuantity.DecimalPlaces = 2;
            nudQuantity.Maximum = 100000;
            nudQuantity.Value = 1;
            Controls.Add(nudQuantity);
            AddLabel("Price", 492, 240);
            nudUnitPrice.SetBounds(530, 236, 80, 25);
            nudUnitPrice.DecimalPlaces = 2;
            nudUnitPrice.Maximum = 1000000;
            Controls.Add(nudUnitPrice);
            var addLine = new Button { Text = "ADD", Location = new Point(617, 235), Size = new Size(50, 27), FlatStyle = FlatStyle.Flat };
            addLine.Click += (_, _) => AddLine();
            Controls.Add(addLine);

            dgvLines.SetBounds(165, 270, 445, 140);
            // The grid only displays data: ShowLines rebuilds it from lines, one row per line in
            // list order, and RemoveLine relies on that order.
            dgvLines.ReadOnly = true;
            dgvLines.AllowUserToAddRows = false;
            dgvLines.AllowUserToDeleteRows = false;
            dgvLines.MultiSelect = false;
            dgvLines.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvLines.RowHeadersVisible = false;
            dgvLines.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvLines.BackgroundColor = Color.FromArgb(252, 247, 231);
            dgvLines.Columns.Add("Item", "Item");
            dgvLines.Columns.Add("Qty", "Qty");
            dgvLines.Columns.Add("Price", "Price");
            dgvLines.Columns.Add("Total", "Total");
            // The other columns keep the default weight of 100, so the item name gets the widest
            // share of the grid.
            dgvLines.Columns[0].FillWeight = 180f;
            Controls.Add(dgvLines);
            var removeLine = new Button { Text = "REMOVE", Location = new Point(617, 270), Size = new Size(50, 27), FlatStyle = FlatStyle.Flat, Font = new Font("Segoe UI", 6.5f) };
            removeLine.Click += (_, _) => RemoveLine();
            Controls.Add(removeLine);

            AddLabel("Tax", 28, 424);
            nudTax.SetBounds(165, 420, 110, 25);
            nudTax.DecimalPlaces = 2;
            nudTax.Maximum = 1000000;
            Controls.Add(nudTax);
            // Changing the tax refreshes the totals straight away, without waiting for a line
            // change.
            nudTax.ValueChanged += (_, _) => ShowTotals();
            lblTotals.SetBounds(290, 420, 320, 25);
            lblTotals.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
            lblTotals.ForeColor = Color.FromArgb(62, 48, 34);
            Controls.Add(lblTotals);

            AddLabel("Notes", 28, 462);
            txtNotes.SetBounds(165, 458, 445, 110);
            txtNotes.Multiline = true;
            txtNotes.ScrollBars = ScrollBars.Vertical;
            txtNotes.AcceptsReturn = true;
            Controls.Add(txtNotes);

            var save = new Button { Text = "SAVE", Location = new Point(440, 590), Size = new Size(80, 30), BackColor = Color.FromArgb(151, 78, 55), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            var cancel = new Button { Text = "CANCEL", Location = new Point(530, 590), Size = new Size(80, 30), DialogResult = DialogResult.Cancel, FlatStyle = FlatStyle.Flat };
            save.Click += Save_Click;
            Controls.Add(save);
            Controls.Add(cancel);
            AcceptButton = save;
            CancelButton = cancel;

            dtpOrderDate.Value = Order.OrderDate;
            chkRequired.Checked = Order.RequiredDateTime.HasValue;
            dtpRequired.Enabled = chkRequired.Checked;
            // Without a stored required time the picker keeps its own starting value, and SAVE
            // ignores it unless the box is ticked.
            if (Order.RequiredDateTime.HasValue) dtpRequired.Value = Order.RequiredDateTime.Value;
            cboType.Text = Order.OrderType;
            cboFulfillment.Text = Order.FulfillmentMethod;
            // A new order starts at the first status and payment choice, "New" and "Pending" as
            // seeded.
            cboStatus.Text = order == null && cboStatus.Items.Count > 0 ? (string)cboStatus.Items[0] : Order.OrderStatus;
            // Same rule as the status above, applied to the first payment choice.
            cboPayment.Text = order == null && cboPayment.Items.Count > 0 ? (string)cboPayment.Items[0] : Order.PaymentStatus;
            // Tax is clamped into the box's range of 0 to 1,000,000, because setting a value
            // outside it throws; a stored tax of -5 shows as 0.
            nudTax.Value = Math.Min(nudTax.Maximum, Math.Max(0m, Order.Tax));
            txtNotes.Text = Order.Notes;
            // If no customer has the order's CustomerId, nothing is selected and SAVE will ask for
            // one.
            cboCustomer.SelectedItem = customers.FirstOrDefault(c => c.Id == Order.CustomerId);
            // Fills the grid from the copied lines and writes the initial totals.
            ShowLines();
        }

        /// <summary>
        /// Recomputed on every read from the stored line totals, which are already rounded to
        /// cents.
        /// </summary>
        private decimal Subtotal => lines.Sum(l => l.LineTotal);

        private void AddLine()
        {
            // The price may be zero, but an item must be chosen and the quantity must be above
            // zero.
            if (cboProduct.SelectedItem is not MenuProduct product || nudQuantity.Value <= 0)
            {
                tip.Show("Choose an item and a quantity, then press ADD.", cboProduct, new Point(0, cboProduct.Height + 3), 6000);
                return;
            }
            // The unit price comes from the box, so an edited price is used. The total is rounded
            // to cents with halves going up: 1.5 × 2.99 = 4.485 gives 4.49.
            lines.Add(new BusinessOrderItem { MenuItemId = product.Id, ProductCode = product.ProductCode, ProductName = product.ItemName, ImagePath = product.ImagePath, Quantity = nudQuantity.Value, UnitPrice = nudUnitPrice.Value, LineTotal = Math.Round(nudQuantity.Value * nudUnitPrice.Value, 2, MidpointRounding.AwayFromZero) });
            ShowLines();
        }

        private void RemoveLine()
        {
            if (dgvLines.SelectedRows.Count == 0) return;
            // The selected row's index is used as the position in lines, since ShowLines adds rows
            // in list order.
            lines.RemoveAt(dgvLines.SelectedRows[0].Index);
            ShowLines();
        }

        private void ShowLines()
        {
            dgvLines.Rows.Clear();
            foreach (BusinessOrderItem line in lines)
            {
                // "0.##" drops trailing zeros, so 2.00 shows as 2 and 1.50 as 1.5. C2 formats
                // money in the current culture.
                dgvLines.Rows.Add(line.ProductName, line.Quantity.ToString("0.##"), line.UnitPrice.ToString("C2"), line.LineTotal.ToString("C2"));
            }
            ShowTotals();
        }

        private void ShowTotals()
        {
            // For example, lines of 4.49 and 10.00 with 1.20 tax show a subtotal of 14.49 and a
            // total of 15.69.
            lblTotals.Text = $"Subtotal: {Subtotal:C2}     TOTAL: {Subtotal + nudTax.Value:C2}";
        }

        private void AddLabel(string text, int x, int y)
        {
            Controls.Add(new Label { AutoSize = true, Text = text, Font = new Font("Segoe UI", 8.7f, FontStyle.Bold), ForeColor = Color.FromArgb(62, 48, 34), Location = new Point(x, y) });
        }

        private void AddCombo(string label, ComboBox box, int lx, int cx, int y, IEnumerable<string> values)
        {
            AddLabel(label, lx, y + 4);
            box.SetBounds(cx, y, 150, 25);
            // DropDown lets a new choice be typed; it becomes reusable after SAVE.
            box.DropDownStyle = ComboBoxStyle.DropDown;
            // Blank values are skipped so they never appear as choices.
            foreach (string v in values.Where(v => !string.IsNullOrWhiteSpace(v))) box.Items.Add(v);
            Controls.Add(box);
            tip.SetToolTip(box, "Choose a value or type a new one.\r\nSaved values become reusable choices.");
        }

        private void Save_Click(object? sender, EventArgs e)
        {
            // The pattern match both checks for a selection and gives the chosen customer for
            // writing below.
            if (cboCustomer.SelectedItem is not Customer customer)
            {
                tip.Show("Choose the customer for this order before SAVE.", cboCustomer, new Point(0, cboCustomer.Height + 3), 6000);
                cboCustomer.Focus();
                return;
            }
            if (lines.Count == 0)
            {
                tip.Show("Add at least one item to the order before SAVE.", cboProduct, new Point(0, cboProduct.Height + 3), 6000);
                cboProduct.Focus();
                return;
            }
            Order.CustomerId = customer.Id;
            Order.CustomerName = customer.FullName;
            // Unlike a note's date, the order date keeps its time of day.
            Order.OrderDate = dtpOrderDate.Value;
            // An unticked box stores no required time, whatever the picker shows.
            Order.RequiredDateTime = chkRequired.Checked ? dtpRequired.Value : null;
            Order.OrderType = cboType.Text.Trim();
            Order.FulfillmentMethod = cboFulfillment.Text.Trim();
            Order.OrderStatus = cboStatus.Text.Trim();
            // A finished order keeps its first completion time; a reopened one loses it.
            Order.CompletedDateTime = BusinessStatusRules.IsOrderFinished(Order) ? Order.CompletedDateTime ?? DateTime.Now : null;
            Order.PaymentStatus = cboPayment.Text.Trim();
            // The edited list itself becomes the order's items; no further copy is made.
            Order.Items = lines;
            Order.Subtotal = Subtotal;
            Order.Tax = nudTax.Value;
            // The total is the subtotal plus tax, the same sum the totals label shows.
            Order.Total = Subtotal + nudTax.Value;
            Order.Notes = txtNotes.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
