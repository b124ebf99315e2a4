/*
 * Drives the main window through its private controls, as a user would, to check three things.
 * First, the cover opens onto the pages and each tab turns to its own spread. Second, business
 * settings change the title and cover and are read back from storage. Third, About names the
 * business stored in the database. Modal dialogs are answered through the base class's queue.
 */
using BusinessBook.Data;

namespace BusinessBook.Tests;

public class BookTests : BookTestBase
{
    [Fact]
    public void BookOpensOnHomeTurnsToEveryTabAndClosesOnTheCover()
    {
        using var book = new frmMain();
        book.Show();
        Panel cover = Get<Panel>(book, "pnlCover"), pages = Get<Panel>(book, "pnlBook");
        Assert.True(cover.Visible);

        Click(Get<Button>(book, "btnOpenBook"));
        // Opening the book hides the cover, shows the pages and lands on HOME.
        Assert.Equal((false, true, "HOME"), (cover.Visible, pages.Visible, Get<string>(book, "_currentSection")));

        string[] tabs = { "Home", "Orders", "Customers", "Appointments", "Menu", "Inventory", "Expenses", "Notes", "Reports" };
        for (int i = 0; i < tabs.Length; i++)
        {
            Click(Get<Button>(book, "btnTab" + tabs[i]));
            Assert.Equal(tabs[i].ToUpperInvariant(), Get<string>(book, "_currentSection"));
            // Tab i shows pages 2i+1 and 2i+2: Home 1 and 2, Orders 3 and 4, and so on to Reports,
            // the ninth tab, on 17 and 18.
            Assert.Equal(($"{2 * i + 1}", $"{2 * i + 2}"), (Get<Label>(book, "lblLeftPageNumber").Text, Get<Label>(book, "lblRightPageNumber").Text));
        }

        Click(Get<Button>(book, "btnCloseBook"));
        Assert.Equal((true, false), (cover.Visible, pages.Visible));
    }

    [Fact]
    public void BookSettingsReachTheCoverAndTitleAndAreReadBackAtTheNextStart()
    {
        Color burgundy = Color.FromArgb(120, 30, 40);
        using (var book = new frmMain())
        {
            // The answer is queued before the menu click because the dialog is modal; it is given
            // once the dialog is on screen.
            Answer<frmBusinessSettings>(settings =>
            {
                Get<TextBox>(settings, "txtBusinessName").Text = " Rosa's Bakery ";
                Call(settings, "SetBookCoverColor", burgundy);
                Press(settings, "SAVE");
            });
            MenuItem(book, "Business", "Book Settings...").PerformClick();

            // The padded name is expected trimmed, and the cover title is expected in capitals.
            Assert.Equal(("Rosa's Bakery Business Book", "ROSA'S BAKERY"), (book.Text, Get<Label>(book, "lblBookTitle").Text));
            Assert.Equal(burgundy.ToArgb(), Get<Panel>(book, "pnlCover").BackColor.ToArgb());
        }

        // A new start reads the stored settings, not what the last window left in memory.
        AppBranding.SetBusinessName(string.Empty);
        AppBranding.SetBookCoverColor(AppBranding.DefaultBookCoverColor);
        using var restarted = new frmMain();

        Assert.Equal(("Rosa's Bakery Business Book", "ROSA'S BAKERY"), (restarted.Text, Get<Label>(restarted, "lblBookTitle").Text));
        Assert.Equal(burgundy.ToArgb(), Get<Panel>(restarted, "pnlCover").BackColor.ToArgb());
    }

    [Fact]
    public void AboutNamesTheBusinessFromTheStoredSettings()
    {
        using var book = new frmMain();
        // The name goes straight into the database's metadata, so About must read it from there.
        Get<DatabaseManager>(book, "_databaseManager").SetAppMetadata("BusinessName", "Rosa's Bakery");
        List<string> shown = new();
        Answer<frmAbout>(about =>
        {
            shown.AddRange(about.Controls.OfType<Label>().Select(l => l.Text));
            Press(about, "OK");
        });

        MenuItem(book, "About").PerformClick();

        Assert.Contains("Registered to: Rosa's Bakery", shown);
    }
}
