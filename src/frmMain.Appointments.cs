/*
 * Builds and runs the appointments and to-do workspace of the main form: two read-only grids on
 * the left and right pages, each with its own New, Edit and Delete buttons.
 * LoadAppointmentsFromDatabase rebuilds both grids from _databaseManager, stores each record id in
 * its row Tag, and shades rows by due date. Every button handler follows the same path: read the
 * selected id from the row Tag, open an edit dialog or confirm a delete, write through
 * _databaseManager, save any new choice-list values, then reload and reselect. The grids are never
 * edited in place; each change is followed by a full reload.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BusinessBook.Data;

namespace BusinessBook
{
    public partial class frmMain : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel pnlCover;
        private PictureBox picCoverLogo;
        private Button btnOpenBook;
        private Label lblBookTitle;
        private Panel pnlBook;
        private Panel pnlLeftPage;
        private Panel pnlRightPage;
        private Button btnTabHome;
        private Button btnTabReports;
        private Button btnTabNotes;
        private Button btnTabExpenses;
        private Button btnTabInventory;
        private Button btnTabMenu;
        private Button btnTabCustomers;
        private Button btnTabOrders;
        private Button btnTabAppointments;
        private Label lblHomeTitle;
        private Label lblHomeDate;
        private Label lblTodayHeading;
        private Label lblAppointmentsHeading;
        private Label lblTodayOrders;
        private Label lblPrepare;
        private Label lblNextAppointment;
        private Label lblCompletedToday;
        private Label lblAwaitingPayment;
        private Label lblFollowingAppointment;
        private Label lblMonthOrders;
        private Label lblPendingPayments;
        private Label lblOpenOrders;
        private Label lblSnapshotTitle;
        private Label lblUpcomingHeading;
        private Label lblMonthSales;
        private Label lblUpcomingOrder1;
        private Label lblUpcomingOrder2;
        private Button btnCloseBook;

        /// <summary>
        /// Lays out the workspace across both pages and wires the button handlers. Every control
        /// goes through AddAppointmentControl, so _appointmentControls holds all of them. The final
        /// SetAppointmentsWorkspaceVisible(false) call then hides the whole workspace until its tab
        /// is shown.
        /// </summary>
        private void InitializeAppointmentsWorkspace()
        {
            var appointmentsGreen = Color.FromArgb(42, 91, 47);
            var ink = Color.FromArgb(52, 43, 32);
            // The title fills the top row of the left page, so the count opens the right page's
            // top row. The title's & is shown as it is, not taken as a mnemonic.
            ConfigureHeading(lblAppointmentsTitle, "APPOINTMENTS & TO-DO",
                new Point(28, 17), 18f);
            lblAppointmentsTitle.UseMnemonic = false;
            lblAppointmentsTitle.ForeColor = appointmentsGreen;
            AddAppointmentControl(pnlLeftPage, lblAppointmentsTitle);

            // Placeholder text only; LoadAppointmentsFromDatabase overwrites it with the real row
            // counts.
            lblAppointmentsCount.Text = "Appointments: 0   To-Do: 0";
            lblAppointmentsCount.AutoSize = true;
            lblAppointmentsCount.Font = new Font("Segoe UI", 8.5f,
                FontStyle.Bold);
            lblAppointmentsCount.ForeColor = ink;
            lblAppointmentsCount.Location = new Point(28, 27);
            AddAppointmentControl(pnlRightPage, lblAppointmentsCount);

            ConfigureHeading(lblAppointmentsUpcomingHeading,
                "UPCOMING APPOINTMENTS", new Point(28, 60), 10f);
            lblAppointmentsUpcomingHeading.ForeColor = appointmentsGreen;
            AddAppointmentControl(pnlLeftPage, lblAppointmentsUpcomingHeading);
            // The grid starts at y 88 and is 252 tall (from ConfigureScheduleGridBase), so it ends
            // at y 340, just above the navigator at y 347.
            ConfigureAppointmentGrid(dgvAppointmentsUpcoming,
                new Point(28, 88));
            AddAppointmentControl(pnlLeftPage, dgvAppointmentsUpcoming);
            SetBookToolTip(dgvAppointmentsUpcoming,
                "Appointments saved in the business book, ordered by date and time.");
            // The navigator is given _appointmentControls as well, so its controls are shown and
            // hidden together with the rest of the workspace.
            AddRecordNavigator(pnlLeftPage, dgvAppointmentsUpcoming,
                new Point(28, 347), _appointmentControls);

            // Uses the same coordinates as the upcoming heading, but sits on the right page, so
            // the two page layouts mirror each other.
            ConfigureHeading(lblToDoHeading, "TO-DO",
                new Point(28, 60), 10f);
            lblToDoHeading.ForeColor = appointmentsGreen;
            AddAppointmentControl(pnlRightPage, lblToDoHeading);
            ConfigureToDoGrid(dgvToDo, new Point(28, 88));
            AddAppointmentControl(pnlRightPage, dgvToDo);
            SetBookToolTip(dgvToDo,
                "Lightweight business reminders stored beside the appointment schedule.");
            AddRecordNavigator(pnlRightPage, dgvToDo,
                new Point(28, 347), _appointmentControls);

            // The button x positions follow from the widths plus a 6-pixel gap: 28 + 120 + 6 =
            // 154, and 154 + 76 + 6 = 236.
            ConfigureActionButton(btnNewAppointment, "NEW APPOINTMENT",
                new Point(28, 390), 120);
            ConfigureActionButton(btnEditAppointment, "EDIT",
                new Point(154, 390), 76);
            ConfigureActionButton(btnDeleteAppointment, "DELETE",
                new Point(236, 390), 82);
            AddAppointmentControl(pnlLeftPage, btnNewAppointment);
            AddAppointmentControl(pnlLeftPage, btnEditAppointment);
            AddAppointmentControl(pnlLeftPage, btnDeleteAppointment);

            SetBookToolTip(btnNewAppointment,
                "Add an appointment. Nothing is saved until SAVE.");
            SetBookToolTip(btnEditAppointment,
                "Edit the selected appointment.");
            SetBookToolTip(btnDeleteAppointment,
                "Delete the selected appointment after confirmation.");

            // Same spacing rule on the right page: 28 + 100 + 6 = 134, and 134 + 76 + 6 = 216.
            ConfigureActionButton(btnNewToDo, "NEW TO-DO",
                new Point(28, 390), 100);
            ConfigureActionButton(btnEditToDo, "EDIT",
                new Point(134, 390), 76);
            ConfigureActionButton(btnDeleteToDo, "DELETE",
                new Point(216, 390), 82);
            AddAppointmentControl(pnlRightPage, btnNewToDo);
            AddAppointmentControl(pnlRightPage, btnEditToDo);
            AddAppointmentControl(pnlRightPage, btnDeleteToDo);

            SetBookToolTip(btnNewToDo,
                "Add a business reminder. Nothing is saved until SAVE.");
            SetBookToolTip(btnEditToDo, "Edit the selected to-do item.");
            SetBookToolTip(btnDeleteToDo,
                "Delete the selected to-do item after confirmation.");

            btnNewAppointment.Click += (_, _) => AddAppointmentRecord();
            btnEditAppointment.Click += (_, _) =>
                EditSelectedAppointmentRecord();
            btnDeleteAppointment.Click += (_, _) =>
                DeleteSelectedAppointmentRecord();
            btnNewToDo.Click += (_, _) => AddToDoRecord();
            btnEditToDo.Click += (_, _) => EditSelectedToDoRecord();
            btnDeleteToDo.Click += (_, _) => DeleteSelectedToDoRecord();

            // Runs after all controls are registered, so every one of them starts hidden.
            SetAppointmentsWorkspaceVisible(false);
        }

        /// <summary>
        /// Columns are filled by position in LoadAppointmentsFromDatabase. Their order must
        /// therefore match the argument order of its Rows.Add call: date, time, customer, subject,
        /// method.
        /// </summary>
        private void ConfigureAppointmentGrid(DataGridView grid, Point location)
        {
            ConfigureScheduleGridBase(grid, location);
            grid.Columns.Clear();
            grid.Columns.Add("Date", "Date");
            grid.Columns.Add("Time", "Time");
            grid.Columns.Add("Customer", "Customer");
            // The column named Purpose, with the header "Appointment", shows the record's Subject.
            grid.Columns.Add("Purpose", "Appointment");
            grid.Columns.Add("Method", "Method");
            // In Fill mode the weights are relative. Out of a total of 387, Customer gets 95/387,
            // about a quarter of the width.
            grid.Columns[0].FillWeight = 55f;
            grid.Columns[1].FillWeight = 62f;
            grid.Columns[2].FillWeight = 95f;
            grid.Columns[3].FillWeight = 105f;
            grid.Columns[4].FillWeight = 70f;
        }

        /// <summary>
        /// The base setup must run first, because the 31-pixel row height here overrides the 28
        /// that ConfigureScheduleGridBase sets.
        /// </summary>
        private void ConfigureToDoGrid(DataGridView grid, Point location)
        {
            ConfigureScheduleGridBase(grid, location);
            grid.RowTemplate.Height = 31;
            grid.Columns.Clear();
            // The order must match LoadAppointmentsFromDatabase's Rows.Add for to-do items: due,
            // task, priority, status.
            grid.Columns.Add("Due", "Due");
            grid.Columns.Add("Task", "Task");
            grid.Columns.Add("Priority", "Priority");
            grid.Columns.Add("Status", "Status");
            grid.Columns[0].FillWeight = 58f;
            // The task text gets 180 of the 365 total weight, roughly half the grid width.
            grid.Columns[1].FillWeight = 180f;
            grid.Columns[2].FillWeight = 65f;
            grid.Columns[3].FillWeight = 62f;
        }

        /// <summary>
        /// Shared look and behaviour for both schedule grids.
        /// </summary>
        private static void ConfigureScheduleGridBase(DataGridView grid,
            Point location)
        {
            grid.Location = location;
            grid.Size = new Size(374, 252);
            grid.BackgroundColor = Color.FromArgb(252, 247, 231);
            grid.BorderStyle = BorderStyle.FixedSingle;
            // Users cannot add, delete or type into rows, so all changes go through the edit
            // dialogs and the database.
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.ReadOnly = true;
            // Single, full-row selection means SelectedRows holds at most one row, which is what
            // SelectedTag reads.
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode =
                DataGridViewAutoSizeColumnsMode.Fill;
            grid.ColumnHeadersHeight = 26;
            grid.RowTemplate.Height = 28;
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.BackColor =
                Color.FromArgb(235, 224, 194);
            grid.ColumnHeadersDefaultCellStyle.ForeColor =
                Color.FromArgb(52, 43, 32);
            grid.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI",
                8f, FontStyle.Bold);
            grid.DefaultCellStyle.Font = new Font("Segoe UI", 8f);
            grid.DefaultCellStyle.BackColor = Color.FromArgb(252, 247, 231);
            grid.DefaultCellStyle.SelectionBackColor =
                Color.FromArgb(221, 202, 154);
            grid.DefaultCellStyle.SelectionForeColor =
                Color.FromArgb(45, 37, 28);
        }

        /// <summary>
        /// Rebuilds both grids from scratch. Rows appear in the order GetAppointments and
        /// GetToDoItems return them; nothing is sorted here.
        /// </summary>
        private void LoadAppointmentsFromDatabase()
        {
            // Both lists are compared against one captured time, so every row is judged against
            // the same moment.
            DateTime now = DateTime.Now;
            DateTime warningLimit = now.AddDays(2);

            // Clearing first discards the old rows along with their colour styles. Because of
            // this, ApplyDateWarning never has to reset a row that is no longer overdue.
            dgvAppointmentsUpcoming.Rows.Clear();
            foreach (var appointment in _databaseManager.GetAppointments())
            {
                int row = dgvAppointmentsUpcoming.Rows.Add(
                    appointment.AppointmentDateTime.ToString("MMM dd"),
                    appointment.AppointmentDateTime.ToString("h:mm tt"),
                    appointment.CustomerName,
                    appointment.Subject,
                    appointment.LocationMethod);
                var dataRow = dgvAppointmentsUpcoming.Rows[row];
                // The record id travels in the row Tag. SelectedTag and SelectRowByTag read it
                // back from there.
                dataRow.Tag = appointment.Id;
                ApplyDateWarning(dataRow, appointment.AppointmentDateTime,
                    now, warningLimit);
            }

            dgvToDo.Rows.Clear();
            foreach (var item in _databaseManager.GetToDoItems())
            {
                // A to-do without a due date shows "—" and skips date shading, since there is no
                // date to compare.
                int row = dgvToDo.Rows.Add(
                    item.DueDateTime?.ToString("MMM dd") ?? "—",
                    item.TaskText,
                    item.Priority,
                    item.Status);
                var dataRow = dgvToDo.Rows[row];
                dataRow.Tag = item.Id;
                if (item.DueDateTime.HasValue)
                {
                    ApplyDateWarning(dataRow, item.DueDateTime.Value, now,
                        warningLimit);
                }
            }

            // The counts come from the grid rows just added, so they always match what is
            // displayed.
            lblAppointmentsCount.Text =
                $"Appointments: {dgvAppointmentsUpcoming.Rows.Count}   To-Do: {dgvToDo.Rows.Count}";
            // Selecting the first row means Edit and Delete work right after a load without a
            // click. SelectedTag depends on SelectedRows not being empty.
            if (dgvAppointmentsUpcoming.Rows.Count > 0)
            {
                dgvAppointmentsUpcoming.Rows[0].Selected = true;
                dgvAppointmentsUpcoming.CurrentCell =
                    dgvAppointmentsUpcoming.Rows[0].Cells[0];
            }
            if (dgvToDo.Rows.Count > 0)
            {
                dgvToDo.Rows[0].Selected = true;
                dgvToDo.CurrentCell =
                    dgvToDo.Rows[0].Cells[0];
            }
        }

        /// <summary>
        /// Shades a row red if its due time has already passed, or yellow if it falls on or before
        /// warningLimit. For example, with now at Monday 10:00 and the limit at Wednesday 10:00, a
        /// Wednesday 9:00 item turns yellow and a Wednesday 11:00 item keeps the grid's default
        /// colours.
        /// </summary>
        private static void ApplyDateWarning(DataGridViewRow row,
            DateTime due, DateTime now, DateTime warningLimit)
        {
            if (due < now)
            {
                var warning = Color.FromArgb(244, 173, 173);
                row.DefaultCellStyle.BackColor = warning;
                // The selection colours are set to the same shade as the row, so the warning stays
                // visible while the row is selected.
                row.DefaultCellStyle.SelectionBackColor = warning;
                row.DefaultCellStyle.ForeColor = Color.FromArgb(90, 18, 18);
                row.DefaultCellStyle.SelectionForeColor =
                    Color.FromArgb(90, 18, 18);
            }
            else if (due <= warningLimit)
            {
                var soon = Color.FromArgb(255, 236, 153);
                row.DefaultCellStyle.BackColor = soon;
                row.DefaultCellStyle.SelectionBackColor = soon;
                row.DefaultCellStyle.ForeColor = Color.FromArgb(75, 58, 5);
                row.DefaultCellStyle.SelectionForeColor =
                    Color.FromArgb(75, 58, 5);
            }
        }

        /// <summary>
        /// On cancel, nothing is written. On OK, the save happens before the lookup values are
        /// stored, and the reload happens before the reselect.
        /// </summary>
        private void AddAppointmentRecord()
        {
            using var dialog = CreateAppointmentForm(null);
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            long id = _databaseManager.AddAppointment(dialog.Appointment);
            PersistAppointmentLookups(dialog.Appointment);
            LoadAppointmentsFromDatabase();
            // Runs after the reload, because Rows.Clear replaced every row. The new id is then
            // found by scanning the rebuilt rows.
            SelectRowByTag(dgvAppointmentsUpcoming, id);
        }

        private void EditSelectedAppointmentRecord()
        {
            long? id = SelectedTag(dgvAppointmentsUpcoming);
            if (id is null)
            {
                ShowTeachingTip(btnEditAppointment,
                    "There is no appointment selected.\r\n\r\nUse NEW APPOINTMENT or select an existing appointment first.");
                return;
            }
            // A null result means the record is no longer in the database. Reloading refreshes the
            // grid to match, and no dialog is opened.
            var current = _databaseManager.GetAppointment(id.Value);
            if (current is null)
            {
                LoadAppointmentsFromDatabase();
                return;
            }

            using var dialog = CreateAppointmentForm(current);
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            _databaseManager.UpdateAppointment(dialog.Appointment);
            PersistAppointmentLookups(dialog.Appointment);
            LoadAppointmentsFromDatabase();
            // Reselects using the id read before the dialog opened, so the edited row stays
            // highlighted after the rebuild.
            SelectRowByTag(dgvAppointmentsUpcoming, id.Value);
        }

        private void DeleteSelectedAppointmentRecord()
        {
            long? id = SelectedTag(dgvAppointmentsUpcoming);
            if (id is null)
            {
                ShowTeachingTip(btnDeleteAppointment,
                    "Select an appointment before DELETE.");
                return;
            }
            // Button2 (No) is the default, so pressing Enter keeps the appointment.
            if (MessageBox.Show("Delete the selected appointment?\r\n\r\nChoose No to keep it.",
                    "Delete Appointment", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            _databaseManager.DeleteAppointment(id.Value);
            // After the reload, the first row is selected again, because the deleted row no longer
            // exists.
            LoadAppointmentsFromDatabase();
        }

        /// <summary>
        /// Passing null opens the dialog for a new record; passing a record opens it for editing.
        /// Customers, appointments, orders and the three choice lists are queried fresh each time
        /// the dialog opens.
        /// </summary>
        private frmAppointmentEdit CreateAppointmentForm(
            Models.AppointmentRecord appointment)
        {
            return new frmAppointmentEdit(appointment,
                _databaseManager.GetCustomers(),
                _databaseManager.GetAppointments(),
                _databaseManager.GetOrders(),
                _databaseManager.GetLookupValues("AppointmentType")
                    .Select(v => v.ValueText),
                _databaseManager.GetLookupValues("AppointmentMethod")
                    .Select(v => v.ValueText),
                _databaseManager.GetLookupValues("AppointmentStatus")
                    .Select(v => v.ValueText));
        }

        /// <summary>
        /// Each saved value goes to EnsureLookupValue under the same category key that
        /// CreateAppointmentForm reads with GetLookupValues. The two sets of keys must stay
        /// identical for saved values to reach the choice lists.
        /// </summary>
        private void PersistAppointmentLookups(Models.AppointmentRecord a)
        {
            _databaseManager.EnsureLookupValue("AppointmentType",
                a.AppointmentType);
            _databaseManager.EnsureLookupValue("AppointmentMethod",
                a.LocationMethod);
            _databaseManager.EnsureLookupValue("AppointmentStatus", a.Status);
        }

        /// <summary>
        /// Same flow as AddAppointmentRecord, but it targets the to-do grid on the right page.
        /// </summary>
        private void AddToDoRecord()
        {
            using var dialog = CreateToDoForm(null);
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            long id = _databaseManager.AddToDoItem(dialog.ToDo);
            PersistToDoLookups(dialog.ToDo);
            LoadAppointmentsFromDatabase();
            SelectRowByTag(dgvToDo, id);
        }

        private void EditSelectedToDoRecord()
        {
            long? id = SelectedTag(dgvToDo);
            if (id is null)
            {
                ShowTeachingTip(btnEditToDo,
                    "There is no to-do item selected.\r\n\r\nUse NEW TO-DO or select an existing reminder first.");
                return;
            }
            // A missing record leads to a silent reload rather than an error, just as with
            // appointments.
            var current = _databaseManager.GetToDoItem(id.Value);
            if (current is null)
            {
                LoadAppointmentsFromDatabase();
                return;
            }

            using var dialog = CreateToDoForm(current);
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            _databaseManager.UpdateToDoItem(dialog.ToDo);
            PersistToDoLookups(dialog.ToDo);
            LoadAppointmentsFromDatabase();
            SelectRowByTag(dgvToDo, id.Value);
        }

        private void DeleteSelectedToDoRecord()
        {
            long? id = SelectedTag(dgvToDo);
            if (id is null)
            {
                ShowTeachingTip(btnDeleteToDo,
                    "Select a to-do item before DELETE.");
                return;
            }
            // No is the default button here as well, so an accidental Enter keeps the item.
            if (MessageBox.Show("Delete the selected to-do item?\r\n\r\nChoose No to keep it.",
                    "Delete To-Do", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            _databaseManager.DeleteToDoItem(id.Value);
            LoadAppointmentsFromDatabase();
        }

        /// <summary>
        /// Supplies only the priority and status choice lists; the to-do dialog gets no customer or
        /// order data.
        /// </summary>
        private frmToDoEdit CreateToDoForm(Models.ToDoItem todo)
        {
            return new frmToDoEdit(todo,
                _databaseManager.GetLookupValues("ToDoPriority")
                    .Select(v => v.ValueText),
                _databaseManager.GetLookupValues("ToDoStatus")
                    .Select(v => v.ValueText));
        }

        /// <summary>
        /// The category keys must match the ones read in CreateToDoForm.
        /// </summary>
        private void PersistToDoLookups(Models.ToDoItem t)
        {
            _databaseManager.EnsureLookupValue("ToDoPriority", t.Priority);
            _databaseManager.EnsureLookupValue("ToDoStatus", t.Status);
        }

        /// <summary>
        /// Returns null when no row is selected or when the Tag is not a boxed long. The Id stored
        /// in the Tag must therefore be a long for Edit and Delete to find it.
        /// </summary>
        private static long? SelectedTag(DataGridView grid)
        {
            return grid.SelectedRows.Count > 0 &&
                    grid.SelectedRows[0].Tag is long id
                ? id
                : null;
        }

        /// <summary>
        /// Does a linear scan for the matching Tag. If no row matches, it leaves the selection the
        /// reload made.
        /// </summary>
        private static void SelectRowByTag(DataGridView grid, long id)
        {
            var row = grid.Rows.Cast<DataGridViewRow>()
                .FirstOrDefault(r => r.Tag is long rowId && rowId == id);
            if (row is null) return;
            // Clears the first-row selection made by the reload before marking the target row.
            grid.ClearSelection();
            row.Selected = true;
            // Setting CurrentCell also moves the grid's current row to the target, so it scrolls
            // into view.
            grid.CurrentCell = row.Cells[0];
        }

        /// <summary>
        /// Every workspace control must be added through here. A control added straight to a page
        /// would not be in _appointmentControls, and so would not be shown or hidden with the rest
        /// of the workspace.
        /// </summary>
        private void AddAppointmentControl(Control parent, Control control)
        {
            parent.Controls.Add(control);
            _appointmentControls.Add(control);
        }
    }
}
