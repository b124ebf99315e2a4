/*
 * Builds and paints the main window as a book, with a coloured cover showing the business name and
 * two paper pages that hold the customers workspace. Branding edits go from the settings dialog
 * into stored metadata, then into the shared AppBranding values, and then back onto the cover
 * through ApplyBusinessBranding, which resizes and centres the labels and reloads the logo. The
 * cover painting derives every dark and light shade from the one selected cover colour, so that
 * single setting drives the whole cover. The customers workspace is built once, each control is
 * handed to AddCustomerControl, and the workspace starts hidden. Adding a customer runs through an
 * editor dialog, the database, a grid reload and then reselection.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BusinessBook.Data;

namespace BusinessBook;

/// <summary>
/// Main application window presented as a book: a cover,
/// with a left page and a right page for the working content.
/// </summary>
public partial class frmMain : Form
{
    /// <summary>
    /// Gives the action buttons one shared look. The height is fixed at 28, so callers vary only
    /// the width, for example 68 for NEW and 108 for VIEW ORDERS. Each call assigns a newly created
    /// Font.
    /// </summary>
    private static void ConfigureActionButton(Button button, string text, Point location, int width)
    {
        button.Text = text;
        button.Location = location;
        button.Size = new Size(width, 28);
        button.Font = new Font("Segoe UI", 7.2f, FontStyle.Bold);
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderSize = 1;
        button.FlatAppearance.BorderColor = Color.FromArgb(177, 145, 81);
        button.BackColor = Color.FromArgb(247, 238, 211);
        button.ForeColor = Color.FromArgb(48, 73, 42);
        button.Cursor = Cursors.Hand;
    }
    /// <summary>
    /// The two pages get slightly different paper tones.
    /// </summary>
    private void SetRealBookPageColors()
    {
        pnlLeftPage.BackColor = Color.FromArgb(248, 240, 216);
        pnlRightPage.BackColor = Color.FromArgb(252, 245, 224);
    }
    /// <summary>
    /// Builds the menu in code. Help and About are top-level items with Click handlers rather than
    /// drop-downs, and each opens a modal dialog owned by this form that the using statement
    /// disposes once it closes.
    /// </summary>
    private void CreateApplicationMenu()
    {
        MenuStrip menu = new MenuStrip { Name = "mainMenu", Dock = DockStyle.Top, BackColor = Color.FromArgb(239, 232, 210), ForeColor = Color.FromArgb(55, 45, 33), Font = new Font("Segoe UI", 9.0f), Renderer = new ToolStripProfessionalRenderer() };
        ToolStripMenuItem exitMenu = new("Exit");
        ToolStripMenuItem businessMenu = new("Business");
        ToolStripMenuItem bookSettingsMenu = new("Book Settings...");
        ToolStripMenuItem helpMenu = new("Help");
        ToolStripMenuItem aboutMenu = new("About");

        exitMenu.Click += (_, _) => Close();
        bookSettingsMenu.Click += (_, _) => EditBookSettings();
        businessMenu.DropDownItems.Add(bookSettingsMenu);
        helpMenu.Click += (_, _) => { using frmHelp helpForm = new(); helpForm.ShowDialog(this); };
        aboutMenu.Click += (_, _) => { using frmAbout aboutForm = new(); aboutForm.ShowDialog(this); };

        // The order in this array is the left-to-right order of the menu bar.
        menu.Items.AddRange(new ToolStripItem[] { exitMenu, businessMenu, helpMenu, aboutMenu });
        // Registering the strip as MainMenuStrip makes it the form's main menu, not just a control
        // in the Controls collection.
        MainMenuStrip = menu;
        Controls.Add(menu);
        menu.BringToFront();
    }
    /// <summary>
    /// Opens the settings dialog with the current name, logo path and colour. Cancelling returns
    /// before anything is changed. On OK, the values are stored in the database first, then copied
    /// into AppBranding, and only then redrawn, because ApplyBusinessBranding and the cover Paint
    /// handler read AppBranding, not the dialog.
    /// </summary>
    private void EditBookSettings()
    {
        using frmBusinessSettings businessForm = new(AppBranding.BusinessName, AppBranding.BusinessLogoPath, AppBranding.BookCoverColor);
        if (businessForm.ShowDialog(this) != DialogResult.OK) return;

        string savedLogoPath;
        // Choosing the default logo wins over any picked file: the stored logo is removed and an
        // empty path is recorded.
        if (businessForm.UseDefaultLogo)
        {
            BrandingStorage.RemoveBusinessLogo();
            savedLogoPath = string.Empty;
        }
        else if (!string.IsNullOrWhiteSpace(businessForm.SelectedLogoPath))
        {
            // A newly picked file goes through SaveBusinessLogo. The path it returns is what gets
            // recorded and used, not the path the user picked.
            savedLogoPath = BrandingStorage.SaveBusinessLogo(businessForm.SelectedLogoPath);
        }
        else
        {
            // With no new choice the current path is kept, so an existing logo survives a
            // name-only or colour-only edit.
            savedLogoPath = AppBranding.BusinessLogoPath;
        }

        _databaseManager.SetAppMetadata(AppBranding.BusinessNameMetadataKey, businessForm.BusinessName);
        _databaseManager.SetAppMetadata(AppBranding.BusinessLogoPathMetadataKey, savedLogoPath);
        // The colour is converted to text by SerializeBookCoverColor, because every other metadata
        // value here is passed as a string.
        _databaseManager.SetAppMetadata(AppBranding.BookCoverColorMetadataKey, AppBranding.SerializeBookCoverColor(businessForm.SelectedBookCoverColor));
        AppBranding.SetBusinessName(businessForm.BusinessName);
        AppBranding.SetBusinessLogoPath(savedLogoPath);
        AppBranding.SetBookCoverColor(businessForm.SelectedBookCoverColor);

        ApplyBusinessBranding();
    }
    /// <summary>
    /// Pushes the shared branding values onto the window and cover. A blank name shows "BUSINESS".
    /// Any other name is upper-cased with the invariant culture, so the system culture cannot
    /// change the result.
    /// </summary>
    private void ApplyBusinessBranding()
    {
        Text = AppBranding.BookTitle;
        lblBookTitle.Text = string.IsNullOrWhiteSpace(AppBranding.BusinessName) ? "BUSINESS" : AppBranding.BusinessName.ToUpperInvariant();
        _lblCoverProductTitle.Text = "Business Book".ToUpperInvariant();
        // Centring has to follow the text change, because the label's fitted font and width depend
        // on the text just set.
        CenterCoverTitleAndOpenButton();
        bookToolTip.ToolTipTitle = AppBranding.ToolTipTitle;
        pnlCover.BackColor = AppBranding.BookCoverColor;
        // Invalidate forces pnlCover_Paint to run again, since the gradient is drawn from
        // AppBranding.BookCoverColor and not from BackColor alone.
        pnlCover.Invalidate();

        // The loaded image replaces the old one only when it is not null, and the old image is
        // disposed before the swap. When nothing loads, the previous logo stays on the cover.
        Image? logo = BrandingStorage.LoadImageCopy(BrandingStorage.ResolveLogoPath(AppBranding.BusinessLogoPath));
        if (logo is not null)
        {
            picCoverLogo.Image?.Dispose();
            picCoverLogo.Image = logo;
        }
    }
    /// <summary>
    /// Places the name label, product title and Open button on the cover. When the cover has no
    /// width, it returns without moving anything.
    /// </summary>
    private void CenterCoverTitleAndOpenButton()
    {
        if (pnlCover.ClientSize.Width <= 0)
        {
            return;
        }

        // The building/etching is drawn to the right of geometric center,
        // so cover labels are centered within that artwork area.
        int artworkCenter = pnlCover.ClientSize.Width / 2 + 45;
        // The business name may use the cover width minus 300, but never less than 320. For a
        // width of 900, the centre is 495 and the limit is 600. For a width of 500, the limit is
        // max(320, 200) = 320.
        int maxLabelWidth = Math.Max(320, pnlCover.ClientSize.Width - 300);
        FitCoverBusinessName(maxLabelWidth);

        // These fixed tops line up with the etched divider drawn at y 493 in pnlCover_Paint: the
        // product title sits above it and the button at 510 sits below it.
        const int titleY = 414;
        const int productY = 457;
        const int buttonY = 510;

        lblBookTitle.Top = titleY;
        _lblCoverProductTitle.Top = productY;
        btnOpenBook.Top = buttonY;

        // Each control is centred on artworkCenter, with its left edge clamped to at least 10. For
        // example, a label 400 wide with a centre of 495 gets a left edge of 295.
        lblBookTitle.Left = Math.Max(10, artworkCenter - lblBookTitle.Width / 2);
        _lblCoverProductTitle.Left = Math.Max(10, artworkCenter - _lblCoverProductTitle.Width / 2);
        btnOpenBook.Left = Math.Max(10, artworkCenter - btnOpenBook.Width / 2);
    }

    /// <summary>
    /// Starts the name at 28pt Georgia Bold and shrinks it 1pt at a time until PreferredWidth fits
    /// maxWidth or the size reaches 16pt. At 16pt a long name can still be wider than maxWidth.
    /// PreferredWidth is measured from the current text, so the text must be set before this is
    /// called. Every step assigns a new Font and disposes the one it replaces.
    /// </summary>
    private void FitCoverBusinessName(int maxWidth)
    {
        float fontSize = 28f;
        Font replaced = lblBookTitle.Font;
        lblBookTitle.Font = new Font("Georgia", fontSize, FontStyle.Bold);
        replaced.Dispose();

        while (lblBookTitle.PreferredWidth > maxWidth && fontSize > 16f)
        {
            fontSize -= 1f;
            replaced = lblBookTitle.Font;
            lblBookTitle.Font = new Font("Georgia", fontSize, FontStyle.Bold);
            replaced.Dispose();
        }
    }
    /// <summary>
    /// Clips the button to a rounded rectangle built from four quarter arcs, going clockwise from
    /// the top-left corner. The diameter is capped at the shorter side, so for a 120 by 28 button
    /// with radius 20 it becomes min(40, 28) = 28 and the ends turn into full semicircles. Width
    /// and height are kept at 1 or more, and the old Region is disposed before it is replaced.
    /// </summary>
    private static void ApplyRoundedButtonRegion(Button button, int radius)
    {
        int width = Math.Max(1, button.Width);
        int height = Math.Max(1, button.Height);
        int diameter = Math.Min(radius * 2, Math.Min(width, height));
        using GraphicsPath buttonPath = new();
        buttonPath.AddArc(0, 0, diameter, diameter, 180, 90);
        buttonPath.AddArc(width - diameter, 0, diameter, diameter, 270, 90);
        buttonPath.AddArc(width - diameter, height - diameter, diameter, diameter, 0, 90);
        buttonPath.AddArc(0, height - diameter, diameter, diameter, 90, 90);
        buttonPath.CloseFigure();
        button.Region?.Dispose();
        button.Region = new Region(buttonPath);
    }
    /// <summary>
    /// Scales each channel by the factor, rounds it and clamps it to 0–255, so bright colours
    /// saturate. For example, 200 × 1.28 = 256 is clamped to 255. The three-argument FromArgb
    /// returns an opaque colour.
    /// </summary>
    private static Color AdjustBookCoverColor(Color color, float factor)
    {
        int red = Math.Min(255, Math.Max(0, (int)Math.Round(color.R * factor)));
        int green = Math.Min(255, Math.Max(0, (int)Math.Round(color.G * factor)));
        int blue = Math.Min(255, Math.Max(0, (int)Math.Round(color.B * factor)));
        return Color.FromArgb(red, green, blue);
    }
    /// <summary>
    /// Paints the whole cover from the single selected colour. The background runs left to right
    /// (angle 0) from a 0.58 shade to a 1.28 shade. A darker spine strip 68 wide sits at x 28 and
    /// is inset 24 at the top and bottom, with Math.Max keeping its height from going negative.
    /// </summary>
    private void pnlCover_Paint(object? sender, PaintEventArgs e)
    {
        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
        Rectangle bounds = pnlCover.ClientRectangle;

        Color selectedColor = AppBranding.BookCoverColor;
        Color darkColor = AdjustBookCoverColor(selectedColor, 0.58F);
        Color lightColor = AdjustBookCoverColor(selectedColor, 1.28F);
        using LinearGradientBrush background = new(bounds, darkColor, lightColor, 0F);
        e.Graphics.FillRectangle(background, bounds);

        Rectangle spineArea = new(28, 24, 68, Math.Max(0, bounds.Height - 48));
        using LinearGradientBrush spineFinish = new(spineArea, AdjustBookCoverColor(selectedColor, 0.42F), AdjustBookCoverColor(selectedColor, 0.86F), 0F);
        e.Graphics.FillRectangle(spineFinish, spineArea);

        using Pen etchingPen = new(Color.FromArgb(211, 172, 78), 2F);
        using Pen fineEtchingPen = new(Color.FromArgb(150, 211, 172, 78), 1F);
        // The building frame starts at x 116 and is never smaller than 100 by 100. The inner frame
        // is the outer frame inset by 12 on every side.
        Rectangle buildingOutline = new(116, 30, Math.Max(100, bounds.Width - 150), Math.Max(100, bounds.Height - 60));
        Rectangle buildingInnerOutline = Rectangle.Inflate(buildingOutline, -12, -12);
        e.Graphics.DrawRectangle(etchingPen, buildingOutline);
        e.Graphics.DrawRectangle(fineEtchingPen, buildingInnerOutline);

        for (int y = 82; y < bounds.Height - 60; y += 105)
        {
            e.Graphics.DrawLine(etchingPen, 31, y, 92, y);
            e.Graphics.DrawLine(fineEtchingPen, 31, y + 5, 92, y + 5);
        }

        // Corner ornaments are 36-pixel quarter circles placed on the inner frame's corners, each
        // opening toward the centre of the cover.
        int left = buildingOutline.Left + 12;
        int right = buildingOutline.Right - 12;
        int top = buildingOutline.Top + 12;
        int bottom = buildingOutline.Bottom - 12;
        e.Graphics.DrawArc(etchingPen, left, top, 36, 36, 180, 90);
        e.Graphics.DrawArc(etchingPen, right - 36, top, 36, 36, 270, 90);
        e.Graphics.DrawArc(etchingPen, left, bottom - 36, 36, 36, 90, 90);
        e.Graphics.DrawArc(etchingPen, right - 36, bottom - 36, 36, 36, 0, 90);

        // Uses the same +45 offset as CenterCoverTitleAndOpenButton so the divider sits under the
        // centred labels. Two 125-pixel lines leave a 40-pixel gap that holds a 16-pixel circle
        // centred on y 493 (485 + 8).
        int centerX = bounds.Width / 2 + 45;
        e.Graphics.DrawLine(etchingPen, centerX - 145, 493, centerX - 20, 493);
        e.Graphics.DrawLine(etchingPen, centerX + 20, 493, centerX + 145, 493);
        e.Graphics.DrawEllipse(etchingPen, centerX - 8, 485, 16, 16);
    }
    /// <summary>
    /// Rounds only the right-hand corners, leaving the left edge square. The radius variable is the
    /// arc's bounding size, capped at 28 or the height. The straight segments stop 14 short of each
    /// corner, which is half of 28, where the arcs begin and end.
    /// </summary>
    private void ApplyRoundedTabRegion(Button tab)
    {
        int width = Math.Max(1, tab.Width);
        int height = Math.Max(1, tab.Height);
        int radius = Math.Min(28, height);
        using GraphicsPath path = new();
        path.StartFigure();
        path.AddLine(0, 0, width - 14, 0);
        path.AddArc(width - radius, 0, radius, radius, 270, 90);
        path.AddLine(width, 14, width, height - 14);
        path.AddArc(width - radius, height - radius, radius, radius, 0, 90);
        path.AddLine(width - 14, height, 0, height);
        path.CloseFigure();
        tab.Region?.Dispose();
        tab.Region = new Region(path);
    }
    /// <summary>
    /// Paints on the book panel behind the pages, using the page panels' positions in that panel's
    /// coordinates. Each shadow is offset 7 pixels down and is 8 pixels wider and taller than its
    /// page. A 16-pixel spine, starting 8 pixels left of the left page's right edge, fades from
    /// translucent brown to nearly clear. The outer frame is a fixed rectangle.
    /// </summary>
    private void pnlBook_Paint(object? sender, PaintEventArgs e)
    {
        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

        Rectangle leftShadow = new(pnlLeftPage.Left - 6, pnlLeftPage.Top + 7, pnlLeftPage.Width + 8, pnlLeftPage.Height + 8);
        Rectangle rightShadow = new(pnlRightPage.Left - 2, pnlRightPage.Top + 7, pnlRightPage.Width + 8, pnlRightPage.Height + 8);
        using SolidBrush shadowBrush = new(Color.FromArgb(70, 30, 20, 12));
        e.Graphics.FillRectangle(shadowBrush, leftShadow);
        e.Graphics.FillRectangle(shadowBrush, rightShadow);

        int spineCenter = pnlLeftPage.Right - 8;
        Rectangle spine = new(spineCenter, pnlLeftPage.Top, 16, pnlLeftPage.Height);
        using LinearGradientBrush spineBrush = new(spine, Color.FromArgb(120, 90, 68, 44), Color.FromArgb(20, 255, 250, 230), LinearGradientMode.Horizontal);
        e.Graphics.FillRectangle(spineBrush, spine);

        using Pen outerPen = new(Color.FromArgb(190, 84, 61, 38), 4F);
        Rectangle bookOutline = new(25, 20, 881, 540);
        e.Graphics.DrawRectangle(outerPen, bookOutline);
    }
    /// <summary>
    /// Both pages share DrawPaperPage, and the flag mirrors the guide lines toward the page's outer
    /// edge.
    /// </summary>
    private void pnlLeftPage_Paint(object? sender, PaintEventArgs e) => DrawPaperPage(e.Graphics, pnlLeftPage.ClientRectangle, true);
    private void pnlRightPage_Paint(object? sender, PaintEventArgs e) => DrawPaperPage(e.Graphics, pnlRightPage.ClientRectangle, false);
    private static void DrawPaperPage(Graphics g, Rectangle bounds, bool leftPage)
    {
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using Pen edgePen = new(Color.FromArgb(120, 166, 147, 103), 1F);
        // Width and height minus 1 keep the right and bottom edges of the border inside the client
        // area.
        g.DrawRectangle(edgePen, 0, 0, bounds.Width - 1, bounds.Height - 1);

        using Pen sidePen = new(Color.FromArgb(45, 120, 100, 70), 1F);
        // The left page draws guides at x 7 and 11. The right page mirrors them, so a page 420
        // wide gets guides at 412 and 408.
        int guideX = leftPage ? 7 : bounds.Width - 8;
        int guideX2 = leftPage ? 11 : bounds.Width - 12;
        g.DrawLine(sidePen, guideX, 8, guideX, bounds.Height - 9);
        g.DrawLine(sidePen, guideX2, 10, guideX2, bounds.Height - 11);
    }
    /// <summary>
    /// Lays out the customer list on the left page and the customer card on the right page. Every
    /// control goes through AddCustomerControl so the workspace can be switched as a whole. The
    /// labels receive fixed text here, and the workspace ends hidden.
    /// </summary>
    private void InitializeCustomersWorkspace()
    {
        Color customersGreen = Color.FromArgb(42, 91, 47);
        Color customersInk = Color.FromArgb(52, 43, 32);

        ConfigureHeading(lblCustomersTitle, "CUSTOMERS", new Point(28, 17), 18F);
        lblCustomersTitle.ForeColor = customersGreen;
        AddCustomerControl(pnlLeftPage, lblCustomersTitle);

        lblCustomersCount.Text = "Total Customers: 24";
        lblCustomersCount.AutoSize = true;
        lblCustomersCount.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
        lblCustomersCount.ForeColor = customersInk;
        lblCustomersCount.Location = new Point(290, 27);
        AddCustomerControl(pnlLeftPage, lblCustomersCount);

        ConfigureFilterButton(btnCustomersAll, "All", new Point(28, 55), 58, true);
        ConfigureFilterButton(btnCustomersActive, "Active", new Point(87, 55), 72, false);
        ConfigureFilterButton(btnCustomersRecent, "Recent", new Point(160, 55), 76, false);
        AddCustomerControl(pnlLeftPage, btnCustomersAll);
        AddCustomerControl(pnlLeftPage, btnCustomersActive);
        AddCustomerControl(pnlLeftPage, btnCustomersRecent);
        // Each filter button passes an upper-case key to ApplyCustomerFilter.
        btnCustomersAll.Click += (_, _) => ApplyCustomerFilter("ALL");
        btnCustomersActive.Click += (_, _) => ApplyCustomerFilter("ACTIVE");
        btnCustomersRecent.Click += (_, _) => ApplyCustomerFilter("RECENT");
        SetBookToolTip(btnCustomersAll, "Show every customer stored in the business book.");
        SetBookToolTip(btnCustomersActive, "Show the customers marked Active customer.");
        SetBookToolTip(btnCustomersRecent, "Show customers with recent business activity.");

        ConfigureCustomersGrid();
        AddCustomerControl(pnlLeftPage, dgvCustomers);
        SetBookToolTip(dgvCustomers, "Select a customer to open the complete customer card on the right-hand page.\r\nFull address, phone numbers, preferences and order history appear there.");

        // The record navigator sits under the grid at y 357 and receives the same
        // _customerControls collection.
        AddRecordNavigator(pnlLeftPage, dgvCustomers, new Point(28, 357), _customerControls);

        ConfigureHeading(lblCustomerSummaryHeading, "CUSTOMER SUMMARY", new Point(28, 394), 10F);
        lblCustomerSummaryHeading.ForeColor = customersGreen;
        AddCustomerControl(pnlLeftPage, lblCustomerSummaryHeading);
        lblCustomerSummary.Text = "Active: 19     Recent: 8     New this month: 4\r\nCustomers with open orders: 5";
        lblCustomerSummary.AutoSize = false;
        lblCustomerSummary.Size = new Size(360, 45);
        lblCustomerSummary.Font = new Font("Segoe UI", 8.3F, FontStyle.Regular);
        lblCustomerSummary.ForeColor = customersInk;
        lblCustomerSummary.Location = new Point(30, 419);
        AddCustomerControl(pnlLeftPage, lblCustomerSummary);

        // From here on, the controls build the card on the right page, positioned in that panel's
        // own coordinates.
        ConfigureHeading(lblCustomerCardTitle, "SARAH JOHNSON", new Point(26, 16), 16F);
        lblCustomerCardTitle.ForeColor = customersGreen;
        AddCustomerControl(pnlRightPage, lblCustomerCardTitle);
        lblCustomerId.Text = "Customer ID: C0001";
        lblCustomerId.AutoSize = true;
        lblCustomerId.Font = new Font("Georgia", 8.5F, FontStyle.Italic);
        lblCustomerId.ForeColor = Color.FromArgb(112, 82, 48);
        lblCustomerId.Location = new Point(28, 47);
        AddCustomerControl(pnlRightPage, lblCustomerId);
        SetBookToolTip(lblCustomerId, "The application-generated Customer ID gives Orders, Appointments and Reports\r\na stable link to this customer record.");

        ConfigureHeading(lblContactHeading, "CONTACT DETAILS", new Point(27, 76), 9.5F);
        lblContactHeading.ForeColor = customersGreen;
        AddCustomerControl(pnlRightPage, lblContactHeading);
        lblContactDetails.Text = "Primary Phone:     (416) 555-0142\r\nAlternate Phone:   (416) 555-0198\r\nEmail:             sarah@example.com\r\nStreet Address:    128 Maple Avenue, Unit 4\r\nCity / Province:   Toronto, Ontario\r\nPostal / Country:  M4B 1B3, Canada";
        lblContactDetails.AutoSize = false;
        lblContactDetails.Size = new Size(380, 105);
        lblContactDetails.Font = new Font("Segoe UI", 8.15F, FontStyle.Regular);
        lblContactDetails.ForeColor = customersInk;
        lblContactDetails.Location = new Point(30, 98);
        AddCustomerControl(pnlRightPage, lblContactDetails);
        SetBookToolTip(lblContactDetails, "Complete user-entered customer contact record:\r\nfull street address, unit, city, province/state, postal/ZIP code, country,\r\nprimary phone, alternate phone and email.");

        ConfigureHeading(lblCustomerProfileHeading, "CUSTOMER PROFILE", new Point(27, 207), 9.5F);
        lblCustomerProfileHeading.ForeColor = customersGreen;
        AddCustomerControl(pnlRightPage, lblCustomerProfileHeading);
        lblCustomerProfile.Text = "Customer Type:        Catering Client\r\nPreferred Contact:     Phone\r\nCompany / Organization: —";
        lblCustomerProfile.AutoSize = false;
        lblCustomerProfile.Size = new Size(300, 55);
        lblCustomerProfile.Font = new Font("Segoe UI", 8.15F, FontStyle.Regular);
        lblCustomerProfile.ForeColor = customersInk;
        lblCustomerProfile.Location = new Point(30, 228);
        AddCustomerControl(pnlRightPage, lblCustomerProfile);
        SetBookToolTip(lblCustomerProfile, "Customer Type and Preferred Contact are user-defined database lists.\r\nThe application will not force default values.");

        // The two manage buttons sit at x 245, 17 pixels apart. Each opens ShowUserListManager
        // with the name of its list.
        ConfigureManageButton(btnManageCustomerTypes, new Point(245, 226), "Manage Customer Types");
        ConfigureManageButton(btnManageContactMethods, new Point(245, 243), "Manage Preferred Contact Methods");
        AddCustomerControl(pnlRightPage, btnManageCustomerTypes);
        AddCustomerControl(pnlRightPage, btnManageContactMethods);
        btnManageCustomerTypes.Click += (_, _) => ShowUserListManager("Customer Types");
        btnManageContactMethods.Click += (_, _) => ShowUserListManager("Preferred Contact Methods");

        ConfigureHeading(lblCustomerHistoryHeading, "RECENT ORDERS", new Point(27, 286), 9.5F);
        lblCustomerHistoryHeading.ForeColor = customersGreen;
        AddCustomerControl(pnlRightPage, lblCustomerHistoryHeading);
        ConfigureCustomerOrdersGrid();
        AddCustomerControl(pnlRightPage, dgvCustomerOrders);
        SetBookToolTip(dgvCustomerOrders, "Every order of the selected customer, newest first.");

        ConfigureHeading(lblCustomerStatsHeading, "BUSINESS WITH THIS CUSTOMER", new Point(27, 377), 9.2F);
        lblCustomerStatsHeading.ForeColor = customersGreen;
        AddCustomerControl(pnlRightPage, lblCustomerStatsHeading);
        lblCustomerStats.Text = "Total Orders: 6     Lifetime Sales: $845.00     Last Order: Aug 29, 2026";
        lblCustomerStats.AutoSize = false;
        lblCustomerStats.Size = new Size(385, 24);
        lblCustomerStats.Font = new Font("Segoe UI", 7.0F, FontStyle.Bold);
        lblCustomerStats.ForeColor = customersInk;
        lblCustomerStats.Location = new Point(29, 397);
        AddCustomerControl(pnlRightPage, lblCustomerStats);

        ConfigureHeading(lblCustomerNotesHeading, "NOTES / PREFERENCES", new Point(27, 416), 9.2F);
        lblCustomerNotesHeading.ForeColor = customersGreen;
        AddCustomerControl(pnlRightPage, lblCustomerNotesHeading);
        lblCustomerNotes.Text = "Prefers afternoon pickup. Call before delivery. Repeat birthday catering customer.";
        lblCustomerNotes.AutoSize = false;
        lblCustomerNotes.Size = new Size(380, 14);
        lblCustomerNotes.Font = new Font("Segoe UI", 7.8F, FontStyle.Regular);
        lblCustomerNotes.ForeColor = customersInk;
        lblCustomerNotes.Location = new Point(29, 434);
        AddCustomerControl(pnlRightPage, lblCustomerNotes);
        SetBookToolTip(lblCustomerNotes, "Free-form business notes and customer preferences. Use this for useful details that do not belong in a fixed choice list.");

        // Each button's left edge is the previous left edge plus its width plus 4: 34 + 68 + 4 =
        // 106, 106 + 68 + 4 = 178, and 178 + 76 + 4 = 258.
        ConfigureActionButton(btnNewCustomer,  "+ NEW",    new Point(34, 448), 68);
        ConfigureActionButton(btnEditCustomer, "✎ EDIT",   new Point(106, 448), 68);
        ConfigureActionButton(btnDeleteCustomer,"× DELETE",new Point(178, 448), 76);
        ConfigureActionButton(btnViewCustomerOrders, "VIEW ORDERS", new Point(258, 448), 108);
        AddCustomerControl(pnlRightPage, btnNewCustomer);
        AddCustomerControl(pnlRightPage, btnEditCustomer);
        AddCustomerControl(pnlRightPage, btnDeleteCustomer);
        AddCustomerControl(pnlRightPage, btnViewCustomerOrders);
        SetBookToolTip(btnNewCustomer, "Create a new customer. The user supplies the customer data; the application does not insert default business information.");
        SetBookToolTip(btnEditCustomer, "Edit the selected customer's address, phones, email, profile, notes or preferences.");
        SetBookToolTip(btnDeleteCustomer, "Delete the selected customer after confirmation. A customer with orders or other linked records is kept.");
        // Unlike the other buttons, this tooltip is set through SetBookToolTipInsideForm.
        SetBookToolTipInsideForm(btnViewCustomerOrders, "Open the Orders section filtered to this customer.");

        btnNewCustomer.Click += (_, _) => AddCustomerRecord();
        btnEditCustomer.Click += (_, _) => EditSelectedCustomerRecord();
        btnDeleteCustomer.Click += (_, _) => DeleteSelectedCustomerRecord();
        btnViewCustomerOrders.Click += (_, _) => ViewSelectedCustomerOrders();

        SetCustomersWorkspaceVisible(false);
    }
    /// <summary>
    /// Opens the editor with null and the CustomerType and PreferredContactMethod lookup texts from
    /// the database. Cancelling changes nothing. After AddCustomer returns the new id, the grid is
    /// reloaded first so the new row exists before SelectCustomerById looks for it.
    /// </summary>
    private void AddCustomerRecord()
    {
        using frmCustomerEdit editor = new(null,
            _databaseManager.GetLookupValues("CustomerType").Select(v => v.ValueText),
            _databaseManager.GetLookupValues("PreferredContactMethod").Select(v => v.ValueText));
        if (editor.ShowDialog(this) != DialogResult.OK) return;
        long newId = _databaseManager.AddCustomer(editor.CustomerRecord);
        PersistCustomerLookups(editor.CustomerRecord);
        LoadCustomersFromDatabase();
        SelectCustomerById(newId);
    }
}
