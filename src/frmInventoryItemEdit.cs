/*
 * Edits one inventory item in a dialog: code, name, category, unit and storage location as
 * reusable choice lists, quantity on hand, reorder level, notes and an image. Picking one of the
 * available menu items fills the name, code, category and image that are still blank; nothing else
 * is kept from it. The item is untouched until SAVE, which needs a name, writes every field into
 * InventoryRecord and closes with OK; CANCEL closes without writing.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook
{
    /// <summary>
    /// InventoryRecord is the item passed in or a new one. SAVE writes into that same object, so
    /// after OK the caller's item already holds the new values, and after CANCEL nothing in it has
    /// changed.
    /// </summary>
    internal sealed class frmInventoryItemEdit : Form
    {
        internal InventoryItem InventoryRecord { get; }
        /// <summary>
        /// The menu combo is a pick-only list of MenuProduct objects, while the other three accept
        /// typed values.
        /// </summary>
        private readonly ComboBox cboMenuItem = new(), cboCategory = new(), cboUnit = new(), cboLocation = new();
        private readonly TextBox txtCode = new(), txtName = new(), txtNotes = new();
        private readonly NumericUpDown nudQuantity = new(), nudReorder = new();
        /// <summary>
        /// The preview holds a loaded copy of the image, which SetImage disposes when it is
        /// replaced.
        /// </summary>
        private readonly PictureBox picImagePreview = new();
        /// <summary>
        /// The image path stored on SAVE, where empty means no image.
        /// </summary>
        private string pendingImagePath = string.Empty;
        private readonly ToolTip helpTip = new();

        /// <summary>
        /// A null item means a new record, and it also decides the title and the heading. The menu
        /// items only feed FillFromMenuItem; no link to them is stored on the item.
        /// </summary>
        internal frmInventoryItemEdit(InventoryItem? item, IEnumerable<string> categories, IEnumerable<string> units, IEnumerable<string> locations, IEnumerable<MenuProduct> menuItems)
        {
            InventoryRecord = item ?? new InventoryItem();
            Text = item == null ? "New Inventory Item" : "Edit Inventory Item";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(690, 560);
            BackColor = Color.FromArgb(248, 240, 216);
            Font = new Font("Segoe UI", 9F);
            helpTip.IsBalloon = true;
            helpTip.ShowAlways = true;
            helpTip.AutoPopDelay = 9000;
            helpTip.InitialDelay = 350;
            helpTip.ToolTipTitle = AppBranding.ToolTipTitle;
            helpTip.ToolTipIcon = ToolTipIcon.Info;

            Controls.Add(new Label { AutoSize = true, Text = item == null ? "NEW INVENTORY ITEM" : "EDIT INVENTORY ITEM", Font = new Font("Georgia", 17, FontStyle.Bold), ForeColor = Color.FromArgb(67, 91, 125), Location = new Point(25, 18) });
            Controls.Add(new Label { AutoSize = false, Size = new Size(600, 38), Text = "Enter an ingredient, packaging item or supply. Nothing is saved until you press SAVE.", Font = new Font("Georgia", 9F, FontStyle.Italic), ForeColor = Color.FromArgb(94, 70, 42), Location = new Point(27, 53) });

            Controls.Add(MakeLabel("From Menu Item", 28, 103));
            cboMenuItem.SetBounds(175, 100, 250, 25);
            cboMenuItem.DropDownStyle = ComboBoxStyle.DropDownList;
            // Products are added as objects, so the list shows each one by its ToString and
            // FillFromMenuItem can read the chosen one back.
            foreach (MenuProduct product in menuItems) cboMenuItem.Items.Add(product);
            Controls.Add(cboMenuItem);
            helpTip.SetToolTip(cboMenuItem, "Optional. Pick a menu item to fill the blank name, code, category and image from it.");
            // This runs on every new pick, and each pick fills only what is still blank at that
            // moment, so a second pick never overwrites what the first one filled.
            cboMenuItem.SelectedIndexChanged += (_, _) => FillFromMenuItem();

            AddField("Item ID / Code", txtCode, 138, 180);
            AddField("Item Name *", txtName, 176, 390);
            AddCombo("Category", cboCategory, 214, categories);
            AddCombo("Unit", cboUnit, 252, units);
            AddCombo("Storage Location", cboLocation, 290, locations);
            AddNumber("Quantity on Hand", nudQuantity, 328);
            AddNumber("Reorder Level", nudReorder, 366);
            // A level of 0 switches Low stock off, because StockStatus only checks the level when
            // it is above 0.
            helpTip.SetToolTip(nudReorder, "The item shows as Low stock once the quantity on hand reaches this level. Leave 0 for no reorder level.");

            Controls.Add(MakeLabel("Notes", 28, 407));
            txtNotes.SetBounds(175, 404, 250, 60);
            txtNotes.Multiline = true;
            txtNotes.ScrollBars = ScrollBars.Vertical;
            txtNotes.AcceptsReturn = true;
            Controls.Add(txtNotes);

            // The preview spans x 450 to 562 and y 328 to 410, to the right of the 250-wide notes
            // box that ends at x 425; the image buttons sit below it at y 418.
            picImagePreview.SetBounds(450, 328, 112, 82);
            picImagePreview.SizeMode = PictureBoxSizeMode.Zoom;
            picImagePreview.BorderStyle = BorderStyle.FixedSingle;
            picImagePreview.BackColor = Color.White;
            Controls.Add(picImagePreview);
            var chooseImage = new Button { Text = "CHOOSE IMAGE...", Size = new Size(115, 28), Location = new Point(450, 418), FlatStyle = FlatStyle.Flat };
            var removeImage = new Button { Text = "REMOVE", Size = new Size(80, 28), Location = new Point(572, 418), FlatStyle = FlatStyle.Flat };
            chooseImage.Click += ChooseImage_Click;
            // REMOVE clears both the preview and the path that SAVE stores, so the item is saved
            // with no image.
            removeImage.Click += (_, _) => SetImage(string.Empty);
            Controls.Add(chooseImage);
            Controls.Add(removeImage);

            var save = new Button { Text = "SAVE", Size = new Size(105, 32), Location = new Point(455, 510), BackColor = Color.FromArgb(67, 91, 125), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            var cancel = new Button { Text = "CANCEL", Size = new Size(105, 32), Location = new Point(570, 510), BackColor = Color.FromArgb(239, 227, 194), FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.Cancel };
            save.Click += Save_Click;
            Controls.Add(save);
            Controls.Add(cancel);
            AcceptButton = save;
            CancelButton = cancel;

            txtCode.Text = InventoryRecord.ItemCode;
            txtName.Text = InventoryRecord.ItemName;
            cboCategory.Text = InventoryRecord.Category;
            cboUnit.Text = InventoryRecord.Unit;
            cboLocation.Text = InventoryRecord.StorageLocation;
            // Setting Value outside Minimum..Maximum would throw, so the stored number is clamped
            // into 0..1,000,000 first. A quantity of -3 shows 0, and SAVE then writes 0 back.
            nudQuantity.Value = Math.Min(nudQuantity.Maximum, Math.Max(nudQuantity.Minimum, InventoryRecord.QuantityOnHand));
            nudReorder.Value = Math.Min(nudReorder.Maximum, Math.Max(nudReorder.Minimum, InventoryRecord.ReorderLevel));
            txtNotes.Text = InventoryRecord.Notes;
            // SetImage stores the existing path even when the file cannot be loaded, so an
            // unreadable image is still kept on SAVE unless REMOVE or another choice replaces it.
            SetImage(InventoryRecord.ImagePath);
            // Focus starts on the name, the one required field.
            txtName.Select();
        }

        private static Label MakeLabel(string text, int x, int y) => new() { AutoSize = true, Text = text, Font = new Font("Segoe UI", 8.7F, FontStyle.Bold), ForeColor = Color.FromArgb(62, 48, 34), Location = new Point(x, y) };

        private void AddField(string caption, TextBox box, int y, int width)
        {
            Controls.Add(MakeLabel(caption, 28, y + 3));
            // Inputs start at x 175 with labels at x 28; each label drops 3 pixels to line up with
            // its 25-pixel box.
            box.SetBounds(175, y, width, 25);
            Controls.Add(box);
        }

        private void AddCombo(string caption, ComboBox box, int y, IEnumerable<string> values)
        {
            Controls.Add(MakeLabel(caption, 28, y + 3));
            box.SetBounds(175, y, 220, 25);
            // DropDown lets a new choice be typed; it becomes reusable after SAVE.
            box.DropDownStyle = ComboBoxStyle.DropDown;
            // Blank and whitespace-only values are skipped; duplicates are kept.
            foreach (string v in values.Where(v => !string.IsNullOrWhiteSpace(v))) box.Items.Add(v);
            Controls.Add(box);
            helpTip.SetToolTip(box, "Choose a value or type a new one.\r\nSaved values become reusable choices.");
        }

        private void AddNumber(string caption, NumericUpDown box, int y)
        {
            Controls.Add(MakeLabel(caption, 28, y + 3));
            box.SetBounds(175, y, 120, 25);
            // Two decimal places allow part units such as 2.5. Minimum stays at the default of 0,
            // so quantities and levels cannot be negative.
            box.DecimalPlaces = 2;
            box.Maximum = 1000000;
            Controls.Add(box);
        }

        private void FillFromMenuItem()
        {
            if (cboMenuItem.SelectedItem is not MenuProduct product) return;
            // Only blank fields are filled, so values already typed win. For example, with the
            // name typed and the code blank, a pick sets just the code, category and image.
            if (string.IsNullOrWhiteSpace(txtName.Text)) txtName.Text = product.ItemName;
            if (string.IsNullOrWhiteSpace(txtCode.Text)) txtCode.Text = product.ProductCode;
            if (string.IsNullOrWhiteSpace(cboCategory.Text)) cboCategory.Text = product.Category;
            // The test is on the stored path, not the preview, so an image path that failed to
            // load still counts as set and is not replaced.
            if (string.IsNullOrWhiteSpace(pendingImagePath)) SetImage(product.ImagePath);
        }

        private void ChooseImage_Click(object? sender, EventArgs e)
        {
            using OpenFileDialog dialog = new()
            {
                Title = "Choose Inventory Image",
                Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp|JPEG Files|*.jpg;*.jpeg|PNG Files|*.png|Bitmap Files|*.bmp",
                CheckFileExists = true,
                Multiselect = false
            };
            if (dialog.ShowDialog(this) == DialogResult.OK) SetImage(dialog.FileName);
        }

        /// <summary>
        /// Records the path kept on SAVE and shows a copy of it; an unreadable file shows nothing.
        /// </summary>
        private void SetImage(string path)
        {
            pendingImagePath = path;
            // The old image is held so it is disposed only after the box shows its replacement; it
            // is null the first time this runs.
            Image? previous = picImagePreview.Image;
            try
            {
                picImagePreview.Image = BrandingStorage.LoadImageCopy(path);
            }
            catch
            {
                // Any exception from the load leaves the preview blank, while pendingImagePath
                // keeps the path.
                picImagePreview.Image = null;
            }
            previous?.Dispose();
        }

        private void Save_Click(object? sender, EventArgs e)
        {
            // A name made only of spaces counts as missing; the balloon appears 4 pixels under the
            // box for 7 seconds.
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                helpTip.Show("An inventory item needs a name before it can be saved.\r\n\r\nEnter the item name, then press SAVE again.", txtName, new Point(0, txtName.Height + 4), 7000);
                txtName.Focus();
                return;
            }
            // Text fields are trimmed before storing, but the image path is stored exactly as it
            // was chosen.
            InventoryRecord.ItemCode = txtCode.Text.Trim();
            InventoryRecord.ItemName = txtName.Text.Trim();
            InventoryRecord.Category = cboCategory.Text.Trim();
            InventoryRecord.Unit = cboUnit.Text.Trim();
            InventoryRecord.StorageLocation = cboLocation.Text.Trim();
            InventoryRecord.QuantityOnHand = nudQuantity.Value;
            // StockStatus is not set here; it is derived from these two values whenever it is
            // read.
            InventoryRecord.ReorderLevel = nudReorder.Value;
            InventoryRecord.Notes = txtNotes.Text.Trim();
            InventoryRecord.ImagePath = pendingImagePath;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
