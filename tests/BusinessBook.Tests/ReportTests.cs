/*
 * Exercises the Orders Summary report for one customer with two orders, $30 placed 2 days ago and
 * $50 placed 20 days ago. BookWithTwoOrders leaves Orders Summary as the only selected report
 * type. The tests then either run it for a range and export it to CSV, or reverse the range and
 * expect the rows to be cleared.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

public class ReportTests : BookTestBase
{
    private static frmMain BookWithTwoOrders()
    {
        var book = new frmMain();
        var db = Get<DatabaseManager>(book, "_databaseManager");
        long ana = db.AddCustomer(new Customer { FullName = "Ana" });
        long cake = db.AddMenuItem(new MenuProduct { ItemName = "Cake" });
        foreach (var (daysAgo, total) in new[] { (2, 30m), (20, 50m) })
        {
            db.AddOrder(new BusinessOrder { CustomerId = ana, OrderDate = DateTime.Today.AddDays(-daysAgo), Total = total, Items = { new BusinessOrderItem { MenuItemId = cake, Quantity = 1 } } });
        }
        Call(book, "ShowReportsPage");
        DataGridView reports = Get<DataGridView>(book, "dgvReportTypes");
        reports.ClearSelection();
        // The selection is cleared first, so only the Orders Summary row stays selected.
        reports.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Orders Summary").Selected = true;
        return book;
    }

    [Fact]
    public void ReportCountsTheChosenRangeAndExportsWhatItShows()
    {
        using frmMain book = BookWithTwoOrders();
        DateTime from = DateTime.Today.AddDays(-7);
        Get<DateTimePicker>(book, "dtpReportFrom").Value = from;
        Get<DateTimePicker>(book, "dtpReportTo").Value = DateTime.Today;
        Click(Get<Button>(book, "btnRunReport"));

        // A seven-day range takes in only the order from two days ago: one order, 30 in sales and
        // a 30 average.
        Assert.Equal(new[] { ("Orders", "1"), ("Sales total", 30m.ToString("C2")), ("Average order", 30m.ToString("C2")), ("Customers ordering", "1") },
            Get<List<(string, string)>>(book, "_currentReportRows"));

        string file = Path.Combine(DataHome, "orders.csv");
        Answer<Form>(save =>
        {
            save.Controls.OfType<ComboBox>().Single(c => c.Text.EndsWith(".csv")).Text = file;
            Press(save, "Save");
        });
        Answer<Form>(done => Press(done, "OK"));
        Click(Get<Button>(book, "btnExportReport"));

        string[] lines = File.ReadAllLines(file);
        // The second line of the file holds the quoted report name.
        Assert.Equal("\"Orders Summary\"", lines[1]);
        Assert.Contains($"\"From\",\"{from:yyyy-MM-dd}\"", lines);
        Assert.Contains("\"Orders\",\"1\"", lines);
        Assert.Contains("\"Highlights\",\"1 order(s) were recorded for 1 customer(s).\"", lines);
    }

    [Fact]
    public void ReversedRangeLeavesNothingToExportOrPrint()
    {
        using frmMain book = BookWithTwoOrders();
        // Rows are present before the range is reversed, so the empty list afterwards shows that
        // the reversal cleared them.
        Assert.NotEmpty(Get<List<(string, string)>>(book, "_currentReportRows"));

        // From is set to tomorrow, which is after To.
        Get<DateTimePicker>(book, "dtpReportFrom").Value = DateTime.Today.AddDays(1);
        Click(Get<Button>(book, "btnExportReport"));
        Click(Get<Button>(book, "btnPrintReport"));

        Assert.Equal("The From date must be on or before the To date.", Get<Label>(book, "lblReportSummary").Text);
        Assert.Empty(Get<List<(string, string)>>(book, "_currentReportRows"));
        // With the rows cleared, neither export nor print is expected to open a dialog.
        Assert.Empty(UnansweredDialogs);
    }
}
