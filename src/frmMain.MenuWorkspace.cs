/*
 * Builds and runs the catalog page: InitializeMenuWorkspace lays out the grid and summary on the
 * left page and the item detail on the right page, then wires grid selection and the three action
 * buttons. The grid holds display strings only, and each row's Tag carries the record's long Id.
 * Every detail view, edit or delete uses that Id to read the record again from _databaseManager.
 * Add, edit and delete each end with LoadMenuItemsFromDatabase, which rebuilds every row,
 * recomputes the count and summary, and restores a selection that drives UpdateSelectedMenuItem.
 * The file also lays out the notes page in the same two-page style.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BusinessBook.Models;
using Microsoft.Data.Sqlite;

namespace BusinessBook
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Lays out both pages of the menu workspace at fixed pixel positions, attaches the event
        /// handlers, and leaves every workspace hidden.
        /// </summary>
        private void InitializeMenuWorkspace()
        {
            var green = Color.FromArgb(42, 91, 47);
            var brown = Color.FromArgb(52, 43, 32);

            // The title and the count label share the same top band: the count sits at x 319, to
            // the right of the title.
            ConfigureHeading(lblMenuTitle, "MENU", new Point(28, 17), 18F);
            lblMenuTitle.ForeColor = green;
            AddMenuControl(pnlLeftPage, lblMenuTitle);

            lblMenuCount.Text = "Menu Items: 6";
            lblMenuCount.AutoSize = true;
            lblMenuCount.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
            lblMenuCount.ForeColor = brown;
            lblMenuCount.Location = new Point(319, 27);
            AddMenuControl(pnlLeftPage, lblMenuCount);

            ConfigureHeading(lblMenuCatalogHeading, "PRODUCT / SERVICE CATALOG", new Point(28, 60), 10F);
            lblMenuCatalogHeading.ForeColor = green;
            AddMenuControl(pnlLeftPage, lblMenuCatalogHeading);

            // ConfigureMenuGrid clears and rebuilds the columns, so the row-count check below
            // guards the case where the grid has no rows yet.
            ConfigureMenuGrid();
            AddMenuControl(pnlLeftPage, dgvMenuItems);
            // This selection is made before SelectionChanged is wired at the end of this method,
            // so building the page does not load any item detail.
            dgvMenuItems.ClearSelection();
            if (dgvMenuItems.Rows.Count > 0)
            {
                dgvMenuItems.Rows[0].Selected = true;
            }
            SetBookToolTip(dgvMenuItems, "This is the master list of products and services the business sells.\r\nOrders will select from these records by item ID.\r\nNames, prices, categories and availability remain user-entered.");
            // The navigator sits at y 364, just below the grid's bottom edge (88 + 270 = 358).
            AddRecordNavigator(pnlLeftPage, dgvMenuItems, new Point(28, 364), _menuControls);

            ConfigureHeading(lblMenuSummaryHeading, "CATALOG SUMMARY", new Point(28, 402), 10F);
            lblMenuSummaryHeading.ForeColor = green;
            AddMenuControl(pnlLeftPage, lblMenuSummaryHeading);

            lblMenuSummary.Text = "6 active items   •   3 categories   •   0 hidden items";
            lblMenuSummary.AutoSize = false;
            lblMenuSummary.Size = new Size(365, 32);
            lblMenuSummary.Font = new Font("Segoe UI", 8.5F);
            lblMenuSummary.ForeColor = brown;
            lblMenuSummary.Location = new Point(30, 426);
            AddMenuControl(pnlLeftPage, lblMenuSummary);

            // The detail title always has two lines, the item code and then the upper-cased name;
            // UpdateSelectedMenuItem and ClearMenuItemDetail keep that shape.
            ConfigureHeading(lblMenuItemTitle, "VV-D001\r\nVEGAN CHOCOLATE CAKE", new Point(28, 10), 12.5F);
            lblMenuItemTitle.ForeColor = green;
            AddMenuControl(pnlRightPage, lblMenuItemTitle);

            picMenuItem.Location = new Point(28, 59);
            picMenuItem.Size = new Size(150, 145);
            picMenuItem.SizeMode = PictureBoxSizeMode.Zoom;
            picMenuItem.BorderStyle = BorderStyle.FixedSingle;
            picMenuItem.BackColor = Color.White;
            picMenuItem.Image = null;
            AddMenuControl(pnlRightPage, picMenuItem);
            SetBookToolTip(picMenuItem, "Product image stored with or linked to this menu item.\r\nThe image helps confirm the exact product while building an order.");

            ConfigureHeading(lblMenuItemDetailsHeading, "ITEM DETAILS", new Point(196, 61), 10F);
            lblMenuItemDetailsHeading.ForeColor = green;
            AddMenuControl(pnlRightPage, lblMenuItemDetailsHeading);

            lblMenuItemDetails.Text =
                "Item ID:     VV-D001\r\n" +
                "Category:    Dessert\r\n" +
                "Price:       $65.00\r\n" +
                "Available:   Yes";
            lblMenuItemDetails.AutoSize = false;
            lblMenuItemDetails.Size = new Size(205, 122);
            lblMenuItemDetails.Font = new Font("Segoe UI", 9F);
            lblMenuItemDetails.ForeColor = brown;
            lblMenuItemDetails.Location = new Point(196, 88);
            AddMenuControl(pnlRightPage, lblMenuItemDetails);

            ConfigureManageButton(btnManageMenuCategories, new Point(365, 87), "Manage product categories");
            AddMenuControl(pnlRightPage, btnManageMenuCategories);
            SetBookToolTip(btnManageMenuCategories, "Manage the user-defined product/category list.\r\nAdd, edit or delete categories without changing program code.");

            ConfigureHeading(lblMenuDescriptionHeading, "DESCRIPTION", new Point(28, 230), 10F);
            lblMenuDescriptionHeading.ForeColor = green;
            AddMenuControl(pnlRightPage, lblMenuDescriptionHeading);

            txtMenuDescription.Text = "Rich vegan chocolate layer cake with chocolate frosting.\r\nProduct descriptions are entered by the business and can be\r\nas detailed as needed for ordering and customer reference.";
            // Although it is named like a label, this control is a read-only multiline text box,
            // so long descriptions can scroll instead of being cut off.
            txtMenuDescription.Multiline = true;
            txtMenuDescription.ReadOnly = true;
            txtMenuDescription.WordWrap = true;
            txtMenuDescription.ScrollBars = ScrollBars.Vertical;
            txtMenuDescription.BorderStyle = BorderStyle.FixedSingle;
            txtMenuDescription.BackColor = Color.FromArgb(252, 245, 224);
            txtMenuDescription.Size = new Size(365, 105);
            txtMenuDescription.Font = new Font("Segoe UI", 9F);
            txtMenuDescription.ForeColor = brown;
            txtMenuDescription.Location = new Point(30, 257);
            // Keeps the read-only description out of the tab order.
            txtMenuDescription.TabStop = false;
            AddMenuControl(pnlRightPage, txtMenuDescription);

            ConfigureActionButton(btnNewMenuItem, "NEW ITEM", new Point(28, 400), 92);
            ConfigureActionButton(btnEditMenuItem, "EDIT", new Point(126, 400), 72);
            ConfigureActionButton(btnDeleteMenuItem, "DELETE", new Point(204, 400), 82);
            AddMenuControl(pnlRightPage, btnNewMenuItem);
            AddMenuControl(pnlRightPage, btnEditMenuItem);
            AddMenuControl(pnlRightPage, btnDeleteMenuItem);
            SetBookToolTip(btnNewMenuItem, "Create a product or service record.\r\nThe business supplies the ID, name, price, image and all other details.");
            SetBookToolTip(btnEditMenuItem, "Edit the selected product or service.");
            SetBookToolTip(btnDeleteMenuItem, "Delete or retire the selected item after confirmation.\r\nDatabase safeguards will protect items already used by orders.");

            // Every grid selection change reloads the detail panel from the database, including
            // the changes raised while LoadMenuItemsFromDatabase clears and refills the rows.
            dgvMenuItems.SelectionChanged += (_, _) => UpdateSelectedMenuItem();
            btnNewMenuItem.Click += (_, _) => AddMenuItemRecord();
            btnEditMenuItem.Click += (_, _) => EditSelectedMenuItemRecord();
            btnDeleteMenuItem.Click += (_, _) => DeleteSelectedMenuItemRecord();

            // All five workspaces start hidden, including the menu page just built.
            SetMenuWorkspaceVisible(false);
            SetInventoryWorkspaceVisible(false);
            SetExpensesWorkspaceVisible(false);
            SetNotesWorkspaceVisible(false);
            SetReportsWorkspaceVisible(false);
        }

        /// <summary>
        /// Sets up a read-only, single-selection, full-row grid whose five columns must stay in the
        /// same order as the values LoadMenuItemsFromDatabase adds for each row.
        /// </summary>
        private void ConfigureMenuGrid()
        {
            dgvMenuItems.Location = new Point(28, 88);
            dgvMenuItems.Size = new Size(374, 270);
            dgvMenuItems.BackgroundColor = Color.FromArgb(252, 247, 231);
            dgvMenuItems.BorderStyle = BorderStyle.FixedSingle;
            dgvMenuItems.AllowUserToAddRows = false;
            dgvMenuItems.AllowUserToDeleteRows = false;
            dgvMenuItems.AllowUserToResizeRows = false;
            dgvMenuItems.ReadOnly = true;
            // With one full row selected at a time, SelectedRows[0] in GetSelectedMenuItemId
            // always refers to the whole current record.
            dgvMenuItems.MultiSelect = false;
            dgvMenuItems.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvMenuItems.RowHeadersVisible = false;
            dgvMenuItems.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvMenuItems.ColumnHeadersHeight = 26;
            dgvMenuItems.RowTemplate.Height = 30;
            dgvMenuItems.EnableHeadersVisualStyles = false;
            dgvMenuItems.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(235, 224, 194);
            dgvMenuItems.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(52, 43, 32);
            dgvMenuItems.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
            dgvMenuItems.DefaultCellStyle.Font = new Font("Segoe UI", 8F);
            dgvMenuItems.DefaultCellStyle.BackColor = Color.FromArgb(252, 247, 231);
            dgvMenuItems.DefaultCellStyle.SelectionBackColor = Color.FromArgb(221, 202, 154);
            dgvMenuItems.DefaultCellStyle.SelectionForeColor = Color.FromArgb(45, 37, 28);

            // Clearing the columns also drops any existing rows, so the grid starts empty until
            // LoadMenuItemsFromDatabase fills it.
            dgvMenuItems.Columns.Clear();
            dgvMenuItems.Columns.Add("ItemId", "ID");
            dgvMenuItems.Columns.Add("ItemName", "Item");
            dgvMenuItems.Columns.Add("Category", "Category");
            dgvMenuItems.Columns.Add("Price", "Price");
            dgvMenuItems.Columns.Add("Active", "Active");
            // Fill weights are relative. The total is 72 + 145 + 80 + 65 + 55 = 417, so the Item
            // column gets about 145/417 ≈ 35% of the grid width, roughly 130 of its 374 pixels.
            dgvMenuItems.Columns[0].FillWeight = 72F;
            dgvMenuItems.Columns[1].FillWeight = 145F;
            dgvMenuItems.Columns[2].FillWeight = 80F;
            dgvMenuItems.Columns[3].FillWeight = 65F;
            dgvMenuItems.Columns[4].FillWeight = 55F;
        }

        /// <summary>
        /// Shows the selected row's record on the right page by reading it again by Id, so the
        /// detail reflects the database and not the grid's text.
        /// </summary>
        private void UpdateSelectedMenuItem()
        {
            var productId = GetSelectedMenuItemId();
            // No row is selected, or the selected row has no long Tag.
            if (productId == null)
            {
                ClearMenuItemDetail();
                return;
            }

            var item = _databaseManager.GetMenuItem(productId.Value);
            // The row's record is no longer in the database; the stale row stays in the grid until
            // the next reload.
            if (item == null)
            {
                ClearMenuItemDetail();
                return;
            }

            // Same rule as the grid's ID column: a blank code falls back to the numeric Id, so Id
            // 42 with no code shows "#42".
            var itemId = string.IsNullOrWhiteSpace(item.ProductCode) ? $"#{item.Id}" : item.ProductCode;
            lblMenuItemTitle.Text = $"{itemId}\r\n{item.ItemName.ToUpperInvariant()}";
            lblMenuItemDetails.Text =
                $"Item ID:     {itemId}\r\n" +
                $"Category:    {item.Category}\r\n" +
                $"Price:       {item.Price:C2}\r\n" +
                $"Available:   {(item.IsAvailable ? "Yes" : "No")}";
            txtMenuDescription.Text = item.Description;
            LoadMenuItemImage(item.ImagePath);
        }

        /// <summary>
        /// Replaces the picture with the image file at imagePath, or leaves it empty when the path
        /// is blank, missing or unreadable.
        /// </summary>
        private void LoadMenuItemImage(string? imagePath)
        {
            if (picMenuItem.Image != null)
            {
                // The old image is detached from the control before it is disposed, so the
                // PictureBox never paints a disposed image.
                var oldImage = picMenuItem.Image;
                picMenuItem.Image = null;
                oldImage.Dispose();
            }

            if (string.IsNullOrWhiteSpace(imagePath) || !File.Exists(imagePath))
            {
                return;
            }

            try
            {
                // Image.FromFile keeps the file locked while the image is alive, so the picture is
                // copied into a new Bitmap and the original is disposed at the end of this block,
                // which releases the file.
                using var original = Image.FromFile(imagePath);
                picMenuItem.Image = new Bitmap(original);
            }
            catch
            {
                // A file that exists but cannot be decoded as an image leaves the picture blank
                // without any error shown.
                picMenuItem.Image = null;
            }
        }

        /// <summary>
        /// Opens the item editor for a new record, and on OK inserts the record, stores its
        /// category, reloads the grid and selects the new row.
        /// </summary>
        private void AddMenuItemRecord()
        {
            // Categories are synchronized before the list is read, so the dialog's category
            // choices are up to date.
            _databaseManager.SynchronizeMenuCategories();
            using var form = new frmMenuItemEdit(null, _databaseManager.GetLookupValues("MenuCategory").Select(v => v.ValueText));
            // Cancelling the dialog leaves the database and the grid untouched.
            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            try
            {
                var productId = _databaseManager.AddMenuItem(form.MenuRecord);
                // A category typed in the dialog becomes a reusable MenuCategory lookup value
                // after the item is saved.
                _databaseManager.EnsureLookupValue("MenuCategory", form.MenuRecord.Category);
                LoadMenuItemsFromDatabase();
                // Reloading first restores the previous selection; this call then moves the
                // selection to the Id returned by the insert.
                SelectMenuItemById(productId);
            }
            catch (SqliteException)
            {
                ShowTeachingTip(btnNewMenuItem, "That Item ID / Code is already in use.\r\n\r\nChoose a different code, or leave the code blank and save again.");
            }
        }

        /// <summary>
        /// Edits the selected record in the same dialog. The Id does not change, so the same row is
        /// selected again after the reload.
        /// </summary>
        private void EditSelectedMenuItemRecord()
        {
            var productId = GetSelectedMenuItemId();
            if (productId == null)
            {
                ShowTeachingTip(btnEditMenuItem, "There is no menu item selected to edit.\r\n\r\nUse NEW ITEM to create the first product or service, or select an existing item.");
                return;
            }

            var item = _databaseManager.GetMenuItem(productId.Value);
            if (item == null)
            {
                // The record has disappeared since the grid was filled, so the reload drops the
                // stale row instead of opening the editor.
                LoadMenuItemsFromDatabase();
                return;
            }

            _databaseManager.SynchronizeMenuCategories();
            using var form = new frmMenuItemEdit(item, _databaseManager.GetLookupValues("MenuCategory").Select(v => v.ValueText));
            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            try
            {
                _databaseManager.UpdateMenuItem(form.MenuRecord);
                // As when adding, a category changed to a new name is stored as a lookup value.
                _databaseManager.EnsureLookupValue("MenuCategory", form.MenuRecord.Category);
                LoadMenuItemsFromDatabase();
                SelectMenuItemById(productId.Value);
            }
            catch (SqliteException)
            {
                ShowTeachingTip(btnEditMenuItem, "That Item ID / Code is already in use.\r\n\r\nChoose a different code, or leave the code blank and save again.");
            }
        }

        /// <summary>
        /// Removes the selected record after a Yes/No confirmation whose default button is No.
        /// </summary>
        private void DeleteSelectedMenuItemRecord()
        {
            var productId = GetSelectedMenuItemId();
            if (productId == null)
            {
                ShowTeachingTip(btnDeleteMenuItem, "There is no menu item selected to delete.\r\n\r\nSelect an item first, or use NEW ITEM to create the first record.");
                return;
            }

            var item = _databaseManager.GetMenuItem(productId.Value);
            if (item == null)
            {
                // The record is already gone; the reload removes its stale row.
                LoadMenuItemsFromDatabase();
                return;
            }

            // Button2 (No) is the default, so pressing Enter keeps the item.
            if (MessageBox.Show($"Delete {item.ItemName}?\r\n\r\nThis permanently removes the menu item.\r\nChoose No to keep it.", "Delete Menu Item", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                _databaseManager.DeleteMenuItem(productId.Value);
                // The reload cannot find the deleted Id, so it selects the first remaining row, or
                // clears the detail when the list is now empty.
                LoadMenuItemsFromDatabase();
            }
            catch (SqliteException)
            {
                ShowTeachingTip(btnDeleteMenuItem, "This menu item is already linked to business activity and cannot be deleted safely.\r\n\r\nEdit the item and clear Available for orders instead, so the history remains intact.");
            }
        }

        /// <summary>
        /// Returns the Id stored in the selected row's Tag. It returns null when nothing is
        /// selected or when the Tag is not a long, which covers rows not added by
        /// LoadMenuItemsFromDatabase.
        /// </summary>
        private long? GetSelectedMenuItemId()
        {
            if (dgvMenuItems.SelectedRows.Count <= 0 || dgvMenuItems.SelectedRows[0].Tag is not long productId)
            {
                return null;
            }

            return productId;
        }

        /// <summary>
        /// Selects the row whose Tag equals id and makes it the current cell; if no row matches,
        /// the selection is left unchanged.
        /// </summary>
        private void SelectMenuItemById(long id)
        {
            var row = dgvMenuItems.Rows.Cast<DataGridViewRow>()
                .FirstOrDefault(r => r.Tag is long itemId && itemId == id);
            if (row == null)
            {
                return;
            }

            dgvMenuItems.ClearSelection();
            row.Selected = true;
            // Setting CurrentCell moves the keyboard position to this row and scrolls it into
            // view.
            dgvMenuItems.CurrentCell = row.Cells[0];
        }

        /// <summary>
        /// Rebuilds the whole grid from the database, refreshes the count and summary, and then
        /// restores the previous selection, falling back to the first row.
        /// </summary>
        private void LoadMenuItemsFromDatabase()
        {
            // The selection is captured before Rows.Clear removes it.
            var selected = GetSelectedMenuItemId();

            dgvMenuItems.Rows.Clear();
            var products = _databaseManager.GetMenuItems();

            foreach (var item in products)
            {
                var itemId = string.IsNullOrWhiteSpace(item.ProductCode) ? $"#{item.Id}" : item.ProductCode;
                var rowIndex = dgvMenuItems.Rows.Add(new object[]
                {
                    itemId,
                    item.ItemName,
                    item.Category,
                    item.Price.ToString("C2"),
                    item.IsAvailable ? "Yes" : "No"
                });
                // The Tag keeps the database Id as a long; GetSelectedMenuItemId,
                // SelectMenuItemById and the reselection below all match rows on it.
                dgvMenuItems.Rows[rowIndex].Tag = item.Id;
            }

            lblMenuCount.Text = $"Menu Items: {products.Count}";
            var activeCount = products.Count(i => i.IsAvailable);
            // Blank categories are skipped and names are compared case-insensitively, so
            // "Dessert", "dessert", "Drinks" and " " count as 2.
            var categoryCount = products.Where(i => !string.IsNullOrWhiteSpace(i.Category)).Select(i => i.Category).Distinct(StringComparer.OrdinalIgnoreCase).Count();
            // The word is "category" only for exactly 1 and "categories" otherwise, including 0.
            // For example, 8 items with 6 available and 2 categories give "6 active item(s) • 2
            // categories • 2 hidden item(s)".
            lblMenuSummary.Text = $"{activeCount} active item(s)   •   {categoryCount} categor{(categoryCount == 1 ? "y" : "ies")}   •   {products.Count - activeCount} hidden item(s)";

            // With no rows, Rows[0] below would throw, so the detail panel is blanked instead.
            if (products.Count == 0)
            {
                ClearMenuItemDetail();
                return;
            }

            var selectedRow = selected == null
                ? null
                : dgvMenuItems.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag is long itemId && itemId == selected.Value);
            selectedRow ??= dgvMenuItems.Rows[0];
            dgvMenuItems.ClearSelection();
            selectedRow.Selected = true;
            dgvMenuItems.CurrentCell = selectedRow.Cells[0];
            // Refreshes the detail once more for the final selection after all rows are rebuilt.
            UpdateSelectedMenuItem();
        }

        /// <summary>
        /// Resets the right page to empty captions. The trailing line break keeps the title at the
        /// same two-line height as an item title.
        /// </summary>
        private void ClearMenuItemDetail()
        {
            lblMenuItemTitle.Text = "NO MENU ITEM SELECTED\r\n";
            lblMenuItemDetails.Text = "Item ID:\r\nCategory:\r\nPrice:\r\nAvailable:";
            txtMenuDescription.Text = "";
            LoadMenuItemImage(null);
        }

        /// <summary>
        /// Lays out the notes workspace in the same two-page pattern as the menu page. It wires
        /// note selection and the New, Edit and Delete buttons, and leaves the notes and reports
        /// workspaces hidden.
        /// </summary>
        private void InitializeNotesWorkspace()
        {
            var goldenrod = Color.FromArgb(151, 115, 43);
            var brown = Color.FromArgb(52, 43, 32);

            ConfigureHeading(lblNotesTitle, "NOTES", new Point(28, 17), 18F);
            lblNotesTitle.ForeColor = goldenrod;
            AddNoteControl(pnlLeftPage, lblNotesTitle);

            lblNotesCount.Text = "0 Notes";
            lblNotesCount.AutoSize = true;
            lblNotesCount.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
            lblNotesCount.ForeColor = brown;
            lblNotesCount.Location = new Point(340, 27);
            AddNoteControl(pnlLeftPage, lblNotesCount);

            ConfigureHeading(lblNotesListHeading, "NOTE INDEX", new Point(28, 60), 10F);
            lblNotesListHeading.ForeColor = goldenrod;
            AddNoteControl(pnlLeftPage, lblNotesListHeading);

            ConfigureNotesGrid();
            AddNoteControl(pnlLeftPage, dgvNotes);
            SetBookToolTip(dgvNotes, "Select a note to read it on the right-hand page.\r\nNotes are saved in the Business Book database.");
            // Uses the same navigator position under the grid as the menu page.
            AddRecordNavigator(pnlLeftPage, dgvNotes, new Point(28, 364), _notesControls);

            lblNotesHint.Text = "A free-form notebook for anything worth remembering.";
            lblNotesHint.AutoSize = false;
            lblNotesHint.Size = new Size(370, 45);
            lblNotesHint.Font = new Font("Segoe UI", 8.5F, FontStyle.Italic);
            lblNotesHint.ForeColor = brown;
            lblNotesHint.Location = new Point(30, 405);
            AddNoteControl(pnlLeftPage, lblNotesHint);

            ConfigureHeading(lblNoteTitle, "NO NOTE SELECTED", new Point(28, 17), 12F);
            lblNoteTitle.ForeColor = goldenrod;
            AddNoteControl(pnlRightPage, lblNoteTitle);

            lblNoteMeta.AutoSize = false;
            lblNoteMeta.Size = new Size(350, 45);
            lblNoteMeta.Font = new Font("Segoe UI", 8.5F);
            lblNoteMeta.ForeColor = brown;
            lblNoteMeta.Location = new Point(30, 55);
            AddNoteControl(pnlRightPage, lblNoteMeta);

            ConfigureManageButton(btnManageNoteCategory, new Point(365, 58), "Note categories");
            AddNoteControl(pnlRightPage, btnManageNoteCategory);
            SetBookToolTip(btnManageNoteCategory, "Note categories are user-defined.\r\nType a new category on a note and SAVE it.");
            // This button opens no manager; it only shows a tip, because a note category is
            // created by typing it on a note and saving.
            btnManageNoteCategory.Click += (_, _) => ShowTeachingTip(btnManageNoteCategory, "Add a category from NEW NOTE.\r\nAfter SAVE, it becomes reusable in the Category list.");

            ConfigureHeading(lblNoteBodyHeading, "NOTE", new Point(28, 112), 10F);
            lblNoteBodyHeading.ForeColor = goldenrod;
            AddNoteControl(pnlRightPage, lblNoteBodyHeading);

            lblNoteBody.AutoSize = false;
            lblNoteBody.Size = new Size(365, 175);
            lblNoteBody.Font = new Font("Georgia", 9.5F);
            lblNoteBody.ForeColor = brown;
            lblNoteBody.Location = new Point(30, 140);
            AddNoteControl(pnlRightPage, lblNoteBody);

            ConfigureHeading(lblNoteLinkedHeading, "LINKED TO", new Point(28, 325), 10F);
            lblNoteLinkedHeading.ForeColor = goldenrod;
            AddNoteControl(pnlRightPage, lblNoteLinkedHeading);

            lblNoteLinked.AutoSize = false;
            lblNoteLinked.Size = new Size(365, 45);
            lblNoteLinked.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
            lblNoteLinked.ForeColor = brown;
            lblNoteLinked.Location = new Point(30, 350);
            AddNoteControl(pnlRightPage, lblNoteLinked);
            SetBookToolTip(lblNoteLinked, "A note may optionally point to an existing customer, order, appointment, menu item or expense.");

            ConfigureActionButton(btnNewNote, "NEW NOTE", new Point(28, 420), 88);
            ConfigureActionButton(btnEditNote, "EDIT", new Point(124, 420), 64);
            ConfigureActionButton(btnDeleteNote, "DELETE", new Point(196, 420), 76);
            AddNoteControl(pnlRightPage, btnNewNote);
            AddNoteControl(pnlRightPage, btnEditNote);
            AddNoteControl(pnlRightPage, btnDeleteNote);
            SetBookToolTip(btnNewNote, "Create a new free-form note.\r\nNothing is saved until SAVE is pressed.");
            SetBookToolTip(btnEditNote, "Edit the selected note.");
            SetBookToolTip(btnDeleteNote, "Delete the selected note after confirmation.");

            // As on the menu page, handlers are attached only after the grid and controls are in
            // place.
            dgvNotes.SelectionChanged += (_, _) => UpdateSelectedNote();
            btnNewNote.Click += (_, _) => AddNoteRecord();
            btnEditNote.Click += (_, _) => EditSelectedNoteRecord();
            btnDeleteNote.Click += (_, _) => DeleteSelectedNoteRecord();

            SetNotesWorkspaceVisible(false);
            SetReportsWorkspaceVisible(false);
        }
    }
}
