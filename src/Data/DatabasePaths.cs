/*
 * Builds fixed file paths for the current database under the user's local application data folder,
 * and for older database copies that may be migrated: one under another user folder and two beside
 * the program. Each property rebuilds its path on every read.
 */
namespace BusinessBook.Data;

internal static class DatabasePaths
{
    internal static string DataFolder => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "BusinessBook",
        "Database");

    internal static string DatabaseFile => Path.Combine(DataFolder, "BusinessBook.db");

    /// <summary>
    /// Sits in the BusinessBook folder, one level above DataFolder.
    /// </summary>
    internal static string LegacyMigrationMarkerFile => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "BusinessBook",
        ".alrarel-migration-complete");

    internal static string LegacyUserDatabaseFile => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "AlrarelBook",
        "Database",
        "AlrarelBook.db");

    internal static string LegacyInstallDatabaseFile => Path.Combine(
        AppContext.BaseDirectory,
        "Database",
        "AlrarelBook.db");

    internal static string LegacyBusinessBookInstallDatabaseFile => Path.Combine(
        AppContext.BaseDirectory,
        "Database",
        "BusinessBook.db");
}
