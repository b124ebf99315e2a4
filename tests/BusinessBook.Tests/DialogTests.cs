/*
 * Calls the editor dialogs' save handlers directly, without showing the dialogs, and checks what
 * they write into their records. Covered are the to-do editor's required task and optional due
 * date, the note editor's link handling, and the inventory editor's copying from a menu item. One
 * test also confirms that Enter typed into each editor's notes-style box stays in that box.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

public class DialogTests : BookTestBase
{
    [Fact]
    public void ToDoEditorNeedsTheTaskAndMayLeaveTheDueDateUnset()
    {
        var todo = new ToDoItem { TaskText = "Call the mill", DueDateTime = DateTime.Today };
        using var editor = new frmToDoEdit(todo, new[] { "High" }, new[] { "Open" });
        Get<TextBox>(editor, "txtTask").Text = " ";
        // A whitespace-only task is refused, so the dialog result stays None.
        Call(editor, "Save_Click", null, EventArgs.Empty);
        Assert.Equal(DialogResult.None, editor.DialogResult);

        Get<TextBox>(editor, "txtTask").Text = "Order flour";
        // Clearing Due must store null even though the item started with a due date.
        Get<CheckBox>(editor, "chkDue").Checked = false;
        // A priority missing from the choice list is saved as typed.
        Get<ComboBox>(editor, "cboPriority").Text = "Urgent";
        Call(editor, "Save_Click", null, EventArgs.Empty);

        Assert.Equal(DialogResult.OK, editor.DialogResult);
        // The editor writes into the instance it was given.
        Assert.Same(todo, editor.ToDo);
        Assert.Equal(("Order flour", (DateTime?)null, "Urgent"), (todo.TaskText, todo.DueDateTime, todo.Priority));
    }

    [Fact]
    public void EnterInAnEditorsMultilineBoxStaysInTheBox()
    {
        var db = new DatabaseManager();
        db.InitializeDatabase();
        var none = Array.Empty<string>();
        // Each editor is built for a new record with empty choice lists. Single requires exactly
        // one multiline TextBox directly on each form.
        Form[] editors = { new frmExpenseEdit(null, none, none, none), new frmInventoryItemEdit(null, none, none, none, Array.Empty<MenuProduct>()),
            new frmMenuItemEdit(null, none), new frmNoteEdit(db, null), new frmOrderEdit(null, Array.Empty<Customer>(), Array.Empty<MenuProduct>(), none, none, none, none), new frmToDoEdit(null, none, none) };

        foreach (Form editor in editors)
        {
            // False means the box takes Enter as a new line instead of the form pressing its
            // default button; the editor's title names any failure.
            using (editor) Assert.False(FormTakesEnter(editor.Controls.OfType<TextBox>().Single(t => t.Multiline)), editor.Text);
        }
    }

    [Fact]
    public void NoteLinkedToACustomerShowsTheLinkOnTheNotesPage()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long customer = db.AddCustomer(new Customer { FullName = "Rosa Diaz" });
        using var editor = new frmNoteEdit(db, null);
        // A note with no title is refused.
        Call(editor, "Save_Click", null, EventArgs.Empty);
        Assert.Equal(DialogResult.None, editor.DialogResult);

        Get<TextBox>(editor, "txtTitle").Text = "Allergies";
        Get<ComboBox>(editor, "cboLinkType").SelectedItem = "Customer";
        // Index 0 is Rosa Diaz, the only customer in the new database.
        Get<ComboBox>(editor, "cboLinkRecord").SelectedIndex = 0;
        Call(editor, "Save_Click", null, EventArgs.Empty);
        Assert.Equal(("Customer", (long?)customer), (editor.Note.LinkedEntityType, editor.Note.LinkedEntityId));
        // The editor only fills the note, so the test stores it itself before opening the notes
        // page.
        db.AddNote(editor.Note);
        Call(book, "ShowNotesPage");

        Assert.Equal("Customer: Rosa Diaz", Get<Label>(book, "lblNoteLinked").Text);
    }

    [Fact]
    public void NoteWithATypeButNoRecordStaysUnlinked()
    {
        var db = new DatabaseManager();
        db.InitializeDatabase();
        var note = new NoteRecord { Title = "Menu ideas", LinkedEntityType = "Order", LinkedEntityId = 4 };
        using var editor = new frmNoteEdit(db, note);
        Get<ComboBox>(editor, "cboLinkType").SelectedItem = "Expense";

        // Expense is chosen but no record is picked, so saving clears both the old type and the
        // id.
        Call(editor, "Save_Click", null, EventArgs.Empty);

        Assert.Equal((string.Empty, (long?)null), (note.LinkedEntityType, note.LinkedEntityId));
    }

    [Fact]
    public void InventoryEditorFillsOnlyBlankFieldsFromTheChosenMenuItem()
    {
        var cake = new MenuProduct { Id = 2, ItemName = "Cake", ProductCode = "CK-1", Category = "Dessert" };
        using var editor = new frmInventoryItemEdit(null, Array.Empty<string>(), Array.Empty<string>(), Array.Empty<string>(), new[] { cake });
        Call(editor, "Save_Click", null, EventArgs.Empty);
        Assert.Equal(DialogResult.None, editor.DialogResult);

        Get<TextBox>(editor, "txtName").Text = "Cake boxes";
        // Choosing the menu item fills only the blank code and category; the typed name stays.
        Get<ComboBox>(editor, "cboMenuItem").SelectedItem = cake;
        Get<NumericUpDown>(editor, "nudQuantity").Value = 3;
        Get<NumericUpDown>(editor, "nudReorder").Value = 5;
        Call(editor, "Save_Click", null, EventArgs.Empty);

        InventoryItem item = editor.InventoryRecord;
        Assert.Equal(DialogResult.OK, editor.DialogResult);
        Assert.Equal(("Cake boxes", "CK-1", "Dessert"), (item.ItemName, item.ItemCode, item.Category));
        // A quantity of 3, below the reorder level of 5, is expected to read "Low stock".
        Assert.Equal("Low stock", item.StockStatus);
    }
}
