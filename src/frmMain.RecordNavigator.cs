/*
 * Builds the record navigator shown under a page's grid: first, previous, next and last buttons
 * and a "Record N of M" label. A button selects its row in the grid, so the grid's own
 * SelectionChanged handler refreshes the page's details; the label follows the selection and the
 * row count.
 */
namespace BusinessBook;

public partial class frmMain
{
    /// <summary>
    /// Every part is added to the given page and to the section's control list, so the section
    /// shows and hides the navigator with the rest of its controls.
    /// </summary>
    private void AddRecordNavigator(Control parent, DataGridView grid, Point location, List<Control> controls)
    {
        var label = new Label
        {
            AutoSize = true,
            Font = new Font("Segoe UI", 8F, FontStyle.Italic),
            ForeColor = Color.FromArgb(112, 82, 48),
            BackColor = Color.Transparent,
            Location = new Point(location.X + 136, location.Y + 5),
            Text = "Record 0 of 0"
        };
        (string Text, Func<int, int> Target)[] moves =
        [
            ("«", _ => 0),
            ("‹", current => current - 1),
            ("›", current => current + 1),
            ("»", _ => grid.Rows.Count - 1)
        ];
        for (int i = 0; i < moves.Length; i++)
        {
            var move = moves[i];
            var button = new Button
            {
                Text = move.Text,
                Location = new Point(location.X + i * 32, location.Y),
                Size = new Size(30, 24),
                Font = new Font("Segoe UI", 9F, FontStyle.Bold),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(247, 238, 211),
                ForeColor = Color.FromArgb(48, 73, 42),
                Cursor = Cursors.Hand,
                TabStop = false
            };
            button.FlatAppearance.BorderColor = Color.FromArgb(177, 145, 81);
            button.Click += (_, _) =>
            {
                int current = grid.SelectedRows.Count > 0 ? grid.SelectedRows[0].Index : -1;
                int target = move.Target(current);
                if (target < 0 || target >= grid.Rows.Count) return;
                grid.ClearSelection();
                grid.Rows[target].Selected = true;
                grid.CurrentCell = grid.Rows[target].Cells[0];
            };
            parent.Controls.Add(button);
            controls.Add(button);
            button.BringToFront();
        }

        void ShowPosition() => label.Text = $"Record {(grid.SelectedRows.Count > 0 ? grid.SelectedRows[0].Index + 1 : 0)} of {grid.Rows.Count}";
        grid.SelectionChanged += (_, _) => ShowPosition();
        grid.RowsAdded += (_, _) => ShowPosition();
        grid.RowsRemoved += (_, _) => ShowPosition();
        parent.Controls.Add(label);
        controls.Add(label);
        label.BringToFront();
    }
}
