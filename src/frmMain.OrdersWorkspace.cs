/*
 * Builds the orders workspace across the two page panels. The left page holds the title, count,
 * status filter buttons, order grid, record navigator and status summary. The right page is an
 * order sheet with customer, details, image, item grid, payment, summary, notes and action
 * buttons. Each control gets its font, colour and fixed position, then joins the workspace through
 * AddOrderControl. Its starting text is set here and is not recalculated in this file. Filter
 * clicks call ApplyOrderFilter, grid selection calls UpdateSelectedOrderDetails, and the workspace
 * ends hidden. Handlers are attached with +=, so running InitializeOrdersWorkspace twice would
 * fire each action twice per click.
 */
namespace BusinessBook;

public partial class frmMain
{
    private void InitializeOrdersWorkspace()
    {
        // Three shared colours: leafGreen for headings and the pickup line, mutedText for body
        // text, and pageBackground behind the product image.
        Color leafGreen = Color.FromArgb(42, 91, 47);
        Color mutedText = Color.FromArgb(52, 43, 32);
        Color pageBackground = Color.FromArgb(252, 245, 224);

        // Timings are in milliseconds: a tip appears after 350 ms, stays for 9 seconds, and takes
        // 150 ms when moving between controls. ShowAlways shows tips even while the form is
        // inactive. The balloon style, icon and title apply to every tip set on bookToolTip.
        bookToolTip.AutoPopDelay = 9000;
        bookToolTip.InitialDelay = 350;
        bookToolTip.ReshowDelay = 150;
        bookToolTip.ShowAlways = true;
        bookToolTip.IsBalloon = true;
        bookToolTip.ToolTipIcon = ToolTipIcon.Info;
        bookToolTip.ToolTipTitle = AppBranding.ToolTipTitle;
        // Headings go through ConfigureHeading with their text, position and font size. Their
        // colour is set separately afterwards.
        ConfigureHeading(lblOrdersTitle, "ORDERS", new Point(28, 17), 18F);
        lblOrdersTitle.ForeColor = leafGreen;
        AddOrderControl(pnlLeftPage, lblOrdersTitle);

        // This starting text is set once here; nothing in this method updates it from the data.
        lblOrdersCount.Text = "Total Orders: 8";
        lblOrdersCount.AutoSize = true;
        lblOrdersCount.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
        lblOrdersCount.ForeColor = mutedText;
        lblOrdersCount.Location = new Point(330, 27);
        AddOrderControl(pnlLeftPage, lblOrdersCount);

        // The buttons sit side by side at y=55: 28+66 ends at 94, 95+82 at 177, 178+85 at 263 and
        // 264+54 at 318, leaving one-pixel gaps. Only Open is passed true.
        ConfigureFilterButton(btnOrdersOpen, "Open", new Point(28, 55), 66, true);
        ConfigureFilterButton(btnOrdersUpcoming, "Upcoming", new Point(95, 55), 82, false);
        ConfigureFilterButton(btnOrdersCompleted, "Completed", new Point(178, 55), 85, false);
        ConfigureFilterButton(btnOrdersAll, "All", new Point(264, 55), 54, false);
        AddOrderControl(pnlLeftPage, btnOrdersOpen);
        AddOrderControl(pnlLeftPage, btnOrdersUpcoming);
        AddOrderControl(pnlLeftPage, btnOrdersCompleted);
        AddOrderControl(pnlLeftPage, btnOrdersAll);
        SetBookToolTip(btnOrdersOpen, "Show orders that are still active and need attention.");
        SetBookToolTip(btnOrdersUpcoming, "Show orders due in the upcoming work period.");
        SetBookToolTip(btnOrdersCompleted, "Show completed orders for review or history.");
        SetBookToolTip(btnOrdersAll, "Show every order stored in the business book.");

        ConfigureOrdersGrid();
        AddOrderControl(pnlLeftPage, dgvOrders);
        SetBookToolTip(dgvOrders, "Select an order to open its full order sheet on the right-hand page.");

        // The navigator sits below the grid at y=351. It receives _ordersControls so its parts can
        // be shown and hidden with the rest of the workspace.
        AddRecordNavigator(pnlLeftPage, dgvOrders, new Point(28, 351), _ordersControls);

        ConfigureHeading(lblStatusSummaryHeading, "STATUS SUMMARY", new Point(28, 388), 10F);
        lblStatusSummaryHeading.ForeColor = leafGreen;
        AddOrderControl(pnlLeftPage, lblStatusSummaryHeading);

        lblStatusSummary.Text = "✓ Confirmed  3      ◉ Preparing  2      $ Awaiting Payment  1      □ New  2";
        // With AutoSize off, the summary wraps inside a fixed 370x45 box instead of stretching
        // across the page.
        lblStatusSummary.AutoSize = false;
        lblStatusSummary.Size = new Size(370, 45);
        lblStatusSummary.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular);
        lblStatusSummary.ForeColor = mutedText;
        lblStatusSummary.Location = new Point(30, 414);
        AddOrderControl(pnlLeftPage, lblStatusSummary);

        ConfigureHeading(lblOrderTitle, "ORDER #1008", new Point(26, 16), 14F);
        lblOrderTitle.ForeColor = leafGreen;
        AddOrderControl(pnlRightPage, lblOrderTitle);

        lblOrderCustomer.Text = "Sarah";
        // Fixed 230-pixel labels starting at x=27 end at 257, so long text is clipped before
        // reaching the picture box at x=268.
        lblOrderCustomer.AutoSize = false;
        lblOrderCustomer.Size = new Size(230, 20);
        lblOrderCustomer.Font = new Font("Georgia", 10F, FontStyle.Bold);
        lblOrderCustomer.ForeColor = mutedText;
        lblOrderCustomer.Location = new Point(27, 46);
        AddOrderControl(pnlRightPage, lblOrderCustomer);

        lblOrderReason.Text = "Birthday Catering";
        lblOrderReason.AutoSize = false;
        lblOrderReason.Size = new Size(230, 18);
        lblOrderReason.Font = new Font("Georgia", 8.7F, FontStyle.Italic);
        lblOrderReason.ForeColor = mutedText;
        lblOrderReason.Location = new Point(27, 66);
        AddOrderControl(pnlRightPage, lblOrderReason);

        lblOrderDatePickup.Text = "August 29, 2026  •  3:00 PM";
        lblOrderDatePickup.AutoSize = false;
        lblOrderDatePickup.Size = new Size(230, 18);
        lblOrderDatePickup.Font = new Font("Georgia", 8.5F, FontStyle.Italic);
        lblOrderDatePickup.ForeColor = leafGreen;
        lblOrderDatePickup.Location = new Point(27, 84);
        AddOrderControl(pnlRightPage, lblOrderDatePickup);

        picOrderProduct.Location = new Point(268, 14);
        picOrderProduct.Size = new Size(142, 108);
        // Zoom scales the image to fit the 142x108 box while keeping its aspect ratio. The image
        // is loaded before the box is added to the page.
        picOrderProduct.SizeMode = PictureBoxSizeMode.Zoom;
        picOrderProduct.BorderStyle = BorderStyle.FixedSingle;
        picOrderProduct.BackColor = pageBackground;
        LoadOrderProductImage();
        AddOrderControl(pnlRightPage, picOrderProduct);
        SetBookToolTip(picOrderProduct, "Product image for the selected order item. Images will be linked to product records in the database.");

        ConfigureHeading(lblOrderDetailsHeading, "ORDER DETAILS", new Point(27, 105), 9.5F);
        lblOrderDetailsHeading.ForeColor = leafGreen;
        AddOrderControl(pnlRightPage, lblOrderDetailsHeading);

        // Values are aligned with runs of spaces, so the columns line up only as far as the Segoe
        // UI character widths allow.
        lblOrderDetails.Text = "Event / Order Type:  Birthday Catering\r\n" +
                               "Required Date:          Aug 29, 2026\r\n" +
                               "Required Time:          3:00 PM\r\n" +
                               "Pickup / Delivery:      Pickup\r\n" +
                               "Status:                 Confirmed";
        lblOrderDetails.AutoSize = false;
        lblOrderDetails.Size = new Size(230, 78);
        lblOrderDetails.Font = new Font("Segoe UI", 8.1F);
        lblOrderDetails.ForeColor = mutedText;
        lblOrderDetails.Location = new Point(30, 126);
        AddOrderControl(pnlRightPage, lblOrderDetails);
        SetBookToolTip(lblOrderDetails, "Order detail values are stored with the order. Business-specific choice lists are maintained by the user, not hard-coded by the application.");

        // Compact edit buttons beside the user-controlled Order Details choices
        ConfigureManageButton(btnManageEventTypes, new Point(242, 124), "Manage Event / Order Types");
        // The label starts at y=126 and splits 78 pixels over five lines, about 15.6 each. This
        // puts y=124 beside the first line, 169 beside Pickup / Delivery at about 172, and 184
        // beside Status at about 188.
        ConfigureManageButton(btnManageFulfillmentTypes, new Point(242, 169), "Manage Pickup / Delivery choices");
        ConfigureManageButton(btnManageOrderStatuses, new Point(242, 184), "Manage Order Status choices");
        AddOrderControl(pnlRightPage, btnManageEventTypes);
        AddOrderControl(pnlRightPage, btnManageFulfillmentTypes);
        AddOrderControl(pnlRightPage, btnManageOrderStatuses);

        // INVOICE spans x=315 to 410, the same right edge as the picture box (268+142), and sits
        // inside the 230-pixel details column's gap.
        ConfigureActionButton(btnInvoice, "INVOICE", new Point(315, 130), 95);
        AddOrderControl(pnlRightPage, btnInvoice);
        SetBookToolTipInsideForm(btnInvoice, "Create or reopen the invoice for this order. The invoice can be printed or saved as a PDF for the customer.");
        btnInvoice.Click += btnInvoice_Click;

        // The item list starts at y=208, below the details block, which ends at about 204
        // (126+78).
        ConfigureHeading(lblOrderItemsHeading, "ITEMS ORDERED", new Point(27, 208), 9.5F);
        lblOrderItemsHeading.ForeColor = leafGreen;
        AddOrderControl(pnlRightPage, lblOrderItemsHeading);
        ConfigureOrderItemsGrid();
        AddOrderControl(pnlRightPage, dgvOrderItems);
        SetBookToolTip(dgvOrderItems, "Products in this order. Product IDs such as VV-D001 come from the product database and identify the exact item ordered.");

        // Payment and order amounts belong together on the same order form.
        // Payment status is intentionally separate from Order Status.
        ConfigureHeading(lblPaymentHeading, "PAYMENT", new Point(27, 354), 9.2F);
        lblPaymentHeading.ForeColor = leafGreen;
        AddOrderControl(pnlRightPage, lblPaymentHeading);

        // The starting figures agree: a total of 185.00 minus a deposit of 75.00 leaves the 110.00
        // balance.
        lblPaymentDetails.Text = "Total: $185.00   Deposit: $75.00   Balance: $110.00\r\nPayment Status: Partially Paid";
        lblPaymentDetails.AutoSize = false;
        lblPaymentDetails.Size = new Size(205, 42);
        lblPaymentDetails.Font = new Font("Segoe UI", 8F);
        lblPaymentDetails.ForeColor = mutedText;
        lblPaymentDetails.Location = new Point(29, 375);
        AddOrderControl(pnlRightPage, lblPaymentDetails);
        SetBookToolTip(lblPaymentDetails, "Payment amounts belong to the order. Payment status is stored with the order. Business Book supplies standard payment states, and the business may add its own choices.");
        // x=207 falls inside the payment label's span of 29 to 234, and y=391 lines up with its
        // second line, Payment Status.
        ConfigureManageButton(btnManagePaymentStatuses, new Point(207, 391), "Manage Payment Status choices");
        AddOrderControl(pnlRightPage, btnManagePaymentStatuses);

        ConfigureHeading(lblOrderSummaryHeading, "ORDER SUMMARY", new Point(240, 354), 9.2F);
        lblOrderSummaryHeading.ForeColor = leafGreen;
        AddOrderControl(pnlRightPage, lblOrderSummaryHeading);

        // Subtotal plus tax gives the total: 185.00 + 0.00 = 185.00, matching the Total in the
        // payment block.
        lblOrderSummary.Text = "Subtotal:   $185.00\r\nTax (0%):       $0.00\r\nTOTAL:      $185.00";
        lblOrderSummary.AutoSize = false;
        lblOrderSummary.Size = new Size(170, 50);
        lblOrderSummary.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        lblOrderSummary.ForeColor = mutedText;
        lblOrderSummary.Location = new Point(242, 375);
        AddOrderControl(pnlRightPage, lblOrderSummary);

        ConfigureHeading(lblOrderNotesHeading, "NOTES", new Point(27, 405), 9.2F);
        lblOrderNotesHeading.ForeColor = leafGreen;
        AddOrderControl(pnlRightPage, lblOrderNotesHeading);

        lblOrderNotes.Text = "Birthday celebration for 12 people. Customer will collect at 3:00 PM. Please include candles.";
        lblOrderNotes.AutoSize = false;
        // At 7.8 pt a 24-pixel height fits about two lines. Text longer than that is clipped
        // because AutoSize is off.
        lblOrderNotes.Size = new Size(380, 24);
        lblOrderNotes.Font = new Font("Segoe UI", 7.8F, FontStyle.Regular);
        lblOrderNotes.ForeColor = mutedText;
        lblOrderNotes.Location = new Point(29, 424);
        AddOrderControl(pnlRightPage, lblOrderNotes);

        // The action row at y=448 runs 27–125, 130–235 and 240–410, with five-pixel gaps. It ends
        // at the same right edge, 410, as the picture box and INVOICE.
        ConfigureActionButton(btnNewOrder, "+  NEW ORDER", new Point(27, 448), 98);
        ConfigureActionButton(btnEditOrder, "✎  EDIT ORDER", new Point(130, 448), 105);
        ConfigureActionButton(btnMarkComplete, "✓  MARK ORDER COMPLETE", new Point(240, 448), 170);
        AddOrderControl(pnlRightPage, btnNewOrder);
        AddOrderControl(pnlRightPage, btnEditOrder);
        AddOrderControl(pnlRightPage, btnMarkComplete);
        SetBookToolTip(btnNewOrder, "Create a new order. Standard Order Status and Payment Status choices are supplied by Business Book; business-specific choices can also be added.");
        SetBookToolTip(btnEditOrder, "Edit the selected order.");
        SetBookToolTipInsideForm(btnMarkComplete, "Mark the selected order complete. This closes the order/work only; payment status remains separate.");
        btnNewOrder.Click += btnNewOrder_Click;
        btnEditOrder.Click += btnEditOrder_Click;
        btnMarkComplete.Click += btnMarkComplete_Click;
        // All four manage buttons show the same information message, differing only in the list
        // name on its first line.
        btnManageEventTypes.Click += (_, _) => ShowUserListManager("Event / Order Types");
        btnManageFulfillmentTypes.Click += (_, _) => ShowUserListManager("Pickup / Delivery Choices");
        btnManageOrderStatuses.Click += (_, _) => ShowUserListManager("Order Status Choices");
        btnManagePaymentStatuses.Click += (_, _) => ShowUserListManager("Payment Status Choices");


        // These four upper-case keys are the only values this method passes to ApplyOrderFilter.
        btnOrdersOpen.Click += (_, _) => ApplyOrderFilter("OPEN");
        btnOrdersUpcoming.Click += (_, _) => ApplyOrderFilter("UPCOMING");
        btnOrdersCompleted.Click += (_, _) => ApplyOrderFilter("COMPLETED");
        btnOrdersAll.Click += (_, _) => ApplyOrderFilter("ALL");
        // Every selection change in the orders grid refreshes the right-hand order sheet.
        dgvOrders.SelectionChanged += (_, _) => UpdateSelectedOrderDetails();
        // Hiding happens last, after every control has been added and wired, so the whole
        // workspace starts out of view.
        SetOrdersWorkspaceVisible(false);
    }


    /// <summary>
    /// Gives the button a three-dot glyph, a borderless flat look and the right page's background
    /// colour, so only the glyph stands out. TabStop false keeps it out of the keyboard tab order.
    /// The caller's tooltip text gets a shared sentence appended.
    /// </summary>
    private void ConfigureManageButton(Button button, Point location, string tooltip)
    {
        button.Text = "⋯";
        button.Location = location;
        button.Size = new Size(20, 17);
        // The page label already names what the dots manage, so the button can be
        // quiet and compact: no large accent circle, just a small page-coloured edit affordance.
        button.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderSize = 0;
        button.BackColor = pnlRightPage.BackColor;
        button.ForeColor = Color.FromArgb(112, 80, 35);
        button.Cursor = Cursors.Hand;
        button.TabStop = false;
        SetBookToolTip(button, tooltip + ". Add, edit, or delete choices. Business Book supplies the standard Order and Payment states; your business may add its own choices.");
    }

    /// <summary>
    /// Shows a single information box titled with the list name and closes on OK. No list is read
    /// or changed here.
    /// </summary>
    private void ShowUserListManager(string listName)
    {
        MessageBox.Show(
            listName + "\r\n\r\n" +
            "This list belongs to the business database. To add a business-specific choice, type it into the matching field while editing an order and SAVE; it will then be available for reuse.\r\n\r\n" +
            "Business Book supplies the standard Order Status and Payment Status states needed for reliable Home, Search and Reports calculations.",
            "Business Book Choices",
            MessageBoxButtons.OK,
            MessageBoxIcon.Information);
    }
}
