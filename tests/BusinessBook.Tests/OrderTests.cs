/*
 * Drives the order editor and the main form's orders, invoice and home pages against the book's
 * database. StoreOrder seeds one customer, one menu item and a single-line $20 order per call,
 * naming them after the status so that repeated calls make distinct records. Each Answer is set up
 * before the Click that opens its dialog, so the order of those calls matters.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

public class OrderTests : BookTestBase
{
    [Fact]
    public void OrderEditorNeedsACustomerAndALineAndTotalsTheLines()
    {
        var customer = new Customer { Id = 7, FullName = "Ana" };
        var scone = new MenuProduct { Id = 3, ItemName = "Scone", Price = 3.75m };
        // The editor gets one customer, one product and single-entry status and payment lists; a
        // new order is expected to take "New" and "Pending" from those lists.
        using var editor = new frmOrderEdit(null, new[] { customer }, new[] { scone }, Array.Empty<string>(), Array.Empty<string>(), new[] { "New" }, new[] { "Pending" });

        // With the customer chosen but no line, SAVE still refuses.
        Get<ComboBox>(editor, "cboCustomer").SelectedItem = customer;
        Call(editor, "Save_Click", null, EventArgs.Empty);
        Assert.Equal(DialogResult.None, editor.DialogResult);

        Get<ComboBox>(editor, "cboProduct").SelectedItem = scone;
        Get<NumericUpDown>(editor, "nudQuantity").Value = 2.5m;
        // AddLine turns the chosen product and quantity into an order line; it runs before the
        // save so that the order has an item.
        Call(editor, "AddLine");
        Get<NumericUpDown>(editor, "nudTax").Value = 1.5m;
        Call(editor, "Save_Click", null, EventArgs.Empty);

        Assert.Equal(DialogResult.OK, editor.DialogResult);
        Assert.Equal(7, editor.Order.CustomerId);
        Assert.Equal(("New", "Pending"), (editor.Order.OrderStatus, editor.Order.PaymentStatus));
        // 2.5 × $3.75 is $9.375, kept to the cent.
        Assert.Equal(9.38m, Assert.Single(editor.Order.Items).LineTotal);
        // The totals build on the cent-rounded line, not on 9.375: 9.38 + 1.5 = 10.88.
        Assert.Equal((9.38m, 1.5m, 10.88m), (editor.Order.Subtotal, editor.Order.Tax, editor.Order.Total));
    }

    [Fact]
    public void OrderEditorRefusesAnOrderWithoutACustomer()
    {
        var customers = new[] { new Customer { Id = 1, FullName = "Ana" }, new Customer { Id = 2, FullName = "Bo" } };
        var cake = new MenuProduct { Id = 3, ItemName = "Cake", Price = 4m };
        // With two customers and no selection made, no customer is chosen when the line is added.
        using var editor = new frmOrderEdit(null, customers, new[] { cake }, Array.Empty<string>(), Array.Empty<string>(), Array.Empty<string>(), Array.Empty<string>());
        Get<ComboBox>(editor, "cboProduct").SelectedItem = cake;
        Call(editor, "AddLine");

        Call(editor, "Save_Click", null, EventArgs.Empty);

        Assert.Equal(DialogResult.None, editor.DialogResult);
        // Although a line was added, the refused save is expected to leave Order.Items empty.
        Assert.Empty(editor.Order.Items);
    }

    /// <summary>
    /// Stores a customer, a menu item and an order with one line through the book's own database.
    /// </summary>
    private static long StoreOrder(DatabaseManager db, string status, string payment, DateTime? required, DateTime? completed = null)
    {
        // Suffixing the status keeps each call's customer and menu item distinct, so several
        // orders can be seeded in one test.
        long customer = db.AddCustomer(new Customer { FullName = "Ana " + status });
        long item = db.AddMenuItem(new MenuProduct { ItemName = "Cake " + status, Price = 20m });
        // Subtotal, total, unit price and line total are all 20, so each seeded order counts as
        // $20 wherever it is summed.
        return db.AddOrder(new BusinessOrder
        {
            CustomerId = customer, OrderStatus = status, PaymentStatus = payment, RequiredDateTime = required, CompletedDateTime = completed,
            Subtotal = 20m, Total = 20m, Items = { new BusinessOrderItem { MenuItemId = item, Quantity = 1, UnitPrice = 20m, LineTotal = 20m } }
        });
    }

    [Fact]
    public void FilterButtonsSplitOpenUpcomingAndCompletedOrders()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        // Six orders: three with required times relative to today, one with no required date, one
        // with a lower-case "completed" status and one cancelled.
        long later = StoreOrder(db, "New", "Pending", DateTime.Today.AddDays(5)), soon = StoreOrder(db, "In Progress", "Pending", DateTime.Today.AddHours(20)),
            overdue = StoreOrder(db, "Ready", "Pending", DateTime.Today.AddDays(-1)), undated = StoreOrder(db, "New", "Pending", null),
            done = StoreOrder(db, "completed", "Pending", null), cancelled = StoreOrder(db, "Cancelled", "Pending", null);
        Call(book, "ShowOrdersPage");
        long[] Listed(string button)
        {
            Click(Get<Button>(book, button));
            // Listed clicks a filter button and reads the grid rows' Tag values as order ids.
            return Get<DataGridView>(book, "dgvOrders").Rows.Cast<DataGridViewRow>().Select(r => (long)r.Tag).ToArray();
        }

        // Open takes every order that is neither completed nor cancelled, whether it is dated,
        // undated or overdue. Both lists are sorted here because the row order is not checked.
        Assert.Equal(new[] { later, soon, overdue, undated }.OrderBy(id => id), Listed("btnOrdersOpen").OrderBy(id => id));
        // Upcoming leaves out the overdue and undated orders and lists the rest by required time:
        // soon (today + 20 h) before later (today + 5 d).
        Assert.Equal(new[] { soon, later }, Listed("btnOrdersUpcoming"));
        // The lower-case "completed" order is listed here, so the status match ignores case; the
        // cancelled order is not.
        Assert.Equal(new[] { done }, Listed("btnOrdersCompleted"));
        // All lists all six orders, including the cancelled one.
        Assert.Equal(6, Listed("btnOrdersAll").Length);
    }

    [Fact]
    public void OrderSavedAsCompletedCountsAsCompletedTodayUntilReopened()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long id = StoreOrder(db, "New", "Pending", DateTime.Today);
        Call(book, "ShowOrdersPage");
        void SaveWithStatus(string status)
        {
            // The editor's answer is set before Edit is clicked, which opens the editor for the
            // selected order.
            Answer<frmOrderEdit>(editor =>
            {
                Get<ComboBox>(editor, "cboStatus").Text = status;
                Press(editor, "SAVE");
            });
            Click(Get<Button>(book, "btnEditOrder"));
        }

        SaveWithStatus("Completed");
        // Saving with the Completed status stamps CompletedDateTime with today's date.
        Assert.Equal(DateTime.Today, db.GetOrder(id)!.CompletedDateTime?.Date);
        Call(book, "ShowHomePage");
        // The home page counts the order through that stamp as completed today.
        Assert.Equal("Completed Today: 1", Get<Label>(book, "lblCompletedToday").Text);

        Call(book, "ShowOrdersPage");
        SaveWithStatus("In Progress");
        // Saving again with another status clears the stamp.
        Assert.Null(db.GetOrder(id)!.CompletedDateTime);
    }

    [Fact]
    public void InvoiceIsMadeFromTheOrderOnceAndKeepsItsSavedDetails()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long id = StoreOrder(db, "New", "Pending", DateTime.Today.AddDays(3));
        Call(book, "ShowOrdersPage");
        BusinessInvoice? first = null, second = null;
        Answer<frmInvoicePreview>(preview =>
        {
            first = Get<BusinessInvoice>(preview, "_invoice");
            Get<TextBox>(preview, "terms").Text = "Net 15";
            // Saving the details raises a message box, and its OK answer is set before SAVE
            // DETAILS is pressed.
            Answer<Form>(saved => Press(saved, "OK"));
            Press(preview, "SAVE DETAILS");
            Press(preview, "CLOSE");
        });
        Click(Get<Button>(book, "btnInvoice"));
        Answer<frmInvoicePreview>(preview => second = Get<BusinessInvoice>(preview, "_invoice"));
        Click(Get<Button>(book, "btnInvoice"));

        BusinessInvoiceItem line = Assert.Single(first!.Items);
        // The invoice line takes the menu item's name, the total comes from the order, and the due
        // date is the order's required date (today + 3).
        Assert.Equal(("Cake New", 20m, 20m, DateTime.Today.AddDays(3)), (line.Description, line.LineTotal, first.Total, first.DueDate));
        // The second click must reopen the invoice saved by the first rather than build a new one;
        // the matching Id and the kept terms show this.
        Assert.Equal((first.Id, "Net 15"), (second!.Id, second.PaymentTerms));
        Assert.Equal("Net 15", db.GetInvoiceForOrder(id)!.PaymentTerms);
        Assert.Empty(UnansweredDialogs);
    }

    [Fact]
    public void InvoiceWithManyLinesScrollsToItsEndAndPrintsOnTwoPages()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long customer = db.AddCustomer(new Customer { FullName = "Ana" });
        long tart = db.AddMenuItem(new MenuProduct { ItemName = "Tart", Price = 4m });
        var order = new BusinessOrder { CustomerId = customer, OrderStatus = "New", PaymentStatus = "Pending", Subtotal = 120m, Total = 120m };
        // Thirty $4 lines make the 120 subtotal, more than fit on one printed page.
        for (int i = 0; i < 30; i++) order.Items.Add(new BusinessOrderItem { MenuItemId = tart, Quantity = 1, UnitPrice = 4m, LineTotal = 4m });
        db.AddOrder(order);
        Call(book, "ShowOrdersPage");
        Color page = Color.Empty;
        int[] belowThePage = Array.Empty<int>();
        int pages = 0;
        Answer<frmInvoicePreview>(preview =>
        {
            Panel panel = Get<Panel>(preview, "preview");
            // Asking for int.MaxValue scrolls the panel as far down as it allows.
            panel.AutoScrollPosition = new Point(0, int.MaxValue);
            using var screen = new Bitmap(panel.Width, panel.Height);
            panel.DrawToBitmap(screen, new Rectangle(Point.Empty, panel.Size));
            // A pixel 40 px in from the left and up from the bottom must still lie on the white
            // page.
            page = screen.GetPixel(40, panel.ClientSize.Height - 40);
            // Every pixel in the bottom 15 rows is collected, and the whole set must be a single
            // colour.
            belowThePage = Enumerable.Range(0, panel.ClientSize.Width)
                .SelectMany(x => Enumerable.Range(panel.ClientSize.Height - 15, 15).Select(y => screen.GetPixel(x, y).ToArgb())).Distinct().ToArray();

            using var paper = new Bitmap(850, 1100);
            using Graphics graphics = Graphics.FromImage(paper);
            System.Drawing.Printing.PrintPageEventArgs paperPage;
            do
            {
                // A fresh PrintPageEventArgs on each call, with 100-unit margins on an 850 × 1100
                // page, lets HasMorePages be read after every page.
                paperPage = new(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null!);
                Call(preview, "Document_PrintPage", null, paperPage);
            } while (++pages < 5 && paperPage.HasMorePages);
            Press(preview, "CLOSE");
        });
        Click(Get<Button>(book, "btnInvoice"));

        // Scrolled to its end, the preview shows the page's foot, grown to hold every line, with
        // nothing but the grey panel below it.
        Assert.Equal(Color.White.ToArgb(), page.ToArgb());
        Assert.Equal(Color.FromArgb(225, 225, 225).ToArgb(), Assert.Single(belowThePage));
        // On paper, the lines that do not fit on the first page go on to a second.
        Assert.Equal(2, pages);
    }

    [Fact]
    public void MarkOrderCompleteClosesTheWorkAndKeepsThePaymentStatus()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long id = StoreOrder(db, "New", "Partially Paid", DateTime.Today.AddDays(1));
        Call(book, "ShowOrdersPage");
        // The only order is selected and titled with a four-digit number.
        Assert.Equal("ORDER #0001", Get<Label>(book, "lblOrderTitle").Text);

        Call(book, "btnMarkComplete_Click", null, EventArgs.Empty);

        BusinessOrder stored = db.GetOrder(id)!;
        Assert.Equal("Completed", stored.OrderStatus);
        Assert.Equal(DateTime.Today, stored.CompletedDateTime?.Date);
        // Completing the order leaves its partial payment status unchanged.
        Assert.Equal("Partially Paid", stored.PaymentStatus);
        Assert.Single(stored.Items);
        // Open no longer lists the order, so the page turns to All to keep it selected.
        Assert.Equal("ALL", Get<string>(book, "_orderFilter"));
        Assert.Equal(id, Get<DataGridView>(book, "dgvOrders").SelectedRows[0].Tag);
        // The status summary then counts the one completed order.
        Assert.Equal("Completed  1", Get<Label>(book, "lblStatusSummary").Text);
    }

    [Fact]
    public void HomePageCountsTheStoredOrders()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        // Four orders: an overdue New order, an upcoming Ready order that is paid, one completed
        // today and one cancelled. A single inventory item below its reorder level is added as
        // well.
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
        // Pending Payments counts the New and Completed orders but not the cancelled one, although
        // all three are Pending.
        Assert.Equal("Pending Payments: 2", Text("lblPendingPayments"));
        // The month's count and sales leave out the cancelled order: 3 × 20 = 60.
        Assert.Equal("Orders This Month: 3", Text("lblMonthOrders"));
        Assert.Equal($"Sales This Month: {60m:C2}", Text("lblMonthSales"));
        // The only upcoming line is the Ready order due in two days; the New order is already past
        // due.
        Assert.Equal($"{DateTime.Today.AddDays(2):MMM d} -  - Ana Ready", Text("lblUpcomingOrder1"));
        Assert.Equal(string.Empty, Text("lblUpcomingOrder2"));
        // Only the New order, due yesterday, is both open and past its required time.
        Assert.Equal("1 open order(s) past their required time", Text("lblAttention1"));
        Assert.Equal("2 order(s) with payment pending", Text("lblAttention2"));
        // Flour at 1 is below its reorder level of 4.
        Assert.Equal("1 inventory item(s) low or out of stock", Text("lblAttention3"));
    }
}
