/*
 * Checks the start-up path. The evaluation screen is built from a trial check, and opening the
 * main form moves an older database and its logo into the current locations. The second test
 * builds an older book, moves its file to the legacy path and removes the migration marker before
 * frmMain opens.
 */
using BusinessBook.Data;
using MELDANIXRegistration;

namespace BusinessBook.Tests;

public class StartTests : BookTestBase
{
    [Fact]
    public void EvaluationScreenShowsTheDaysLeftAndExitEndsWithExit()
    {
        TrialResult trial = new RegistrationManager(RegistrationConfig.ProductId, RegistrationConfig.PublicKeyPem).CheckTrial();
        using var evaluation = new frmEvaluation(trial);

        // A fresh trial check is expected to show all 30 days remaining.
        Assert.Contains(evaluation.Controls.OfType<Label>(), l => l.Text == "30 DAY(S) REMAINING");
        Click(evaluation.Controls.OfType<Button>().Single(b => b.Text == "EXIT"));
        Assert.Equal(EvaluationChoice.Exit, evaluation.Choice);
        Assert.Equal(DialogResult.Cancel, evaluation.DialogResult);
    }

    [Fact]
    public void StartCopiesAnOlderDatabaseInAndMovesItsLogo()
    {
        string legacyLogo = Path.Combine(BrandingStorage.LegacyBrandingFolder, "BusinessLogo.png");
        Directory.CreateDirectory(BrandingStorage.LegacyBrandingFolder);
        using (var logo = new Bitmap(4, 4)) logo.Save(legacyLogo, System.Drawing.Imaging.ImageFormat.Png);
        var older = new DatabaseManager();
        older.InitializeDatabase();
        older.SetAppMetadata("BusinessLogoPath", legacyLogo);
        // Pools are cleared so that no pooled SQLite connection holds the file open while it is
        // moved.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.CreateDirectory(Path.GetDirectoryName(DatabasePaths.LegacyUserDatabaseFile)!);
        File.Move(DatabasePaths.DatabaseFile, DatabasePaths.LegacyUserDatabaseFile);
        // With the marker gone, opening the book is expected to copy the legacy file in.
        File.Delete(DatabasePaths.LegacyMigrationMarkerFile);

        using var book = new frmMain();

        string moved = Path.Combine(BrandingStorage.BrandingFolder, "BusinessLogo.png");
        Assert.True(File.Exists(DatabasePaths.DatabaseFile));
        // The stored logo path is rewritten to point into the new branding folder.
        Assert.Equal(moved, new DatabaseManager().GetAppMetadata("BusinessLogoPath"));
        Assert.Equal(moved, AppBranding.BusinessLogoPath);
        Assert.True(File.Exists(moved));
    }
}
