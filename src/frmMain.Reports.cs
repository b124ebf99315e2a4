/*
 * Builds the reports page: a list of report types, a date range and buttons on the left page, and
 * on the right page a title, period line, summary, chart, highlights, and print and export
 * buttons. InitializeReportsWorkspace lays out and wires the controls. From then on, any change of
 * selection or date, or a press of RUN REPORT, calls UpdateReportPreview. UpdateReportPreview
 * reads the database, fills the shared fields _currentReportTitle, _currentReportRows and
 * _currentReportHighlights, and draws the summary and chart. ExportCurrentReport turns those same
 * fields into a CSV file, so a report must have been built before anything can be exported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BusinessBook.Models;

namespace BusinessBook
{
    public partial class frmMain
    {
        /// <summary>
        /// Lays out every reports control at fixed pixel positions on the two pages and fills the
        /// report list. Event handlers are attached only at the end, so the initial selection and
        /// date values set here do not trigger a report build during setup.
        /// </summary>
        private void InitializeReportsWorkspace()
        {
            var reportsGray = Color.FromArgb(72, 76, 82);
            var darkInk = Color.FromArgb(52, 43, 32);

            ConfigureHeading(lblReportsTitle, "REPORTS", new Point(28, 17), 18F);
            lblReportsTitle.ForeColor = reportsGray;
            AddReportControl(pnlLeftPage, lblReportsTitle);

            lblReportsHint.Text = "Choose a report to turn the book's data into a useful business summary.";
            lblReportsHint.AutoSize = false;
            lblReportsHint.Size = new Size(370, 42);
            lblReportsHint.Font = new Font("Segoe UI", 8.5F, FontStyle.Italic);
            lblReportsHint.ForeColor = darkInk;
            lblReportsHint.Location = new Point(30, 52);
            AddReportControl(pnlLeftPage, lblReportsHint);

            ConfigureReportsGrid();
            AddReportControl(pnlLeftPage, dgvReportTypes);
            // The first cell of each row is the display name, and UpdateReportPreview switches on
            // that exact text. Renaming a row here means changing its case label too; otherwise
            // the report falls through to the sales summary.
            dgvReportTypes.Rows.Add("Sales Summary", "Sales");
            dgvReportTypes.Rows.Add("Orders Summary", "Orders");
            dgvReportTypes.Rows.Add("Customer Activity", "Customers");
            dgvReportTypes.Rows.Add("Expense Summary", "Expenses");
            dgvReportTypes.Rows.Add("Inventory / Supplies", "Inventory");
            dgvReportTypes.Rows.Add("Menu Performance", "Menu");
            // ClearSelection drops the grid's default selection before the first row is chosen
            // explicitly, so exactly one row is selected and SelectedRows[0] is well defined.
            dgvReportTypes.ClearSelection();
            if (dgvReportTypes.Rows.Count > 0)
                dgvReportTypes.Rows[0].Selected = true;
            SetBookToolTip(dgvReportTypes, "Select the business information you want summarized.\r\nReports use only records entered by the user.");

            ConfigureHeading(lblReportRangeHeading, "REPORT PERIOD", new Point(28, 335), 10F);
            lblReportRangeHeading.ForeColor = reportsGray;
            AddReportControl(pnlLeftPage, lblReportRangeHeading);

            // The run of spaces pushes "To" toward x = 220, where dtpReportTo sits, so the single
            // label heads both pickers.
            lblReportRange.Text = "From                                  To";
            lblReportRange.AutoSize = false;
            lblReportRange.Size = new Size(365, 20);
            lblReportRange.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
            lblReportRange.ForeColor = darkInk;
            lblReportRange.Location = new Point(30, 357);
            AddReportControl(pnlLeftPage, lblReportRange);

            var today = DateTime.Today;
            dtpReportFrom.Format = DateTimePickerFormat.Short;
            // The default period runs from the first day of the current month through today.
            // Opened mid-month, for example, the report covers the 1st to today.
            dtpReportFrom.Value = new DateTime(today.Year, today.Month, 1);
            dtpReportFrom.SetBounds(30, 378, 165, 27);
            AddReportControl(pnlLeftPage, dtpReportFrom);

            dtpReportTo.Format = DateTimePickerFormat.Short;
            dtpReportTo.Value = today;
            dtpReportTo.SetBounds(220, 378, 165, 27);
            AddReportControl(pnlLeftPage, dtpReportTo);
            SetBookToolTip(dtpReportFrom, "Choose the first date included in the report.");
            SetBookToolTip(dtpReportTo, "Choose the last date included in the report.");

            ConfigureActionButton(btnRunReport, "RUN REPORT", new Point(28, 420), 104);
            AddReportControl(pnlLeftPage, btnRunReport);
            SetBookToolTip(btnRunReport, "Build the selected report for this date range.");

            ConfigureHeading(lblReportPreviewTitle, "SALES SUMMARY", new Point(28, 17), 15F);
            lblReportPreviewTitle.ForeColor = reportsGray;
            AddReportControl(pnlRightPage, lblReportPreviewTitle);

            lblReportPreviewPeriod.AutoSize = true;
            lblReportPreviewPeriod.Font = new Font("Segoe UI", 8.5F, FontStyle.Italic);
            lblReportPreviewPeriod.ForeColor = darkInk;
            lblReportPreviewPeriod.Location = new Point(30, 52);
            AddReportControl(pnlRightPage, lblReportPreviewPeriod);

            ConfigureHeading(lblReportSummaryHeading, "SUMMARY", new Point(28, 82), 10F);
            lblReportSummaryHeading.ForeColor = reportsGray;
            AddReportControl(pnlRightPage, lblReportSummaryHeading);

            lblReportSummary.AutoSize = false;
            lblReportSummary.Size = new Size(365, 108);
            lblReportSummary.Font = new Font("Consolas", 9F);
            lblReportSummary.ForeColor = darkInk;
            lblReportSummary.Location = new Point(30, 108);
            AddReportControl(pnlRightPage, lblReportSummary);

            ConfigureHeading(lblReportChartHeading, "CHART", new Point(28, 220), 10F);
            lblReportChartHeading.ForeColor = reportsGray;
            AddReportControl(pnlRightPage, lblReportChartHeading);

            pnlReportChart.Location = new Point(30, 246);
            pnlReportChart.Size = new Size(365, 145);
            pnlReportChart.BackColor = Color.FromArgb(252, 247, 231);
            pnlReportChart.BorderStyle = BorderStyle.FixedSingle;
            pnlReportChart.Paint += pnlReportChart_Paint;
            AddReportControl(pnlRightPage, pnlReportChart);
            SetBookToolTip(pnlReportChart, "Visual preview built from the same live data as the summary.");

            ConfigureHeading(lblReportHighlightsHeading, "HIGHLIGHTS", new Point(28, 398), 10F);
            lblReportHighlightsHeading.ForeColor = reportsGray;
            AddReportControl(pnlRightPage, lblReportHighlightsHeading);

            lblReportHighlights.AutoSize = false;
            lblReportHighlights.Size = new Size(365, 42);
            lblReportHighlights.Font = new Font("Segoe UI", 8.5F);
            lblReportHighlights.ForeColor = darkInk;
            lblReportHighlights.Location = new Point(30, 420);
            AddReportControl(pnlRightPage, lblReportHighlights);

            ConfigureActionButton(btnPrintReport, "PRINT", new Point(28, 462), 70);
            ConfigureActionButton(btnExportReport, "EXPORT", new Point(106, 462), 78);
            AddReportControl(pnlRightPage, btnPrintReport);
            AddReportControl(pnlRightPage, btnExportReport);
            SetBookToolTip(btnPrintReport, "Print the report currently shown on this page.");
            SetBookToolTip(btnExportReport, "Export the report as a CSV file.");

            // All four triggers rebuild the preview the same way. RUN REPORT only forces a
            // refresh, because changing a date or the selected row already rebuilds the report.
            dgvReportTypes.SelectionChanged += (_, _) => UpdateReportPreview();
            btnRunReport.Click += (_, _) => UpdateReportPreview();
            dtpReportFrom.ValueChanged += (_, _) => UpdateReportPreview();
            dtpReportTo.ValueChanged += (_, _) => UpdateReportPreview();
            btnExportReport.Click += (_, _) => ExportCurrentReport();
            btnPrintReport.Click += (_, _) => PrintCurrentReport();

            // The page starts hidden. Its visibility is switched elsewhere through
            // SetReportsWorkspaceVisible.
            SetReportsWorkspaceVisible(false);
        }

        /// <summary>
        /// The grid is a read-only, single-row picker with two text columns. MultiSelect = false
        /// together with FullRowSelect guarantees that at most one row appears in SelectedRows.
        /// </summary>
        private void ConfigureReportsGrid()
        {
            dgvReportTypes.Location = new Point(28, 102);
            dgvReportTypes.Size = new Size(374, 215);
            dgvReportTypes.BackgroundColor = Color.FromArgb(252, 247, 231);
            dgvReportTypes.BorderStyle = BorderStyle.FixedSingle;
            dgvReportTypes.AllowUserToAddRows = false;
            dgvReportTypes.AllowUserToDeleteRows = false;
            dgvReportTypes.AllowUserToResizeRows = false;
            dgvReportTypes.ReadOnly = true;
            dgvReportTypes.MultiSelect = false;
            dgvReportTypes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvReportTypes.RowHeadersVisible = false;
            dgvReportTypes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvReportTypes.ColumnHeadersHeight = 26;
            dgvReportTypes.RowTemplate.Height = 29;
            dgvReportTypes.EnableHeadersVisualStyles = false;
            dgvReportTypes.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(224, 224, 218);
            dgvReportTypes.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(52, 43, 32);
            dgvReportTypes.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
            dgvReportTypes.DefaultCellStyle.Font = new Font("Segoe UI", 8.5F);
            dgvReportTypes.DefaultCellStyle.BackColor = Color.FromArgb(252, 247, 231);
            dgvReportTypes.DefaultCellStyle.SelectionBackColor = Color.FromArgb(214, 215, 210);
            dgvReportTypes.DefaultCellStyle.SelectionForeColor = Color.FromArgb(35, 35, 35);
            // The existing columns are cleared before these two are added, so the grid always has
            // exactly the Report and Area columns that the rows are added into.
            dgvReportTypes.Columns.Clear();
            dgvReportTypes.Columns.Add("ReportName", "Report");
            dgvReportTypes.Columns.Add("ReportArea", "Area");
            // With Fill sizing, the widths split in proportion to FillWeight: 175 / (175 + 80)
            // gives the Report column about 69% of the width, and Area gets the remaining 31%.
            dgvReportTypes.Columns[0].FillWeight = 175;
            dgvReportTypes.Columns[1].FillWeight = 80;
        }

        /// <summary>
        /// Rebuilds the report named by the selected row for the chosen dates. Each report adds
        /// four measure/value rows, sets a highlight sentence, and passes labels, values and a unit
        /// prefix to SetReportChart. The rows and highlight are stored in fields so that export
        /// reuses exactly what is shown.
        /// </summary>
        private void UpdateReportPreview()
        {
            // This can fire with no row selected, for example while the grid is being cleared. The
            // method then returns and leaves the previous preview in place.
            if (dgvReportTypes.SelectedRows.Count == 0) return;
            // Only the date part of each picker is compared, so both ends of the range are whole
            // days.
            DateTime from = dtpReportFrom.Value.Date, to = dtpReportTo.Value.Date;
            // A reversed range shows a message and an empty chart instead of building a report.
            // The stored rows are cleared, so EXPORT and PRINT ask for a run first.
            if (from > to)
            {
                _currentReportRows.Clear();
                lblReportSummary.Text = "The From date must be on or before the To date.";
                lblReportHighlights.Text = string.Empty;
                SetReportChart(Array.Empty<string>(), Array.Empty<decimal>(), "");
                return;
            }
            string report = Convert.ToString(dgvReportTypes.SelectedRows[0].Cells[0].Value) ?? "Sales Summary";
            _currentReportTitle = report;
            lblReportPreviewTitle.Text = report.ToUpperInvariant();
            lblReportPreviewPeriod.Text = $"{from:MMM d, yyyy}  —  {to:MMM d, yyyy}  •  LIVE DATABASE";
            // All orders and expenses are loaded, then filtered in memory by date, inclusive at
            // both ends. Customers, inventory and menu are not filtered by date: they describe the
            // book as it stands now.
            var orders = _databaseManager.GetOrders().Where(x => x.OrderDate.Date >= from && x.OrderDate.Date <= to).ToList();
            var expenses = _databaseManager.GetExpenses().Where(x => x.ExpenseDate.Date >= from && x.ExpenseDate.Date <= to).ToList();
            var customers = _databaseManager.GetCustomers();
            var inventory = _databaseManager.GetInventoryItems();
            var menu = _databaseManager.GetMenuItems();
            decimal sales = orders.Sum(x => x.Total);
            decimal spend = expenses.Sum(x => x.Total);
            // The zero check avoids dividing by zero when there are no orders. For example, three
            // orders totalling $90.00 give an average of $30.00.
            decimal averageOrder = orders.Count == 0 ? 0 : sales / orders.Count;
            // Customers are counted by distinct CustomerId, so a customer with several orders in
            // the period counts once.
            int orderingCustomers = orders.Select(x => x.CustomerId).Distinct().Count();
            // The shared rows and highlight are reset before the switch refills them, so rows from
            // the previous report never carry over into the new one.
            _currentReportRows.Clear();
            _currentReportHighlights = string.Empty;
            int newCustomers, vendors, categories;
            decimal expenseSubtotal, expenseTax;
            switch (report)
            {
                case "Orders Summary":
                    _currentReportRows.Add(("Orders", orders.Count.ToString()));
                    _currentReportRows.Add(("Sales total", sales.ToString("C2")));
                    _currentReportRows.Add(("Average order", averageOrder.ToString("C2")));
                    _currentReportRows.Add(("Customers ordering", orderingCustomers.ToString()));
                    _currentReportHighlights = orders.Count == 0 ? "No orders were recorded in this period." : $"{orders.Count} order(s) were recorded for {orderingCustomers} customer(s).";
                    SetReportChart(new[] { "Sales", "Average" }, new[] { sales, averageOrder }, "$");
                    break;
                case "Customer Activity":
                    // A DateCreated of DateTime.MinValue is excluded, so customers without a
                    // recorded creation date never count as new, whatever the range.
                    newCustomers = customers.Count(x => x.DateCreated != DateTime.MinValue && x.DateCreated.Date >= from && x.DateCreated.Date <= to);
                    _currentReportRows.Add(("Total customers", customers.Count.ToString()));
                    _currentReportRows.Add(("New in period", newCustomers.ToString()));
                    _currentReportRows.Add(("Customers ordering", orderingCustomers.ToString()));
                    _currentReportRows.Add(("Orders in period", orders.Count.ToString()));
                    _currentReportHighlights = customers.Count == 0 ? "No customer records have been entered yet." : $"{orderingCustomers} customer(s) placed orders in the selected period.";
                    SetReportChart(new[] { "All", "New", "Ordering" }, new decimal[] { customers.Count, newCustomers, orderingCustomers }, "");
                    break;
                case "Expense Summary":
                    // Blank names are ignored and the comparison ignores case, so "Food" and
                    // "food" count as one category. Vendors below are counted the same way.
                    categories = expenses.Select(x => x.Category).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct(StringComparer.OrdinalIgnoreCase).Count();
                    vendors = expenses.Select(x => x.Vendor).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct(StringComparer.OrdinalIgnoreCase).Count();
                    expenseSubtotal = expenses.Sum(x => x.Subtotal); expenseTax = expenses.Sum(x => x.Tax);
                    _currentReportRows.Add(("Total expenses", spend.ToString("C2"))); _currentReportRows.Add(("Records", expenses.Count.ToString()));
                    _currentReportRows.Add(("Categories", categories.ToString())); _currentReportRows.Add(("Vendors", vendors.ToString()));
                    _currentReportHighlights = expenses.Count == 0 ? "No expenses were recorded in this period." : $"{expenses.Count} expense record(s) total {spend:C2}.";
                    SetReportChart(new[] { "Subtotal", "Tax" }, new[] { expenseSubtotal, expenseTax }, "$");
                    break;
                case "Inventory / Supplies":
                    // Low stock needs a positive quantity and a positive reorder level. Items at
                    // zero or below count only as out of stock, so the two counts never overlap
                    // and the highlight's sum counts no item twice. For example, quantity 3 with
                    // reorder level 5 is low; quantity 0 is out.
                    int low = inventory.Count(x => x.QuantityOnHand > 0 && x.ReorderLevel > 0 && x.QuantityOnHand <= x.ReorderLevel);
                    int outOfStock = inventory.Count(x => x.QuantityOnHand <= 0);
                    decimal quantity = inventory.Sum(x => x.QuantityOnHand);
                    _currentReportRows.Add(("Tracked items", inventory.Count.ToString())); _currentReportRows.Add(("Low stock", low.ToString()));
                    // The "0.##" format drops trailing zeros: 12.50 shows as 12.5, and 12.00 shows
                    // as 12.
                    _currentReportRows.Add(("Out of stock", outOfStock.ToString())); _currentReportRows.Add(("Quantity on hand", quantity.ToString("0.##")));
                    _currentReportHighlights = inventory.Count == 0 ? "No inventory or supply records have been entered yet." : $"{low + outOfStock} item(s) currently need stock attention.";
                    SetReportChart(new[] { "Tracked", "Low", "Out" }, new decimal[] { inventory.Count, low, outOfStock }, "");
                    break;
                case "Menu Performance":
                    var soldItems = new List<BusinessOrderItem>();
                    // The order list does not carry line items, so each order in the range is
                    // fetched again through GetOrder. Orders that come back null add no items.
                    foreach (var order in orders)
                    {
                        var full = _databaseManager.GetOrder(order.Id);
                        if (full != null) soldItems.AddRange(full.Items);
                    }
                    decimal itemQuantity = soldItems.Sum(x => x.Quantity), itemSales = soldItems.Sum(x => x.LineTotal);
                    // Items are grouped by exact ProductName and sorted by total quantity, highest
                    // first. Blank names are shown as "Item". On equal quantities,
                    // OrderByDescending keeps the original order.
                    var top = soldItems.GroupBy(x => x.ProductName).Select(g => (Name: string.IsNullOrWhiteSpace(g.Key) ? "Item" : g.Key, Qty: g.Sum(x => x.Quantity))).OrderByDescending(x => x.Qty).ToList();
                    string topName = top.Count == 0 ? "—" : top[0].Name;
                    _currentReportRows.Add(("Active menu items", menu.Count(x => x.IsAvailable).ToString())); _currentReportRows.Add(("Units ordered", itemQuantity.ToString("0.##")));
                    _currentReportRows.Add(("Order-line sales", itemSales.ToString("C2"))); _currentReportRows.Add(("Top item", topName));
                    _currentReportHighlights = top.Count == 0 ? "No menu items were ordered in this period." : $"Top item by quantity: {topName} ({top[0].Qty:0.##}).";
                    // The chart shows at most the four best-selling items. With no items sold, it
                    // gets empty arrays.
                    SetReportChart(top.Take(4).Select(x => x.Name).ToArray(), top.Take(4).Select(x => x.Qty).ToArray(), "");
                    break;
                // "Sales Summary", and any name without a case of its own, lands here.
                default:
                    // Sales less expenses can be negative. For example, $500.00 in sales against
                    // $650.00 in expenses gives -$150.00, which is written in the current
                    // culture's negative currency format.
                    decimal salesLessExpenses = sales - spend;
                    _currentReportRows.Add(("Gross sales", sales.ToString("C2"))); _currentReportRows.Add(("Expenses", spend.ToString("C2")));
                    _currentReportRows.Add(("Sales less expenses", salesLessExpenses.ToString("C2"))); _currentReportRows.Add(("Orders", orders.Count.ToString()));
                    _currentReportHighlights = orders.Count == 0 && expenses.Count == 0 ? "No sales or expense activity was recorded in this period." : $"Sales: {sales:C2}  •  Expenses: {spend:C2}.";
                    SetReportChart(new[] { "Sales", "Expenses" }, new[] { sales, spend }, "$");
                    break;
            }
            // The summary label uses the monospaced Consolas font, so the padded columns from
            // BuildReportSummary line up.
            lblReportSummary.Text = BuildReportSummary(_currentReportRows.ToArray());
            lblReportHighlights.Text = _currentReportHighlights;
        }

        /// <summary>
        /// Each line pads the measure on the right to 24 characters and right-aligns the value in
        /// 12. For example, "Orders" is followed by 18 spaces, then the value ends at character 36.
        /// Text longer than its width is not cut and pushes the column out.
        /// </summary>
        private static string BuildReportSummary(params (string Measure, string Value)[] rows)
            => string.Join("\r\n", rows.Select(row => $"{row.Measure,-24}{row.Value,12}"));

        /// <summary>
        /// Writes the last built report as CSV: a header block with the book title, report title
        /// and date range, then the measure/value rows, then the highlight.
        /// </summary>
        private void ExportCurrentReport()
        {
            // An empty row list means no report has been built yet, so a tip is shown instead of
            // the save dialog.
            if (_currentReportRows.Count == 0) { ShowTeachingTip(btnExportReport, "Run a report first, then choose EXPORT."); return; }
            using var dialog = new SaveFileDialog
            {
                Title = "Export Report", Filter = "CSV file (*.csv)|*.csv", DefaultExt = "csv", AddExtension = true,
                FileName = $"{SanitizeFileName(_currentReportTitle)}_{DateTime.Now:yyyyMMdd}.csv"
            };
            // Cancelling the dialog ends the export without writing anything.
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            var text = new StringBuilder();
            // Every field passes through EscapeCsv and is wrapped in double quotes, so commas
            // inside a value stay within one field.
            text.AppendLine($"\"{EscapeCsv(AppBranding.BookTitle)}\"");
            text.AppendLine($"\"{EscapeCsv(_currentReportTitle)}\"");
            // The dates are read from the pickers at export time in ISO yyyy-MM-dd form, which
            // reads the same in any locale.
            text.AppendLine($"\"From\",\"{dtpReportFrom.Value:yyyy-MM-dd}\"");
            text.AppendLine($"\"To\",\"{dtpReportTo.Value:yyyy-MM-dd}\"");
            text.AppendLine();
            text.AppendLine("\"Measure\",\"Value\"");
            // Values are exported as the already formatted display strings, so currency symbols
            // and separators appear in the file exactly as on screen.
            foreach (var row in _currentReportRows) text.AppendLine($"\"{EscapeCsv(row.Measure)}\",\"{EscapeCsv(row.Value)}\"");
            text.AppendLine(); text.AppendLine($"\"Highlights\",\"{EscapeCsv(_currentReportHighlights)}\"");
            // Encoding.UTF8 writes a byte order mark before the text. If writing fails, the
            // exception leaves this method before the success message is shown.
            File.WriteAllText(dialog.FileName, text.ToString(), Encoding.UTF8);
            MessageBox.Show("Report exported successfully.", "Export Report", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
