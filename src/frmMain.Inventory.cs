/*
 * Builds and drives the inventory page of the main form: it lays out the left-page stock grid and
 * totals and the right-page detail panel, then wires grid selection and the New Item, Edit and
 * Delete buttons to the handlers below. Data always flows from the database into the grid, with
 * each row's Tag holding the item Id. Every change is saved to the database first, then the whole
 * grid is reloaded and the changed row reselected. Selecting a row re-reads that item's full
 * record to fill the detail labels and picture box, which holds an image copied from disk and
 * disposed whenever it is replaced or cleared.
 */
using BusinessBook.Models;
using Microsoft.Data.Sqlite;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BusinessBook;

public partial class frmMain
{
    /// <summary>
    /// Must run before any inventory data is loaded, because it creates the grid columns that
    /// LoadInventoryItemsFromDatabase fills by position and attaches the handlers that keep the
    /// detail panel in step with the selection.
    /// </summary>
    private void InitializeInventoryWorkspace()
    {
        // Blue is used for headings and brown for body text throughout the page.
        var inkBlue = Color.FromArgb(67, 91, 125);
        var inkBrown = Color.FromArgb(52, 43, 32);

        // Page map: the left panel hosts the "INVENTORY" heading, the
        // stock/supply grid, its navigation buttons and the stock summary
        // totals. The right panel hosts the image/detail/stock-level/notes
        // read-only fields and the New Item/Edit/Delete toolbar for the
        // selected stock record.
        ConfigureHeading(lblInventoryTitle, "INVENTORY", new Point(28, 17), 18F);
        lblInventoryTitle.ForeColor = inkBlue;
        AddInventoryControl(pnlLeftPage, lblInventoryTitle);

        lblInventoryCount.Text = "Items: 0";
        lblInventoryCount.AutoSize = true;
        lblInventoryCount.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
        lblInventoryCount.ForeColor = inkBrown;
        lblInventoryCount.Location = new Point(338, 27);
        AddInventoryControl(pnlLeftPage, lblInventoryCount);

        ConfigureHeading(lblInventoryListHeading, "STOCK / SUPPLY INVENTORY", new Point(28, 60), 10F);
        lblInventoryListHeading.ForeColor = inkBlue;
        AddInventoryControl(pnlLeftPage, lblInventoryListHeading);

        ConfigureInventoryGrid();
        AddInventoryControl(pnlLeftPage, dgvInventory);
        SetBookToolTip(
            dgvInventory,
            "Ingredients, packaging, and supplies entered by the business.\r\n" +
            "Select an item to see its stock level and storage details.");
        AddRecordNavigator(pnlLeftPage, dgvInventory, new Point(28, 364), _inventoryControls);

        ConfigureHeading(lblInventorySummaryHeading, "INVENTORY SUMMARY", new Point(28, 402), 10F);
        lblInventorySummaryHeading.ForeColor = inkBlue;
        AddInventoryControl(pnlLeftPage, lblInventorySummaryHeading);

        lblInventorySummary.Text = "0 items   •   0 low stock   •   0 out of stock";
        lblInventorySummary.AutoSize = false;
        lblInventorySummary.Size = new Size(370, 32);
        lblInventorySummary.Font = new Font("Segoe UI", 8.5F);
        lblInventorySummary.ForeColor = inkBrown;
        lblInventorySummary.Location = new Point(30, 426);
        AddInventoryControl(pnlLeftPage, lblInventorySummary);

        // AutoSize is off and the label is 44 pixels tall so that the two-line title written by
        // UpdateSelectedInventoryItem (display code, then upper-cased name) wraps inside a fixed
        // box instead of growing over the image below.
        ConfigureHeading(lblInventoryItemTitle, "NO INVENTORY ITEM SELECTED", new Point(28, 12), 12F);
        lblInventoryItemTitle.ForeColor = inkBlue;
        lblInventoryItemTitle.AutoSize = false;
        lblInventoryItemTitle.Size = new Size(382, 44);
        AddInventoryControl(pnlRightPage, lblInventoryItemTitle);

        picInventoryItem.Location = new Point(28, 62);
        picInventoryItem.Size = new Size(138, 118);
        picInventoryItem.SizeMode = PictureBoxSizeMode.Zoom;
        picInventoryItem.BorderStyle = BorderStyle.FixedSingle;
        picInventoryItem.BackColor = Color.FromArgb(246, 238, 215);
        picInventoryItem.Image = null;
        AddInventoryControl(pnlRightPage, picInventoryItem);
        SetBookToolTip(
            picInventoryItem,
            "Optional image for the selected ingredient, packaging item, or supply.");

        ConfigureHeading(lblInventoryDetailsHeading, "STOCK DETAILS", new Point(184, 62), 10F);
        lblInventoryDetailsHeading.ForeColor = inkBlue;
        AddInventoryControl(pnlRightPage, lblInventoryDetailsHeading);

        lblInventoryDetails.AutoSize = false;
        lblInventoryDetails.Size = new Size(205, 118);
        lblInventoryDetails.Font = new Font("Segoe UI", 8.5F);
        lblInventoryDetails.ForeColor = inkBrown;
        lblInventoryDetails.Location = new Point(186, 88);
        AddInventoryControl(pnlRightPage, lblInventoryDetails);
        ConfigureManageButton(
            btnManageInventoryCategory,
            new Point(365, 86),
            "Manage inventory categories");
        AddInventoryControl(pnlRightPage, btnManageInventoryCategory);
        SetBookToolTip(
            btnManageInventoryCategory,
            "Inventory categories are created by the business.\r\n" +
            "A typed category becomes reusable after the item is saved.");

        ConfigureHeading(lblInventoryStockHeading, "STOCK LEVEL", new Point(28, 210), 10F);
        lblInventoryStockHeading.ForeColor = inkBlue;
        AddInventoryControl(pnlRightPage, lblInventoryStockHeading);

        lblInventoryStock.AutoSize = false;
        lblInventoryStock.Size = new Size(365, 72);
        lblInventoryStock.Font = new Font("Segoe UI", 9F);
        lblInventoryStock.ForeColor = inkBrown;
        lblInventoryStock.Location = new Point(30, 236);
        AddInventoryControl(pnlRightPage, lblInventoryStock);
        SetBookToolTip(
            lblInventoryStock,
            "LOW STOCK is calculated automatically when Quantity on Hand reaches the user-entered Reorder Level.");

        ConfigureHeading(lblInventoryNotesHeading, "NOTES", new Point(28, 310), 10F);
        lblInventoryNotesHeading.ForeColor = inkBlue;
        AddInventoryControl(pnlRightPage, lblInventoryNotesHeading);

        lblInventoryNotes.AutoSize = false;
        lblInventoryNotes.Size = new Size(365, 76);
        lblInventoryNotes.Font = new Font("Segoe UI", 8.5F, FontStyle.Italic);
        lblInventoryNotes.ForeColor = inkBrown;
        lblInventoryNotes.Location = new Point(30, 336);
        AddInventoryControl(pnlRightPage, lblInventoryNotes);

        ConfigureActionButton(btnNewInventoryItem, "NEW ITEM", new Point(28, 420), 86);
        ConfigureActionButton(btnEditInventoryItem, "EDIT", new Point(120, 420), 64);
        ConfigureActionButton(btnDeleteInventoryItem, "DELETE", new Point(192, 420), 76);
        AddInventoryControl(pnlRightPage, btnNewInventoryItem);
        AddInventoryControl(pnlRightPage, btnEditInventoryItem);
        AddInventoryControl(pnlRightPage, btnDeleteInventoryItem);
        SetBookToolTip(
            btnNewInventoryItem,
            "Add an ingredient, packaging item, or business supply.\r\n" +
            "Nothing is saved until SAVE is pressed.");
        SetBookToolTip(
            btnEditInventoryItem,
            "Edit the selected stock item, quantity, reorder level, image, or notes.");
        SetBookToolTip(
            btnDeleteInventoryItem,
            "Delete the selected inventory item after confirmation.");

        // Handlers are attached only after every control is configured, so no selection event can
        // reach UpdateSelectedInventoryItem before the detail labels exist.
        dgvInventory.SelectionChanged += (_, _) => UpdateSelectedInventoryItem();
        btnNewInventoryItem.Click += (_, _) => AddInventoryItemRecord();
        btnEditInventoryItem.Click += (_, _) => EditSelectedInventoryItemRecord();
        btnDeleteInventoryItem.Click += (_, _) => DeleteSelectedInventoryItemRecord();
        // The inventory page and the expenses, notes and reports pages all start hidden.
        SetInventoryWorkspaceVisible(false);
        SetExpensesWorkspaceVisible(false);
        SetNotesWorkspaceVisible(false);
        SetReportsWorkspaceVisible(false);
    }

    // Column proportions: a compact key, a generous name, category,
    // quantity, unit, and a short status at the end.
    private void ConfigureInventoryGrid()
    {
        dgvInventory.Location = new Point(28, 88);
        dgvInventory.Size = new Size(374, 270);
        dgvInventory.BackgroundColor = Color.FromArgb(252, 247, 231);
        dgvInventory.BorderStyle = BorderStyle.FixedSingle;
        dgvInventory.AllowUserToAddRows = false;
        dgvInventory.AllowUserToDeleteRows = false;
        dgvInventory.AllowUserToResizeRows = false;
        dgvInventory.ReadOnly = true;
        dgvInventory.MultiSelect = false;
        dgvInventory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvInventory.RowHeadersVisible = false;
        dgvInventory.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvInventory.ColumnHeadersHeight = 26;
        dgvInventory.RowTemplate.Height = 30;
        dgvInventory.EnableHeadersVisualStyles = false;
        dgvInventory.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(235, 224, 194);
        dgvInventory.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(52, 43, 32);
        dgvInventory.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        dgvInventory.DefaultCellStyle.Font = new Font("Segoe UI", 8F);
        dgvInventory.DefaultCellStyle.BackColor = Color.FromArgb(252, 247, 231);
        dgvInventory.DefaultCellStyle.SelectionBackColor = Color.FromArgb(198, 208, 224);
        dgvInventory.DefaultCellStyle.SelectionForeColor = Color.FromArgb(45, 37, 28);
        // Clearing first keeps a repeated call from adding a second set of the six columns.
        dgvInventory.Columns.Clear();
        dgvInventory.Columns.Add("StockId", "ID");
        dgvInventory.Columns.Add("StockName", "Item");
        dgvInventory.Columns.Add("StockCategory", "Category");
        dgvInventory.Columns.Add("StockQty", "Qty");
        dgvInventory.Columns.Add("StockUnit", "Unit");
        dgvInventory.Columns.Add("StockState", "Status");
        dgvInventory.Columns[0].FillWeight = 62F;
        dgvInventory.Columns[1].FillWeight = 125F;
        dgvInventory.Columns[2].FillWeight = 78F;
        dgvInventory.Columns[3].FillWeight = 46F;
        dgvInventory.Columns[4].FillWeight = 50F;
        dgvInventory.Columns[5].FillWeight = 64F;
        dgvInventory.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
    }

    // Reloads the grid from the database, keeping the previously selected
    // row by item Id.
    private void LoadInventoryItemsFromDatabase()
    {
        // The selected Id has to be read before Rows.Clear, because clearing the rows also drops
        // the selection it comes from.
        var selected = GetSelectedInventoryItemId();
        dgvInventory.Rows.Clear();

        var items = _databaseManager.GetInventoryItems();
        foreach (var item in items)
        {
            // A blank or whitespace ItemCode falls back to the database Id, so an item with Id 42
            // and no code shows as "#42".
            var key = string.IsNullOrWhiteSpace(item.ItemCode) ? $"#{item.Id}" : item.ItemCode;
            int rowIndex = dgvInventory.Rows.Add(
                key,
                item.ItemName,
                item.Category,
                item.QuantityOnHand.ToString("0.##"),
                item.Unit,
                item.StockStatus);
            // The Id in the Tag, not the visible key, is what GetSelectedInventoryItemId and
            // SelectInventoryItemById match on, since the key cell may hold either a code or a
            // "#Id" string.
            dgvInventory.Rows[rowIndex].Tag = item.Id;
        }

        // Statuses are matched as exact strings, so any other StockStatus value counts toward the
        // item total but toward neither tally. For 5 items with 2 "Low stock" and 1 "Out of
        // stock", the summary reads "5 item(s) • 2 low stock • 1 out of stock".
        int lowStockCount = items.Count(i => i.StockStatus == "Low stock");
        int outStockCount = items.Count(i => i.StockStatus == "Out of stock");
        lblInventoryCount.Text = $"Items: {items.Count}";
        lblInventorySummary.Text =
            $"{items.Count} item(s)   •   {lowStockCount} low stock   •   {outStockCount} out of stock";

        // An empty list must return here, because the fallback below reads Rows[0].
        if (items.Count == 0)
        {
            ClearInventoryDetail();
            return;
        }

        // If nothing was selected before, or the previously selected item no longer exists, for
        // example after a delete, selection falls back to the first row.
        var preferredRow = selected is not null
            ? dgvInventory.Rows.Cast<DataGridViewRow>()
                .FirstOrDefault(r => r.Tag is long id && id == selected.Value)
            : null;
        preferredRow ??= dgvInventory.Rows[0];
        // Clearing first keeps a single selected row, which the Id lookup reads as
        // SelectedRows[0]. Setting CurrentCell also moves the grid's focus cell onto that row.
        dgvInventory.ClearSelection();
        preferredRow.Selected = true;
        dgvInventory.CurrentCell = preferredRow.Cells[0];
        // Called explicitly so the detail panel is refreshed with newly saved values even when the
        // same row ends up selected and the selection may not visibly change.
        UpdateSelectedInventoryItem();
    }

    // Pulls the full record for the selected grid row into the right panel's
    // detail fields and loads the optional image.
    private void UpdateSelectedInventoryItem()
    {
        var itemId = GetSelectedInventoryItemId();
        if (itemId is null)
        {
            ClearInventoryDetail();
            return;
        }

        // The full record is re-read from the database because the grid holds no reorder level,
        // storage location, notes or image path. A null result means the row's item is no longer
        // stored.
        var item = _databaseManager.GetInventoryItem(itemId.Value);
        if (item is null)
        {
            ClearInventoryDetail();
            return;
        }

        var displayId = string.IsNullOrWhiteSpace(item.ItemCode) ? $"#{item.Id}" : item.ItemCode;
        // The same fallback as the grid key applies, so the title is the code or "#Id", a line
        // break, then the upper-cased name.
        lblInventoryItemTitle.Text = displayId + "\r\n" + item.ItemName.ToUpperInvariant();
        lblInventoryDetails.Text =
            $"Category:       {item.Category}\r\n" +
            $"On Hand:        {item.QuantityOnHand:0.##} {item.Unit}\r\n" +
            $"Reorder Level:  {item.ReorderLevel:0.##} {item.Unit}\r\n" +
            $"Storage:        {item.StorageLocation}\r\n" +
            $"Status:         {item.StockStatus}";
        lblInventoryStock.Text =
            $"Quantity on hand:  {item.QuantityOnHand:0.##} {item.Unit}\r\n" +
            $"Reorder at:        {item.ReorderLevel:0.##} {item.Unit}\r\n" +
            $"Current status:    {item.StockStatus}";
        lblInventoryNotes.Text = item.Notes;
        LoadInventoryImage(item.ImagePath);
    }

    // Builds the right-page default when no inventory item is selected.
    private void ClearInventoryDetail()
    {
        lblInventoryItemTitle.Text = "NO INVENTORY ITEM SELECTED";
        lblInventoryDetails.Text = "Category:\r\nOn Hand:\r\nReorder Level:\r\nStorage:\r\nStatus:";
        // Also shown when a selected row's record can no longer be found, not only when the list
        // is empty.
        lblInventoryStock.Text = "Your inventory is blank.";
        lblInventoryNotes.Text = string.Empty;
        // The image is detached from the picture box before it is disposed, so the control never
        // holds a disposed image.
        if (picInventoryItem.Image is not null)
        {
            var previous = picInventoryItem.Image;
            picInventoryItem.Image = null;
            previous.Dispose();
        }
    }

    // Inventory images are optional; a missing or unreadable file leaves
    // the picture box empty.
    private void LoadInventoryImage(string? path)
    {
        // The old bitmap is released on every selection change, so switching rows does not build
        // up undisposed images.
        if (picInventoryItem.Image is not null)
        {
            var previous = picInventoryItem.Image;
            picInventoryItem.Image = null;
            previous.Dispose();
        }

        // A blank path or a file that no longer exists leaves the picture box empty, just as a
        // never-set image does.
        if (string.IsNullOrWhiteSpace(path) || !System.IO.File.Exists(path))
        {
            return;
        }

        // Image.FromFile keeps the file open while the image lives. Copying into a new Bitmap and
        // disposing the source through the using declaration leaves a copy with no link to the
        // file.
        try
        {
            // Copy into a new Bitmap so the file handle is released.
            using var source = System.Drawing.Image.FromFile(path);
            picInventoryItem.Image = new Bitmap(source);
        }
        catch
        {
            // Any failure to read or decode the file is swallowed and the picture box stays empty.
            picInventoryItem.Image = null;
        }
    }

    private void AddInventoryItemRecord()
    {
        // Passing null opens the edit form for a new record, and the using declaration disposes
        // the form after the dialog closes.
        using var form = CreateInventoryEditForm(null);
        // Anything other than OK, including closing the window, discards the entry without
        // touching the database.
        if (form.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        try
        {
            // The Id returned by the insert is kept so the reloaded grid can reselect the new row.
            long itemId = _databaseManager.AddInventoryItem(form.InventoryRecord);
            // Lookup values are written only after the item itself is stored, so categories, units
            // or locations typed into the form become choices in later forms.
            PersistInventoryLookups(form.InventoryRecord);
            LoadInventoryItemsFromDatabase();
            SelectInventoryItemById(itemId);
        }
        catch (SqliteException)
        {
            ShowTeachingTip(
                btnNewInventoryItem,
                "That inventory Item ID / Code is already in use.\r\n\r\n" +
                "Choose a different code, or leave it blank and save again.");
        }
    }
    private void EditSelectedInventoryItemRecord()
    {
        var itemId = GetSelectedInventoryItemId();
        if (itemId is null)
        {
            ShowTeachingTip(
                btnEditInventoryItem,
                "There is no inventory item selected to edit.\r\n\r\n" +
                "Use NEW ITEM to create the first ingredient or supply, or select an existing item.");
            return;
        }

        // The item is fetched again rather than taken from the grid, because it may have been
        // removed since the grid was loaded. In that case the grid is simply reloaded, with no
        // message.
        var item = _databaseManager.GetInventoryItem(itemId.Value);
        if (item is null)
        {
            LoadInventoryItemsFromDatabase();
            return;
        }

        using var form = CreateInventoryEditForm(item);
        if (form.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        try
        {
            // The form's InventoryRecord is what gets saved. The Id kept from the selection is
            // used afterwards to reselect the row once the grid is rebuilt.
            _databaseManager.UpdateInventoryItem(form.InventoryRecord);
            PersistInventoryLookups(form.InventoryRecord);
            LoadInventoryItemsFromDatabase();
            SelectInventoryItemById(itemId.Value);
        }
        catch (SqliteException)
        {
            ShowTeachingTip(
                btnEditInventoryItem,
                "That inventory Item ID / Code is already in use.\r\n\r\n" +
                "Choose a different code, or leave it blank and save again.");
        }
    }
    private void DeleteSelectedInventoryItemRecord()
    {
        var itemId = GetSelectedInventoryItemId();
        if (itemId is null)
        {
            ShowTeachingTip(
                btnDeleteInventoryItem,
                "There is no inventory item selected to delete.\r\n\r\n" +
                "Select an item first, or use NEW ITEM to create the first record.");
            return;
        }

        var item = _databaseManager.GetInventoryItem(itemId.Value);
        if (item is null)
        {
            LoadInventoryItemsFromDatabase();
            return;
        }

        // Button2 (No) is the default, so pressing Enter on the prompt keeps the item.
        var answer = MessageBox.Show(
            $"Delete {item.ItemName}?\r\n\r\nThis permanently removes the inventory item.\r\n" +
            "Choose No to keep it.",
            "Delete Inventory Item",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Warning,
            MessageBoxDefaultButton.Button2);
        if (answer != DialogResult.Yes)
        {
            return;
        }

        try
        {
            _databaseManager.DeleteInventoryItem(itemId.Value);
            // No reselection follows, so the reload falls back to the first row because the
            // deleted Id no longer matches any row.
            LoadInventoryItemsFromDatabase();
        }
        catch (SqliteException)
        {
            ShowTeachingTip(
                btnDeleteInventoryItem,
                "This inventory item is already linked to a menu recipe and cannot be deleted safely.\r\n\r\n" +
                "Keep the item so the business history remains intact.");
        }
    }

    private frmInventoryItemEdit CreateInventoryEditForm(InventoryItem? item)
    {
        // The form receives the stored values of the three inventory lookup groups that
        // PersistInventoryLookups writes to, plus only the menu items marked IsAvailable.
        return new frmInventoryItemEdit(
            item,
            _databaseManager.GetLookupValues("InventoryCategory").Select(v => v.ValueText),
            _databaseManager.GetLookupValues("InventoryUnit").Select(v => v.ValueText),
            _databaseManager.GetLookupValues("InventoryLocation").Select(v => v.ValueText),
            _databaseManager.GetMenuItems().Where(m => m.IsAvailable));
    }

    private void PersistInventoryLookups(InventoryItem item)
    {
        // Each of the saved record's category, unit and storage location goes to EnsureLookupValue
        // under its own group name, and the group names must match the ones
        // CreateInventoryEditForm reads.
        _databaseManager.EnsureLookupValue("InventoryCategory", item.Category);
        _databaseManager.EnsureLookupValue("InventoryUnit", item.Unit);
        _databaseManager.EnsureLookupValue("InventoryLocation", item.StorageLocation);
    }

    // Returns the Id tagged on the selected grid row, if any.
    private long? GetSelectedInventoryItemId()
    {
        // Only a row whose Tag holds a boxed long yields an Id. With MultiSelect off there is at
        // most one selected row.
        if (dgvInventory.SelectedRows.Count > 0 &&
            dgvInventory.SelectedRows[0].Tag is long itemId)
        {
            return itemId;
        }

        return null;
    }

    // Finds a grid row tagged with the target Id and moves the DataGridView
    // selection onto it after a save.
    private void SelectInventoryItemById(long id)
    {
        // If no row carries the Id, the selection set by the reload is left unchanged. Otherwise,
        // setting the selection raises SelectionChanged, whose handler refreshes the detail panel.
        var targetRow = dgvInventory.Rows.Cast<DataGridViewRow>()
            .FirstOrDefault(r => r.Tag is long rowId && rowId == id);
        if (targetRow is null)
        {
            return;
        }

        dgvInventory.ClearSelection();
        targetRow.Selected = true;
        dgvInventory.CurrentCell = targetRow.Cells[0];
    }
}
