/*
 * Checks the expense editor and the expenses page. The editor must refuse a save until a vendor is
 * given, then carry the trimmed vendor, the category and the summed total. The main form's
 * expenses page must count only this month's expenses while totalling all of them.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

public class ExpenseTests : BookTestBase
{
    [Fact]
    public void ExpenseEditorRefusesABlankVendorAndWritesTheFields()
    {
        using var editor = new frmExpenseEdit(null, new[] { "Mill" }, Array.Empty<string>(), Array.Empty<string>());
        Get<NumericUpDown>(editor, "nudSubtotal").Value = 40m;
        Get<NumericUpDown>(editor, "nudTax").Value = 2m;
        Call(editor, "Save_Click", null, EventArgs.Empty);
        // With no vendor text, the save leaves DialogResult at None, so the editor stays open.
        Assert.Equal(DialogResult.None, editor.DialogResult);

        // The padded vendor is expected back as "Mill", so the save trims it.
        Get<ComboBox>(editor, "cboVendor").Text = " Mill ";
        Get<ComboBox>(editor, "cboCategory").Text = "Flour";
        Call(editor, "Save_Click", null, EventArgs.Empty);

        Assert.Equal(DialogResult.OK, editor.DialogResult);
        // Total is subtotal plus tax: 40 + 2 = 42.
        Assert.Equal(("Mill", "Flour", 42m), (editor.Expense.Vendor, editor.Expense.Category, editor.Expense.Total));
    }

    [Fact]
    public void ExpensesPageCountsThisMonthAndTotalsEveryExpense()
    {
        using var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        DateTime firstOfMonth = new(DateTime.Today.Year, DateTime.Today.Month, 1);
        db.AddExpense(new ExpenseRecord { ExpenseDate = firstOfMonth, Vendor = "Mill", Subtotal = 10m, Tax = 1m });
        long latest = db.AddExpense(new ExpenseRecord { ExpenseDate = DateTime.Today, ExpenseCode = "EX-9", Vendor = "Dairy", Subtotal = 5m });
        db.AddExpense(new ExpenseRecord { ExpenseDate = firstOfMonth.AddDays(-3), Vendor = "Print Shop", Subtotal = 20m });

        Call(book, "ShowExpensesPage");

        // Only the two expenses dated in the current month are counted; the third falls three days
        // before its first day.
        Assert.Equal("This Month: 2", Get<Label>(book, "lblExpensesCount").Text);
        // The summary totals all three: (10 + 1) + 5 + 20 = 36.
        Assert.Equal($"3 expenses   •   Total: {36m:C2}", Get<Label>(book, "lblExpensesSummary").Text);
        // The selected row is the expense dated today, and the title shows its code and its
        // upper-cased vendor on two lines.
        Assert.Equal(latest, Get<DataGridView>(book, "dgvExpenses").SelectedRows[0].Tag);
        Assert.Equal("EX-9\r\nDAIRY", Get<Label>(book, "lblExpenseTitle").Text);
    }
}
