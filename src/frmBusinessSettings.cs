/*
 * Shows a modal dialog that edits the identity shown on the book (business name, logo and cover
 * colour) from values the caller passes in. The constructor stores the starting colour, builds the
 * fixed-position controls and wires the buttons. Every logo choice goes through ChooseLogo or
 * UseDefault, and every colour choice goes through SetBookCoverColor, so the private fields and
 * the on-screen preview always change together. The caller reads BusinessName, SelectedLogoPath,
 * UseDefaultLogo and SelectedBookCoverColor after the dialog closes. These properties hold the
 * last choice made even when the dialog closes with Cancel, so they mean nothing until the result
 * is checked.
 */
using BusinessBook.Data;

namespace BusinessBook
{
    internal sealed class frmBusinessSettings : Form
    {
        private readonly TextBox txtBusinessName = new();
        private readonly PictureBox picLogo = new();
        private readonly Label lblLogoState = new();
        private readonly Panel pnlCoverColorSwatch = new();
        private readonly Label lblCoverColorValue = new();
        private readonly ToolTip tip = new();

        /// <summary>
        /// Path of the custom logo that was picked or kept at start-up; it is reset to empty
        /// whenever the default logo is selected.
        /// </summary>
        private string _selectedLogoPath = string.Empty;
        /// <summary>
        /// True while the default logo is in effect; ChooseLogo, UseDefault and the start-up check
        /// in BuildLayout always set it together with _selectedLogoPath.
        /// </summary>
        private bool _useDefaultLogo;
        private Color _selectedBookCoverColor = AppBranding.DefaultBookCoverColor;

        internal frmBusinessSettings(string currentBusinessName, string currentLogoPath, Color currentBookCoverColor)
        {
            Text = "Book Settings";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(565, 475);
            BackColor = Color.FromArgb(248, 240, 216);
            Font = new Font("Segoe UI", 9F);
            // This must be set before BuildLayout, which reads the field to colour the swatch and
            // fill the value label; otherwise both would start with the field initializer's
            // default colour.
            _selectedBookCoverColor = currentBookCoverColor;

            BuildLayout(currentBusinessName, currentLogoPath);
            ConfigureToolTips();
        }

        /// <summary>
        /// Trimmed on every read, so "  Corner Shop  " comes back as "Corner Shop" and a
        /// spaces-only entry comes back empty, which the Save handler rejects.
        /// </summary>
        internal string BusinessName => txtBusinessName.Text.Trim();
        /// <summary>
        /// Returns empty whenever the default logo is chosen, whatever path is still stored, so
        /// callers get either a custom file path or nothing.
        /// </summary>
        internal string SelectedLogoPath => _useDefaultLogo ? string.Empty : _selectedLogoPath;
        internal bool UseDefaultLogo => _useDefaultLogo;
        internal Color SelectedBookCoverColor => _selectedBookCoverColor;

        /// <summary>
        /// Places every control at fixed pixel positions on the 565 x 475 client area, wires the
        /// button handlers, and lastly decides which logo preview to show.
        /// </summary>
        private void BuildLayout(string currentBusinessName, string currentLogoPath)
        {
            Controls.Add(new Label
            {
                AutoSize = true,
                Text = "BOOK SETTINGS",
                Font = new Font("Georgia", 16F, FontStyle.Bold),
                ForeColor = Color.FromArgb(68, 92, 55),
                Location = new Point(25, 20)
            });

            Controls.Add(new Label
            {
                AutoSize = false,
                Size = new Size(510, 36),
                Text = "Change the identity shown on this Business Book. Your customers, orders and other business data are not changed.",
                Font = new Font("Georgia", 9F, FontStyle.Italic),
                ForeColor = Color.FromArgb(94, 70, 42),
                Location = new Point(27, 55)
            });

            Controls.Add(new Label { AutoSize = true, Text = "Business Name", Location = new Point(28, 110) });
            txtBusinessName.SetBounds(135, 105, 390, 27);
            txtBusinessName.Text = currentBusinessName;
            Controls.Add(txtBusinessName);

            Controls.Add(new Label { AutoSize = true, Text = "Business Logo", Location = new Point(28, 157) });
            picLogo.SetBounds(135, 150, 190, 135);
            picLogo.BorderStyle = BorderStyle.FixedSingle;
            picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            picLogo.BackColor = Color.FromArgb(252, 247, 230);
            Controls.Add(picLogo);

            var btnChooseLogo = MakeButton("CHOOSE LOGO...", 345, 158, 180, 32, Color.FromArgb(44, 92, 116), Color.White);
            var btnDefault = MakeButton("USE DEFAULT LOGO", 345, 199, 180, 32, Color.FromArgb(226, 211, 180), Color.FromArgb(61, 51, 38));
            var btnRemove = MakeButton("REMOVE / DEFAULT", 345, 240, 180, 32, Color.FromArgb(190, 62, 57), Color.White);
            Controls.Add(btnChooseLogo); Controls.Add(btnDefault); Controls.Add(btnRemove);

            lblLogoState.SetBounds(135, 292, 390, 24);
            lblLogoState.ForeColor = Color.FromArgb(79, 67, 47);
            Controls.Add(lblLogoState);

            Controls.Add(new Label { AutoSize = true, Text = "Cover Color", Location = new Point(28, 337) });
            pnlCoverColorSwatch.SetBounds(135, 327, 50, 32);
            pnlCoverColorSwatch.BorderStyle = BorderStyle.FixedSingle;
            pnlCoverColorSwatch.BackColor = _selectedBookCoverColor;
            Controls.Add(pnlCoverColorSwatch);

            lblCoverColorValue.SetBounds(195, 333, 82, 22);
            // Shows the colour in the text form produced by AppBranding.SerializeBookCoverColor,
            // the same form SetBookCoverColor writes after each change.
            lblCoverColorValue.Text = AppBranding.SerializeBookCoverColor(_selectedBookCoverColor);
            lblCoverColorValue.ForeColor = Color.FromArgb(79, 67, 47);
            Controls.Add(lblCoverColorValue);

            var btnChooseColor = MakeButton("CHOOSE COLOR...", 285, 327, 120, 32, Color.FromArgb(44, 92, 116), Color.White);
            var btnDefaultColor = MakeButton("MELDANIX DEFAULT", 415, 327, 110, 32, Color.FromArgb(226, 211, 180), Color.FromArgb(61, 51, 38));
            btnChooseColor.Click += (_, _) => ChooseBookCoverColor();
            // The default-colour button also goes through SetBookCoverColor, so the swatch, label
            // and field stay in step.
            btnDefaultColor.Click += (_, _) => SetBookCoverColor(AppBranding.DefaultBookCoverColor);
            Controls.Add(btnChooseColor); Controls.Add(btnDefaultColor);

            var btnSave = MakeButton("SAVE", 345, 415, 85, 32, Color.FromArgb(68, 92, 55), Color.White);
            var btnCancel = MakeButton("CANCEL", 440, 415, 85, 32, Color.FromArgb(224, 218, 201), Color.FromArgb(55, 45, 33));
            // Because DialogResult is set on the button, a click closes the modal dialog with
            // Cancel and no handler is needed.
            btnCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(btnSave); Controls.Add(btnCancel);

            btnChooseLogo.Click += (_, _) => ChooseLogo();
            // Both default buttons run the same method: each clears the custom path and previews
            // the default logo.
            btnDefault.Click += (_, _) => UseDefault();
            btnRemove.Click += (_, _) => UseDefault();
            // Save closes with OK only when the trimmed name is not empty; otherwise it shows a
            // message, puts focus back in the name box and leaves the dialog open.
            btnSave.Click += (_, _) =>
            {
                if (string.IsNullOrWhiteSpace(BusinessName))
                {
                    MessageBox.Show("Please enter the business name.", "Business Name", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtBusinessName.Focus();
                    return;
                }
                DialogResult = DialogResult.OK;
                Close();
            };
            // Enter runs Save with its name check, and Esc acts like CANCEL.
            AcceptButton = btnSave;
            CancelButton = btnCancel;
            // The last preview image is released when the dialog closes, however it closes.
            FormClosed += (_, _) => picLogo.Image?.Dispose();

            // A stored path is kept only if the file still exists. A blank path, or a file that
            // has since been removed, falls back to the default logo, so SelectedLogoPath is empty
            // if the user then saves.
            if (!string.IsNullOrWhiteSpace(currentLogoPath) && File.Exists(currentLogoPath))
            {
                _selectedLogoPath = currentLogoPath;
                _useDefaultLogo = false;
                SetPreview(currentLogoPath, "Custom business logo");
            }
            else
            {
                UseDefault();
            }
        }

        /// <summary>
        /// Builds a flat, borderless button with bold 8.5 pt text; the caller must add it to
        /// Controls.
        /// </summary>
        private static Button MakeButton(string text, int x, int y, int w, int h, Color back, Color fore)
        {
            return new Button
            {
                Text = text,
                Location = new Point(x, y),
                Size = new Size(w, h),
                BackColor = back,
                ForeColor = fore,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 8.5F, FontStyle.Bold),
                FlatAppearance = { BorderSize = 0 }
            };
        }

        private void ChooseBookCoverColor()
        {
            using var dialog = new ColorDialog
            {
                Color = _selectedBookCoverColor,
                FullOpen = true,
                AnyColor = true
            };

            // Cancelling the colour picker leaves the current colour unchanged.
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            SetBookCoverColor(dialog.Color);
        }

        private void SetBookCoverColor(Color color)
        {
            // Rebuilds the colour from red, green and blue only, so any alpha is dropped and the
            // result is always opaque: alpha 128 with RGB 10, 20, 30 becomes alpha 255 with the
            // same RGB.
            _selectedBookCoverColor = Color.FromArgb(color.R, color.G, color.B);
            pnlCoverColorSwatch.BackColor = _selectedBookCoverColor;
            lblCoverColorValue.Text = AppBranding.SerializeBookCoverColor(_selectedBookCoverColor);
        }

        private void ChooseLogo()
        {
            using var dialog = new OpenFileDialog
            {
                Title = "Choose Business Logo",
                Filter = "Image Files|*.png;*.jpg;*.jpeg;*.bmp|PNG Files|*.png|JPEG Files|*.jpg;*.jpeg|Bitmap Files|*.bmp"
            };
            // Cancelling keeps the previous logo choice and preview.
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            _selectedLogoPath = dialog.FileName;
            _useDefaultLogo = false;
            // The state label shows only the file name, for example logo.png for a full path
            // ending in that name.
            SetPreview(dialog.FileName, Path.GetFileName(dialog.FileName));
        }

        private void UseDefault()
        {
            _selectedLogoPath = string.Empty;
            _useDefaultLogo = true;
            SetPreview(BrandingStorage.DefaultLogoPath, "Default Business Book logo");
        }

        /// <summary>
        /// Every preview change passes through here. The image currently shown is disposed before a
        /// newly loaded copy replaces it, so repeated logo changes do not leave undisposed images
        /// behind.
        /// </summary>
        private void SetPreview(string path, string state)
        {
            picLogo.Image?.Dispose();
            picLogo.Image = BrandingStorage.LoadImageCopy(path);
            lblLogoState.Text = state;
        }

        /// <summary>
        /// Balloon tips stay up for 8 seconds after a 350 ms delay, and ShowAlways lets them appear
        /// even when the form is not active.
        /// </summary>
        private void ConfigureToolTips()
        {
            tip.IsBalloon = true;
            tip.ShowAlways = true;
            tip.AutoPopDelay = 8000;
            tip.InitialDelay = 350;
            tip.ToolTipTitle = AppBranding.ToolTipTitle;
            tip.ToolTipIcon = ToolTipIcon.Info;

            tip.SetToolTip(txtBusinessName, "Change the name shown on this Business Book.");
            tip.SetToolTip(picLogo, "Logo shown on the closed book cover.");
            tip.SetToolTip(pnlCoverColorSwatch, "Choose the leather color used on the closed book cover. MELDANIX Default restores the QSO Memory Book-inspired brand look.");
        }
    }
}
