/*
 * Shows one invoice in a form: a title band, a strip holding the due-date picker, the
 * payment-terms box and four buttons, and a scrolling panel that paints the invoice as a page.
 * DrawInvoice does all the drawing for both the screen and the printer; its printing flag picks
 * the background and the area used. Saving, printing and saving as PDF all first copy the picker
 * and text box values into the shared invoice and store them through the database manager, so the
 * drawn invoice and the saved record match. Printing and PDF output share one PrintDocument, whose
 * page handler draws the invoice and carries the line items that do not fit on to further pages.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook;

internal sealed class frmInvoicePreview : Form
{
    private readonly DatabaseManager _db;
    /// <summary>
    /// The same invoice object is changed by the save methods and read again by DrawInvoice on
    /// every paint, so edits show on the next repaint.
    /// </summary>
    private readonly BusinessInvoice _invoice;

    private readonly Panel preview = new()
    {
        AutoScroll = true,
        BackColor = Color.FromArgb(225, 225, 225)
    };

    private readonly DateTimePicker dueDate = new()
    {
        Format = DateTimePickerFormat.Short,
        Width = 105
    };
    private readonly TextBox terms = new() { Width = 180 };

    private readonly Button save = new() { Text = "SAVE DETAILS" };
    private readonly Button print = new() { Text = "PRINT" };
    private readonly Button pdf = new() { Text = "SAVE AS PDF" };
    private readonly Button close = new() { Text = "CLOSE" };
    /// <summary>
    /// Shared by PRINT and SAVE AS PDF; its PrintPage handler is attached in the constructor.
    /// </summary>
    private readonly PrintDocument document = new();
    /// <summary>
    /// The first line item of the page being printed. A page that runs out of room leaves it at
    /// the first row it could not fit; it is 0 again once the last page is drawn.
    /// </summary>
    private int _printFrom;

    internal frmInvoicePreview(DatabaseManager db, BusinessInvoice invoice)
    {
        _db = db;
        _invoice = invoice;

        Text = "Invoice Preview - " + invoice.InvoiceNumber;
        StartPosition = FormStartPosition.CenterParent;
        Size = new Size(820, 720);
        MinimumSize = new Size(760, 620);
        BackColor = Color.FromArgb(244, 239, 224);
        Font = new Font("Segoe UI", 9F);

        Panel top = new()
        {
            Dock = DockStyle.Top,
            Height = 52,
            BackColor = Color.FromArgb(23, 54, 93)
        };

        Label title = new()
        {
            Text = "INVOICE  " + _invoice.InvoiceNumber,
            ForeColor = Color.White,
            Font = new Font("Georgia", 15F, FontStyle.Bold),
            AutoSize = true,
            Location = new Point(15, 14)
        };

        top.Controls.Add(title);
        Controls.Add(top);

        Panel controls = new()
        {
            Dock = DockStyle.Top,
            Height = 72,
            BackColor = Color.FromArgb(244, 239, 224)
        };

        Label d = new() { Text = "Due Date", AutoSize = true, Location = new Point(14, 9) };
        dueDate.Location = new Point(14, 29);
        // A DateTimePicker throws if the value falls outside its MinDate to MaxDate range, so the
        // invoice's due date must lie within that range.
        dueDate.Value = _invoice.DueDate;

        Label t = new() { Text = "Payment Terms", AutoSize = true, Location = new Point(130, 9) };
        terms.Location = new Point(130, 29);
        terms.Text = _invoice.PaymentTerms;

        save.SetBounds(320, 26, 105, 30);
        print.SetBounds(435, 26, 75, 30);
        pdf.SetBounds(520, 26, 110, 30);
        close.SetBounds(640, 26, 75, 30);

        controls.Controls.AddRange(new Control[]
        {
            d, dueDate,
            t, terms,
            save, print, pdf, close
        });

        Controls.Add(controls);

        preview.Dock = DockStyle.Fill;
        // The paint area is the panel width less 70, but never under 690: a client width of 800
        // gives 730, and 700 gives 690. DrawInvoice then caps it at 700 and sets the height to
        // PageHeight. The scroll size covers the page and its shadow, and the page moves with the
        // scroll position.
        preview.AutoScrollMinSize = new Size(0, PageHeight + 50);
        preview.Paint += (_, e) => DrawInvoice(e.Graphics, new Rectangle(25 + preview.AutoScrollPosition.X, 20 + preview.AutoScrollPosition.Y, Math.Max(690, preview.ClientSize.Width - 70), 900), false);
        Controls.Add(preview);
        // Docking follows z-order, so bringing the Fill panel to the front makes it dock last and
        // take only the space left below the two Top strips.
        preview.BringToFront();

        save.Click += (_, _) => SaveDetails();
        print.Click += (_, _) => PrintInvoice();
        pdf.Click += (_, _) => SavePdf();
        close.Click += (_, _) => Close();
        document.PrintPage += Document_PrintPage;
        // Every print job starts again from the first line item.
        document.BeginPrint += (_, _) => _printFrom = 0;
    }

    private void SaveDetails()
    {
        // Only the date part is kept, so the time of day the picker carries is dropped.
        _invoice.DueDate = dueDate.Value.Date;
        _invoice.PaymentTerms = terms.Text.Trim();
        _db.UpdateInvoiceDetails(_invoice);
        // Forces a repaint, so the preview shows the new due date and terms at once.
        preview.Invalidate();

        MessageBox.Show(
            "Invoice details saved.",
            "Business Book Invoice",
            MessageBoxButtons.OK,
            MessageBoxIcon.Information);
    }

    private void PrintInvoice()
    {
        // Stores the edits first because the page handler draws from the invoice object and not
        // from the input controls.
        SaveDetailsSilently();

        using var dialog = new PrintDialog
        {
            Document = document,
            UseEXDialog = true
        };

        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            // The dialog is bound to the shared document, so the printer chosen in the dialog is
            // the one used here.
            document.Print();
        }
    }
private void SavePdf()
    {
        SaveDetailsSilently();

        using SaveFileDialog dialog = new()
        {
            Filter = "PDF file (*.pdf)|*.pdf",
            FileName = _invoice.InvoiceNumber + ".pdf",
            Title = "Save Invoice as PDF"
        };

        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        try
        {
            // PrintToFile with PrintFileName sends the driver's output to the chosen path instead
            // of a physical printer.
            PrinterSettings settings = new()
            {
                PrinterName = "Microsoft Print to PDF",
                PrintToFile = true,
                PrintFileName = dialog.FileName
            };

            // IsValid is false when no printer of that name is installed. The throw lands in the
            // catch below, which shows the reason and suggests the PRINT route.
            if (!settings.IsValid)
            {
                throw new InvalidOperationException("Microsoft Print to PDF is not available on this computer.");
            }

            document.PrinterSettings = settings;
            document.Print();

            MessageBox.Show(
                "Invoice saved to:\r\n" + dialog.FileName,
                "Invoice PDF",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Any failure, whether from the check above or from printing itself, ends here, and no
            // success message is shown.
            MessageBox.Show(
                "Business Book could not create the PDF automatically.\r\n\r\n" + ex.Message +
                "\r\n\r\nUse PRINT and choose 'Microsoft Print to PDF' instead.",
                "Save as PDF",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
    }

    private void SaveDetailsSilently()
    {
        _invoice.DueDate = dueDate.Value.Date;
        _invoice.PaymentTerms = terms.Text.Trim();
        _db.UpdateInvoiceDetails(_invoice);
    }

    private void Document_PrintPage(object? sender, PrintPageEventArgs e)
    {
        DrawInvoice(e.Graphics!, e.MarginBounds, true);
        // DrawInvoice leaves _printFrom above 0 when line items are left for another page.
        e.HasMorePages = _printFrom > 0;
    }

    /// <summary>
    /// The on-screen page: 850 tall, or taller when the heading, the line items and the closing
    /// blocks below them need more.
    /// </summary>
    private int PageHeight => Math.Max(850, 530 + 24 * _invoice.Items.Count);

    private void DrawInvoice(Graphics g, Rectangle bounds, bool printing)
    {
        g.Clear(printing ? Color.White : preview.BackColor);
        // When printing, the page's margin bounds are used as given. On screen, the page is at
        // most 700 wide and PageHeight tall, whatever height the caller passed.
        Rectangle rect = printing
            ? bounds
            : new Rectangle(bounds.X, bounds.Y, Math.Min(700, bounds.Width), PageHeight);

        if (!printing)
        {
            using Brush shadow = new SolidBrush(Color.FromArgb(80, 80, 80));
            // The dark rectangle, offset 5 pixels, shows as a drop shadow once the white page is
            // painted over it.
            g.FillRectangle(shadow, rect.X + 5, rect.Y + 5, rect.Width, rect.Height);
            g.FillRectangle(Brushes.White, rect);
        }

        int left = rect.X + 35;
        int y = rect.Y + 30;
        // 35 pixels of inner margin on each side: a 700-wide page gives content from X+35 with a
        // width of 630.
        int width = rect.Width - 70;

        Color navy = Color.FromArgb(23, 54, 93);
        using Font business = new("Georgia", 18F, FontStyle.Bold);
        using Font invoiceTitle = new("Segoe UI", 22F, FontStyle.Bold);
        using Font heading = new("Segoe UI", 9F, FontStyle.Bold);
        using Font normal = new("Segoe UI", 8.5F);
        using Font total = new("Segoe UI", 10F, FontStyle.Bold);
        using Font closing = new("Georgia", 11F, FontStyle.Italic);
        using Brush navyBrush = new SolidBrush(navy);
        using Brush headerFill = new SolidBrush(Color.FromArgb(235, 238, 242));
        using Pen rule = new(Color.FromArgb(190, 150, 60), 2);

        Image? logo = null;

        try
        {
            // A custom logo is used only if its path is set and the file exists; otherwise the
            // bundled default is tried. If loading fails, no logo is drawn.
            string custom = _invoice.BusinessLogoPath;
            if (!string.IsNullOrWhiteSpace(custom) && File.Exists(custom))
            {
                logo = Image.FromFile(custom);
            }
            else
            {
                string fallback = Path.Combine(AppContext.BaseDirectory, "Resources", "BusinessBookDefaultLogo.png");
                if (File.Exists(fallback))
                {
                    logo = Image.FromFile(fallback);
                }
            }
        }
        catch
        {
            logo = null;
        }

        if (logo is not null)
        {
            g.DrawImage(logo, new Rectangle(left, y, 70, 55));
            // Image.FromFile keeps the file locked until the image is disposed, so it is released
            // right after drawing.
            logo.Dispose();
        }

        // A blank business name falls back to "Business Book". It starts 82 pixels in, clear of
        // the 70-pixel logo.
        g.DrawString(
            string.IsNullOrWhiteSpace(_invoice.BusinessName) ? "Business Book" : _invoice.BusinessName,
            business,
            navyBrush,
            left + 82,
            y + 12);

        g.DrawString("INVOICE", invoiceTitle, navyBrush, left + width - 145, y + 10);

        y += 78;
        g.DrawLine(rule, left, y, left + width, y);
        y += 20;

        g.DrawString("BILL TO", heading, Brushes.Black, left, y);
        // The details column begins 220 pixels before the right content edge, the same offset the
        // totals use below.
        g.DrawString("INVOICE DETAILS", heading, Brushes.Black, left + width - 220, y);

        y += 20;

        // Blank customer fields are left out, so a missing phone number gives three lines with no
        // gap.
        string bill = string.Join("\r\n", new[]
        {
            _invoice.CustomerName,
            _invoice.CustomerAddress,
            _invoice.CustomerPhone,
            _invoice.CustomerEmail
        }.Where(z => !string.IsNullOrWhiteSpace(z)));

        g.DrawString(bill, normal, Brushes.Black, new RectangleF(left, y, 300, 100));

        string details =
            $"Invoice #:  {_invoice.InvoiceNumber}\r\n" +
            $"Order #:    {_invoice.OrderCode}\r\n" +
            $"Invoice Date: {_invoice.InvoiceDate:d}\r\n" +
            $"Due Date:     {_invoice.DueDate:d}\r\n" +
            $"Payment:      {_invoice.PaymentStatus}";

        g.DrawString(
            details,
            normal,
            Brushes.Black,
            new RectangleF(left + width - 220, y, 220, 100));

        // A fixed 120-pixel step is used whatever the length of the bill-to block, since both
        // blocks are clipped to 100 pixels tall.
        y += 120;

        // The column widths add up to 565, so the table fills less than the 630-pixel content
        // width of a 700-wide page.
        int[] cols = { 75, 260, 55, 85, 90 };
        string[] header = { "Item", "Description", "Qty", "Unit Price", "Total" };
        int x = left;

        for (int i = 0; i < header.Length; i++)
        {
            g.FillRectangle(headerFill, x, y, cols[i], 24);
            g.DrawRectangle(Pens.Gray, x, y, cols[i], 24);
            g.DrawString(header[i], heading, Brushes.Black, x + 4, y + 5);
            x += cols[i];
        }

        y += 24;

        int first = printing ? _printFrom : 0, row = first;
        if (printing) _printFrom = 0;
        foreach (BusinessInvoiceItem item in _invoice.Items.Skip(first))
        {
            // On paper a row that would run into the 210 pixels kept for the totals, notes and
            // terms starts the next page, which repeats the heading. Each page takes at least one
            // row.
            if (printing && row > first && y + 24 > rect.Bottom - 210) { _printFrom = row; return; }
            x = left;

            string[] values =
            {
                item.ProductCode,
                item.Description,
                item.Quantity.ToString("0.##"),
                item.UnitPrice.ToString("C2"),
                item.LineTotal.ToString("C2")
            };

            for (int i = 0; i < values.Length; i++)
            {
                g.DrawRectangle(Pens.LightGray, x, y, cols[i], 24);
                // Each cell's text is clipped to its cell less 4 pixels of padding each side.
                // Quantity 2.5 shows as "2.5" and 3 as "3"; the prices use the current culture's
                // currency format.
                g.DrawString(values[i], normal, Brushes.Black, new RectangleF(x + 4, y + 4, cols[i] - 8, 18));
                x += cols[i];
            }

            y += 24;
            row++;
        }

        y += 15;

        int totalsX = left + width - 220;

        // Each amount is padded to 12 characters so the figures line up, only roughly because
        // Segoe UI is a proportional font.
        g.DrawString(
            $"Subtotal:   {_invoice.Subtotal,12:C2}\r\n" +
            $"Tax:        {_invoice.Tax,12:C2}\r\n" +
            $"TOTAL:      {_invoice.Total,12:C2}",
            total,
            Brushes.Black,
            totalsX,
            y);

        // Leaves room for the three bold total lines.
        y += 70;

        g.DrawString("Notes", heading, Brushes.Black, left, y);
        y += 18;
        // Notes wrap within the content width and are clipped after 60 pixels.
        g.DrawString(_invoice.Notes, normal, Brushes.Black, new RectangleF(left, y, width, 60));

        y += 70;
        g.DrawLine(Pens.LightGray, left, y, left + width, y);
        y += 12;

        g.DrawString(
            "Payment Terms: " + _invoice.PaymentTerms,
            normal,
            Brushes.Black,
            left,
            y);

        // The closing line starts 190 pixels before the right content edge, on the same line as
        // the payment terms.
        g.DrawString(
            "Thank you for your business!",
            closing,
            navyBrush,
            left + width - 190,
            y);
    }
}
