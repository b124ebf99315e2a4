using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

public class OrderTests : BookTestBase
{
    private static BusinessOrder Order(string status, DateTime? required = null) =>
        new() { OrderStatus = status, RequiredDateTime = required, PaymentStatus = "Pending", Total = 10m };

    [Fact]
    public void FiltersSplitOpenUpcomingAndCompletedOrders()
    {
        BusinessOrder later = Order("New", DateTime.Today.AddDays(5)), soon = Order("In Progress", DateTime.Today.AddHours(20)),
            overdue = Order("Ready", DateTime.Today.AddDays(-1)), undated = Order("New"), done = Order(" completed "), cancelled = Order("Cancelled");
        var orders = new[] { later, soon, overdue, undated, done, cancelled };

        Assert.Equal(new[] { later, soon, overdue, undated }, frmMain.FilterOrders(orders, "OPEN"));
        Assert.Equal(new[] { soon, later }, frmMain.FilterOrders(orders, "UPCOMING"));
        Assert.Equal(new[] { done }, frmMain.FilterOrders(orders, "COMPLETED"));
        Assert.Equal(orders, frmMain.FilterOrders(orders, "ALL"));
    }

    [Fact]
    public void OrderEditorNeedsACustomerAndALineAndTotalsTheLines()
    {
        var customer = new Customer { Id = 7, FullName = "Ana" };
        var cake = new MenuProduct { Id = 3, ItemName = "Cake", Price = 12.5m };
        using var editor = new frmOrderEdit(null, new[] { customer }, new[] { cake }, Array.Empty<string>(), Array.Empty<string>(), new[] { "New" }, new[] { "Pending" });

        // The only customer is chosen at once; without a line SAVE still refuses.
        Call(editor, "Save_Click", null, EventArgs.Empty);
        Assert.Equal(DialogResult.None, editor.DialogResult);

        Get<ComboBox>(editor, "cboProduct").SelectedItem = cake;
        Get<NumericUpDown>(editor, "nudQuantity").Value = 2;
        Call(editor, "AddLine");
        Get<NumericUpDown>(editor, "nudTax").Value = 1.5m;
        Call(editor, "Save_Click", null, EventArgs.Empty);

        Assert.Equal(DialogResult.OK, editor.DialogResult);
        Assert.Equal(7, editor.Order.CustomerId);
        Assert.Equal(("New", "Pending"), (editor.Order.OrderStatus, editor.Order.PaymentStatus));
        Assert.Equal(25m, Assert.Single(editor.Order.Items).LineTotal);
        Assert.Equal((25m, 1.5m, 26.5m), (editor.Order.Subtotal, editor.Order.Tax, editor.Order.Total));
    }

    [Fact]
    public void OrderEditorRefusesAnOrderWithoutACustomer()
    {
        var customers = new[] { new Customer { Id = 1, FullName = "Ana" }, new Customer { Id = 2, FullName = "Bo" } };
        var cake = new MenuProduct { Id = 3, ItemName = "Cake", Price = 4m };
        using var editor = new frmOrderEdit(null, customers, new[] { cake }, Array.Empty<string>(), Array.Empty<string>(), Array.Empty<string>(), Array.Empty<string>());
        Get<ComboBox>(editor, "cboProduct").SelectedItem = cake;
        Call(editor, "AddLine");

        Call(editor, "Save_Click", null, EventArgs.Empty);

        Assert.Equal(DialogResult.None, editor.DialogResult);
        Assert.Equal(0, editor.Order.CustomerId);
    }

    /// <summary>
    /// Stores a customer, a menu item and an order with one line through the book's own database.
    /// </summary>
    private static long StoreOrder(DatabaseManager db, string status, string payment, DateTime? required, DateTime? completed = null)
    {
        long customer = db.AddCustomer(new Customer { FullName = "Ana " + status });
        long item = db.AddMenuItem(new MenuProduct { ItemName = "Cake " + status, Price = 20m });
        return db.AddOrder(new BusinessOrder
        {
            CustomerId = customer, OrderStatus = status, PaymentStatus = payment, RequiredDateTime = required, CompletedDateTime = completed,
            Subtotal = 20m, Total = 20m, Items = { new BusinessOrderItem { MenuItemId = item, Quantity = 1, UnitPrice = 20m, LineTotal = 20m } }
        });
    }

    [Fact]
    public void MarkOrderCompleteClosesTheWorkAndKeepsThePaymentStatus()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long id = StoreOrder(db, "New", "Partially Paid", DateTime.Today.AddDays(1));
        Call(book, "ShowOrdersPage");
        Assert.Equal("ORDER #0001", Get<Label>(book, "lblOrderTitle").Text);

        Call(book, "btnCompleteOrder_Click", null, EventArgs.Empty);

        BusinessOrder stored = db.GetOrder(id)!;
        Assert.Equal("Completed", stored.OrderStatus);
        Assert.Equal(DateTime.Today, stored.CompletedDateTime?.Date);
        Assert.Equal("Partially Paid", stored.PaymentStatus);
        Assert.Single(stored.Items);
        // Open no longer lists the order, so the page turns to All to keep it selected.
        Assert.Equal("ALL", Get<string>(book, "_orderFilter"));
        Assert.Equal(id, Get<DataGridView>(book, "dgvOrders").SelectedRows[0].Tag);
        Assert.Equal("Completed  1", Get<Label>(book, "lblStatusSummary").Text);
    }

    [Fact]
    public void HomePageCountsTheStoredOrders()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        StoreOrder(db, "New", "Pending", DateTime.Today.AddDays(-1));
        StoreOrder(db, "Ready", "Paid in Full", DateTime.Today.AddDays(2));
        StoreOrder(db, "Completed", "Pending", DateTime.Today, DateTime.Now);
        StoreOrder(db, "Cancelled", "Pending", DateTime.Today);
        db.AddInventoryItem(new InventoryItem { ItemName = "Flour", QuantityOnHand = 1, ReorderLevel = 4 });

        Call(book, "ShowHomePage");

        string Text(string label) => Get<Label>(book, label).Text;
        Assert.Equal("Today's Orders: 1", Text("lblTodayOrders"));
        Assert.Equal("Orders to Prepare: 2", Text("lblPrepare"));
        Assert.Equal("Completed Today: 1", Text("lblCompletedToday"));
        Assert.Equal("Awaiting Payment: 1", Text("lblAwaitingPayment"));
        Assert.Equal("Open Orders: 2", Text("lblOpenOrders"));
        Assert.Equal("Pending Payments: 2", Text("lblPendingPayments"));
        Assert.Equal("Orders This Month: 3", Text("lblMonthOrders"));
        Assert.Equal($"Sales This Month: {60m:C2}", Text("lblMonthSales"));
        Assert.Equal($"{DateTime.Today.AddDays(2):MMM d} -  - Ana Ready", Text("lblUpcomingOrder1"));
        Assert.Equal(string.Empty, Text("lblUpcomingOrder2"));
        Assert.Equal("1 open order(s) past their required time", Text("lblAttention1"));
        Assert.Equal("2 order(s) with payment pending", Text("lblAttention2"));
        Assert.Equal("1 inventory item(s) low or out of stock", Text("lblAttention3"));
    }
}
