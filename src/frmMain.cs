/*
 * Runs the main window's page navigation. The constructor builds the designer controls, wires the
 * tab buttons, and creates every section's workspace. It then starts the database and applies the
 * saved branding before opening on the cover. The cover and the notebook are two panels on the
 * same form, and one is swapped for the other. Each Show…Page method hides every workspace except
 * its own, records the section name in _currentSection, and sets the page numbers, the browse
 * buttons and the highlighted tab. The Orders page also reloads its grid from the database each
 * time it is shown.
 */
using BusinessBook.Data;

namespace BusinessBook;

public partial class frmMain : Form
{
    /// <summary>
    /// Construction order matters: designer controls first, then workspaces, then the database
    /// step, then the cover.
    /// </summary>
    public frmMain()
    {
        // Must come before the event wiring below, because the tab buttons are referenced there.
        InitializeComponent();

        // These tab buttons are created by the shared designer.
        // Wiring them in code keeps navigation working as sections are replaced.
        btnTabHome.Click += btnTabHome_Click;
        btnTabOrders.Click += btnTabOrders_Click;
        btnTabCustomers.Click += btnTabCustomers_Click;
        btnTabAppointments.Click += btnTabAppointments_Click;
        btnTabMenu.Click += btnTabMenu_Click;
        btnTabInventory.Click += btnTabInventory_Click;
        btnTabExpenses.Click += btnTabExpenses_Click;
        btnTabNotes.Click += btnTabNotes_Click;
        btnTabReports.Click += btnTabReports_Click;
        ApplyBookVisualStyle();
        InitializeHomeDashboardExtras();
        InitializePageNumbers();
        InitializeBrowseButtons();
        InitializeSearchArea();
        InitializeOrdersWorkspace();
        InitializeCustomersWorkspace();
        InitializeAppointmentsWorkspace();
        InitializeMenuWorkspace();
        InitializeInventoryWorkspace();
        InitializeExpensesWorkspace();
        InitializeNotesWorkspace();
        InitializeReportsWorkspace();
        // Runs after every workspace initializer, so the cleared grids and blank-book text it
        // applies are the last values set before the cover appears.
        StartDatabase();
        CreateApplicationMenu();

        // The form opens on the cover even when database startup failed, because that failure is
        // only reported in a message box.
        ShowCover();
    }

    // The cover's open button moves the app into the notebook.
    private void btnOpenBook_Click(object? sender, EventArgs e)
    {
        ShowBook();
    }

    // Closing the book returns to the cover.
    private void btnCloseBook_Click(object? sender, EventArgs e)
    {
        ShowCover();
    }

    // Switching pages updates both the active tab and the real-book content.
    private void btnTabHome_Click(object? sender, EventArgs e)
    {
        ShowHomePage();
    }

    private void btnTabOrders_Click(object? sender, EventArgs e)
    {
        ShowOrdersPage();
    }

    private void btnTabCustomers_Click(object? sender, EventArgs e)
    {
        ShowCustomersPage();
    }

    private void btnTabAppointments_Click(object? sender, EventArgs e)
    {
        ShowAppointmentsPage();
    }

    private void btnTabMenu_Click(object? sender, EventArgs e)
    {
        ShowMenuPage();
    }

    private void btnTabInventory_Click(object? sender, EventArgs e)
    {
        ShowInventoryPage();
    }

    private void btnTabExpenses_Click(object? sender, EventArgs e)
    {
        ShowExpensesPage();
    }

    private void btnTabNotes_Click(object? sender, EventArgs e)
    {
        ShowNotesPage();
    }

    private void btnTabReports_Click(object? sender, EventArgs e)
    {
        ShowReportsPage();
    }


    // This starts the database without changing the app's visual design.
    // The outer try/catch keeps a path or permission problem from opening the
    // application with an unexplained startup failure.
    private void StartDatabase()
    {
        // Branding and the blank state sit inside the same try. If an earlier call throws, the
        // later steps are skipped, so ApplyBlankBookState does not run.
        try
        {
            // Make sure the database is ready
            _databaseManager.InitializeDatabase();
            // A logo kept beside an older copied-in database is moved into the current Branding
            // folder once, and the path it ends up at is stored.
            if (_databaseManager.LegacyMigrationPerformed)
                _databaseManager.SetAppMetadata(AppBranding.BusinessLogoPathMetadataKey, BrandingStorage.MigrateLegacyBusinessLogo(_databaseManager.GetAppMetadata(AppBranding.BusinessLogoPathMetadataKey)));

            // Put the saved business name, logo and cover color into the app
            AppBranding.SetBusinessName(_databaseManager.GetAppMetadata(AppBranding.BusinessNameMetadataKey));
            AppBranding.SetBusinessLogoPath(_databaseManager.GetAppMetadata(AppBranding.BusinessLogoPathMetadataKey));
            AppBranding.SetBookCoverColor(_databaseManager.GetAppMetadata(AppBranding.BookCoverColorMetadataKey));
            // Called only after all three AppBranding setters, so it applies the name, logo and
            // cover colour together.
            ApplyBusinessBranding();
            ApplyBlankBookState();
        }
        catch (Exception ex)
        {
            // After the message the constructor carries on, so the app still opens without a
            // working database.
            MessageBox.Show(
                "Business Book could not initialize its database.\r\n\r\n" + ex.Message,
                "Database Startup",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Resets every workspace to an empty notebook. Grid rows are removed but the columns are kept,
    /// counts read zero, and detail labels show guidance text or nothing. Each section's page
    /// methods later replace these placeholders with loaded data.
    /// </summary>
    private void ApplyBlankBookState()
    {
        dgvOrders.Rows.Clear();
        dgvOrderItems.Rows.Clear();
        dgvCustomers.Rows.Clear();
        dgvCustomerOrders.Rows.Clear();
        dgvAppointmentsUpcoming.Rows.Clear();
        dgvToDo.Rows.Clear();
        dgvMenuItems.Rows.Clear();
        dgvInventory.Rows.Clear();
        dgvExpenses.Rows.Clear();
        dgvNotes.Rows.Clear();
        lblOrdersCount.Text = "0 orders";
        lblStatusSummary.Text = string.Empty;
        lblOrderTitle.Text = "NO ORDER SELECTED";
        // An order needs an existing customer and menu item, so the empty Orders page points the
        // user to create those first.
        lblOrderCustomer.Text = "Create a customer and menu item first.";
        lblOrderDatePickup.Text = string.Empty;
        lblOrderDetails.Text = string.Empty;
        lblPaymentDetails.Text = string.Empty;
        lblOrderSummary.Text = string.Empty;
        lblOrderNotes.Text = string.Empty;
        picOrderProduct.Image = null;
        lblCustomersCount.Text = "Total Customers: 0";
        lblCustomerSummary.Text = "No customers entered yet.";
        // The customer card is reset through its own helper rather than label by label.
        ClearCustomerDetailCard();
        lblMenuCount.Text = "Menu Items: 0";
        lblMenuSummary.Text = "No menu items entered yet.";
        lblMenuItemTitle.Text = "NO MENU ITEM SELECTED";
        lblMenuItemDetails.Text = string.Empty;
        txtMenuDescription.Text = "Your menu is blank. Use NEW ITEM to build it.";
        picMenuItem.Image = null;
        lblInventoryCount.Text = "Products: 0";
        lblInventorySummary.Text = "No inventory items entered yet.";
        lblInventoryItemTitle.Text = "NO INVENTORY ITEM SELECTED";
        lblInventoryDetails.Text = string.Empty;
        lblInventoryStock.Text = "Inventory is blank. Add the ingredients or supplies your business uses.";
        lblInventoryNotes.Text = string.Empty;
        picInventoryItem.Image = null;
        lblExpensesCount.Text = "This Month: 0";
        // The empty total is written as fixed text with a dollar sign rather than produced from a
        // formatted number.
        lblExpensesSummary.Text = "0 expenses   •   Total: $0.00";
        lblExpenseTitle.Text = "NO EXPENSE SELECTED";
        lblExpenseDetails.Text = string.Empty;
        lblExpenseNotes.Text = string.Empty;
        lblNotesCount.Text = "0 Notes";
        lblNoteTitle.Text = "NO NOTE SELECTED";
        lblNoteMeta.Text = string.Empty;
        lblNoteBody.Text = "Your notes page is blank.";
        lblNoteLinked.Text = string.Empty;
    }

    // Teaching mode is intentionally simple: a small message balloon under
    // the control it explains.
    private void ShowTeachingTip(Control anchor, string message)
    {
        // Hiding first clears any balloon still open on this anchor. The new balloon wraps at 44
        // characters and stays for 10000 ms, which matches AutoPopDelay.
        teachingToolTip.Hide(anchor); // Ensure no existing balloon is visible

        // The message is wrapped to a narrow width and the balloon shown just below the anchor, so
        // it stays compact near the control.
        teachingToolTip.Show(WrapToolTipText(message, 44), anchor, new Point(0, anchor.Height + 4),10000);
    }

    // The cover and notebook are two visual containers on the same form.
    private void ShowCover()
    {
        // Show cover page and hide book
        pnlBook.Visible = false;
        // BringToFront puts the cover above pnlBook in z-order as well as making it visible.
        pnlCover.Visible = true;
        pnlCover.BringToFront();
    }

    // Opening the notebook defaults to the home page.
    private void ShowBook()
    {
        // The home page is rebuilt before the panels swap, so the book never appears showing the
        // page it was closed on.
        ShowHomePage();

        // Show book and hide cover
        pnlCover.Visible = false;
        pnlBook.Visible = true;
        pnlBook.BringToFront();
    }

    /// <summary>
    /// The home dashboard's controls are shown and every workspace is hidden. Fixed headings are
    /// rewritten on each visit, and RefreshHomeOrderDashboard then fills in the order figures.
    /// </summary>
    private void ShowHomePage()
    {
        SetRealBookPageColors();

        SetHomePageControlsVisible(true);
        SetOrdersWorkspaceVisible(false);
        SetCustomersWorkspaceVisible(false);
        SetAppointmentsWorkspaceVisible(false);
        SetMenuWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);

        lblHomeTitle.Text = "HOME";
        // Formats today's date with the full weekday and month names in the current culture.
        lblHomeDate.Text = DateTime.Now.ToString("dddd, MMMM d, yyyy");
        lblTodayHeading.Text = "TODAY AT A GLANCE";
        lblAppointmentsHeading.Text = "UPCOMING APPOINTMENTS";
        lblNextAppointment.Text = "No appointments entered";
        lblFollowingAppointment.Text = string.Empty;
        lblSnapshotTitle.Text = "BUSINESS SNAPSHOT";
        lblUpcomingHeading.Text = "UPCOMING WORK";
        // The four attention labels are set visible again on every home visit, together with their
        // heading.
        lblAttentionHeading.Visible = true;
        lblAttention1.Visible = true;
        lblAttention2.Visible = true;
        lblAttention3.Visible = true;
        lblAttentionHeading.Text = "NEEDS ATTENTION";
        RefreshHomeOrderDashboard();

        _currentSection = "HOME";
        // Each section takes a two-page spread: Home is pages 1 and 2, and Orders is pages 3 and
        // 4.
        SetPageNumbers(1, 2);
        SetBrowseButtonState();
        SetActiveTab(btnTabHome);
    }

    private void ShowOrdersPage()
    {
        SetRealBookPageColors();
        SetHomePageControlsVisible(false);
        SetOrdersWorkspaceVisible(true);
        SetCustomersWorkspaceVisible(false);
        SetAppointmentsWorkspaceVisible(false);
        SetMenuWorkspaceVisible(false);
        SetInventoryWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);

        // The section name is recorded before the page numbers and browse buttons are updated.
        _currentSection = "ORDERS";
        SetPageNumbers(3, 4);
        SetBrowseButtonState();
        SetActiveTab(btnTabOrders);
        // The order list is reloaded from the database on every visit to this tab, not only once
        // at startup.
        LoadOrdersFromDatabase(null);

        // If rows loaded but none is selected, the first row is chosen so the detail panel has an
        // order to show. With an empty grid nothing is selected, and the details update runs with
        // no selection.
        if (dgvOrders.Rows.Count > 0 && dgvOrders.SelectedRows.Count == 0)
        {
            dgvOrders.ClearSelection();
            dgvOrders.Rows[0].Selected = true;
        }

        UpdateSelectedOrderDetails();
    }
}
