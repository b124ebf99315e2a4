/*
 * Tests the search. SearchBusinessBook turns plain-language questions into a section and a filter,
 * and the tests check that reading, the results dialog and the opening of a chosen result on its
 * page. Questions are checked by the record ids they return, so matching records are seeded next
 * to ones that should not match. The customer record navigator and the help text are covered as
 * well.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

public class SearchTests : BookTestBase
{
    [Fact]
    public void ResultsDialogOpensARecordButNotASummaryRow()
    {
        var summary = new BusinessSearchResult { Section = "EXPENSES", Record = "Total expenses", IsSummary = true };
        var record = new BusinessSearchResult { Section = "EXPENSES", RecordId = 5, Record = "Mill" };
        using var dialog = new frmSearchResults(new BusinessSearchResponse { Query = "expenses", Results = { summary, record } });
        var grid = Get<DataGridView>(dialog, "grid");

        // A summary row cannot be opened, so SelectedResult stays null.
        grid.Rows[0].Selected = true;
        Call(dialog, "OpenSelected");
        Assert.Null(dialog.SelectedResult);

        grid.Rows[1].Selected = true;
        Call(dialog, "OpenSelected");
        Assert.Same(record, dialog.SelectedResult);
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
    }

    [Fact]
    public void PlainQuestionsFindTheirRecordsAndTheChosenOneOpensOnItsPage()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long customer = db.AddCustomer(new Customer { FullName = "Ana" });
        long menuItem = db.AddMenuItem(new MenuProduct { ItemName = "Cake", Price = 9m });
        // Order builds completed $9 orders that differ only in payment status.
        BusinessOrder Order(string payment) => new() { CustomerId = customer, OrderStatus = "Completed", PaymentStatus = payment, Total = 9m, Items = { new BusinessOrderItem { MenuItemId = menuItem, Quantity = 1 } } };
        db.AddOrder(Order("Paid in Full"));
        long unpaid = db.AddOrder(Order("Pending"));
        long flour = db.AddInventoryItem(new InventoryItem { ItemName = "Flour", QuantityOnHand = 2, ReorderLevel = 5 });
        db.AddInventoryItem(new InventoryItem { ItemName = "Sugar", QuantityOnHand = 9, ReorderLevel = 5 });
        db.AddExpense(new ExpenseRecord { Vendor = "Mill", Subtotal = 7m });
        // An expense dated two months back falls outside this month.
        db.AddExpense(new ExpenseRecord { Vendor = "Old", ExpenseDate = DateTime.Today.AddMonths(-2), Subtotal = 50m });

        // "unpaid orders" keeps only the Pending order, even though both orders are completed.
        Assert.Equal(new long?[] { unpaid }, db.SearchBusinessBook("unpaid orders").Results.Select(r => r.RecordId));
        // "low stock" picks Flour (2, under 5) and not Sugar (9).
        Assert.Equal(new long?[] { flour }, db.SearchBusinessBook("low stock").Results.Select(r => r.RecordId));
        // The name match ignores case: ANA finds Ana.
        Assert.Equal(new long?[] { customer }, db.SearchBusinessBook("find customer ANA").Results.Select(r => r.RecordId));
        List<BusinessSearchResult> spent = db.SearchBusinessBook("total expenses this month").Results;
        // A summary row with this month's total of 7 comes first, leaving out the 50 from two
        // months ago, followed by the record row.
        Assert.Equal(new[] { true, false }, spent.Select(r => r.IsSummary));
        Assert.Equal(7m, spent[0].Amount);

        Call(book, "OpenSearchResult", db.SearchBusinessBook("unpaid orders").Results[0]);

        // The completed order is listed although the page opens on Open orders.
        Assert.Equal("ORDERS", Get<string>(book, "_currentSection"));
        Assert.Equal(unpaid, Get<DataGridView>(book, "dgvOrders").SelectedRows[0].Tag);
        // The unpaid order was the second one added, so its title reads #0002.
        Assert.Equal("ORDER #0002", Get<Label>(book, "lblOrderTitle").Text);
    }

    [Fact]
    public void WordsThatChooseASectionAreNotRequiredInTheRecords()
    {
        var db = new DatabaseManager();
        db.InitializeDatabase();
        long rent = db.AddExpense(new ExpenseRecord { Vendor = "Landlord", Subtotal = 900m });
        long flour = db.AddInventoryItem(new InventoryItem { ItemName = "Flour", QuantityOnHand = 1, ReorderLevel = 5 });
        db.AddInventoryItem(new InventoryItem { ItemName = "Sugar", QuantityOnHand = 9, ReorderLevel = 5 });
        long meeting = db.AddAppointment(new AppointmentRecord { Subject = "Supplier", AppointmentDateTime = DateTime.Today.AddHours(15) });
        long todo = db.AddToDoItem(new ToDoItem { TaskText = "Call the mill" });

        long?[] Found(string question) => db.SearchBusinessBook(question).Results.Select(r => r.RecordId).ToArray();
        // Words select the section without having to appear in any record: costs for expenses,
        // reorder for low stock, meetings for appointments, to-do list for tasks.
        Assert.Equal(new long?[] { rent }, Found("costs this month"));
        Assert.Equal(new long?[] { flour }, Found("items to reorder"));
        Assert.Equal(new long?[] { meeting }, Found("meetings today"));
        Assert.Equal(new long?[] { todo }, Found("my to-do list"));
    }

    [Fact]
    public void RecordNavigatorMovesThroughTheCustomerList()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        foreach (string name in new[] { "Ana", "Bo", "Cy" }) db.AddCustomer(new Customer { FullName = name });
        Call(book, "ShowCustomersPage");
        List<Control> page = Get<List<Control>>(book, "_customerControls");
        Button Move(string text) => page.OfType<Button>().Single(b => b.Text == text);
        // The position label is found by its "Record " prefix.
        Label position = page.OfType<Label>().Single(l => l.Text.StartsWith("Record "));
        Assert.Equal("Record 1 of 3", position.Text);

        // » jumps to the last record. › at the last record stays there, so the following ‹ lands
        // on record 2.
        Click(Move("»"));
        // The card title shows the customer's name upper-cased.
        Assert.Equal(("Record 3 of 3", "CY"), (position.Text, Get<Label>(book, "lblCustomerCardTitle").Text));
        Click(Move("›"));
        Click(Move("‹"));
        Assert.Equal(("Record 2 of 3", "BO"), (position.Text, Get<Label>(book, "lblCustomerCardTitle").Text));
        Click(Move("«"));
        Assert.Equal("Record 1 of 3", position.Text);
    }

    [Fact]
    public void HelpDescribesEverySectionOfTheBook()
    {
        using var help = new frmHelp();
        string text = help.Controls.OfType<TextBox>().Single().Text;

        foreach (string section in new[] { "HOME", "ORDERS", "CUSTOMERS", "APPOINTMENTS", "MENU", "INVENTORY", "EXPENSES", "NOTES", "REPORTS", "SEARCH", "BOOK SETTINGS" })
        {
            // Each section name must begin some line of the help text, split on CRLF.
            Assert.Contains(text.Split(new[] { "\r\n" }, StringSplitOptions.None), line => line.StartsWith(section));
        }
        // Help's cancel button closes it with OK.
        Assert.Equal(DialogResult.OK, ((Button)help.CancelButton).DialogResult);
    }
}
