/*
 * Each test seeds records through the main form's database and opens a page. It then sets up the
 * dialog answers ahead of the button click that opens the editor or the confirmation, and checks
 * the stored rows afterwards. The delete steps answer a Yes or No confirmation, and a menu item
 * used by an order survives a confirmed delete.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

/// <summary>
/// New, edit and delete on the appointments, to-do, menu and inventory pages, through their
/// buttons and editors.
/// </summary>
public class PageTests : BookTestBase
{
    [Fact]
    public void AppointmentIsPrefilledFromTheCustomersHistoryThenEditedAndDeleted()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        // A second customer is added first, so Ana must be picked explicitly.
        db.AddCustomer(new Customer { FullName = "Bo" });
        long ana = db.AddCustomer(new Customer { FullName = "Ana", PreferredContactMethod = "Phone", Notes = "VIP" });
        long cake = db.AddMenuItem(new MenuProduct { ItemName = "Cake" });
        DateTime required = DateTime.Today.AddDays(3).AddHours(14);
        // Ana's order supplies the prefill: its type becomes the subject and the appointment type,
        // and its required time becomes the appointment time.
        db.AddOrder(new BusinessOrder { CustomerId = ana, OrderType = "Wedding", RequiredDateTime = required, Items = { new BusinessOrderItem { MenuItemId = cake, Quantity = 1 } } });
        Call(book, "ShowAppointmentsPage");

        Answer<frmAppointmentEdit>(editor =>
        {
            ComboBox customers = Get<ComboBox>(editor, "cboCustomer");
            customers.SelectedItem = customers.Items.Cast<Customer>().Single(c => c.Id == ana);
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnNewAppointment"));
        AppointmentRecord saved = Assert.Single(db.GetAppointments());
        // The location comes from Ana's preferred contact method, and her notes are prefixed with
        // "Customer: ".
        Assert.Equal((ana, "Wedding", "Wedding", "Phone", required, "Customer: VIP"),
            (saved.CustomerId, saved.Subject, saved.AppointmentType, saved.LocationMethod, saved.AppointmentDateTime, saved.Notes));

        Answer<frmAppointmentEdit>(editor =>
        {
            Get<TextBox>(editor, "txtSubject").Text = "Cake tasting";
            // Enter in the notes starts a new line there; it does not save the half-typed notes.
            TextBox notes = Get<TextBox>(editor, "txtNotes");
            notes.Text = "Bring samples";
            Assert.False(FormTakesEnter(notes));
            Assert.Equal(DialogResult.None, editor.DialogResult);
            notes.Text = "Bring samples\r\nand the price list";
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnEditAppointment"));
        // The multi-line notes are stored with their line break intact.
        Assert.Equal(("Cake tasting", "Bring samples\r\nand the price list"), (db.GetAppointment(saved.Id)!.Subject, db.GetAppointment(saved.Id)!.Notes));

        Answer<Form>(confirm => Press(confirm, "Yes"));
        Click(Get<Button>(book, "btnDeleteAppointment"));
        Assert.Empty(db.GetAppointments());
        // The count label shows both the appointment and the to-do totals, each back to zero.
        Assert.Equal("Appointments: 0   To-Do: 0", Get<Label>(book, "lblAppointmentsCount").Text);
    }

    [Fact]
    public void ToDoIsAddedEditedAndDeletedOnItsPage()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        Call(book, "ShowAppointmentsPage");
        Answer<frmToDoEdit>(editor =>
        {
            Get<TextBox>(editor, "txtTask").Text = "Order flour";
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnNewToDo"));
        ToDoItem todo = Assert.Single(db.GetToDoItems());
        // The new task is selected in the grid, with its text in the second cell.
        Assert.Equal("Order flour", Get<DataGridView>(book, "dgvToDo").SelectedRows[0].Cells[1].Value);

        Answer<frmToDoEdit>(editor =>
        {
            Get<TextBox>(editor, "txtTask").Text = "Order rye flour";
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnEditToDo"));
        Assert.Equal("Order rye flour", db.GetToDoItem(todo.Id)!.TaskText);

        // Answering No keeps the item; only the later Yes deletes it.
        Answer<Form>(confirm => Press(confirm, "No"));
        Click(Get<Button>(book, "btnDeleteToDo"));
        Assert.Single(db.GetToDoItems());
        Answer<Form>(confirm => Press(confirm, "Yes"));
        Click(Get<Button>(book, "btnDeleteToDo"));
        Assert.Empty(db.GetToDoItems());
    }

    [Fact]
    public void MenuItemIsAddedEditedWithImageAndCategoryAndKeptWhileOnAnOrder()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        string photo = Path.Combine(DataHome, "scone.png");
        // An 8 × 8 PNG is written under DataHome to be the chosen image.
        using (var bitmap = new Bitmap(8, 8)) bitmap.Save(photo, System.Drawing.Imaging.ImageFormat.Png);
        Call(book, "ShowMenuPage");
        Answer<frmMenuItemEdit>(editor =>
        {
            Get<TextBox>(editor, "txtName").Text = "Scone";
            Get<NumericUpDown>(editor, "nudPrice").Value = 3.75m;
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnNewMenuItem"));
        MenuProduct scone = Assert.Single(db.GetMenuItems());

        Answer<frmMenuItemEdit>(editor =>
        {
            Get<ComboBox>(editor, "cboCategory").Text = "Bakery";
            Answer<Form>(files =>
            {
                // The first empty combo box in the open-file dialog takes the path before Open is
                // pressed.
                files.Controls.OfType<ComboBox>().First(c => c.Text.Length == 0).Text = photo;
                Press(files, "Open");
            });
            // The file dialog's answer is set before CHOOSE IMAGE... opens it.
            Press(editor, "CHOOSE IMAGE...");
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnEditMenuItem"));
        MenuProduct edited = db.GetMenuItem(scone.Id)!;
        // The price set on creation survives the edit, and the typed category and the chosen path
        // are stored.
        Assert.Equal(("Bakery", photo, 3.75m), (edited.Category, edited.ImagePath, edited.Price));
        Assert.NotNull(Get<PictureBox>(book, "picMenuItem").Image);
        // A new category is also added to the MenuCategory lookup values.
        Assert.Contains("Bakery", db.GetLookupValues("MenuCategory").Select(v => v.ValueText));

        long customer = db.AddCustomer(new Customer { FullName = "Ana" });
        db.AddOrder(new BusinessOrder { CustomerId = customer, Items = { new BusinessOrderItem { MenuItemId = scone.Id, Quantity = 1 } } });
        Answer<Form>(confirm => Press(confirm, "Yes"));
        Click(Get<Button>(book, "btnDeleteMenuItem"));
        // With an order line pointing at it, the confirmed delete leaves the menu item in place.
        Assert.NotNull(db.GetMenuItem(scone.Id));
    }

    [Fact]
    public void InventoryItemIsAddedEditedBelowItsReorderLevelAndDeleted()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        Call(book, "ShowInventoryPage");
        Answer<frmInventoryItemEdit>(editor =>
        {
            Get<TextBox>(editor, "txtName").Text = "Flour";
            Get<NumericUpDown>(editor, "nudQuantity").Value = 20;
            Get<NumericUpDown>(editor, "nudReorder").Value = 5;
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnNewInventoryItem"));
        DataGridView grid = Get<DataGridView>(book, "dgvInventory");
        // Cell 5 holds the stock status: a quantity of 20 above a reorder level of 5 is In stock.
        Assert.Equal("In stock", grid.SelectedRows[0].Cells[5].Value);

        Answer<frmInventoryItemEdit>(editor =>
        {
            Get<NumericUpDown>(editor, "nudQuantity").Value = 4;
            Press(editor, "SAVE");
        });
        Click(Get<Button>(book, "btnEditInventoryItem"));
        // A quantity of 4 below the reorder level of 5 becomes Low stock.
        Assert.Equal(("Flour", "Low stock"), (grid.SelectedRows[0].Cells[1].Value, grid.SelectedRows[0].Cells[5].Value));
        // The summary counts the one item as low and none as out of stock.
        Assert.Equal("1 item(s)   •   1 low stock   •   0 out of stock", Get<Label>(book, "lblInventorySummary").Text);

        Answer<Form>(confirm => Press(confirm, "Yes"));
        Click(Get<Button>(book, "btnDeleteInventoryItem"));
        Assert.Empty(db.GetInventoryItems());
    }
}
