/*
 * Runs the orders page and the home page order figures. The grid lists the orders that pass the
 * chosen filter, one row per order with the order id as a long in its Tag, and the selected row
 * fills the order sheet on the right page through GetOrder, which brings the lines with it. New,
 * edit and complete all write through _databaseManager and reload the grid on the saved order.
 * Which orders are open, finished, cancelled or still owing payment is decided by
 * BusinessStatusRules alone, so the list, the filters and the home page count the same way.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook;

public partial class frmMain
{
    /// <summary>
    /// One of OPEN, UPCOMING, COMPLETED and ALL; the page opens on OPEN, as its buttons do.
    /// </summary>
    private string _orderFilter = "OPEN";

    /// <summary>
    /// Set by VIEW ORDERS: the list shows only this customer's orders, whatever their status, until
    /// a filter button is pressed.
    /// </summary>
    private long? _orderCustomerId;

    private void ConfigureOrdersGrid()
    {
        ConfigureScheduleGridBase(dgvOrders, new Point(28, 92));
        dgvOrders.Size = new Size(374, 253);
        dgvOrders.Columns.Clear();
        dgvOrders.Columns.Add("OrderCode", "Order");
        dgvOrders.Columns.Add("Customer", "Customer");
        dgvOrders.Columns.Add("Required", "Required");
        dgvOrders.Columns.Add("Status", "Status");
        dgvOrders.Columns.Add("Total", "Total");
        dgvOrders.Columns[0].FillWeight = 55f;
        dgvOrders.Columns[1].FillWeight = 100f;
        dgvOrders.Columns[2].FillWeight = 62f;
        dgvOrders.Columns[3].FillWeight = 75f;
        dgvOrders.Columns[4].FillWeight = 62f;
    }

    private void ConfigureOrderItemsGrid()
    {
        ConfigureScheduleGridBase(dgvOrderItems, new Point(29, 230));
        dgvOrderItems.Size = new Size(381, 118);
        dgvOrderItems.RowTemplate.Height = 24;
        dgvOrderItems.Columns.Clear();
        dgvOrderItems.Columns.Add("ProductCode", "ID");
        dgvOrderItems.Columns.Add("Product", "Item");
        dgvOrderItems.Columns.Add("Quantity", "Qty");
        dgvOrderItems.Columns.Add("UnitPrice", "Price");
        dgvOrderItems.Columns.Add("LineTotal", "Total");
        dgvOrderItems.Columns[0].FillWeight = 55f;
        dgvOrderItems.Columns[1].FillWeight = 130f;
        dgvOrderItems.Columns[2].FillWeight = 40f;
        dgvOrderItems.Columns[3].FillWeight = 60f;
        dgvOrderItems.Columns[4].FillWeight = 62f;
    }

    /// <summary>
    /// Shows a copy of the image file, or nothing when no path is given or the file can't be
    /// read; the previous image is released.
    /// </summary>
    private void LoadOrderProductImage(string? imagePath = null)
    {
        Image? previous = picOrderProduct.Image;
        try
        {
            picOrderProduct.Image = string.IsNullOrWhiteSpace(imagePath) ? null : BrandingStorage.LoadImageCopy(imagePath!);
        }
        catch
        {
            picOrderProduct.Image = null;
        }
        previous?.Dispose();
    }

    private static bool IsOrderOpen(BusinessOrder order)
    {
        return !BusinessStatusRules.IsOrderFinished(order) && !BusinessStatusRules.IsOrderCancelled(order);
    }

    /// <summary>
    /// OPEN is neither finished nor cancelled; UPCOMING is open with a required date from today
    /// on, soonest first; COMPLETED is finished; anything else is every order.
    /// </summary>
    private static List<BusinessOrder> FilterOrders(IEnumerable<BusinessOrder> orders, string filter)
    {
        return filter switch
        {
            "OPEN" => orders.Where(IsOrderOpen).ToList(),
            "UPCOMING" => orders
                .Where(o => IsOrderOpen(o) && o.RequiredDateTime.HasValue && o.RequiredDateTime.Value.Date >= DateTime.Today)
                .OrderBy(o => o.RequiredDateTime)
                .ToList(),
            "COMPLETED" => orders.Where(BusinessStatusRules.IsOrderFinished).ToList(),
            _ => orders.ToList()
        };
    }

    private void ApplyOrderFilter(string filter, long? selectId = null, long? customerId = null)
    {
        _orderFilter = filter;
        _orderCustomerId = customerId;
        foreach (var (button, key) in new[] { (btnOrdersOpen, "OPEN"), (btnOrdersUpcoming, "UPCOMING"), (btnOrdersCompleted, "COMPLETED"), (btnOrdersAll, "ALL") })
        {
            ConfigureFilterButton(button, button.Text, button.Location, button.Width, key == filter && customerId is null);
        }
        LoadOrdersFromDatabase(selectId);
    }

    /// <summary>
    /// Rebuilds the grid under the current filter and selects selectId, else the row selected
    /// before, else the first row. An order asked for by id that the filter hides, such as a
    /// saved or searched order, is shown under All.
    /// </summary>
    private void LoadOrdersFromDatabase(long? selectId)
    {
        long? previous = selectId ?? SelectedTag(dgvOrders);
        List<BusinessOrder> allOrders = _databaseManager.GetOrders();
        List<BusinessOrder> shown = _orderCustomerId.HasValue
            ? allOrders.Where(o => o.CustomerId == _orderCustomerId.Value).ToList()
            : FilterOrders(allOrders, _orderFilter);
        if (selectId.HasValue && shown.All(o => o.Id != selectId.Value) && allOrders.Any(o => o.Id == selectId.Value))
        {
            ApplyOrderFilter("ALL", selectId);
            return;
        }
        dgvOrders.Rows.Clear();
        foreach (BusinessOrder order in shown)
        {
            int rowIndex = dgvOrders.Rows.Add(
                order.OrderCode,
                order.CustomerName,
                order.RequiredDateTime?.ToString("MMM d") ?? "—",
                order.OrderStatus,
                order.Total.ToString("C2"));
            dgvOrders.Rows[rowIndex].Tag = order.Id;
        }

        lblOrdersCount.Text = $"{dgvOrders.Rows.Count} order{(dgvOrders.Rows.Count == 1 ? string.Empty : "s")}";
        lblStatusSummary.Text = string.Join("      ", allOrders
            .GroupBy(o => string.IsNullOrWhiteSpace(o.OrderStatus) ? "No status" : o.OrderStatus.Trim(), StringComparer.OrdinalIgnoreCase)
            .Select(g => $"{g.Key}  {g.Count()}"));

        if (dgvOrders.Rows.Count > 0)
        {
            dgvOrders.ClearSelection();
            dgvOrders.Rows[0].Selected = true;
            dgvOrders.CurrentCell = dgvOrders.Rows[0].Cells[0];
            if (previous.HasValue) SelectRowByTag(dgvOrders, previous.Value);
        }
        UpdateSelectedOrderDetails();
    }

    private void UpdateSelectedOrderDetails()
    {
        long? id = SelectedTag(dgvOrders);
        BusinessOrder? order = id.HasValue ? _databaseManager.GetOrder(id.Value) : null;
        dgvOrderItems.Rows.Clear();
        if (order is null)
        {
            lblOrderTitle.Text = "NO ORDER SELECTED";
            lblOrderCustomer.Text = "Create a customer and menu item first.";
            lblOrderReason.Text = string.Empty;
            lblOrderDatePickup.Text = string.Empty;
            lblOrderDetails.Text = string.Empty;
            lblPaymentDetails.Text = string.Empty;
            lblOrderSummary.Text = string.Empty;
            lblOrderNotes.Text = string.Empty;
            LoadOrderProductImage();
            return;
        }

        DateTime? required = order.RequiredDateTime;
        lblOrderTitle.Text = "ORDER " + order.OrderCode;
        lblOrderCustomer.Text = order.CustomerName;
        lblOrderReason.Text = order.OrderType;
        lblOrderDatePickup.Text = required.HasValue ? $"{required.Value:MMMM d, yyyy}  •  {required.Value:h:mm tt}" : string.Empty;
        lblOrderDetails.Text = $"Event / Order Type:  {order.OrderType}\r\n" +
                               $"Required Date:          {required:MMM d, yyyy}\r\n" +
                               $"Required Time:          {required:h:mm tt}\r\n" +
                               $"Pickup / Delivery:      {order.FulfillmentMethod}\r\n" +
                               $"Status:                 {order.OrderStatus}";
        foreach (BusinessOrderItem item in order.Items)
        {
            dgvOrderItems.Rows.Add(item.ProductCode, item.ProductName, item.Quantity.ToString("0.##"), item.UnitPrice.ToString("C2"), item.LineTotal.ToString("C2"));
        }
        lblPaymentDetails.Text = $"Total: {order.Total:C2}\r\nPayment Status: {order.PaymentStatus}";
        lblOrderSummary.Text = $"Subtotal:   {order.Subtotal:C2}\r\nTax:            {order.Tax:C2}\r\nTOTAL:      {order.Total:C2}";
        lblOrderNotes.Text = order.Notes;
        LoadOrderProductImage(order.Items.FirstOrDefault()?.ImagePath);
    }

    private void btnNewOrder_Click(object? sender, EventArgs e)
    {
        if (!_databaseManager.HasCustomers() || !_databaseManager.HasMenuItems())
        {
            ShowTeachingTip(btnNewOrder, "An order needs a customer and a menu item.\r\n\r\nCreate a customer and a menu item first, then use NEW ORDER.");
            return;
        }

        using frmOrderEdit dialog = CreateOrderForm(null);
        if (dialog.ShowDialog(this) != DialogResult.OK) return;
        long id = _databaseManager.AddOrder(dialog.Order);
        PersistOrderLookups(dialog.Order);
        LoadOrdersFromDatabase(id);
    }

    private void btnEditOrder_Click(object? sender, EventArgs e)
    {
        long? id = SelectedTag(dgvOrders);
        BusinessOrder? order = id.HasValue ? _databaseManager.GetOrder(id.Value) : null;
        if (order is null)
        {
            ShowTeachingTip(btnEditOrder, "There is no order selected to edit.\r\n\r\nUse NEW ORDER or select an existing order first.");
            return;
        }

        using frmOrderEdit dialog = CreateOrderForm(order);
        if (dialog.ShowDialog(this) != DialogResult.OK) return;
        _databaseManager.UpdateOrder(dialog.Order);
        PersistOrderLookups(dialog.Order);
        LoadOrdersFromDatabase(order.Id);
    }

    /// <summary>
    /// Closes the work on the order only; its payment status stays as it was.
    /// </summary>
    private void btnMarkComplete_Click(object? sender, EventArgs e)
    {
        long? id = SelectedTag(dgvOrders);
        BusinessOrder? order = id.HasValue ? _databaseManager.GetOrder(id.Value) : null;
        if (order is null)
        {
            ShowTeachingTip(btnMarkComplete, "Select an order before MARK ORDER COMPLETE.");
            return;
        }

        order.OrderStatus = "Completed";
        order.CompletedDateTime = DateTime.Now;
        _databaseManager.UpdateOrder(order);
        LoadOrdersFromDatabase(order.Id);
    }

    private void btnInvoice_Click(object? sender, EventArgs e)
    {
        long? id = SelectedTag(dgvOrders);
        BusinessOrder? order = id.HasValue ? _databaseManager.GetOrder(id.Value) : null;
        if (order is null)
        {
            ShowTeachingTip(btnInvoice, "Select an order before INVOICE.");
            return;
        }

        using frmInvoicePreview preview = new(_databaseManager, _databaseManager.CreateInvoiceFromOrder(order));
        preview.ShowDialog(this);
    }

    private frmOrderEdit CreateOrderForm(BusinessOrder? order)
    {
        return new frmOrderEdit(order,
            _databaseManager.GetCustomers(),
            _databaseManager.GetMenuItems().Where(m => m.IsAvailable),
            _databaseManager.GetLookupValues("OrderType").Select(v => v.ValueText),
            _databaseManager.GetLookupValues("FulfillmentMethod").Select(v => v.ValueText),
            _databaseManager.GetLookupValues("OrderStatus").Select(v => v.ValueText),
            _databaseManager.GetLookupValues("PaymentStatus").Select(v => v.ValueText));
    }

    private void PersistOrderLookups(BusinessOrder order)
    {
        _databaseManager.EnsureLookupValue("OrderType", order.OrderType);
        _databaseManager.EnsureLookupValue("FulfillmentMethod", order.FulfillmentMethod);
        _databaseManager.EnsureLookupValue("OrderStatus", order.OrderStatus);
        _databaseManager.EnsureLookupValue("PaymentStatus", order.PaymentStatus);
    }

    /// <summary>
    /// Fills the home page's order, appointment and attention lines from the stored data.
    /// Cancelled orders count nowhere.
    /// </summary>
    private void RefreshHomeOrderDashboard()
    {
        DateTime today = DateTime.Today;
        List<BusinessOrder> orders = _databaseManager.GetOrders().Where(o => !BusinessStatusRules.IsOrderCancelled(o)).ToList();
        List<BusinessOrder> open = orders.Where(IsOrderOpen).ToList();
        List<BusinessOrder> thisMonth = orders.Where(o => o.OrderDate.Year == today.Year && o.OrderDate.Month == today.Month).ToList();
        int pendingPayments = orders.Count(BusinessStatusRules.IsPaymentPending);

        lblTodayOrders.Text = $"Today's Orders: {orders.Count(o => o.RequiredDateTime?.Date == today)}";
        lblPrepare.Text = $"Orders to Prepare: {open.Count}";
        lblCompletedToday.Text = $"Completed Today: {orders.Count(o => BusinessStatusRules.IsOrderFinished(o) && o.CompletedDateTime?.Date == today)}";
        // Finished work that is still owed for.
        lblAwaitingPayment.Text = $"Awaiting Payment: {orders.Count(o => BusinessStatusRules.IsOrderFinished(o) && BusinessStatusRules.IsPaymentPending(o))}";
        lblOpenOrders.Text = $"Open Orders: {open.Count}";
        lblPendingPayments.Text = $"Pending Payments: {pendingPayments}";
        lblMonthOrders.Text = $"Orders This Month: {thisMonth.Count}";
        lblMonthSales.Text = $"Sales This Month: {thisMonth.Sum(o => o.Total):C2}";

        List<BusinessOrder> upcoming = FilterOrders(orders, "UPCOMING");
        lblUpcomingOrder1.Text = upcoming.Count > 0 ? DescribeUpcomingOrder(upcoming[0]) : "No upcoming orders";
        lblUpcomingOrder2.Text = upcoming.Count > 1 ? DescribeUpcomingOrder(upcoming[1]) : string.Empty;

        List<AppointmentRecord> appointments = _databaseManager.GetAppointments().Where(a => a.AppointmentDateTime >= DateTime.Now).Take(2).ToList();
        if (appointments.Count > 0) lblNextAppointment.Text = DescribeAppointment(appointments[0]);
        if (appointments.Count > 1) lblFollowingAppointment.Text = DescribeAppointment(appointments[1]);

        int overdue = open.Count(o => o.RequiredDateTime < DateTime.Now);
        int lowStock = _databaseManager.GetInventoryItems().Count(i => i.StockStatus != "In stock");
        List<string> attention = new[]
        {
            overdue > 0 ? $"{overdue} open order(s) past their required time" : string.Empty,
            pendingPayments > 0 ? $"{pendingPayments} order(s) with payment pending" : string.Empty,
            lowStock > 0 ? $"{lowStock} inventory item(s) low or out of stock" : string.Empty
        }.Where(line => line.Length > 0).ToList();
        Label[] attentionLabels = [lblAttention1, lblAttention2, lblAttention3];
        for (int i = 0; i < attentionLabels.Length; i++)
        {
            attentionLabels[i].Text = i < attention.Count ? attention[i] : string.Empty;
        }
    }

    private static string DescribeUpcomingOrder(BusinessOrder order)
    {
        return $"{order.RequiredDateTime:MMM d} - {order.OrderType} - {order.CustomerName}";
    }

    /// <summary>
    /// Today's appointments show the time alone, later ones the date before it.
    /// </summary>
    private static string DescribeAppointment(AppointmentRecord appointment)
    {
        string when = appointment.AppointmentDateTime.Date == DateTime.Today
            ? appointment.AppointmentDateTime.ToString("h:mm tt")
            : appointment.AppointmentDateTime.ToString("MMM d h:mm tt");
        return $"{when} - {appointment.Subject} - {appointment.CustomerName}";
    }
}
