/*
 * Works the customers page of the main window against its database. A new customer is added and
 * edited through the editor dialog. A customer with orders is kept when deleted, while one with
 * none is removed. The Active, Recent and All filters, the customer card and View Orders follow
 * each customer's orders. A choice typed into an editor combo is offered again in the next editor.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

public class CustomerTests : BookTestBase
{
    [Fact]
    public void CustomerIsAddedActiveEditedAndKeptWhileItHasOrders()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        // The page is shown first so its list, card and buttons are loaded before they are
        // clicked.
        Call(book, "ShowCustomersPage");
        Answer<frmCustomerEdit>(editor =>
        {
            Get<TextBox>(editor, "txtFullName").Text = "Ana Lopez";
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnNewCustomer"));
        // Exactly one customer must exist, and a new one is expected to be active.
        Customer ana = Assert.Single(db.GetCustomers());
        Assert.True(ana.IsActive);
        // The card title repeats the name in capitals.
        Assert.Equal("ANA LOPEZ", Get<Label>(book, "lblCustomerCardTitle").Text);

        Answer<frmCustomerEdit>(editor =>
        {
            Get<TextBox>(editor, "txtPrimaryPhone").Text = "555-0101";
            Get<ComboBox>(editor, "cboContactMethod").Text = "Email";
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnEditCustomer"));
        Assert.Equal("555-0101", db.GetCustomer(ana.Id)!.PrimaryPhone);
        // The typed contact method is expected to be stored as a lookup value for later editors.
        Assert.Contains("Email", db.GetLookupValues("PreferredContactMethod").Select(v => v.ValueText));

        long cake = db.AddMenuItem(new MenuProduct { ItemName = "Cake" });
        db.AddOrder(new BusinessOrder { CustomerId = ana.Id, Items = { new BusinessOrderItem { MenuItemId = cake, Quantity = 1 } } });
        Answer<Form>(confirm => Press(confirm, "Yes"));
        // Even with the confirmation answered Yes, a customer who still has an order stays in the
        // database.
        Click(Get<Button>(book, "btnDeleteCustomer"));
        Assert.NotNull(db.GetCustomer(ana.Id));

        long bo = db.AddCustomer(new Customer { FullName = "Bo" });
        Call(book, "LoadCustomersFromDatabase");
        // Bo is added behind the page's back, so the list is reloaded before he can be selected.
        Call(book, "SelectCustomerById", bo);
        Answer<Form>(confirm => Press(confirm, "Yes"));
        Click(Get<Button>(book, "btnDeleteCustomer"));
        Assert.Null(db.GetCustomer(bo));
        // Bo, who had no orders, is removed, leaving Ana as the only customer.
        Assert.Equal("Total Customers: 1", Get<Label>(book, "lblCustomersCount").Text);
    }

    [Fact]
    public void FiltersCardAndViewOrdersFollowTheCustomersOrders()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long ana = db.AddCustomer(new Customer { FullName = "Ana" });
        long bo = db.AddCustomer(new Customer { FullName = "Bo", IsActive = false });
        long cy = db.AddCustomer(new Customer { FullName = "Cy" });
        long cake = db.AddMenuItem(new MenuProduct { ItemName = "Cake" });
        long Order(long customer, int daysAgo, string status, decimal total) => db.AddOrder(new BusinessOrder
        {
            // Required dates run the other way, so the card's order does not come from them.
            CustomerId = customer, OrderDate = DateTime.Today.AddDays(-daysAgo), RequiredDateTime = DateTime.Today.AddDays(daysAgo), OrderStatus = status, OrderType = "Party", Total = total,
            Items = { new BusinessOrderItem { MenuItemId = cake, Quantity = 1, UnitPrice = total, LineTotal = total } }
        });
        // Ana has three orders: completed 45 days ago for 20, new 2 days ago for 30, and cancelled
        // 1 day ago for 99.
        long older = Order(ana, 45, "Completed", 20m), recent = Order(ana, 2, "New", 30m), cancelled = Order(ana, 1, "Cancelled", 99m);
        Order(bo, 3, "New", 5m);
        long cyOrder = Order(cy, 40, "New", 8m);
        Call(book, "ShowCustomersPage");
        DataGridView grid = Get<DataGridView>(book, "dgvCustomers");
        string[] Listed(string button)
        {
            Click(Get<Button>(book, button));
            return grid.Rows.Cast<DataGridViewRow>().Select(r => $"{r.Cells[1].Value} {r.Cells[4].Value}").ToArray();
        }

        // Active leaves out the inactive Bo. Column 4 shows the latest order date, and for Ana it
        // is her cancelled order 1 day ago.
        Assert.Equal(new[] { $"Ana {DateTime.Today.AddDays(-1):MMM d}", $"Cy {DateTime.Today.AddDays(-40):MMM d}" }, Listed("btnCustomersActive"));
        // Recent lists Ana (1 day) and Bo (3 days), whether or not they are active, but not Cy,
        // whose only order is 40 days old.
        Assert.Equal(new[] { "Ana", "Bo" }, Listed("btnCustomersRecent").Select(row => row.Split(' ')[0]));
        Assert.Equal("2 customer record(s) in the business book.", Get<Label>(book, "lblCustomerSummary").Text);
        // All lists every customer, inactive Bo included.
        Assert.Equal(3, Listed("btnCustomersAll").Length);

        Call(book, "SelectCustomerById", ana);
        string Code(long id) => db.GetOrder(id)!.OrderCode;
        // The card lists all three of Ana's orders, newest order date first, the cancelled one
        // included.
        Assert.Equal(new[] { Code(cancelled), Code(recent), Code(older) },
            Get<DataGridView>(book, "dgvCustomerOrders").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
        // The stats leave out the cancelled order: 2 orders, 20 + 30 = 50 in sales, and a last
        // order 2 days ago.
        Assert.Equal($"Total Orders: 2   Lifetime Sales: {50m:C2}   Last Order: {DateTime.Today.AddDays(-2):MMM d, yyyy}",
            Get<Label>(book, "lblCustomerStats").Text);

        Click(Get<Button>(book, "btnViewCustomerOrders"));
        DataGridView orders = Get<DataGridView>(book, "dgvOrders");
        // Order ids come from each row's Tag and are sorted, so the check ignores display order.
        long[] Shown() => orders.Rows.Cast<DataGridViewRow>().Select(r => (long)r.Tag).OrderBy(id => id).ToArray();
        Assert.Equal("ORDERS", Get<string>(book, "_currentSection"));
        // View Orders moves to the ORDERS page showing only Ana's three orders.
        Assert.Equal(new[] { older, recent, cancelled }, Shown());
        Click(Get<Button>(book, "btnOrdersOpen"));
        // Open releases the customer filter, so Cy's new order appears too.
        Assert.Contains(cyOrder, Shown());
    }

    [Fact]
    public void ChoiceTypedInAnEditorIsOfferedAgainAfterSave()
    {
        using var book = new frmMain();
        Call(book, "ShowCustomersPage");
        Answer<frmCustomerEdit>(editor =>
        {
            Get<TextBox>(editor, "txtFullName").Text = "Ana";
            // The padded value is expected to come back trimmed in the next editor's list.
            Get<ComboBox>(editor, "cboCustomerType").Text = " Caterer ";
            Get<ComboBox>(editor, "cboContactMethod").Text = "Text message";
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnNewCustomer"));
        var offered = new List<object>();
        // This answer presses no button, so the base cancels the dialog after the lists are read.
        Answer<frmCustomerEdit>(editor =>
        {
            offered.AddRange(Get<ComboBox>(editor, "cboCustomerType").Items.Cast<object>());
            offered.AddRange(Get<ComboBox>(editor, "cboContactMethod").Items.Cast<object>());
        });
        Click(Get<Button>(book, "btnNewCustomer"));

        Assert.Contains("Caterer", offered);
        Assert.Contains("Text message", offered);
    }
}
