/*
 * Shows a modal dialog that edits one menu product. The constructor builds every control by hand
 * at fixed positions and, when an existing item is given, copies its fields into them; that item
 * object itself becomes MenuRecord, so editing writes back into the caller's instance. Image
 * choices change only pendingImagePath and the preview. Save_Click checks the name, copies every
 * field into MenuRecord and closes with OK, while cancelling leaves MenuRecord untouched, so
 * callers read MenuRecord only after an OK result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook
{
        internal sealed class frmMenuItemEdit : Form
        {
            internal MenuProduct MenuRecord { get; }
            private readonly TextBox txtCode = new(), txtName = new();
            private readonly ComboBox cboCategory = new();
            private readonly NumericUpDown nudPrice = new();
            private readonly TextBox txtDescription = new();
            private readonly CheckBox chkAvailable = new();
            private readonly PictureBox picImagePreview = new();
            private readonly Button btnChooseImage = new();
            private readonly Button btnRemoveImage = new();
            /// <summary>
            /// Holds the image path that is stored on save, where empty means no image; choosing or
            /// removing an image changes only this and the preview.
            /// </summary>
            private string pendingImagePath = string.Empty;
            private readonly Button btnSave = new(), btnCancel = new();
            private readonly ToolTip helpTip = new();

            internal frmMenuItemEdit(MenuProduct? item, IEnumerable<string> categories)
            {
                // A null item means a new product, so a fresh MenuProduct is created for the
                // dialog to fill.
                MenuRecord = item ?? new MenuProduct();
                Text = item == null ? "New Menu Item" : "Edit Menu Item";
                StartPosition = FormStartPosition.CenterParent;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                ShowInTaskbar = false;
                ClientSize = new Size(690, 500);
                BackColor = Color.FromArgb(248, 240, 216);
                Font = new Font("Segoe UI", 9F);

                helpTip.IsBalloon = true;
                helpTip.ShowAlways = true;
                helpTip.AutoPopDelay = 9000;
                helpTip.InitialDelay = 350;
                helpTip.ToolTipTitle = AppBranding.ToolTipTitle;
                helpTip.ToolTipIcon = ToolTipIcon.Info;

                Controls.Add(new Label { AutoSize = true, Text = item == null ? "NEW MENU ITEM" : "EDIT MENU ITEM", Font = new Font("Georgia", 17, FontStyle.Bold), ForeColor = Color.FromArgb(42, 91, 47), Location = new Point(25, 18) });
                Controls.Add(new Label { AutoSize = false, Size = new Size(540, 38), Text = "Enter the product or service exactly as you want it kept in the book. Nothing is saved until you press SAVE.", Font = new Font("Georgia", 9F, FontStyle.Italic), ForeColor = Color.FromArgb(94, 70, 42), Location = new Point(27, 53) });
                AddField("Item ID / Code", txtCode, 28, 155, 105, 180);
                AddField("Item Name *", txtName, 28, 155, 143, 390);
                AddCombo("Category", cboCategory, 28, 155, 181, 220, categories);
                Controls.Add(MakeLabel("Price", 28, 222));
                // Price allows two decimals between the control's default minimum of zero and
                // 1,000,000.
                nudPrice.Location = new Point(155, 218); nudPrice.Size = new Size(130, 25); nudPrice.DecimalPlaces = 2; nudPrice.Maximum = 1000000; nudPrice.ThousandsSeparator = true; Controls.Add(nudPrice);
                Controls.Add(MakeLabel("Description", 28, 264));
                txtDescription.Location = new Point(155, 260); txtDescription.Size = new Size(390, 90); txtDescription.Multiline = true; txtDescription.ScrollBars = ScrollBars.Vertical; txtDescription.AcceptsReturn = true; Controls.Add(txtDescription);
                Controls.Add(MakeLabel("Product Image", 28, 374));
                picImagePreview.Location = new Point(155, 365); picImagePreview.Size = new Size(112, 82); picImagePreview.SizeMode = PictureBoxSizeMode.Zoom; picImagePreview.BorderStyle = BorderStyle.FixedSingle; picImagePreview.BackColor = Color.White; Controls.Add(picImagePreview);
                btnChooseImage.Text = "CHOOSE IMAGE..."; btnChooseImage.Size = new Size(130, 30); btnChooseImage.Location = new Point(280, 365); btnChooseImage.FlatStyle = FlatStyle.Flat; btnChooseImage.Click += ChooseImage_Click; Controls.Add(btnChooseImage);
                btnRemoveImage.Text = "REMOVE"; btnRemoveImage.Size = new Size(90, 30); btnRemoveImage.Location = new Point(420, 365); btnRemoveImage.FlatStyle = FlatStyle.Flat; btnRemoveImage.Click += RemoveImage_Click; Controls.Add(btnRemoveImage);
                helpTip.SetToolTip(btnChooseImage, "Choose a JPG, JPEG, PNG or BMP image for this menu item.\r\nThe selected image is stored with the menu record when you press SAVE.");
                helpTip.SetToolTip(btnRemoveImage, "Remove the image from this menu item.\r\nNothing changes in the database until you press SAVE.");
                // A new item starts as available; an existing item's flag is set again in the load
                // block below.
                chkAvailable.Text = "Available for orders"; chkAvailable.AutoSize = true; chkAvailable.Location = new Point(280, 417); chkAvailable.Checked = item?.IsAvailable ?? true; Controls.Add(chkAvailable);
                btnSave.Text = "SAVE"; btnSave.Size = new Size(105, 32); btnSave.Location = new Point(455, 455); btnSave.BackColor = Color.FromArgb(42, 91, 47); btnSave.ForeColor = Color.White; btnSave.FlatStyle = FlatStyle.Flat; btnSave.Click += Save_Click; Controls.Add(btnSave);
                // The cancel button's DialogResult closes the dialog without running Save_Click.
                btnCancel.Text = "CANCEL"; btnCancel.Size = new Size(105, 32); btnCancel.Location = new Point(570, 455); btnCancel.BackColor = Color.FromArgb(239, 227, 194); btnCancel.FlatStyle = FlatStyle.Flat; btnCancel.DialogResult = DialogResult.Cancel; Controls.Add(btnCancel);
                // Enter presses SAVE, except in the description, where it starts a new line, and
                // Escape presses CANCEL.
                AcceptButton = btnSave; CancelButton = btnCancel;
                // The preview image is released when the dialog closes, by SAVE or CANCEL.
                FormClosed += (_, _) => picImagePreview.Image?.Dispose();
                // The price is clamped into the control's range because setting
                // NumericUpDown.Value outside Minimum to Maximum throws; a stored 1,500,000 shows
                // as 1,000,000 and would be saved as that. The stored image path is kept even if
                // its file no longer exists, in which case the preview stays empty.
                if (item != null) { txtCode.Text = item.ProductCode; txtName.Text = item.ItemName; cboCategory.Text = item.Category; nudPrice.Value = Math.Min(nudPrice.Maximum, Math.Max(nudPrice.Minimum, item.Price)); txtDescription.Text = item.Description; chkAvailable.Checked = item.IsAvailable; pendingImagePath = item.ImagePath; LoadPreview(pendingImagePath); }
                txtName.Select();
            }

            /// <summary>
            /// Places the bold caption three units lower than the field's top, then the box at the
            /// given column and width with a fixed height of 25.
            /// </summary>
            private void AddField(string caption, TextBox box, int lx, int cx, int y, int width) { Controls.Add(MakeLabel(caption, lx, y + 3)); box.Location = new Point(cx, y); box.Size = new Size(width, 25); Controls.Add(box); }
            private void AddCombo(string caption, ComboBox box, int lx, int cx, int y, int width, IEnumerable<string> values)
            {
                Controls.Add(MakeLabel(caption, lx, y + 3));
                box.Location = new Point(cx, y); box.Size = new Size(width, 25); box.DropDownStyle = ComboBoxStyle.DropDown;
                // Blank or whitespace categories are skipped, and DropDown style still lets the
                // user type a category that is not in the list.
                foreach (string v in values.Where(v => !string.IsNullOrWhiteSpace(v))) box.Items.Add(v);
                Controls.Add(box);
                helpTip.SetToolTip(box, "Category is controlled by the business. You may type a new category while building the database.");
            }
            private static Label MakeLabel(string text, int x, int y) => new() { AutoSize = true, Text = text, Font = new Font("Segoe UI", 8.7F, FontStyle.Bold), ForeColor = Color.FromArgb(62, 48, 34), Location = new Point(x, y) };
            private void ChooseImage_Click(object? sender, EventArgs e)
            {
                using OpenFileDialog dialog = new()
                {
                    Title = "Choose Product Image",
                    Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp|JPEG Files|*.jpg;*.jpeg|PNG Files|*.png|Bitmap Files|*.bmp",
                    CheckFileExists = true,
                    Multiselect = false
                };
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // Only the path is recorded here; MenuRecord receives it on SAVE.
                pendingImagePath = dialog.FileName;
                LoadPreview(pendingImagePath);
            }

            private void RemoveImage_Click(object? sender, EventArgs e)
            {
                pendingImagePath = string.Empty;
                // The image is detached from the PictureBox before it is disposed, so the control
                // is never left holding a disposed image.
                if (picImagePreview.Image != null)
                {
                    Image old = picImagePreview.Image;
                    picImagePreview.Image = null;
                    old.Dispose();
                }
            }

            private void LoadPreview(string path)
            {
                if (picImagePreview.Image != null)
                {
                    Image old = picImagePreview.Image;
                    picImagePreview.Image = null;
                    old.Dispose();
                }
                // A blank or missing path leaves the preview empty.
                if (string.IsNullOrWhiteSpace(path) || !File.Exists(path)) return;
                try
                {
                    using Image source = Image.FromFile(path);
                    // Copying into a new Bitmap lets the source be disposed at once, which
                    // releases the file lock that Image.FromFile holds, so the file can be moved
                    // or replaced while the dialog is open.
                    picImagePreview.Image = new Bitmap(source);
                }
                catch
                {
                    // An unreadable or non-image file shows no preview, but pendingImagePath still
                    // keeps that path.
                    picImagePreview.Image = null;
                }
            }

            private void Save_Click(object? sender, EventArgs e)
            {
                // The name is the only required field; a balloon under the box explains the
                // problem for seven seconds and focus returns there.
                if (string.IsNullOrWhiteSpace(txtName.Text))
                {
                    helpTip.Show("A menu item needs a name before it can be saved.\r\n\r\nEnter the item name, then press SAVE again.", txtName, new Point(0, txtName.Height + 4), 7000);
                    txtName.Focus();
                    return;
                }
                // Text fields are trimmed before being written, and this is the only place
                // MenuRecord is changed, so closing any other way leaves it as it was.
                MenuRecord.ProductCode = txtCode.Text.Trim(); MenuRecord.ItemName = txtName.Text.Trim(); MenuRecord.Category = cboCategory.Text.Trim(); MenuRecord.Price = nudPrice.Value; MenuRecord.Description = txtDescription.Text.Trim(); MenuRecord.ImagePath = pendingImagePath; MenuRecord.IsAvailable = chkAvailable.Checked;
                // Setting OK before closing is what tells the ShowDialog caller to read
                // MenuRecord.
                DialogResult = DialogResult.OK; Close();
            }
        }
}
