/*
 * Shows the answer to a plain-English book search: the question, how the book read it, and a grid
 * of the results with summary rows set apart. OPEN, a double-click or Enter on a row that names a
 * record sets SelectedResult and closes with OK, so the book can open that record on its page;
 * a summary row stands for no single record and opens nothing. CLOSE closes with Cancel.
 */
using BusinessBook.Models;

namespace BusinessBook
{
    internal sealed class frmSearchResults : Form
    {
        /// <summary>
        /// Stays null unless OpenSelected accepted a row, so callers should read it only after the
        /// dialog returns OK.
        /// </summary>
        internal BusinessSearchResult? SelectedResult { get; private set; }
        /// <summary>
        /// Kept as a field because OpenSelected reads its selection long after the constructor has
        /// run.
        /// </summary>
        private readonly DataGridView grid = new();

        internal frmSearchResults(BusinessSearchResponse response)
        {
            var ink = Color.FromArgb(13, 43, 79);
            Text = "Ask Your Book";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(780, 520);
            BackColor = Color.FromArgb(250, 246, 233);
            Font = new Font("Segoe UI", 9f);

            var header = new Panel { Dock = DockStyle.Top, Height = 58, BackColor = ink };
            header.Controls.Add(new Label { Text = "ASK YOUR BOOK", AutoSize = true, ForeColor = Color.White, Font = new Font("Segoe UI", 13f, FontStyle.Bold), Location = new Point(24, 18) });
            Controls.Add(header);
            Controls.Add(new Label { AutoSize = false, Size = new Size(730, 22), Text = "Question: " + response.Query, Font = new Font("Georgia", 10f, FontStyle.Bold), ForeColor = ink, Location = new Point(24, 70) });
            Controls.Add(new Label { AutoSize = false, Size = new Size(730, 36), Text = "Searched: " + response.Interpretation, Font = new Font("Segoe UI", 8.5f, FontStyle.Italic), ForeColor = Color.FromArgb(53, 45, 36), Location = new Point(24, 94) });

            // Sits between the interpretation label (ending at y 130) and the buttons at y 472, so
            // the grid spans y 134 to 456.
            grid.SetBounds(24, 134, 732, 322);
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            // With one-row selection and full-row select, SelectedRows holds at most one row,
            // which OpenSelected reads as SelectedRows[0].
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = Color.FromArgb(252, 247, 231);
            grid.Columns.Add("Section", "Section");
            grid.Columns.Add("Record", "Record");
            grid.Columns.Add("Details", "Details");
            grid.Columns.Add("Date", "Date");
            grid.Columns.Add("Amount", "Amount");
            // In Fill mode the widths are shared by these weights, which total 545; Details gets
            // 190/545, about 35% of the width.
            grid.Columns[0].FillWeight = 70f;
            grid.Columns[1].FillWeight = 150f;
            grid.Columns[2].FillWeight = 190f;
            grid.Columns[3].FillWeight = 70f;
            grid.Columns[4].FillWeight = 65f;
            foreach (BusinessSearchResult result in response.Results)
            {
                // Rows.Add returns the new row's index. A null Date or Amount shows as an empty
                // cell. "d" is the short date and "C2" is currency with two decimals in the
                // current culture, so 12.5 shows as $12.50 under en-US.
                int index = grid.Rows.Add(result.Section, result.Record, result.Details, result.Date?.ToString("d") ?? string.Empty, result.Amount?.ToString("C2") ?? string.Empty);
                DataGridViewRow row = grid.Rows[index];
                // The row carries its result so OpenSelected can recover it from the selection.
                row.Tag = result;
                // This only changes the look. Whether a row opens is decided in OpenSelected by
                // RecordId, not by IsSummary.
                if (result.IsSummary)
                {
                    row.DefaultCellStyle.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
                    row.DefaultCellStyle.BackColor = Color.FromArgb(235, 224, 194);
                }
            }
            // RowIndex is -1 for the column header row, so double-clicking a header opens nothing.
            grid.CellDoubleClick += (_, e) => { if (e.RowIndex >= 0) OpenSelected(); };
            grid.KeyDown += (_, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                // Marking Enter handled keeps the grid's own Enter behaviour, moving down a row,
                // from running before OpenSelected.
                e.Handled = true;
                OpenSelected();
            };
            Controls.Add(grid);
            // With no results the grid shows only its headers, and this note appears at y 468,
            // left of the buttons.
            if (response.Results.Count == 0)
            {
                Controls.Add(new Label { AutoSize = true, Text = "Nothing in the book matches this question.", ForeColor = Color.FromArgb(53, 45, 36), Location = new Point(24, 468) });
            }

            // OPEN has no DialogResult, so a click does not close the dialog by itself; only
            // OpenSelected sets OK, and only for a row with a record.
            var open = new Button { Text = "OPEN", Location = new Point(566, 472), Size = new Size(90, 32), BackColor = ink, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            var close = new Button { Text = "CLOSE", Location = new Point(666, 472), Size = new Size(90, 32), DialogResult = DialogResult.Cancel, FlatStyle = FlatStyle.Flat };
            open.Click += (_, _) => OpenSelected();
            Controls.Add(open);
            Controls.Add(close);
            AcceptButton = open;
            CancelButton = close;
        }

        /// <summary>
        /// Returns, leaving the dialog open, when nothing is selected, when the row has no result
        /// in its Tag, or when the result has no RecordId. For example, a summary row without a
        /// RecordId does nothing.
        /// </summary>
        private void OpenSelected()
        {
            if (grid.SelectedRows.Count == 0 || grid.SelectedRows[0].Tag is not BusinessSearchResult result || !result.RecordId.HasValue) return;
            SelectedResult = result;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
