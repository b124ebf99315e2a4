/*
 * Builds a fixed-size About dialog entirely in code, placing every control at an absolute
 * position. It shows two logos loaded from the Resources folder beside the executable and a
 * registration line carrying the business name. The name comes from stored metadata when the
 * database can be read, otherwise from the in-memory branding value, and the line is left out when
 * both are blank. The loaded images are kept in fields so that Dispose can release them along with
 * the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BusinessBook
{
    internal sealed class frmAbout : Form
    {
        /// <summary>
        /// Both images are owned by this form and freed in Dispose; either one is null when its
        /// file is missing.
        /// </summary>
        private Image _productLogo;
        private Image _developerLogo;

        internal frmAbout()
        {
            Text = "About Business Book";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false; MinimizeBox = false; ShowInTaskbar = false;
            // Every control below is placed by absolute pixel coordinates inside this client size,
            // so changing the size means moving those controls by hand.
            ClientSize = new Size(610, 620);
            BackColor = Color.FromArgb(250, 246, 233);
            Font = new Font("Segoe UI", 9f);
            BuildLayout();
        }

        private void BuildLayout()
        {
            var ink = Color.FromArgb(13, 43, 79);
            var gold = Color.FromArgb(164, 116, 43);
            var muted = Color.FromArgb(53, 45, 36);

            // Docked to the top; the other controls start below its 58-pixel height at fixed
            // locations.
            var header = new Panel { Dock = DockStyle.Top, Height = 58, BackColor = ink };
            var heading = new Label { Text = "ABOUT BUSINESS BOOK", AutoSize = true, ForeColor = Color.White, Font = new Font("Segoe UI", 13f, FontStyle.Bold), Location = new Point(24, 18) };
            header.Controls.Add(heading);
            Controls.Add(header);

            var logo = new PictureBox
            {
                Location = new Point(36, 88),
                Size = new Size(170, 150),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent
            };
            // Null when the file is missing, in which case the picture box simply stays empty.
            _productLogo = LoadBrandAsset("BusinessBookDefaultLogo.png");
            logo.Image = _productLogo;
            Controls.Add(logo);

            var name = new Label { Text = "Business Book", AutoSize = true, Font = new Font("Georgia", 25f, FontStyle.Bold), ForeColor = ink, Location = new Point(232, 98) };
            Controls.Add(name);

            var tagline = new Label { Text = "Your Business  •  Your Book", AutoSize = true, Font = new Font("Georgia", 11f, FontStyle.Italic), ForeColor = gold, Location = new Point(235, 143) };
            Controls.Add(tagline);

            var version = new Label { Text = "Version 1.0", AutoSize = true, Font = new Font("Segoe UI", 9f, FontStyle.Bold), ForeColor = muted, Location = new Point(235, 180) };
            Controls.Add(version);

            var desc = new Label
            {
                Text = "A complete, reusable small-business management book for\r\ncustomers, orders, appointments, products and services, inventory,\r\nexpenses, notes and reports — with business-owned data stored locally.",
                AutoSize = false,
                Size = new Size(335, 72),
                Font = new Font("Segoe UI", 9f),
                ForeColor = muted,
                Location = new Point(235, 207)
            };
            Controls.Add(desc);

            // Starts from the in-memory name; a non-blank stored value replaces it.
            var businessName = AppBranding.BusinessName;
            try
            {
                var db = new Data.DatabaseManager();
                db.InitializeDatabase();
                var storedName = db.GetAppMetadata(AppBranding.BusinessNameMetadataKey);
                if (!string.IsNullOrWhiteSpace(storedName)) businessName = storedName.Trim();
            }
            catch
            {
                // The About window must still open even if the database
                // is temporarily unavailable.
            }

            // With no name from either source, the registration line is not created at all.
            if (!string.IsNullOrWhiteSpace(businessName))
            {
                var registration = new Label
                {
                    Text = "Registered to: " + businessName,
                    AutoSize = false,
                    Size = new Size(542, 34),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font = new Font("Segoe UI", 9.5f, FontStyle.Bold),
                    ForeColor = ink,
                    BackColor = Color.Transparent,
                    Location = new Point(34, 278)
                };
                Controls.Add(registration);
                // The description label spans y 207 to 279 (207 + 72), so it overlaps this label
                // at y 278. Bringing this label to the front keeps the registration text drawn on
                // top.
                registration.BringToFront();
            }

            var dividerTop = new Panel { Location = new Point(34, 320), Size = new Size(542, 1), BackColor = Color.FromArgb(205, 190, 158) };
            Controls.Add(dividerTop);

            var creditCaption = new Label { Text = "Developed by", AutoSize = true, Font = new Font("Segoe UI", 8.5f), ForeColor = muted, Location = new Point(263, 337) };
            Controls.Add(creditCaption);

            var developerLogo = new PictureBox
            {
                Location = new Point(154, 360),
                Size = new Size(302, 118),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent
            };
            _developerLogo = LoadBrandAsset("MELDANIXSoftwareWorksLogo.png");
            developerLogo.Image = _developerLogo;
            Controls.Add(developerLogo);

            var credit = new Label { Text = "PRIVATE BY DESIGN     •     USER-OWNED DATA     •     BUILT FOR EVERYDAY BUSINESS", AutoSize = false, Size = new Size(540, 24), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Segoe UI", 8f, FontStyle.Bold), ForeColor = ink, Location = new Point(35, 487) };
            Controls.Add(credit);

            var copyright = new Label { Text = "© 2026 MELDANIX Software Works.  All rights reserved.", AutoSize = true, Font = new Font("Segoe UI", 8f), ForeColor = Color.FromArgb(90, 82, 70), Location = new Point(34, 564) };
            Controls.Add(copyright);

            // One button serves as both AcceptButton and CancelButton, so Enter and Escape each
            // close the dialog with DialogResult.OK.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(486, 555), Size = new Size(90, 32), BackColor = ink, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            ok.FlatAppearance.BorderSize = 0;
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
        }

        /// <summary>
        /// Returns null when the file does not exist. Otherwise it copies the image into a new
        /// Bitmap, because Image.FromFile keeps the file open until that image is disposed; the
        /// using block then releases the file.
        /// </summary>
        private static Image LoadBrandAsset(string fileName)
        {
            var path = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", fileName);
            if (!System.IO.File.Exists(path)) return null;

            using var image = Image.FromFile(path);
            return new Bitmap(image);
        }

        protected override void Dispose(bool disposing)
        {
            // The images are released only on explicit disposal, not when called from a finaliser.
            if (disposing)
            {
                _productLogo?.Dispose();
                _developerLogo?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
