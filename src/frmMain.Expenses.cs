/*
 * Builds and drives the expenses page in the pattern of the inventory page: the ledger grid, the
 * month count and the summary on the left page, the selected expense's details and notes with the
 * New, Edit and Delete buttons on the right page. Each row's Tag holds the expense id as a long;
 * every change is written to the database first, then the grid is reloaded and the changed row
 * selected again.
 */
using BusinessBook.Models;
using Microsoft.Data.Sqlite;

namespace BusinessBook;

public partial class frmMain
{
    /// <summary>
    /// Builds every expense control in code and wires its events. Each control goes through
    /// AddExpenseControl, so the page-wide show and hide in SetExpensesWorkspaceVisible reaches it.
    /// The method ends by hiding them all, so the page stays invisible until something calls
    /// SetExpensesWorkspaceVisible(true).
    /// </summary>
    private void InitializeExpensesWorkspace()
    {
        var inkRed = Color.FromArgb(137, 67, 62);
        var inkBrown = Color.FromArgb(52, 43, 32);

        ConfigureHeading(lblExpensesTitle, "EXPENSES", new Point(28, 17), 18F);
        lblExpensesTitle.ForeColor = inkRed;
        AddExpenseControl(pnlLeftPage, lblExpensesTitle);

        lblExpensesCount.AutoSize = true;
        lblExpensesCount.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
        lblExpensesCount.ForeColor = inkBrown;
        lblExpensesCount.Location = new Point(318, 27);
        AddExpenseControl(pnlLeftPage, lblExpensesCount);

        ConfigureHeading(lblExpensesListHeading, "EXPENSE LEDGER", new Point(28, 60), 10F);
        lblExpensesListHeading.ForeColor = inkRed;
        AddExpenseControl(pnlLeftPage, lblExpensesListHeading);

        // The shared grid settings are applied first, and then size and columns are set over them.
        // Columns.Clear drops any columns already present before the five expense columns are
        // added. These columns must stay in the order that Rows.Add in LoadExpensesFromDatabase
        // fills them.
        ConfigureScheduleGridBase(dgvExpenses, new Point(28, 88));
        dgvExpenses.Size = new Size(374, 270);
        dgvExpenses.Columns.Clear();
        dgvExpenses.Columns.Add("ExpenseDate", "Date");
        dgvExpenses.Columns.Add("ExpenseCode", "ID");
        dgvExpenses.Columns.Add("Vendor", "Vendor");
        dgvExpenses.Columns.Add("Category", "Category");
        dgvExpenses.Columns.Add("Total", "Total");
        // Fill weights are relative. Of the total 370, Vendor's 110 gets about 30% of the grid
        // width, and Date and ID get about 15% each.
        dgvExpenses.Columns[0].FillWeight = 55F;
        dgvExpenses.Columns[1].FillWeight = 55F;
        dgvExpenses.Columns[2].FillWeight = 110F;
        dgvExpenses.Columns[3].FillWeight = 85F;
        dgvExpenses.Columns[4].FillWeight = 65F;
        AddExpenseControl(pnlLeftPage, dgvExpenses);
        SetBookToolTip(dgvExpenses, "Business expenses entered in the book, newest first.\r\nSelect an expense to see its details.");
        // The navigator sits just under the grid, which ends at 88 + 270 = 358. It is handed the
        // grid and _expenseControls together.
        AddRecordNavigator(pnlLeftPage, dgvExpenses, new Point(28, 364), _expenseControls);

        ConfigureHeading(lblExpensesSummaryHeading, "EXPENSE SUMMARY", new Point(28, 402), 10F);
        lblExpensesSummaryHeading.ForeColor = inkRed;
        AddExpenseControl(pnlLeftPage, lblExpensesSummaryHeading);

        lblExpensesSummary.AutoSize = false;
        lblExpensesSummary.Size = new Size(370, 32);
        lblExpensesSummary.Font = new Font("Segoe UI", 8.5F);
        lblExpensesSummary.ForeColor = inkBrown;
        lblExpensesSummary.Location = new Point(30, 426);
        AddExpenseControl(pnlLeftPage, lblExpensesSummary);

        ConfigureHeading(lblExpenseTitle, "NO EXPENSE SELECTED", new Point(28, 12), 12F);
        lblExpenseTitle.ForeColor = inkRed;
        lblExpenseTitle.AutoSize = false;
        lblExpenseTitle.Size = new Size(382, 44);
        AddExpenseControl(pnlRightPage, lblExpenseTitle);

        ConfigureHeading(lblExpenseDetailsHeading, "EXPENSE DETAILS", new Point(28, 62), 10F);
        lblExpenseDetailsHeading.ForeColor = inkRed;
        AddExpenseControl(pnlRightPage, lblExpenseDetailsHeading);

        lblExpenseDetails.AutoSize = false;
        lblExpenseDetails.Size = new Size(330, 150);
        lblExpenseDetails.Font = new Font("Segoe UI", 8.5F);
        lblExpenseDetails.ForeColor = inkBrown;
        lblExpenseDetails.Location = new Point(30, 88);
        AddExpenseControl(pnlRightPage, lblExpenseDetails);
        // Beside the Vendor, Category and Payment Method lines.
        ConfigureManageButton(btnManageExpenseVendor, new Point(365, 101), "Manage expense vendors");
        // These Y positions step by 15 to follow lines in the details text built by
        // UpdateSelectedExpense. Reordering those lines would leave the buttons beside the wrong
        // ones.
        ConfigureManageButton(btnManageExpenseCategory, new Point(365, 116), "Manage expense categories");
        ConfigureManageButton(btnManageExpensePayment, new Point(365, 131), "Manage payment methods");
        AddExpenseControl(pnlRightPage, btnManageExpenseVendor);
        AddExpenseControl(pnlRightPage, btnManageExpenseCategory);
        AddExpenseControl(pnlRightPage, btnManageExpensePayment);
        SetBookToolTip(btnManageExpenseVendor, "Vendors are entered by the business.\r\nA typed vendor becomes reusable after the expense is saved.");
        SetBookToolTip(btnManageExpenseCategory, "Expense categories are entered by the business.\r\nA typed category becomes reusable after the expense is saved.");
        SetBookToolTip(btnManageExpensePayment, "Payment methods are entered by the business.\r\nA typed method becomes reusable after the expense is saved.");

        ConfigureHeading(lblExpenseNotesHeading, "NOTES", new Point(28, 250), 10F);
        lblExpenseNotesHeading.ForeColor = inkRed;
        AddExpenseControl(pnlRightPage, lblExpenseNotesHeading);

        lblExpenseNotes.AutoSize = false;
        lblExpenseNotes.Size = new Size(365, 120);
        lblExpenseNotes.Font = new Font("Segoe UI", 8.5F, FontStyle.Italic);
        lblExpenseNotes.ForeColor = inkBrown;
        lblExpenseNotes.Location = new Point(30, 276);
        AddExpenseControl(pnlRightPage, lblExpenseNotes);

        ConfigureActionButton(btnNewExpense, "NEW EXPENSE", new Point(28, 420), 100);
        ConfigureActionButton(btnEditExpense, "EDIT", new Point(134, 420), 64);
        ConfigureActionButton(btnDeleteExpense, "DELETE", new Point(204, 420), 76);
        AddExpenseControl(pnlRightPage, btnNewExpense);
        AddExpenseControl(pnlRightPage, btnEditExpense);
        AddExpenseControl(pnlRightPage, btnDeleteExpense);
        SetBookToolTip(btnNewExpense, "Record a business expense.\r\nNothing is saved until SAVE is pressed.");
        SetBookToolTip(btnEditExpense, "Edit the selected expense.");
        SetBookToolTip(btnDeleteExpense, "Delete the selected expense after confirmation.");

        // Selecting a row makes UpdateSelectedExpense read the expense again from the database.
        // The right page therefore shows stored values, not the formatted grid cells.
        dgvExpenses.SelectionChanged += (_, _) => UpdateSelectedExpense();
        btnNewExpense.Click += (_, _) => AddExpenseRecord();
        btnEditExpense.Click += (_, _) => EditSelectedExpenseRecord();
        btnDeleteExpense.Click += (_, _) => DeleteSelectedExpenseRecord();
        SetExpensesWorkspaceVisible(false);
    }

    /// <summary>
    /// Each control is added to its page, recorded in _expenseControls and raised. A control added
    /// later is drawn over earlier ones on the same page.
    /// </summary>
    private void AddExpenseControl(Control parent, Control control)
    {
        parent.Controls.Add(control);
        _expenseControls.Add(control);
        control.BringToFront();
    }

    /// <summary>
    /// All listed controls share one visibility flag. When showing, raising each in list order
    /// restores the build order above anything else on the same pages. The page numbers and browse
    /// buttons are then raised last, so the grid and labels never cover them. Hiding leaves the
    /// z-order unchanged.
    /// </summary>
    private void SetExpensesWorkspaceVisible(bool visible)
    {
        foreach (Control control in _expenseControls)
        {
            control.Visible = visible;
            if (visible)
            {
                control.BringToFront();
            }
        }

        if (visible)
        {
            lblLeftPageNumber.BringToFront();
            lblRightPageNumber.BringToFront();
            btnBrowsePrevious.BringToFront();
            btnBrowseNext.BringToFront();
        }
    }

    /// <summary>
    /// A blank or whitespace code falls back to the database id. For example, id 42 with no code
    /// shows "#42".
    /// </summary>
    private static string ExpenseDisplayCode(ExpenseRecord expense)
    {
        return string.IsNullOrWhiteSpace(expense.ExpenseCode) ? $"#{expense.Id}" : expense.ExpenseCode;
    }

    /// <summary>
    /// Reloads the grid, keeping the selected expense or falling back to the first row.
    /// </summary>
    private void LoadExpensesFromDatabase()
    {
        // The selection must be read before Rows.Clear, which empties the grid and its selection.
        long? selected = SelectedTag(dgvExpenses);
        dgvExpenses.Rows.Clear();

        List<ExpenseRecord> expenses = _databaseManager.GetExpenses();
        foreach (ExpenseRecord expense in expenses)
        {
            // The values must follow the column order set in InitializeExpensesWorkspace. "MMM d"
            // leaves out the year. "C2" formats with the current culture's currency and two
            // decimals.
            int rowIndex = dgvExpenses.Rows.Add(
                expense.ExpenseDate.ToString("MMM d"),
                ExpenseDisplayCode(expense),
                expense.Vendor,
                expense.Category,
                expense.Total.ToString("C2"));
            // The long id in Tag is what SelectedTag and SelectRowByTag work from.
            dgvExpenses.Rows[rowIndex].Tag = expense.Id;
        }

        DateTime today = DateTime.Today;
        // Both year and month must match today's. An expense from the same month a year earlier is
        // not counted.
        lblExpensesCount.Text = $"This Month: {expenses.Count(x => x.ExpenseDate.Year == today.Year && x.ExpenseDate.Month == today.Month)}";
        // The word is plural except for exactly one, so 1 gives "1 expense" and 0 or 3 give "0
        // expenses" and "3 expenses". The total sums every loaded expense, not just this month's.
        lblExpensesSummary.Text = $"{expenses.Count} expense{(expenses.Count == 1 ? string.Empty : "s")}   •   Total: {expenses.Sum(x => x.Total):C2}";

        if (expenses.Count > 0)
        {
            // Row 0 is selected first, so there is a selection when nothing was selected before.
            // SelectRowByTag is then given the earlier id.
            dgvExpenses.ClearSelection();
            dgvExpenses.Rows[0].Selected = true;
            dgvExpenses.CurrentCell = dgvExpenses.Rows[0].Cells[0];
            if (selected.HasValue) SelectRowByTag(dgvExpenses, selected.Value);
        }
        // Called directly so the right page is also refreshed when the list is empty and no row
        // can be selected.
        UpdateSelectedExpense();
    }

    private void UpdateSelectedExpense()
    {
        long? id = SelectedTag(dgvExpenses);
        // A missing selection and an id no longer in the database both clear the right page.
        ExpenseRecord? expense = id.HasValue ? _databaseManager.GetExpense(id.Value) : null;
        if (expense is null)
        {
            lblExpenseTitle.Text = "NO EXPENSE SELECTED";
            lblExpenseDetails.Text = string.Empty;
            lblExpenseNotes.Text = string.Empty;
            return;
        }

        // The title has two lines: the display code, then the vendor in capitals.
        lblExpenseTitle.Text = ExpenseDisplayCode(expense) + "\r\n" + expense.Vendor.ToUpperInvariant();
        lblExpenseDetails.Text =
            $"Date:             {expense.ExpenseDate:MMM d, yyyy}\r\n" +
            $"Vendor:           {expense.Vendor}\r\n" +
            $"Category:         {expense.Category}\r\n" +
            $"Payment Method:   {expense.PaymentMethod}\r\n" +
            $"Subtotal:         {expense.Subtotal:C2}\r\n" +
            $"Tax:              {expense.Tax:C2}\r\n" +
            $"Total:            {expense.Total:C2}\r\n" +
            $"Receipt:          {(string.IsNullOrWhiteSpace(expense.ReceiptPath) ? "—" : Path.GetFileName(expense.ReceiptPath))}";
        // Notes go to their own italic label rather than into the details block.
        lblExpenseNotes.Text = expense.Notes;
    }

    private void AddExpenseRecord()
    {
        using frmExpenseEdit form = CreateExpenseForm(null);
        // Cancelling returns before anything touches the database.
        if (form.ShowDialog(this) != DialogResult.OK) return;

        try
        {
            // The insert comes first. If it throws, PersistExpenseLookups is skipped, so values
            // from a failed save never become lookups.
            long id = _databaseManager.AddExpense(form.Expense);
            PersistExpenseLookups(form.Expense);
            LoadExpensesFromDatabase();
            // LoadExpensesFromDatabase restores the earlier selection. This call then moves the
            // selection to the new row.
            SelectRowByTag(dgvExpenses, id);
        }
        catch (SqliteException)
        {
            // Any SqliteException from the three calls above gets this duplicate-code message. The
            // form has already closed and is disposed when the method returns, so a retry starts
            // with a new form.
            ShowTeachingTip(btnNewExpense, "That expense ID / Code is already in use.\r\n\r\nChoose a different code, or leave it blank and save again.");
        }
    }

    private void EditSelectedExpenseRecord()
    {
        long? id = SelectedTag(dgvExpenses);
        if (id is null)
        {
            ShowTeachingTip(btnEditExpense, "There is no expense selected to edit.\r\n\r\nUse NEW EXPENSE to record the first expense, or select an existing one.");
            return;
        }

        // The selected row can be stale. If its expense no longer exists, the grid is reloaded
        // instead of opening the form.
        ExpenseRecord? expense = _databaseManager.GetExpense(id.Value);
        if (expense is null)
        {
            LoadExpensesFromDatabase();
            return;
        }

        using frmExpenseEdit form = CreateExpenseForm(expense);
        if (form.ShowDialog(this) != DialogResult.OK) return;

        try
        {
            _databaseManager.UpdateExpense(form.Expense);
            PersistExpenseLookups(form.Expense);
            LoadExpensesFromDatabase();
            // Selects the row again by the id that was chosen for editing.
            SelectRowByTag(dgvExpenses, id.Value);
        }
        catch (SqliteException)
        {
            ShowTeachingTip(btnEditExpense, "That expense ID / Code is already in use.\r\n\r\nChoose a different code, or leave it blank and save again.");
        }
    }

    private void DeleteSelectedExpenseRecord()
    {
        // The selection is checked before confirming, so the message box only appears when there
        // is something to delete.
        long? id = SelectedTag(dgvExpenses);
        if (id is null)
        {
            ShowTeachingTip(btnDeleteExpense, "There is no expense selected to delete.\r\n\r\nSelect an expense first.");
            return;
        }

        // Button2 (No) is the default, so pressing Enter keeps the expense.
        if (MessageBox.Show("Delete the selected expense?\r\n\r\nChoose No to keep it.", "Delete Expense", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        {
            return;
        }

        // Nothing here catches a database error. The reload then captures the deleted id as the
        // selection to keep, but that id is no longer among the rows, and row 0 was selected
        // before it.
        _databaseManager.DeleteExpense(id.Value);
        LoadExpensesFromDatabase();
    }

    private frmExpenseEdit CreateExpenseForm(ExpenseRecord? expense)
    {
        // Lookup lists are read fresh for each form, so values saved with earlier expenses are
        // offered. The three lookup keys must match those in PersistExpenseLookups.
        return new frmExpenseEdit(expense,
            _databaseManager.GetLookupValues("ExpenseVendor").Select(v => v.ValueText),
            _databaseManager.GetLookupValues("ExpenseCategory").Select(v => v.ValueText),
            _databaseManager.GetLookupValues("ExpensePaymentMethod").Select(v => v.ValueText));
    }

    /// <summary>
    /// Runs only after a successful add or update. It records the expense's vendor, category and
    /// payment method under the same keys CreateExpenseForm reads, so typed values appear as
    /// choices next time.
    /// </summary>
    private void PersistExpenseLookups(ExpenseRecord expense)
    {
        _databaseManager.EnsureLookupValue("ExpenseVendor", expense.Vendor);
        _databaseManager.EnsureLookupValue("ExpenseCategory", expense.Category);
        _databaseManager.EnsureLookupValue("ExpensePaymentMethod", expense.PaymentMethod);
    }
}
