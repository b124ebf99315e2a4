/*
 * Handles the report, print and search-navigation side of the main window. A report run is
 * expected to fill _currentReportRows, _currentReportTitle and _currentReportHighlights, which
 * PrintCurrentReport lays out on one printed page. SetReportChart stores arrays that
 * pnlReportChart_Paint draws as bars on the next repaint. Report controls registered through
 * AddReportControl are shown or hidden as one group, and OpenSearchResult turns a search hit into
 * a page switch plus a grid selection by record id.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook
{
    public partial class frmMain : Form
    {
    private void PrintCurrentReport()
    {
        // Without rows there is nothing to print, so the user gets a tip pointing at the print
        // button instead of an empty page.
        if (_currentReportRows.Count == 0) { ShowTeachingTip(btnPrintReport, "Run a report first, then choose PRINT."); return; }
        using PrintDocument document = new();
        document.DocumentName = _currentReportTitle;
        // Everything is drawn from one running y offset that starts at the top margin and grows by
        // a fixed gap after each line; HasMorePages is false, so the job ends after this page.
        document.PrintPage += (_, e) =>
        {
            float y = e.MarginBounds.Top;
            using Font title = new("Georgia", 18, FontStyle.Bold);
            using Font subtitle = new("Segoe UI", 11, FontStyle.Bold);
            using Font row = new("Consolas", 10);
            using Font note = new("Segoe UI", 9);
            Brush ink = Brushes.Black;
            e.Graphics.DrawString(AppBranding.BookTitle, title, ink, e.MarginBounds.Left, y);
            y += 34;
            e.Graphics.DrawString(_currentReportTitle, subtitle, ink, e.MarginBounds.Left, y);
            y += 24;
            e.Graphics.DrawString($"{dtpReportFrom.Value:MMM d, yyyy} — {dtpReportTo.Value:MMM d, yyyy}", note, ink, e.MarginBounds.Left, y);
            y += 34;
            foreach (var item in _currentReportRows)
            {
                // Consolas is monospaced, so padding the label left-aligned to 24 characters and
                // the value right-aligned to 14 keeps both columns lined up; a label longer than
                // 24 characters pushes its value further right.
                e.Graphics.DrawString($"{item.Measure,-24}{item.Value,14}", row, ink, e.MarginBounds.Left, y);
                y += 22;
            }
            y += 16;
            e.Graphics.DrawString(_currentReportHighlights, note, ink, new RectangleF(e.MarginBounds.Left, y, e.MarginBounds.Width, 80));
            e.HasMorePages = false;
        };
        using PrintDialog dialog = new() { Document = document, UseEXDialog = true };
        if (dialog.ShowDialog(this) == DialogResult.OK) document.Print();
    }

    /// <summary>
    /// Doubles every quote as CSV requires and turns null into an empty string; it adds no
    /// surrounding quotes itself.
    /// </summary>
    private static string EscapeCsv(string value) => (value ?? string.Empty).Replace("\"", "\"\"");

    /// <summary>
    /// Replaces every character Windows forbids in file names, and spaces too, with underscores, so
    /// "Sales: May" becomes "Sales__May".
    /// </summary>
    private static string SanitizeFileName(string value)
    {
        foreach (char invalid in Path.GetInvalidFileNameChars()) value = value.Replace(invalid, '_');
        return value.Replace(' ', '_');
    }

    /// <summary>
    /// Labels and values are paired by index; invalidating the panel makes its Paint handler redraw
    /// with the new arrays.
    /// </summary>
    private void SetReportChart(string[] labels, decimal[] values, string valuePrefix = "")
    {
        _reportChartLabels = labels;
        _reportChartValues = values;
        _reportChartValuePrefix = valuePrefix;
        pnlReportChart.Invalidate();
    }

    private void pnlReportChart_Paint(object? sender, PaintEventArgs e)
    {
        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        e.Graphics.Clear(Color.FromArgb(252, 247, 231));
        if (_reportChartValues.Length == 0) return;
        decimal max = _reportChartValues.Max();
        // With no positive maximum the scale falls back to 1, so the division below stays defined
        // and zero values give zero-height bars.
        if (max <= 0) max = 1;
        Rectangle plot = new(38, 12, pnlReportChart.ClientSize.Width - 52, pnlReportChart.ClientSize.Height - 42);
        using Pen axis = new(Color.FromArgb(145, 128, 102), 1);
        using Brush bar = new SolidBrush(Color.FromArgb(111, 128, 91));
        using Brush text = new SolidBrush(Color.FromArgb(52, 43, 32));
        using Font small = new("Segoe UI", 7);
        using Font valueFont = new("Segoe UI", 7, FontStyle.Bold);
        e.Graphics.DrawLine(axis, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
        int count = _reportChartValues.Length;
        // Each value gets an equal slot, and its bar is centred in the slot with a width between
        // 18 and 48. For a 400-wide panel the plot is 348 wide, so five values give slots of 69
        // and bars of 48 offset by 10.
        int slot = Math.Max(1, plot.Width / count);
        int barWidth = Math.Max(18, Math.Min(48, slot - 18));
        for (int i = 0; i < count; i++)
        {
            // Heights scale against the largest value and leave 18 units above the tallest bar for
            // its value text; with a 240-high panel the plot is 198 high, so a value of 50 against
            // a maximum of 200 draws 45 high.
            int h = (int)Math.Round((double)(_reportChartValues[i] / max) * (plot.Height - 18));
            int x = plot.Left + i * slot + (slot - barWidth) / 2;
            int y = plot.Bottom - h;
            Rectangle b = new(x, y, barWidth, h);
            e.Graphics.FillRectangle(bar, b);
            string value = _reportChartValuePrefix + _reportChartValues[i].ToString("0.##");
            var valueSize = e.Graphics.MeasureString(value, valueFont);
            e.Graphics.DrawString(value, valueFont, text, x + (barWidth - valueSize.Width) / 2, Math.Max(0, y - 15));
            string label = i < _reportChartLabels.Length ? _reportChartLabels[i] : string.Empty;
            // Labels longer than 12 characters are cut to their first 12 before being centred
            // under the slot.
            if (label.Length > 12) label = label.Substring(0, 12);
            var labelSize = e.Graphics.MeasureString(label, small);
            e.Graphics.DrawString(label, small, text, plot.Left + i * slot + (slot - labelSize.Width) / 2, plot.Bottom + 4);
        }
    }

    /// <summary>
    /// Registers the control in _reportsControls so SetReportsWorkspaceVisible can toggle it with
    /// the rest of the reports workspace.
    /// </summary>
    private void AddReportControl(Control parent, Control control)
    {
        parent.Controls.Add(control);
        _reportsControls.Add(control);
        control.BringToFront();
    }

    private void SetReportsWorkspaceVisible(bool visible)
    {
        foreach (Control control in _reportsControls)
        {
            control.Visible = visible;
            if (visible) control.BringToFront();
        }
        if (visible)
        {
            // Keep the navigation buttons/page labels above the full-size reports surface.
            lblLeftPageNumber.BringToFront();
            lblRightPageNumber.BringToFront();
            btnBrowsePrevious.BringToFront();
            btnBrowseNext.BringToFront();
        }
    }

    /// <summary>
    /// Results without a record id are ignored, as is any section not listed below. APPOINTMENTS
    /// and TO-DO open the same page but select in different grids, and orders and customers also
    /// refresh their detail panes after selection.
    /// </summary>
    private void OpenSearchResult(BusinessSearchResult result)
    {
        if (!result.RecordId.HasValue) return;
        long recordId = result.RecordId.Value;

        switch (result.Section)
        {
            case "ORDERS":
                ShowOrdersPage();
                LoadOrdersFromDatabase(recordId);
                SelectRowByTag(dgvOrders, recordId);
                UpdateSelectedOrderDetails();
                break;
            case "CUSTOMERS":
                ShowCustomersPage();
                SelectRowByTag(dgvCustomers, recordId);
                UpdateSelectedCustomerDetails();
                break;
            case "APPOINTMENTS":
                ShowAppointmentsPage();
                SelectRowByTag(dgvAppointmentsUpcoming, recordId);
                break;
            case "TO-DO":
                ShowAppointmentsPage();
                SelectRowByTag(dgvToDo, recordId);
                break;
            case "MENU":
                ShowMenuPage();
                SelectRowByTag(dgvMenuItems, recordId);
                break;
            case "INVENTORY":
                ShowInventoryPage();
                SelectRowByTag(dgvInventory, recordId);
                break;
            case "EXPENSES":
                ShowExpensesPage();
                SelectRowByTag(dgvExpenses, recordId);
                break;
            case "NOTES":
                ShowNotesPage();
                SelectRowByTag(dgvNotes, recordId);
                break;
        }
    }
}
}
