/*
 * Edits one to-do item in a dialog: the task text, a due date and time that may be left unset,
 * priority and status as reusable choice lists, and notes. The item is untouched until SAVE, which
 * needs the task text, writes every field into ToDo and closes with OK; CANCEL closes without
 * writing.
 */
using BusinessBook.Models;

namespace BusinessBook
{
    internal sealed class frmToDoEdit : Form
    {
        /// <summary>
        /// The item passed in, or a new one; SAVE writes into this instance.
        /// </summary>
        internal ToDoItem ToDo { get; }
        /// <summary>
        /// These controls are fields because Save_Click reads them after the constructor has filled
        /// them.
        /// </summary>
        private readonly TextBox txtTask = new(), txtNotes = new();
        private readonly CheckBox chkDue = new();
        private readonly DateTimePicker dtpDue = new();
        private readonly ComboBox cboPriority = new(), cboStatus = new();
        /// <summary>
        /// One tooltip serves both the hover hints on the check box and combos and the balloon that
        /// Save_Click shows when the task is empty.
        /// </summary>
        private readonly ToolTip tip = new();

        internal frmToDoEdit(ToDoItem? todo, IEnumerable<string> priorities, IEnumerable<string> statuses)
        {
            // A null argument gets a fresh item. The title still tests the argument, so a new item
            // reads "New To-Do".
            ToDo = todo ?? new ToDoItem();
            Text = todo == null ? "New To-Do" : "Edit To-Do";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(620, 400);
            BackColor = Color.FromArgb(248, 240, 216);
            Font = new Font("Segoe UI", 9f);
            tip.IsBalloon = true;
            tip.ShowAlways = true;
            tip.AutoPopDelay = 8000;
            tip.InitialDelay = 350;
            tip.ToolTipTitle = AppBranding.ToolTipTitle;
            tip.ToolTipIcon = ToolTipIcon.Info;
            Controls.Add(new Label { AutoSize = true, Text = todo == null ? "NEW TO-DO" : "EDIT TO-DO", Font = new Font("Georgia", 17f, FontStyle.Bold), ForeColor = Color.FromArgb(48, 104, 105), Location = new Point(25, 18) });
            Controls.Add(new Label { AutoSize = false, Size = new Size(560, 22), Text = "A business reminder. Nothing is saved until you press SAVE.", Font = new Font("Georgia", 9f, FontStyle.Italic), ForeColor = Color.FromArgb(94, 70, 42), Location = new Point(27, 54) });

            AddLabel("Task *", 28, 94);
            txtTask.SetBounds(150, 90, 430, 25);
            Controls.Add(txtTask);

            chkDue.Text = "Due";
            chkDue.Font = new Font("Segoe UI", 8.7f, FontStyle.Bold);
            chkDue.SetBounds(26, 130, 110, 22);
            Controls.Add(chkDue);
            dtpDue.SetBounds(150, 128, 220, 25);
            dtpDue.Format = DateTimePickerFormat.Custom;
            // Shows the abbreviated month, day, year, hour, minutes and AM/PM, so the time of day
            // is part of the due value.
            dtpDue.CustomFormat = "MMM dd, yyyy   h:mm tt";
            Controls.Add(dtpDue);
            // The picker always holds a value, so only the check box records "no due date".
            chkDue.CheckedChanged += (_, _) => dtpDue.Enabled = chkDue.Checked;
            tip.SetToolTip(chkDue, "Tick to give this reminder a due date and time; leave it clear for none.");

            // Each combo's label is drawn at y + 4 so its text lines up with the box; the rows sit
            // at y 166 and 204.
            AddCombo("Priority", cboPriority, 166, priorities);
            AddCombo("Status", cboStatus, 204, statuses);

            AddLabel("Notes", 28, 246);
            txtNotes.SetBounds(150, 242, 430, 80);
            txtNotes.Multiline = true;
            txtNotes.ScrollBars = ScrollBars.Vertical;
            txtNotes.AcceptsReturn = true;
            Controls.Add(txtNotes);

            var save = new Button { Text = "SAVE", Location = new Point(410, 345), Size = new Size(80, 30), BackColor = Color.FromArgb(48, 104, 105), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            var cancel = new Button { Text = "CANCEL", Location = new Point(500, 345), Size = new Size(80, 30), DialogResult = DialogResult.Cancel, FlatStyle = FlatStyle.Flat };
            save.Click += Save_Click;
            Controls.Add(save);
            Controls.Add(cancel);
            AcceptButton = save;
            CancelButton = cancel;

            // The fields are filled only after every control exists, so the CheckedChanged handler
            // is already attached.
            txtTask.Text = ToDo.TaskText;
            chkDue.Checked = ToDo.DueDateTime.HasValue;
            // Setting Checked to false on a box that is already clear raises no CheckedChanged, so
            // the picker's Enabled is set here directly.
            dtpDue.Enabled = chkDue.Checked;
            // With no due date the picker keeps its own default value, which becomes the starting
            // value if Due is later ticked.
            if (ToDo.DueDateTime.HasValue) dtpDue.Value = ToDo.DueDateTime.Value;
            // Text is set rather than SelectedItem, so a stored value shows even when it is
            // missing from the choice list.
            cboPriority.Text = ToDo.Priority;
            cboStatus.Text = ToDo.Status;
            txtNotes.Text = ToDo.Notes;
            // Puts the caret in the task box when the dialog opens.
            txtTask.Select();
        }

        private void AddLabel(string text, int x, int y)
        {
            Controls.Add(new Label { AutoSize = true, Text = text, Font = new Font("Segoe UI", 8.7f, FontStyle.Bold), ForeColor = Color.FromArgb(62, 48, 34), Location = new Point(x, y) });
        }

        /// <summary>
        /// Blank or whitespace-only choices are skipped, but duplicates are added as they come.
        /// </summary>
        private void AddCombo(string label, ComboBox box, int y, IEnumerable<string> values)
        {
            AddLabel(label, 28, y + 4);
            box.SetBounds(150, y, 220, 25);
            // DropDown lets a new choice be typed; it becomes reusable after SAVE.
            box.DropDownStyle = ComboBoxStyle.DropDown;
            foreach (string v in values.Where(v => !string.IsNullOrWhiteSpace(v))) box.Items.Add(v);
            Controls.Add(box);
            tip.SetToolTip(box, "Choose a value or type a new one.\r\nSaved values become reusable choices.");
        }

        private void Save_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtTask.Text))
            {
                // The offset of the box's height plus 3 pixels places the balloon just below the
                // task box.
                tip.Show("Enter the task before SAVE.", txtTask, new Point(0, txtTask.Height + 3), 6000);
                txtTask.Focus();
                return;
            }
            ToDo.TaskText = txtTask.Text.Trim();
            // An unticked Due stores null even though the picker still holds a date.
            ToDo.DueDateTime = chkDue.Checked ? dtpDue.Value : null;
            ToDo.Priority = cboPriority.Text.Trim();
            ToDo.Status = cboStatus.Text.Trim();
            ToDo.Notes = txtNotes.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
