/*
 * Runs the customer page of the main form. Customers are read from _databaseManager into a
 * read-only grid with single-row selection, and each row keeps the database id in its Tag. The
 * SelectionChanged handler wired in ConfigureCustomersGrid fills the detail card from the selected
 * row, so any reload or reselection also refreshes the card. Edit and delete both read the
 * selected id, fetch the record again and then reload the grid, while a record that can no longer
 * be found just causes a reload. The filter buttons reload the grid under the chosen filter, and
 * the card lists the customer's orders with their figures. The rest wraps tooltip text, including
 * a tooltip placed by hand inside the form.
 */
using BusinessBook.Data;
using BusinessBook.Models;
using Microsoft.Data.Sqlite;

namespace BusinessBook;

public partial class frmMain
{
    /// <summary>
    /// One of ALL, ACTIVE and RECENT; the page opens on ALL, as its buttons do.
    /// </summary>
    private string _customerFilter = "ALL";

    private void EditSelectedCustomerRecord()
    {
        long? customerId = GetSelectedCustomerId();

        if (customerId is null)
        {
            ShowTeachingTip(
                btnEditCustomer,
                "There is no customer selected to edit.\r\n\r\nUse + NEW to create the first customer, or select an existing customer from the list.");
            return;
        }

        // The record is fetched again rather than read from the grid cells; if it no longer
        // exists, the reload drops the missing row and the method stops.
        Customer? customer = _databaseManager.GetCustomer(customerId.Value);

        if (customer is null)
        {
            LoadCustomersFromDatabase();
            return;
        }

        // The lookup texts are handed to the dialog as its choice lists for customer type and
        // preferred contact method.
        List<string> customerTypes = _databaseManager
            .GetLookupValues("CustomerType")
            .Select(v => v.ValueText)
            .ToList();

        List<string> contactMethods = _databaseManager
            .GetLookupValues("PreferredContactMethod")
            .Select(v => v.ValueText)
            .ToList();

        using frmCustomerEdit dialog = new(customer, customerTypes, contactMethods);

        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        // The reload already tries to keep the same id selected; SelectCustomerById also sets
        // CurrentCell, so the edited row becomes the grid's current row.
        _databaseManager.UpdateCustomer(dialog.CustomerRecord);
        PersistCustomerLookups(dialog.CustomerRecord);
        LoadCustomersFromDatabase();
        SelectCustomerById(customerId.Value);
    }

    private void DeleteSelectedCustomerRecord()
    {
        long? customerId = GetSelectedCustomerId();

        if (customerId is null)
        {
            ShowTeachingTip(
                btnDeleteCustomer,
                "There is no customer selected to delete.\r\n\r\nSelect a customer first, or use + NEW to create the first record.");
            return;
        }

        Customer? customer = _databaseManager.GetCustomer(customerId.Value);

        if (customer is null)
        {
            LoadCustomersFromDatabase();
            return;
        }

        // Button2 (No) is the default, so pressing Enter keeps the record.
        DialogResult result = MessageBox.Show(
            $"Delete {customer.FullName}?\r\n\r\nThis permanently removes the customer record.\r\nChoose No to keep it.",
            "Delete Customer",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Warning,
            MessageBoxDefaultButton.Button2);

        if (result != DialogResult.Yes)
        {
            return;
        }

        // Any SqliteException from DeleteCustomer or the reload is reported with the
        // linked-activity tip, and in that case the grid is not reloaded.
        try
        {
            _databaseManager.DeleteCustomer(customerId.Value);
            LoadCustomersFromDatabase();
        }
        catch (SqliteException)
        {
            ShowTeachingTip(
                btnDeleteCustomer,
                "This customer is already linked to business activity and cannot be deleted safely.\r\n\r\nEdit the customer and clear Active customer instead, so the history remains intact.");
        }
    }

    /// <summary>
    /// Returns null when no row is selected or the first selected row's Tag is not a long;
    /// MultiSelect is off, so at most one row counts.
    /// </summary>
    private long? GetSelectedCustomerId()
    {
        if (dgvCustomers.SelectedRows.Count == 0)
        {
            return null;
        }

        return dgvCustomers.SelectedRows[0].Tag is long id ? id : null;
    }

    /// <summary>
    /// Does a linear search by Tag and does nothing when the id is not in the grid.
    /// </summary>
    private void SelectCustomerById(long id)
    {
        DataGridViewRow? row = dgvCustomers.Rows
            .Cast<DataGridViewRow>()
            .FirstOrDefault(r => r.Tag is long rowId && rowId == id);

        if (row is null)
        {
            return;
        }

        dgvCustomers.ClearSelection();
        row.Selected = true;
        dgvCustomers.CurrentCell = row.Cells[0];
    }

    /// <summary>
    /// Adds columns and subscribes the selection handler each time it runs, so it is meant to run
    /// once; a second call would add both again.
    /// </summary>
    private void ConfigureCustomersGrid()
    {
        dgvCustomers.Location = new Point(28, 96);
        dgvCustomers.Size = new Size(376, 255);
        dgvCustomers.AllowUserToAddRows = false;
        dgvCustomers.AllowUserToDeleteRows = false;
        dgvCustomers.AllowUserToResizeRows = false;
        dgvCustomers.ReadOnly = true;
        dgvCustomers.MultiSelect = false;
        dgvCustomers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvCustomers.RowHeadersVisible = false;
        dgvCustomers.BackgroundColor = pnlLeftPage.BackColor;
        dgvCustomers.BorderStyle = BorderStyle.FixedSingle;
        dgvCustomers.GridColor = Color.FromArgb(220, 205, 174);
        dgvCustomers.EnableHeadersVisualStyles = false;
        dgvCustomers.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(239, 227, 194);
        dgvCustomers.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(60, 48, 34);
        dgvCustomers.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 7F, FontStyle.Bold);
        dgvCustomers.DefaultCellStyle.Font = new Font("Segoe UI", 7.1F);
        dgvCustomers.DefaultCellStyle.BackColor = pnlLeftPage.BackColor;
        dgvCustomers.DefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 204, 157);
        dgvCustomers.DefaultCellStyle.SelectionForeColor = Color.FromArgb(45, 40, 30);
        dgvCustomers.RowTemplate.Height = 28;
        dgvCustomers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

        dgvCustomers.Columns.Add("CustomerId", "ID");
        dgvCustomers.Columns.Add("Name", "Name");
        dgvCustomers.Columns.Add("Phone", "Phone");
        dgvCustomers.Columns.Add("Email", "Email");
        // The Last column shows the date of the customer's latest order.
        dgvCustomers.Columns.Add("LastOrder", "Last");
        dgvCustomers.Columns[0].Width = 48;
        dgvCustomers.Columns[1].Width = 92;
        dgvCustomers.Columns[2].Width = 80;
        dgvCustomers.Columns[3].Width = 108;
        dgvCustomers.Columns[4].Width = 46;

        // Fires on every selection change, including those caused by Rows.Clear and by reloads,
        // and each call costs one GetCustomer query.
        dgvCustomers.SelectionChanged += (_, _) => UpdateSelectedCustomerDetails();
    }

    /// <summary>
    /// UpdateSelectedCustomerDetails fills this grid with the selected customer's orders.
    /// </summary>
    private void ConfigureCustomerOrdersGrid()
    {
        dgvCustomerOrders.Location = new Point(29, 307);
        dgvCustomerOrders.Size = new Size(378, 66);
        dgvCustomerOrders.AllowUserToAddRows = false;
        dgvCustomerOrders.AllowUserToDeleteRows = false;
        dgvCustomerOrders.AllowUserToResizeRows = false;
        dgvCustomerOrders.ReadOnly = true;
        dgvCustomerOrders.RowHeadersVisible = false;
        dgvCustomerOrders.BackgroundColor = pnlRightPage.BackColor;
        dgvCustomerOrders.BorderStyle = BorderStyle.FixedSingle;
        dgvCustomerOrders.GridColor = Color.FromArgb(220, 205, 174);
        dgvCustomerOrders.EnableHeadersVisualStyles = false;
        dgvCustomerOrders.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(239, 227, 194);
        dgvCustomerOrders.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(60, 48, 34);
        dgvCustomerOrders.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 7F, FontStyle.Bold);
        dgvCustomerOrders.DefaultCellStyle.Font = new Font("Segoe UI", 7F);
        dgvCustomerOrders.DefaultCellStyle.BackColor = pnlRightPage.BackColor;
        dgvCustomerOrders.RowTemplate.Height = 20;

        dgvCustomerOrders.Columns.Add("Order", "Order");
        dgvCustomerOrders.Columns.Add("Date", "Date");
        dgvCustomerOrders.Columns.Add("Type", "Order / Event");
        dgvCustomerOrders.Columns.Add("Total", "Total");
        dgvCustomerOrders.Columns[0].Width = 58;
        dgvCustomerOrders.Columns[1].Width = 80;
        dgvCustomerOrders.Columns[2].Width = 158;
        dgvCustomerOrders.Columns[3].Width = 72;
    }

    /// <summary>
    /// Rebuilds the customer grid from GetCustomers under the current filter and keeps the previous
    /// selection where it can. Recent means an order dated within the last 30 days.
    /// </summary>
    private void LoadCustomersFromDatabase()
    {
        // The selected id has to be read before Rows.Clear, because clearing the rows discards the
        // selection.
        long? selectedId = null;

        if (dgvCustomers.SelectedRows.Count > 0 && dgvCustomers.SelectedRows[0].Tag is long id)
        {
            selectedId = id;
        }

        dgvCustomers.Rows.Clear();
        List<BusinessOrder> orders = _databaseManager.GetOrders();

        foreach (Customer customer in _databaseManager.GetCustomers())
        {
            DateTime? lastOrder = orders.Where(o => o.CustomerId == customer.Id).Select(o => (DateTime?)o.OrderDate).Max();
            bool shown = _customerFilter switch
            {
                "ACTIVE" => customer.IsActive,
                "RECENT" => lastOrder >= DateTime.Today.AddDays(-30),
                _ => true
            };
            if (!shown) continue;

            // The ID column shows CustomerCode, while the Tag holds the database Id that every
            // lookup uses.
            int rowIndex = dgvCustomers.Rows.Add(
                customer.CustomerCode,
                customer.FullName,
                customer.PrimaryPhone,
                customer.Email,
                lastOrder?.ToString("MMM d") ?? string.Empty);

            dgvCustomers.Rows[rowIndex].Tag = customer.Id;
        }

        // Because AllowUserToAddRows is false, Rows.Count has no placeholder row and equals the
        // number of customers.
        lblCustomersCount.Text = $"Total Customers: {dgvCustomers.Rows.Count}";
        lblCustomerSummary.Text = dgvCustomers.Rows.Count == 0
            ? _customerFilter == "ALL" ? "No customers entered yet." : "No customers match this filter."
            : $"{dgvCustomers.Rows.Count} customer record(s) in the business book.";

        // With no rows there is nothing to select, so the card is cleared here directly.
        if (dgvCustomers.Rows.Count == 0)
        {
            ClearCustomerDetailCard();
            return;
        }

        DataGridViewRow? rowToSelect = null;

        if (selectedId is not null)
        {
            rowToSelect = dgvCustomers.Rows
                .Cast<DataGridViewRow>()
                .FirstOrDefault(r => r.Tag is long rowId && rowId == selectedId.Value);
        }

        // Falls back to the first row when the old id is gone, for example after a delete.
        rowToSelect ??= dgvCustomers.Rows[0];

        dgvCustomers.ClearSelection();
        // Selecting the row raises SelectionChanged, which fills the detail card.
        rowToSelect.Selected = true;
    }

    private void ClearCustomerDetailCard()
    {
        lblCustomerCardTitle.Text = "NO CUSTOMER SELECTED";
        lblCustomerId.Text = string.Empty;
        lblContactDetails.Text = "The customer page is blank. Use + NEW to create the first customer.";
        lblCustomerProfile.Text = string.Empty;
        lblCustomerStats.Text = string.Empty;
        lblCustomerNotes.Text = string.Empty;
        dgvCustomerOrders.Rows.Clear();
    }

    /// <summary>
    /// Fills the detail card from the selected row's id, and clears it whenever the section isn't
    /// CUSTOMERS, nothing is selected, the Tag is not a long or the record is missing.
    /// </summary>
    private void UpdateSelectedCustomerDetails()
    {
        if (_currentSection != "CUSTOMERS" || dgvCustomers.SelectedRows.Count == 0)
        {
            ClearCustomerDetailCard();
            return;
        }

        if (dgvCustomers.SelectedRows[0].Tag is not long customerId)
        {
            ClearCustomerDetailCard();
            return;
        }

        Customer? customer = _databaseManager.GetCustomer(customerId);

        if (customer is null)
        {
            ClearCustomerDetailCard();
            return;
        }

        lblCustomerCardTitle.Text = customer.FullName.ToUpperInvariant();
        lblCustomerId.Text = $"Customer ID: {customer.CustomerCode}";

        // Joins the unit onto the street: "12 Main St" and "4B" give "12 Main St, 4B", and an
        // empty street gives just "4B".
        string fullAddress = customer.StreetAddress;

        if (!string.IsNullOrWhiteSpace(customer.AptUnit))
        {
            fullAddress += string.IsNullOrWhiteSpace(fullAddress)
                ? customer.AptUnit
                : ", " + customer.AptUnit;
        }

        // The runs of spaces line up the values under each other; an empty city still prints the
        // ", " separator.
        lblContactDetails.Text =
            $"Primary Phone:     {customer.PrimaryPhone}\r\n" +
            $"Alternate Phone:   {customer.AlternatePhone}\r\n" +
            $"Email:             {customer.Email}\r\n" +
            $"Street Address:    {fullAddress}\r\n" +
            $"City / Province:   {customer.City}, {customer.ProvinceState}\r\n" +
            $"Postal / Country:  {customer.PostalZip}, {customer.Country}";

        lblCustomerProfile.Text =
            $"Customer Type:        {customer.CustomerType}\r\n" +
            $"Preferred Contact:     {customer.PreferredContactMethod}\r\n" +
            $"Company / Organization: {customer.CompanyOrganization}";

        // Every order is listed, newest first; the figures leave cancelled orders out, as the
        // home page counts sales.
        List<BusinessOrder> orders = _databaseManager.GetOrders()
            .Where(o => o.CustomerId == customer.Id)
            .OrderByDescending(o => o.OrderDate)
            .ToList();
        List<BusinessOrder> counted = orders.Where(o => !BusinessStatusRules.IsOrderCancelled(o)).ToList();
        lblCustomerStats.Text = $"Total Orders: {counted.Count}   Lifetime Sales: {counted.Sum(o => o.Total):C2}   Last Order: {counted.FirstOrDefault()?.OrderDate:MMM d, yyyy}";
        lblCustomerNotes.Text = customer.Notes;
        dgvCustomerOrders.Rows.Clear();
        foreach (BusinessOrder order in orders)
        {
            dgvCustomerOrders.Rows.Add(order.OrderCode, order.OrderDate.ToString("MMM d, yyyy"), order.OrderType, order.Total.ToString("C2"));
        }
    }

    /// <summary>
    /// Resets all three buttons to the plain colours, highlights one and reloads the grid under
    /// that filter; any value other than "ACTIVE" or "RECENT", including null, highlights All.
    /// </summary>
    private void ApplyCustomerFilter(string filter)
    {
        _customerFilter = filter;
        Button[] filterButtons =
        {
            btnCustomersAll,
            btnCustomersActive,
            btnCustomersRecent
        };

        foreach (Button button in filterButtons)
        {
            button.BackColor = Color.FromArgb(239, 227, 194);
            button.ForeColor = Color.FromArgb(65, 52, 36);
        }

        Button selectedButton = filter switch
        {
            "ACTIVE" => btnCustomersActive,
            "RECENT" => btnCustomersRecent,
            _ => btnCustomersAll
        };

        selectedButton.BackColor = Color.FromArgb(49, 112, 49);
        selectedButton.ForeColor = Color.White;
        LoadCustomersFromDatabase();
    }

    /// <summary>
    /// Opens the orders page on the selected customer's orders, whatever their status.
    /// </summary>
    private void ViewSelectedCustomerOrders()
    {
        long? customerId = GetSelectedCustomerId();

        if (customerId is null)
        {
            ShowTeachingTip(
                btnViewCustomerOrders,
                "There is no customer selected.\r\n\r\nSelect a customer first, then use VIEW ORDERS.");
            return;
        }

        ShowOrdersPage();
        ApplyOrderFilter(_orderFilter, null, customerId);
    }

    /// <summary>
    /// A typed customer type or contact method becomes a choice for the next customer.
    /// </summary>
    private void PersistCustomerLookups(Customer customer)
    {
        _databaseManager.EnsureLookupValue("CustomerType", customer.CustomerType);
        _databaseManager.EnsureLookupValue("PreferredContactMethod", customer.PreferredContactMethod);
    }

    private void SetBookToolTip(Control control, string text)
    {
        // Sets a standard hover tooltip, wrapped at 46 characters per line.
        bookToolTip.SetToolTip(control, WrapToolTipText(text, 46));
    }

    /// <summary>
    /// Shows the tooltip by hand so that it appears above the control and stays inside the form.
    /// Each call adds another pair of MouseEnter and MouseLeave handlers to the control.
    /// </summary>
    private void SetBookToolTipInsideForm(Control control, string text)
    {
        string wrapped = WrapToolTipText(text, 34);
        // Removing the standard tooltip text keeps the automatic popup from appearing alongside
        // the one shown by hand.
        bookToolTip.SetToolTip(control, string.Empty);

        control.MouseEnter += (_, _) =>
        {
            bookToolTip.Hide(control);

            // Measures the wrapped text at most 290 px wide, breaking at words.
            Size textSize = TextRenderer.MeasureText(
                wrapped,
                SystemFonts.MessageBoxFont,
                new Size(290, 0),
                TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);

            // Padding is added, then width is clamped to 180–310 and height has a 58 minimum: text
            // measured at 120×30 gives width max(180, 162) = 180 and height max(58, 74) = 74.
            int width = Math.Min(310, Math.Max(180, textSize.Width + 42));
            int height = Math.Max(58, textSize.Height + 44);

            Point controlScreenLocation = control.PointToScreen(Point.Empty);
            Rectangle formScreenBounds = RectangleToScreen(ClientRectangle);

            // Centres the tip horizontally on the control, with an 8 px gap above it.
            int screenX = controlScreenLocation.X + ((control.Width - width) / 2);
            int screenY = controlScreenLocation.Y - height - 8;

            // The tip is clamped to an 8 px margin inside the form's client area. The left check
            // runs last, so it wins when the tip is wider than the form. Only the top is clamped
            // vertically, so a tip pushed down there can overlap the control.
            if (screenX + width > formScreenBounds.Right - 8)
            {
                screenX = formScreenBounds.Right - width - 8;
            }

            if (screenX < formScreenBounds.Left + 8)
            {
                screenX = formScreenBounds.Left + 8;
            }

            if (screenY < formScreenBounds.Top + 8)
            {
                screenY = formScreenBounds.Top + 8;
            }

            // Show takes a position relative to the control, so the screen point is converted
            // back; the tip stays up for 9000 ms.
            Point location = control.PointToClient(new Point(screenX, screenY));
            bookToolTip.Show(wrapped, control, location, 9000);
        };

        control.MouseLeave += (_, _) => bookToolTip.Hide(control);
    }

    /// <summary>
    /// Word-wraps greedily after turning \r\n and \r into \n. Blank or whitespace-only lines are
    /// kept as empty lines, so "\r\n\r\n" paragraph gaps survive. Only spaces separate words, and a
    /// word longer than maxLineLength stays whole on its own line. With a maximum of 10, "alpha
    /// beta gamma" becomes "alpha beta" (5+1+4 = 10, not over) and "gamma".
    /// </summary>
    private static string WrapToolTipText(string text, int maxLineLength)
    {
        string normalized = text.Replace("\r\n", "\n").Replace('\r', '\n');
        var lines = new List<string>();

        foreach (string paragraph in normalized.Split('\n'))
        {
            if (string.IsNullOrWhiteSpace(paragraph))
            {
                lines.Add(string.Empty);
                continue;
            }

            string current = string.Empty;

            foreach (string word in paragraph.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (current.Length > 0 && current.Length + 1 + word.Length > maxLineLength)
                {
                    lines.Add(current);
                    current = word;
                }
                else
                {
                    current = current.Length == 0 ? word : current + " " + word;
                }
            }

            if (current.Length > 0)
            {
                lines.Add(current);
            }
        }

        return string.Join("\r\n", lines);
    }

    /// <summary>
    /// Disposes the form's component container before the base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
}
