/*
 * Switches the open book between its section pages, styles the cover, tabs and page footers, and
 * runs the plain-English record search. Each Show*Page method first hides every other section's
 * controls and shows its own. It then records the section name in _currentSection, loads that
 * section's rows, sets the two page numbers, hides the browse arrows and highlights the section's
 * tab. Section controls are put on the pages through the Add*Control helpers, which also record
 * them in a per-section list. The matching Set*WorkspaceVisible method later uses that list to
 * show or hide the whole group. Searching goes from the top text box to _databaseManager, then to
 * a results dialog, and ends at OpenSearchResult for the row the user picks.
 */
using BusinessBook.Models;

namespace BusinessBook;

public partial class frmMain
{
    /// <summary>
    /// Every section gets a fixed pair of page numbers, so each section reads as one two-page
    /// spread: customers are 5 and 6, appointments 7 and 8, and so on up to reports at 17 and 18.
    /// </summary>
    private void ShowCustomersPage()
    {
        // All other section groups and the home labels are hidden before this one is shown, so
        // only one section's controls are ever visible at once.
        SetRealBookPageColors();
        SetHomePageControlsVisible(false);
        SetOrdersWorkspaceVisible(false);
        SetCustomersWorkspaceVisible(true);
        SetAppointmentsWorkspaceVisible(false);
        SetMenuWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);
        _currentSection = "CUSTOMERS";
        LoadCustomersFromDatabase();
        SetPageNumbers(5, 6);
        SetBrowseButtonState();
        SetActiveTab(btnTabCustomers);
        // If the freshly loaded grid has rows but none is selected, the first row is selected
        // before the details refresh. A non-empty grid therefore always gives
        // UpdateSelectedCustomerDetails a selected row to read.
        if (dgvCustomers.Rows.Count > 0 && dgvCustomers.SelectedRows.Count == 0)
        {
            dgvCustomers.ClearSelection();
            dgvCustomers.Rows[0].Selected = true;
        }
        UpdateSelectedCustomerDetails();
    }
    
    private void ShowAppointmentsPage()
    {
        SetRealBookPageColors();
        SetHomePageControlsVisible(false);
        SetOrdersWorkspaceVisible(false);
        SetCustomersWorkspaceVisible(false);
        SetAppointmentsWorkspaceVisible(true);
        SetMenuWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);
        // This section loads its rows before _currentSection is changed, while the other sections
        // set the name first.
        LoadAppointmentsFromDatabase();
        _currentSection = "APPOINTMENTS";
        SetPageNumbers(7, 8);
        SetBrowseButtonState();
        SetActiveTab(btnTabAppointments);
    }
    
    private void ShowMenuPage()
    {
        SetRealBookPageColors();
        SetHomePageControlsVisible(false);
        SetOrdersWorkspaceVisible(false);
        SetCustomersWorkspaceVisible(false);
        SetAppointmentsWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);
        SetMenuWorkspaceVisible(true);
        _currentSection = "MENU";
        LoadMenuItemsFromDatabase();
        SetPageNumbers(9, 10);
        SetBrowseButtonState();
        SetActiveTab(btnTabMenu);
    }
    
    private void ShowInventoryPage()
    {
        SetRealBookPageColors();
        SetHomePageControlsVisible(false);
        SetOrdersWorkspaceVisible(false);
        SetCustomersWorkspaceVisible(false);
        SetAppointmentsWorkspaceVisible(false);
        SetMenuWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(true);
        _currentSection = "INVENTORY";
        LoadInventoryItemsFromDatabase();
        SetPageNumbers(11, 12);
        SetBrowseButtonState();
        SetActiveTab(btnTabInventory);
    }
    
    private void ShowExpensesPage()
    {
        SetRealBookPageColors();
        SetHomePageControlsVisible(false);
        SetOrdersWorkspaceVisible(false);
        SetCustomersWorkspaceVisible(false);
        SetAppointmentsWorkspaceVisible(false);
        SetMenuWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(true);
        _currentSection = "EXPENSES";
        SetPageNumbers(13, 14);
        SetBrowseButtonState();
        LoadExpensesFromDatabase();
        SetActiveTab(btnTabExpenses);
    }
    
    private void ShowNotesPage()
    {
        SetRealBookPageColors();
        SetHomePageControlsVisible(false);
        SetOrdersWorkspaceVisible(false);
        SetCustomersWorkspaceVisible(false);
        SetAppointmentsWorkspaceVisible(false);
        SetMenuWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);
        SetNotesWorkspaceVisible(true);
        _currentSection = "NOTES";
        SetPageNumbers(15, 16);
        SetBrowseButtonState();
        SetActiveTab(btnTabNotes);
        // Notes are loaded with a null argument, the same value this method passes on every visit.
        LoadNotesFromDatabase(null);
    }
    
    private void ShowReportsPage()
    {
        SetRealBookPageColors();
        SetHomePageControlsVisible(false);
        SetOrdersWorkspaceVisible(false);
        SetCustomersWorkspaceVisible(false);
        SetAppointmentsWorkspaceVisible(false);
        SetMenuWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(true);
        _currentSection = "REPORTS";
        SetPageNumbers(17, 18);
        SetBrowseButtonState();
        SetActiveTab(btnTabReports);
        // The first report type is preselected in the same way as the first customer, so
        // UpdateReportPreview has a row whenever the grid is non-empty.
        if (dgvReportTypes.Rows.Count > 0 && dgvReportTypes.SelectedRows.Count == 0)
        {
            dgvReportTypes.ClearSelection();
            dgvReportTypes.Rows[0].Selected = true;
        }
        UpdateReportPreview();
    }
    
    /// <summary>
    /// Restyles all nine tabs on every call rather than only the old and new ones, so no earlier
    /// highlight can remain. A Button that is not one of the nine has no entry in sectionColors,
    /// and the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    private void SetActiveTab(Button activeTab)
    {
        Button[] allTabs = [
            btnTabHome,
            btnTabOrders,
            btnTabCustomers,
            btnTabAppointments,
            btnTabMenu,
            btnTabInventory,
            btnTabExpenses,
            btnTabNotes,
            btnTabReports
        ];
    
        Dictionary<Button, Color> sectionColors = new()
        {
            [btnTabHome] = Color.FromArgb(122, 91, 56),
            [btnTabOrders] = Color.FromArgb(151, 78, 55),
            [btnTabCustomers] = Color.FromArgb(91, 112, 55),
            [btnTabAppointments] = Color.FromArgb(48, 104, 105),
            [btnTabMenu] = Color.FromArgb(113, 73, 119),
            [btnTabInventory] = Color.FromArgb(67, 91, 125),
            [btnTabExpenses] = Color.FromArgb(137, 67, 62),
            [btnTabNotes] = Color.FromArgb(151, 115, 43),
            [btnTabReports] = Color.FromArgb(72, 76, 82)
        };
    
        // First pass: every tab gets its own base colour, is 116 px wide and has its left edge at
        // x 889. Its vertical position is kept.
        foreach (Button tab in allTabs)
        {
            Color tabColor = sectionColors[tab];
            tab.BackColor = tabColor;
            tab.ForeColor = Color.White;
            tab.Size = new Size(116, 40);
            tab.Location = new Point(889, tab.Location.Y);
            tab.FlatAppearance.BorderSize = 1;
            // Light with 0.25 blends the base colour a quarter of the way toward white, so each
            // border is a paler edge of its own tab colour.
            tab.FlatAppearance.BorderColor = ControlPaint.Light(tabColor, 0.25f);
            ApplyRoundedTabRegion(tab);
        }
    
        // The active tab is lightened further (0.38), widened to 128 px and moved left to x 871.
        // Its left edge therefore sits 18 px further toward the pages than the others, and its
        // right edge is at 999 instead of 1005.
        Color activeColor = ControlPaint.Light(sectionColors[activeTab], 0.38f);
        activeTab.BackColor = activeColor;
        activeTab.ForeColor = Color.White;
        activeTab.Size = new Size(128, 40);
        activeTab.Location = new Point(871, activeTab.Location.Y);
        activeTab.FlatAppearance.BorderSize = 1;
        activeTab.FlatAppearance.BorderColor = ControlPaint.Light(activeColor, 0.35f);
        // The rounded region is applied again after the widening, so the shape is built on the
        // final 128 px size.
        ApplyRoundedTabRegion(activeTab);
        // Raised so that, where it overlaps its neighbours, the active tab draws on top of them.
        activeTab.BringToFront();
    }
    
    /// <summary>
    /// Sets up the closed cover and the open-book frame once at start-up. The Paint and Resize
    /// handlers are added with +=, so each extra call would subscribe them again. Only the product
    /// title label is guarded against being added twice.
    /// </summary>
    private void ApplyBookVisualStyle()
    {
        pnlBook.BackColor = Color.FromArgb(62, 45, 32);
        SetRealBookPageColors();
        pnlCover.BackColor = AppBranding.BookCoverColor;
        pnlCover.Paint += pnlCover_Paint;
        picCoverLogo.Location = new Point(170, 38);
        picCoverLogo.Size = new Size(640, 360);
        // A blank or whitespace business name falls back to "BUSINESS"; any other name is
        // upper-cased with invariant culture, so "Rosa's Bakery" shows as "ROSA'S BAKERY".
        lblBookTitle.Text = string.IsNullOrWhiteSpace(AppBranding.BusinessName)
            ? "BUSINESS"
            : AppBranding.BusinessName.ToUpperInvariant();
        lblBookTitle.Font = new Font("Georgia", 28F, FontStyle.Bold);
        lblBookTitle.ForeColor = Color.FromArgb(218, 181, 89);
        lblBookTitle.BackColor = Color.Transparent;
        lblBookTitle.AutoSize = true;
        lblBookTitle.Location = new Point(270, 418);
        // A label with no Parent has not been placed on the cover yet. This test makes the add
        // happen only on the first call.
        if (_lblCoverProductTitle.Parent is null)
        {
            _lblCoverProductTitle.AutoSize = true;
            _lblCoverProductTitle.BackColor = Color.Transparent;
            _lblCoverProductTitle.Font = new Font("Georgia", 17F, FontStyle.Bold);
            _lblCoverProductTitle.ForeColor = Color.FromArgb(218, 181, 89);
            _lblCoverProductTitle.Text = "Business Book".ToUpperInvariant();
            pnlCover.Controls.Add(_lblCoverProductTitle);
            _lblCoverProductTitle.BringToFront();
        }
    
        btnOpenBook.Text = "OPEN BOOK";
        btnOpenBook.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        btnOpenBook.BackColor = Color.FromArgb(183, 151, 72);
        btnOpenBook.ForeColor = Color.FromArgb(37, 34, 25);
        btnOpenBook.FlatStyle = FlatStyle.Flat;
        btnOpenBook.FlatAppearance.BorderSize = 1;
        btnOpenBook.FlatAppearance.BorderColor = Color.FromArgb(238, 211, 139);
        btnOpenBook.Location = new Point(405, 500);
        btnOpenBook.Size = new Size(190, 46);
        ApplyRoundedButtonRegion(btnOpenBook, 10);
    
        // The two pages are 430 x 520 each, and the book and cover panels are sized to the 1025 x
        // 610 client area. MaximumSize applies to the outer window size, borders included.
        pnlLeftPage.Size = new Size(430, 520);
        pnlRightPage.Size = new Size(430, 520);
        MaximumSize = new Size(1100, 700);
        ClientSize = new Size(1025, 610);
        pnlBook.Size = ClientSize;
        pnlCover.Size = ClientSize;
        // The fixed title and button positions above are starting values.
        // CenterCoverTitleAndOpenButton runs now and again every time the cover is resized.
        CenterCoverTitleAndOpenButton();
        pnlCover.Resize += (_, _) => CenterCoverTitleAndOpenButton();
    
        btnCloseBook.Location = new Point(887, 461);
        pnlBook.Paint += pnlBook_Paint;
        pnlLeftPage.Paint += pnlLeftPage_Paint;
        pnlRightPage.Paint += pnlRightPage_Paint;
    
        // Base tab style: flat with no border. SetActiveTab later gives every tab a 1 px border
        // and its colour.
        foreach (Button tab in new[] { btnTabHome, btnTabOrders, btnTabCustomers, btnTabAppointments, btnTabMenu, btnTabInventory, btnTabExpenses, btnTabNotes, btnTabReports })
        {
            tab.FlatStyle = FlatStyle.Flat;
            tab.FlatAppearance.BorderSize = 0;
            tab.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            tab.ForeColor = Color.White;
            tab.Cursor = Cursors.Hand;
            ApplyRoundedTabRegion(tab);
        }
    
        btnCloseBook.FlatAppearance.BorderSize = 0;
        btnCloseBook.BackColor = Color.FromArgb(105, 64, 40);
        ApplyRoundedButtonRegion(btnCloseBook, 10);
    }
    
    /// <summary>
    /// Stacks the three attention lines under their heading on the right page: the heading at y
    /// 365, then the lines at y 400, 430 and 460, all at x 40.
    /// </summary>
    private void InitializeHomeDashboardExtras()
    {
        lblAttentionHeading.AutoSize = true;
        lblAttentionHeading.Font = new Font("Georgia", 12F, FontStyle.Bold);
        lblAttentionHeading.Location = new Point(27, 365);
    
        Label[] attentionLabels = [lblAttention1, lblAttention2, lblAttention3];
        int y = 400;
        foreach (Label label in attentionLabels)
        {
            label.AutoSize = true;
            label.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular);
            label.Location = new Point(40, y);
            y += 30;
            // Each label is moved onto the right page here. Wherever the designer placed it, it
            // now belongs to pnlRightPage.
            pnlRightPage.Controls.Add(label);
            label.BringToFront();
        }
    
        pnlRightPage.Controls.Add(lblAttentionHeading);
        lblAttentionHeading.BringToFront();
    }
    
    /// <summary>
    /// Puts both footer labels near the bottom of their 520 px pages at y 488: the left number at x
    /// 28 and the right one at x 392 on the 430 px right page.
    /// </summary>
    private void InitializePageNumbers()
    {
        foreach (Label label in new[] { lblLeftPageNumber, lblRightPageNumber })
        {
            label.AutoSize = true;
            label.Font = new Font("Georgia", 10F, FontStyle.Italic);
            label.ForeColor = Color.FromArgb(112, 82, 48);
            label.BackColor = Color.Transparent;
        }

        const int footerY = 488;
    
        lblLeftPageNumber.Location = new Point(28, footerY);
        lblRightPageNumber.Location = new Point(392, footerY);
        pnlLeftPage.Controls.Add(lblLeftPageNumber);
        pnlRightPage.Controls.Add(lblRightPageNumber);
        // Raised above the page's other controls. The Set*WorkspaceVisible methods raise them
        // again after they bring section controls forward.
        lblLeftPageNumber.BringToFront();
        lblRightPageNumber.BringToFront();
    }
    
    /// <summary>
    /// Both labels are always made visible, so any page that calls this shows its footer numbers,
    /// whatever hid them before.
    /// </summary>
    private void SetPageNumbers(int leftPage, int rightPage)
    {
        lblLeftPageNumber.Text = leftPage.ToString();
        lblRightPageNumber.Text = rightPage.ToString();
        lblLeftPageNumber.Visible = true;
        lblRightPageNumber.Visible = true;
    }
    
    private void InitializeBrowseButtons()
    {
        btnBrowsePrevious.Visible = false;
        btnBrowseNext.Visible = false;
    }
    
    /// <summary>
    /// Styles one browse arrow as a flat 64 x 38 button with a 21 pt symbol font. TabStop false
    /// keeps it out of the keyboard tab order, and UseVisualStyleBackColor false lets the cream
    /// BackColor show.
    /// </summary>
    private static void ConfigureBrowseButton(Button button, string text, Point location)
    {
        button.Text = text;
        button.Location = location;
        button.Size = new Size(64, 38);
        button.Font = new Font("Segoe UI Symbol", 21F, FontStyle.Bold);
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderSize = 0;
        button.BackColor = Color.FromArgb(248, 240, 216);
        button.ForeColor = Color.FromArgb(92, 63, 36);
        button.Cursor = Cursors.Hand;
        button.TabStop = false;
        button.UseVisualStyleBackColor = false;
    }
    
    /// <summary>
    /// Called on every section switch above, so both browse arrows stay hidden and disabled on each
    /// of these pages.
    /// </summary>
    private void SetBrowseButtonState()
    {
        btnBrowsePrevious.Visible = false;
        btnBrowseNext.Visible = false;
        btnBrowsePrevious.Enabled = false;
        btnBrowseNext.Enabled = false;
    }
    
    /// <summary>
    /// Builds the search strip along the top edge of the book panel, from y 2 to 5, above the
    /// pages. It holds the label, the text box, the SEARCH button and a small result count at x
    /// 858.
    /// </summary>
    private void InitializeSearchArea()
    {
        lblSearch.Text = "Search:";
        lblSearch.AutoSize = true;
        lblSearch.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        lblSearch.ForeColor = Color.FromArgb(231, 213, 168);
        lblSearch.BackColor = Color.Transparent;
        lblSearch.Location = new Point(38, 5);
    
        txtBookSearch.Location = new Point(98, 2);
        txtBookSearch.Size = new Size(665, 23);
        txtBookSearch.Font = new Font("Segoe UI", 9F);
        txtBookSearch.BorderStyle = BorderStyle.FixedSingle;
        // Pressing Enter runs the same search as the button. SuppressKeyPress keeps the key from
        // reaching the single-line text box, where it would otherwise sound the default beep.
        txtBookSearch.KeyDown += (_, e) =>
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                SearchBook();
            }
        };
    
        btnBookSearch.Text = "SEARCH";
        btnBookSearch.Location = new Point(770, 2);
        btnBookSearch.Size = new Size(82, 24);
        btnBookSearch.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        btnBookSearch.FlatStyle = FlatStyle.Flat;
        btnBookSearch.FlatAppearance.BorderSize = 1;
        btnBookSearch.FlatAppearance.BorderColor = Color.FromArgb(210, 170, 80);
        btnBookSearch.BackColor = Color.FromArgb(122, 91, 56);
        btnBookSearch.ForeColor = Color.White;
        btnBookSearch.Cursor = Cursors.Hand;
        btnBookSearch.Click += (_, _) => SearchBook();
        ApplyRoundedButtonRegion(btnBookSearch, 6);
    
        lblSearchResult.AutoSize = true;
        lblSearchResult.Font = new Font("Segoe UI", 8.25F, FontStyle.Italic);
        lblSearchResult.ForeColor = Color.FromArgb(231, 213, 168);
        lblSearchResult.BackColor = Color.Transparent;
        lblSearchResult.Location = new Point(858, 5);
        lblSearchResult.Text = "";
        lblSearchResult.Visible = false;
    
        // These are added to pnlBook, not to a page, and raised to the front so the pages and tabs
        // cannot cover them.
        pnlBook.Controls.Add(lblSearch);
        pnlBook.Controls.Add(txtBookSearch);
        pnlBook.Controls.Add(btnBookSearch);
        pnlBook.Controls.Add(lblSearchResult);
        SetBookToolTip(txtBookSearch, "Ask your Business Book in plain English. Search uses the business records you entered.");
        SetBookToolTip(btnBookSearch, "Run the plain-English book search.");
        lblSearch.BringToFront();
        txtBookSearch.BringToFront();
        btnBookSearch.BringToFront();
        lblSearchResult.BringToFront();
    }
    
    /// <summary>
    /// Runs one plain-English search. It checks the trimmed text first, then whether any searchable
    /// records exist, and only then queries the database and shows the results dialog.
    /// </summary>
    private void SearchBook()
    {
        string query = txtBookSearch.Text.Trim();
        // Text that is only spaces trims to empty and gets a tip instead of a query. Focus goes
        // back to the box so the user can type straight away.
        if (string.IsNullOrWhiteSpace(query))
        {
            ShowTeachingTip(txtBookSearch, "Ask the book a question or enter something you want to find.");
            txtBookSearch.Focus();
            return;
        }
    
        if (!_databaseManager.HasSearchableData())
        {
            ShowTeachingTip(txtBookSearch, "Your Business Book is still empty.\r\n\r\nAdd some business information first, then ask the book to find it.");
            return;
        }
    
        try
        {
            BusinessSearchResponse response = _databaseManager.SearchBusinessBook(query);
            // The count leaves out summary rows. For example, four results that include one
            // summary show "3 match(es)"; a response holding only summary rows shows "0
            // match(es)".
            lblSearchResult.Text = response.Results.Count == 0
                ? "No matches"
                : $"{response.Results.Count(r => !r.IsSummary)} match(es)";
            lblSearchResult.Visible = true;
    
            using frmSearchResults resultsForm = new(response);
            // The dialog is disposed when the using scope ends. The book navigates only when the
            // dialog closes with OK and a result is actually chosen; Cancel or closing the window
            // leaves the current page as it is.
            if (resultsForm.ShowDialog(this) == DialogResult.OK && resultsForm.SelectedResult is not null)
            {
                OpenSearchResult(resultsForm.SelectedResult);
            }
    
            // The whole query is selected after the dialog, so the next question replaces it as
            // soon as the user types.
            txtBookSearch.Focus();
            txtBookSearch.SelectAll();
        }
        catch (Exception ex)
        {
            // A failure in the search, the dialog or opening the result is reported as an
            // information box with the exception message. The focus and select-all steps are then
            // skipped.
            MessageBox.Show(
                this,
                "Business Book could not complete that search.\r\n\r\n" + ex.Message,
                "Ask Your Book",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
    }

    /// <summary>
    /// Places a control on its page and records it in _inventoryControls, so
    /// SetInventoryWorkspaceVisible can later show or hide it with the rest of the group.
    /// </summary>
    private void AddInventoryControl(Control parent, Control control)
    {
        parent.Controls.Add(control);
        _inventoryControls.Add(control);
        control.BringToFront();
    }

    /// <summary>
    /// Hiding only clears Visible. Showing also brings each control forward, then raises the page
    /// numbers and browse arrows again so the section's controls never cover them.
    /// </summary>
    private void SetInventoryWorkspaceVisible(bool visible)
    {
        foreach (Control control in _inventoryControls)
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
    /// Same as AddInventoryControl, but records the control in _menuControls.
    /// </summary>
    private void AddMenuControl(Control parent, Control control)
    {
        parent.Controls.Add(control);
        _menuControls.Add(control);
        control.BringToFront();
    }

    private void SetMenuWorkspaceVisible(bool visible)
    {
        foreach (Control control in _menuControls)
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
    /// Unlike the other groups, appointment controls only have Visible toggled. Their stacking
    /// order and the footer labels are left as they are.
    /// </summary>
    private void SetAppointmentsWorkspaceVisible(bool visible)
    {
        foreach (Control control in _appointmentControls)
        {
            control.Visible = visible;
        }
    }

    private void SetCustomersWorkspaceVisible(bool visible)
    {
        foreach (Control control in _customerControls)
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
    
    private void AddCustomerControl(Control parent, Control control)
    {
        parent.Controls.Add(control);
        _customerControls.Add(control);
        control.BringToFront();
    }
    
    /// <summary>
    /// These fixed home-dashboard labels, including the attention lines, are hidden by every
    /// Show*Page method above and shown only when true is passed.
    /// </summary>
    private void SetHomePageControlsVisible(bool visible)
    {
        Control[] homeControls =
        [
            lblHomeTitle,
            lblHomeDate,
            lblTodayHeading,
            lblTodayOrders,
            lblPrepare,
            lblAwaitingPayment,
            lblCompletedToday,
            lblAppointmentsHeading,
            lblNextAppointment,
            lblFollowingAppointment,
            lblSnapshotTitle,
            lblOpenOrders,
            lblPendingPayments,
            lblMonthOrders,
            lblMonthSales,
            lblUpcomingHeading,
            lblUpcomingOrder1,
            lblUpcomingOrder2,
            lblAttentionHeading,
            lblAttention1,
            lblAttention2,
            lblAttention3
        ];
    
        foreach (Control control in homeControls)
        {
            control.Visible = visible;
        }
    }
    
    private void SetOrdersWorkspaceVisible(bool visible)
    {
        foreach (Control control in _ordersControls)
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
    /// Records the control in _ordersControls so SetOrdersWorkspaceVisible can show or hide it with
    /// the rest of the group.
    /// </summary>
    private void AddOrderControl(Control parent, Control control)
    {
        parent.Controls.Add(control);
        _ordersControls.Add(control);
        control.BringToFront();
    }
    
    /// <summary>
    /// Headings use bold Georgia at the given size, with AutoSize so the label fits its text.
    /// </summary>
    private static void ConfigureHeading(Label label, string text, Point location, float size)
    {
        label.Text = text;
        label.AutoSize = true;
        label.Font = new Font("Georgia", size, FontStyle.Bold);
        label.Location = location;
    }
    
    /// <summary>
    /// A selected filter is drawn dark green with white text; an unselected one is cream with dark
    /// brown text. Every filter is 30 px tall, and the caller supplies its width.
    /// </summary>
    private static void ConfigureFilterButton(Button button, string text, Point location, int width, bool selected)
    {
        button.Text = text;
        button.Location = location;
        button.Size = new Size(width, 30);
        button.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderSize = 1;
        button.FlatAppearance.BorderColor = Color.FromArgb(209, 192, 153);
        button.BackColor = selected ? Color.FromArgb(49, 112, 49) : Color.FromArgb(239, 227, 194);
        button.ForeColor = selected ? Color.White : Color.FromArgb(65, 52, 36);
        button.Cursor = Cursors.Hand;
    }
}
