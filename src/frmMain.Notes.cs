/*
 * Runs the notes page: a read-only grid lists every note from the database, each row's Tag holds
 * the note's id, and the selected id drives the detail labels through a fresh GetNote lookup. Add,
 * edit and delete each go through a dialog or confirmation, write to _databaseManager, and then
 * call LoadNotesFromDatabase. That reload restores the selection by id, or falls back to the first
 * row. Controls registered through AddNoteControl are shown and hidden together by
 * SetNotesWorkspaceVisible.
 */
using System.Data;
using BusinessBook.Models;

namespace BusinessBook;

public partial class frmMain
{
    // Notes workspace. Notes are independent records and may optionally be
    // linked to a Customer, Order, Appointment, Menu Item or Expense.
    private void ConfigureNotesGrid()
    {
        // Fixed coordinates place the grid on the left page. With MultiSelect off and full-row
        // selection, SelectedRows holds at most one row, which GetSelectedNoteId relies on.
        dgvNotes.Location = new Point(28, 88);
        dgvNotes.Size = new Size(374, 270);
        dgvNotes.BackgroundColor = Color.FromArgb(252, 247, 231);
        dgvNotes.BorderStyle = BorderStyle.FixedSingle;
        dgvNotes.AllowUserToAddRows = false;
        dgvNotes.AllowUserToDeleteRows = false;
        dgvNotes.AllowUserToResizeRows = false;
        dgvNotes.ReadOnly = true;
        dgvNotes.MultiSelect = false;
        dgvNotes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvNotes.RowHeadersVisible = false;
        dgvNotes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvNotes.ColumnHeadersHeight = 26;
        dgvNotes.RowTemplate.Height = 34;
        dgvNotes.EnableHeadersVisualStyles = false;
        dgvNotes.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(235, 224, 194);
        dgvNotes.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(52, 43, 32);
        dgvNotes.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        dgvNotes.DefaultCellStyle.Font = new Font("Segoe UI", 8F);
        dgvNotes.DefaultCellStyle.BackColor = Color.FromArgb(252, 247, 231);
        dgvNotes.DefaultCellStyle.SelectionBackColor = Color.FromArgb(235, 218, 174);
        dgvNotes.DefaultCellStyle.SelectionForeColor = Color.FromArgb(45, 37, 28);

        // Clearing first lets the method run again without duplicating columns. The column order
        // matches the three values passed to Rows.Add in LoadNotesFromDatabase.
        dgvNotes.Columns.Clear();
        dgvNotes.Columns.Add("NoteDate", "Date");
        dgvNotes.Columns.Add("NoteTitle", "Title / Subject");
        dgvNotes.Columns.Add("NoteCategory", "Category");
        // In Fill mode the weights split the width proportionally: 65 + 180 + 85 = 330, so the
        // title column gets 180/330, about 55%.
        dgvNotes.Columns[0].FillWeight = 65F;
        dgvNotes.Columns[1].FillWeight = 180F;
        dgvNotes.Columns[2].FillWeight = 85F;
    }

    private void LoadNotesFromDatabase(long? selectId = null)
    {
        // The current selection must be read before Rows.Clear wipes it. An explicit selectId wins
        // over it.
        long? previous = selectId ?? GetSelectedNoteId();
        dgvNotes.Rows.Clear();
        List<NoteRecord> notes = _databaseManager.GetNotes();
        foreach (NoteRecord note in notes)
        {
            // The date shows month and day only, for example "Mar 5". The Tag keeps the note id as
            // a long for GetSelectedNoteId to read back.
            int rowIndex = dgvNotes.Rows.Add(note.NoteDate.ToString("MMM d"), note.Title, note.Category);
            dgvNotes.Rows[rowIndex].Tag = note.Id;
        }

        // Pluralises the count: 1 gives "1 Note", while 0 or 2 give "0 Notes" or "2 Notes".
        lblNotesCount.Text = $"{notes.Count} Note{(notes.Count == 1 ? string.Empty : "s")}";
        if (notes.Count == 0)
        {
            ClearNoteDetail();
            return;
        }

        // If the remembered id is no longer among the rows, for example after a delete, the first
        // row is selected instead.
        DataGridViewRow? row = previous.HasValue
            ? dgvNotes.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag is long id && id == previous.Value)
            : null;
        row ??= dgvNotes.Rows[0];
        dgvNotes.ClearSelection();
        row.Selected = true;
        dgvNotes.CurrentCell = row.Cells[0];
        // Refreshes the detail labels directly from the row selected just above.
        UpdateSelectedNote();
    }

    private void UpdateSelectedNote()
    {
        // Details are re-read from the database by id rather than from the grid cells. An empty
        // selection or a missing record blanks the panel.
        long? id = GetSelectedNoteId();
        if (!id.HasValue)
        {
            ClearNoteDetail();
            return;
        }
        NoteRecord? note = _databaseManager.GetNote(id.Value);
        if (note == null)
        {
            ClearNoteDetail();
            return;
        }
        lblNoteTitle.Text = note.Title.ToUpperInvariant();
        // The Modified line is appended only when DateModified has a value. "g" and "d" are the
        // culture's general and short date formats.
        string modified = note.DateModified.HasValue ? $"\r\nModified: {note.DateModified.Value:g}" : string.Empty;
        string category = string.IsNullOrWhiteSpace(note.Category) ? "—" : note.Category;
        lblNoteMeta.Text = $"Note date: {note.NoteDate:d}     Category: {category}\r\nCreated: {note.DateCreated:g}{modified}";
        lblNoteBody.Text = string.IsNullOrWhiteSpace(note.NoteText) ? "(No note text)" : note.NoteText;
        lblNoteLinked.Text = ResolveNoteLinkDisplay(note);
    }

    /// <summary>
    /// A link needs both a type string and an id. Each call looks the target up again, so a deleted
    /// target shows a "no longer exists" message instead of failing. An unrecognised type falls
    /// back to "type #id".
    /// </summary>
    private string ResolveNoteLinkDisplay(NoteRecord note)
    {
        if (string.IsNullOrWhiteSpace(note.LinkedEntityType) || !note.LinkedEntityId.HasValue)
            return "No linked record";

        // For an expense with a blank ExpenseCode, the display uses "#" plus the expense's own Id.
        long id = note.LinkedEntityId.Value;
        return note.LinkedEntityType switch
        {
            "Customer" => _databaseManager.GetCustomer(id) is { } customer ? "Customer: " + customer.FullName : "Linked customer no longer exists",
            "Order" => _databaseManager.GetOrder(id) is { } order ? $"Order: {order.OrderCode}  •  {order.CustomerName}" : "Linked order no longer exists",
            "Appointment" => _databaseManager.GetAppointment(id) is { } appointment ? $"Appointment: {appointment.AppointmentDateTime:g}  •  {appointment.Subject}" : "Linked appointment no longer exists",
            "Menu Item" => _databaseManager.GetMenuItem(id) is { } item ? "Menu Item: " + item.ItemName : "Linked menu item no longer exists",
            "Expense" => _databaseManager.GetExpense(id) is { } expense ? "Expense: " + (string.IsNullOrWhiteSpace(expense.ExpenseCode) ? $"#{expense.Id}" : expense.ExpenseCode) + "  •  " + expense.Vendor : "Linked expense no longer exists",
            _ => $"{note.LinkedEntityType} #{id}"
        };
    }

    private void AddNoteRecord()
    {
        // Passing null to the dialog opens it for a new note. AddNote returns the new id, which
        // the reload then selects.
        using var form = new frmNoteEdit(_databaseManager, null);
        if (form.ShowDialog(this) != DialogResult.OK)
            return;
        long id = _databaseManager.AddNote(form.Note);
        // A non-blank category is recorded in the "NoteCategory" lookup only after the note itself
        // has been saved.
        if (!string.IsNullOrWhiteSpace(form.Note.Category))
            _databaseManager.EnsureLookupValue("NoteCategory", form.Note.Category);
        LoadNotesFromDatabase(id);
    }

    private void EditSelectedNoteRecord()
    {
        long? id = GetSelectedNoteId();
        if (!id.HasValue)
        {
            ShowTeachingTip(btnEditNote, "Select a note first, then choose EDIT.");
            return;
        }
        NoteRecord? existing = _databaseManager.GetNote(id.Value);
        // If the note disappeared between selection and edit, the grid is simply reloaded.
        if (existing == null)
        {
            LoadNotesFromDatabase();
            return;
        }
        using var form = new frmNoteEdit(_databaseManager, existing);
        if (form.ShowDialog(this) != DialogResult.OK)
            return;
        _databaseManager.UpdateNote(form.Note);
        if (!string.IsNullOrWhiteSpace(form.Note.Category))
            _databaseManager.EnsureLookupValue("NoteCategory", form.Note.Category);
        LoadNotesFromDatabase(id.Value);
    }

    private void DeleteSelectedNoteRecord()
    {
        long? id = GetSelectedNoteId();
        if (!id.HasValue)
        {
            ShowTeachingTip(btnDeleteNote, "Select a note before DELETE.");
            return;
        }
        // Button2 makes No the default, so pressing Enter keeps the note.
        var result = MessageBox.Show(
            "Delete the selected note?\r\n\r\nChoose No to keep it.",
            "Delete Note",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Warning,
            MessageBoxDefaultButton.Button2);
        if (result != DialogResult.Yes)
            return;
        _databaseManager.DeleteNote(id.Value);
        // No id is passed here, and the remembered selection is the deleted note, so the first
        // remaining row gets selected.
        LoadNotesFromDatabase();
    }

    private long? GetSelectedNoteId()
    {
        if (dgvNotes.SelectedRows.Count == 0 || dgvNotes.SelectedRows[0].Tag == null)
            return null;
        return Convert.ToInt64(dgvNotes.SelectedRows[0].Tag);
    }

    private void ClearNoteDetail()
    {
        lblNoteTitle.Text = "NO NOTE SELECTED";
        lblNoteMeta.Text = string.Empty;
        lblNoteBody.Text = "Your notes page is blank.";
        lblNoteLinked.Text = string.Empty;
    }

    /// <summary>
    /// Registering the control in _notesControls lets SetNotesWorkspaceVisible toggle it.
    /// BringToFront stacks it above controls added to the page earlier.
    /// </summary>
    private void AddNoteControl(Control parent, Control control)
    {
        parent.Controls.Add(control);
        _notesControls.Add(control);
        control.BringToFront();
    }

    private void SetNotesWorkspaceVisible(bool visible)
    {
        foreach (Control control in _notesControls)
        {
            control.Visible = visible;
            if (visible)
                control.BringToFront();
        }
        // Page numbers and browse buttons are raised after the notes controls so they stay on top
        // of them.
        if (visible)
        {
            lblLeftPageNumber.BringToFront();
            lblRightPageNumber.BringToFront();
            btnBrowsePrevious.BringToFront();
            btnBrowseNext.BringToFront();
        }
    }
}
