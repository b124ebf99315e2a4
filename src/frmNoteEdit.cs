/*
 * Edits one note in a dialog: its date, title, category from the reusable NoteCategory list, text,
 * and an optional link to one customer, order, appointment, menu item or expense picked from the
 * book's records of that type. The note is untouched until SAVE, which needs a title, writes every
 * field into Note and closes with OK; CANCEL closes without writing. The link type and id are
 * stored together or not at all.
 */
using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook
{
    internal sealed class frmNoteEdit : Form
    {
        /// <summary>
        /// The link types, named as ResolveNoteLinkDisplay reads them.
        /// </summary>
        private static readonly string[] LinkTypes = { "Customer", "Order", "Appointment", "Menu Item", "Expense" };
        /// <summary>
        /// NoLink is the first entry of the link type list. Choosing it makes FillLinkRecords fall
        /// to its default case, which leaves the record list empty and disabled. SAVE then stores
        /// an empty type and a null id.
        /// </summary>
        private const string NoLink = "(none)";

        /// <summary>
        /// Holds the note passed in, or a new one. SAVE writes into this same instance, so after an
        /// OK result the caller reads the edited values from here.
        /// </summary>
        internal NoteRecord Note { get; }
        private readonly DatabaseManager db;
        private readonly DateTimePicker dtpDate = new();
        private readonly TextBox txtTitle = new(), txtText = new();
        private readonly ComboBox cboCategory = new(), cboLinkType = new(), cboLinkRecord = new();
        private readonly ToolTip tip = new();

        /// <summary>
        /// One record offered for linking: its id and the text shown for it.
        /// </summary>
        private sealed class LinkChoice
        {
            internal LinkChoice(long id, string text) { Id = id; Text = text; }
            internal long Id { get; }
            internal string Text { get; }
            /// <summary>
            /// A ComboBox given plain objects shows their ToString, so the record list displays
            /// Text while the code reads Id from the selected choice.
            /// </summary>
            public override string ToString() => Text;
        }

        internal frmNoteEdit(DatabaseManager db, NoteRecord? note)
        {
            this.db = db;
            Note = note ?? new NoteRecord();
            Text = note == null ? "New Note" : "Edit Note";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(640, 470);
            BackColor = Color.FromArgb(248, 240, 216);
            Font = new Font("Segoe UI", 9f);
            tip.IsBalloon = true;
            tip.ShowAlways = true;
            tip.AutoPopDelay = 8000;
            tip.InitialDelay = 350;
            tip.ToolTipTitle = AppBranding.ToolTipTitle;
            tip.ToolTipIcon = ToolTipIcon.Info;
            Controls.Add(new Label { AutoSize = true, Text = note == null ? "NEW NOTE" : "EDIT NOTE", Font = new Font("Georgia", 17f, FontStyle.Bold), ForeColor = Color.FromArgb(151, 115, 43), Location = new Point(25, 18) });
            Controls.Add(new Label { AutoSize = false, Size = new Size(580, 22), Text = "Write anything worth remembering. Nothing is saved until you press SAVE.", Font = new Font("Georgia", 9f, FontStyle.Italic), ForeColor = Color.FromArgb(94, 70, 42), Location = new Point(27, 54) });

            AddLabel("Note Date", 28, 94);
            dtpDate.SetBounds(150, 90, 160, 25);
            dtpDate.Format = DateTimePickerFormat.Custom;
            dtpDate.CustomFormat = "MMM dd, yyyy";
            Controls.Add(dtpDate);

            AddLabel("Title *", 28, 132);
            txtTitle.SetBounds(150, 128, 450, 25);
            Controls.Add(txtTitle);

            AddLabel("Category", 28, 170);
            cboCategory.SetBounds(150, 166, 220, 25);
            cboCategory.DropDownStyle = ComboBoxStyle.DropDown;
            // Blank lookup values are skipped. The DropDown style still lets a category that is
            // not in the list be typed, and SAVE takes whatever text is in the box.
            foreach (string v in db.GetLookupValues("NoteCategory").Select(v => v.ValueText).Where(v => !string.IsNullOrWhiteSpace(v))) cboCategory.Items.Add(v);
            Controls.Add(cboCategory);
            tip.SetToolTip(cboCategory, "Choose a category or type a new one.\r\nSaved categories become reusable choices.");

            AddLabel("Note", 28, 208);
            txtText.SetBounds(150, 204, 450, 140);
            txtText.Multiline = true;
            txtText.ScrollBars = ScrollBars.Vertical;
            txtText.AcceptsReturn = true;
            Controls.Add(txtText);

            AddLabel("Linked To", 28, 362);
            cboLinkType.SetBounds(150, 358, 130, 25);
            cboLinkType.DropDownStyle = ComboBoxStyle.DropDownList;
            cboLinkType.Items.Add(NoLink);
            cboLinkType.Items.AddRange(LinkTypes);
            Controls.Add(cboLinkType);
            cboLinkRecord.SetBounds(290, 358, 310, 25);
            cboLinkRecord.DropDownStyle = ComboBoxStyle.DropDownList;
            Controls.Add(cboLinkRecord);
            tip.SetToolTip(cboLinkType, "Optionally link this note to a customer, order, appointment, menu item or expense.");
            // The handler is attached before the initial selection, so setting the link type from
            // the note also fills the record list that the next step searches.
            cboLinkType.SelectedIndexChanged += (_, _) => FillLinkRecords();

            var save = new Button { Text = "SAVE", Location = new Point(430, 415), Size = new Size(80, 30), BackColor = Color.FromArgb(151, 115, 43), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            var cancel = new Button { Text = "CANCEL", Location = new Point(520, 415), Size = new Size(80, 30), DialogResult = DialogResult.Cancel, FlatStyle = FlatStyle.Flat };
            save.Click += Save_Click;
            Controls.Add(save);
            Controls.Add(cancel);
            AcceptButton = save;
            CancelButton = cancel;

            dtpDate.Value = Note.NoteDate;
            txtTitle.Text = Note.Title;
            cboCategory.Text = Note.Category;
            txtText.Text = Note.NoteText;
            // A link is restored only when the stored type is one of LinkTypes and an id is
            // present; anything else shows NoLink. For example, type "Order" with id 42 selects
            // "Order", which loads the orders so that 42 can be found next.
            cboLinkType.SelectedItem = LinkTypes.Contains(Note.LinkedEntityType) && Note.LinkedEntityId.HasValue ? Note.LinkedEntityType : NoLink;
            // If no listed record has the stored id, FirstOrDefault gives null and nothing is
            // selected. A SAVE without picking a record then clears the link.
            cboLinkRecord.SelectedItem = cboLinkRecord.Items.Cast<LinkChoice>().FirstOrDefault(c => c.Id == Note.LinkedEntityId);
            txtTitle.Select();
        }

        /// <summary>
        /// Lists the book's records of the chosen link type, shown as the notes page shows a link.
        /// </summary>
        private void FillLinkRecords()
        {
            // Clearing first keeps records of the previous type from mixing in and drops the old
            // selection, so changing the type always requires a new pick.
            cboLinkRecord.Items.Clear();
            // NoLink and a null selection both miss every case and produce an empty list.
            IEnumerable<LinkChoice> choices = cboLinkType.SelectedItem as string switch
            {
                "Customer" => db.GetCustomers().Select(c => new LinkChoice(c.Id, c.FullName)),
                "Order" => db.GetOrders().Select(o => new LinkChoice(o.Id, $"{o.OrderCode}  •  {o.CustomerName}")),
                "Appointment" => db.GetAppointments().Select(a => new LinkChoice(a.Id, $"{a.AppointmentDateTime:g}  •  {a.Subject}")),
                "Menu Item" => db.GetMenuItems().Select(m => new LinkChoice(m.Id, m.ItemName)),
                "Expense" => db.GetExpenses().Select(x => new LinkChoice(x.Id, (string.IsNullOrWhiteSpace(x.ExpenseCode) ? $"#{x.Id}" : x.ExpenseCode) + "  •  " + x.Vendor)),
                _ => Enumerable.Empty<LinkChoice>()
            };
            // Items.AddRange takes an object array, hence the conversion to object[].
            cboLinkRecord.Items.AddRange(choices.ToArray<object>());
            // The list is disabled when empty, which covers NoLink and a type with no records.
            cboLinkRecord.Enabled = cboLinkRecord.Items.Count > 0;
        }

        private void AddLabel(string text, int x, int y)
        {
            Controls.Add(new Label { AutoSize = true, Text = text, Font = new Font("Segoe UI", 8.7f, FontStyle.Bold), ForeColor = Color.FromArgb(62, 48, 34), Location = new Point(x, y) });
        }

        private void Save_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtTitle.Text))
            {
                // The balloon appears just below the title box for six seconds. Returning here
                // leaves Note unchanged and the dialog open.
                tip.Show("A note needs a title before SAVE.", txtTitle, new Point(0, txtTitle.Height + 3), 6000);
                txtTitle.Focus();
                return;
            }
            // Only the calendar day is kept; the picker's time of day is dropped.
            Note.NoteDate = dtpDate.Value.Date;
            Note.Title = txtTitle.Text.Trim();
            Note.Category = cboCategory.Text.Trim();
            Note.NoteText = txtText.Text.Trim();
            // A type with no record picked leaves the note unlinked.
            LinkChoice? link = cboLinkRecord.SelectedItem as LinkChoice;
            // Records are listed only while a link type is chosen, so a non-null link always has a
            // type to pair with. Both fields are cleared together otherwise.
            Note.LinkedEntityType = link is null ? string.Empty : (string)cboLinkType.SelectedItem;
            Note.LinkedEntityId = link?.Id;
            // Setting DialogResult to OK is what tells the caller to read Note; CANCEL returns
            // Cancel through its own DialogResult.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
