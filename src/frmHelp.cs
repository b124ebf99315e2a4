/*
 * Shows a fixed Help dialog in the style of the About window: a plain-text guide to each section of
 * the book, the search and the book settings, closed with its button.
 */
namespace BusinessBook
{
    /// <summary>
    /// This is a static help window: it reads no records or settings, and every instance shows the
    /// same text.
    /// </summary>
    internal sealed class frmHelp : Form
    {
        /// <summary>
        /// Lines break with \r\n because a multiline TextBox does not start a new line at a bare
        /// \n, and a blank line separates each section. The text describes behaviour coded in other
        /// forms, so it has to be edited by hand when that behaviour changes.
        /// </summary>
        private const string HelpText =
            "OPENING THE BOOK\r\n" +
            "Press OPEN BOOK on the cover. The tabs on the right open each section, and CLOSE BOOK returns to the cover. Every record is kept on this computer in the Business Book database.\r\n\r\n" +
            "HOME\r\n" +
            "Today at a glance, the next appointments, a snapshot of open orders, payments and this month's sales, the upcoming work and what needs attention, all from your records.\r\n\r\n" +
            "ORDERS\r\n" +
            "Create a customer and a menu item first. NEW ORDER picks the customer and the items from the menu; EDIT ORDER changes the selected order. The Open, Upcoming, Completed and All buttons filter the list. MARK ORDER COMPLETE closes the work on the order without changing its payment status. INVOICE shows the order's invoice, which can be saved, printed or saved as a PDF.\r\n\r\n" +
            "CUSTOMERS\r\n" +
            "+ NEW, EDIT and DELETE keep the customer list. The card on the right page shows the selected customer's details. A customer who has orders cannot be deleted; clear Active customer instead.\r\n\r\n" +
            "APPOINTMENTS & TO-DO\r\n" +
            "The left page lists appointments and the right page to-do reminders, each with NEW, EDIT and DELETE. A new appointment fills blank fields from the customer's earlier appointments and orders. Past items show red and items due within two days yellow.\r\n\r\n" +
            "MENU\r\n" +
            "The products and services you sell, with a code, category, price, description and image. Only items marked Available for orders can be added to orders.\r\n\r\n" +
            "INVENTORY\r\n" +
            "Ingredients, packaging and supplies. An item shows Low stock once its quantity on hand reaches its reorder level, and Out of stock at zero.\r\n\r\n" +
            "EXPENSES\r\n" +
            "What the business spends: date, vendor, category, payment method, subtotal and tax. The page shows this month's count and the total of all expenses.\r\n\r\n" +
            "NOTES\r\n" +
            "Free notes, each optionally linked to a customer, order, appointment, menu item or expense.\r\n\r\n" +
            "REPORTS\r\n" +
            "Choose a report and a date range, then RUN. PRINT sends the report to a printer and EXPORT saves it as a CSV file.\r\n\r\n" +
            "CHOICE LISTS\r\n" +
            "A value typed into a choice field, such as a category or a status, is kept for reuse once the record is saved.\r\n\r\n" +
            "SEARCH\r\n" +
            "Ask the book in plain English in the Search box, for example \"unpaid orders\", \"low stock\" or \"expenses this month\". Choose a result and press OPEN to go to that record on its page.\r\n\r\n" +
            "BOOK SETTINGS\r\n" +
            "Business > Book Settings... sets the business name, the logo and the colour of the cover.";

        /// <summary>
        /// All layout is fixed in pixels, and the window cannot be resized, maximized or minimized.
        /// </summary>
        internal frmHelp()
        {
            // One colour is shared by the header band and the CLOSE button.
            var ink = Color.FromArgb(13, 43, 79);
            Text = "Business Book Help";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false; MinimizeBox = false; ShowInTaskbar = false;
            // The width leaves even margins: the text box runs from x 34 to 34 + 542 = 576, which
            // is 34 short of 610.
            ClientSize = new Size(610, 560);
            BackColor = Color.FromArgb(250, 246, 233);
            Font = new Font("Segoe UI", 9f);

            // The header is docked to the top and is 58 high, so the text box at y 78 starts 20
            // pixels below it.
            var header = new Panel { Dock = DockStyle.Top, Height = 58, BackColor = ink };
            header.Controls.Add(new Label { Text = "HOW TO USE BUSINESS BOOK", AutoSize = true, ForeColor = Color.White, Font = new Font("Segoe UI", 13f, FontStyle.Bold), Location = new Point(24, 18) });
            Controls.Add(header);

            // ReadOnly stops the guide from being edited while still letting it be selected and
            // copied; TabStop false leaves keyboard focus to the CLOSE button.
            var text = new TextBox
            {
                Text = HelpText,
                Multiline = true,
                ReadOnly = true,
                WordWrap = true,
                ScrollBars = ScrollBars.Vertical,
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = Color.FromArgb(252, 247, 231),
                ForeColor = Color.FromArgb(53, 45, 36),
                Location = new Point(34, 78),
                Size = new Size(542, 420),
                TabStop = false
            };
            // The box ends at y 78 + 420 = 498, which leaves 14 pixels above the button at y 512.
            Controls.Add(text);

            // Its DialogResult closes the dialog when it is clicked, so no Click handler is
            // needed.
            var ok = new Button { Text = "CLOSE", DialogResult = DialogResult.OK, Location = new Point(486, 512), Size = new Size(90, 32), BackColor = ink, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            // With no border, the flat button shows only its ink fill.
            ok.FlatAppearance.BorderSize = 0;
            Controls.Add(ok);
            // AcceptButton and CancelButton are both this one button, so Enter and Esc each close
            // the window.
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
