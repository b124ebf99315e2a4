/*
 * Keeps every record of the app in one SQLite file. InitializeDatabase must run first. It may copy
 * an older database into place, creates any missing tables, adds columns that older files lack and
 * seeds the order and payment status lists. It then writes a marker file so that later starts
 * never copy again. Every other method opens its own short-lived connection through
 * OpenConnection, binds values as parameters, and maps rows to model objects through shared Read
 * and Add…Parameters helpers. SearchBusinessBook turns a plain-language question into a section, a
 * date range, intent flags and keywords, then scans the chosen tables row by row in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BusinessBook.Models;
using Microsoft.Data.Sqlite;

#nullable disable

namespace BusinessBook.Data;

/// <summary>
/// Keeps no open connection between calls. The only instance state is the database path and the
/// migration flag, so after InitializeDatabase the public methods can be called in any order, and
/// each one sees whatever the last committed write left in the file.
/// </summary>
internal sealed class DatabaseManager
{
    /// <summary>
    /// Every statement uses IF NOT EXISTS, so running the whole script against an existing or
    /// copied file only adds missing tables and indexes and never changes existing ones. Columns
    /// added later must go through EnsureColumnExists instead. Code columns are UNIQUE but
    /// nullable, which lets a row exist without a code and lets many rows share NULL. Foreign keys
    /// mix CASCADE, RESTRICT and SET NULL rules, and SQLite enforces them only on connections where
    /// foreign_keys is on.
    /// </summary>
    private const string SchemaSql = """
    CREATE TABLE IF NOT EXISTS AppMetadata
    (
        Key TEXT PRIMARY KEY,
        Value TEXT
    );

    CREATE TABLE IF NOT EXISTS Customers
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        CustomerCode TEXT UNIQUE,
        FullName TEXT NOT NULL,
        CompanyOrganization TEXT,
        StreetAddress TEXT,
        AptUnit TEXT,
        City TEXT,
        ProvinceState TEXT,
        PostalZip TEXT,
        Country TEXT,
        PrimaryPhone TEXT,
        AlternatePhone TEXT,
        Email TEXT,
        CustomerType TEXT,
        PreferredContactMethod TEXT,
        Notes TEXT,
        IsActive INTEGER NOT NULL DEFAULT 1,
        DateCreated TEXT NOT NULL,
        DateModified TEXT
    );

    CREATE TABLE IF NOT EXISTS LookupTypes
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        ListKey TEXT NOT NULL UNIQUE,
        DisplayName TEXT NOT NULL,
        DateCreated TEXT NOT NULL,
        DateModified TEXT
    );

    CREATE TABLE IF NOT EXISTS LookupValues
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        ListKey TEXT NOT NULL,
        ValueText TEXT NOT NULL,
        SortOrder INTEGER NOT NULL DEFAULT 0,
        DateCreated TEXT NOT NULL,
        DateModified TEXT,
        UNIQUE(ListKey, ValueText)
    );

    CREATE TABLE IF NOT EXISTS MenuItems
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        ProductCode TEXT UNIQUE,
        ItemName TEXT NOT NULL,
        Category TEXT,
        Price REAL,
        Description TEXT,
        ImagePath TEXT,
        IsAvailable INTEGER NOT NULL DEFAULT 1,
        DateCreated TEXT NOT NULL,
        DateModified TEXT
    );

    CREATE TABLE IF NOT EXISTS InventoryItems
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        ItemCode TEXT UNIQUE,
        ItemName TEXT NOT NULL,
        Category TEXT,
        QuantityOnHand REAL,
        Unit TEXT,
        ReorderLevel REAL,
        StorageLocation TEXT,
        Notes TEXT,
        ImagePath TEXT,
        DateCreated TEXT NOT NULL,
        DateModified TEXT
    );

    CREATE TABLE IF NOT EXISTS MenuItemIngredients
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        MenuItemId INTEGER NOT NULL,
        InventoryItemId INTEGER NOT NULL,
        QuantityRequired REAL,
        Unit TEXT,
        Notes TEXT,
        FOREIGN KEY (MenuItemId) REFERENCES MenuItems(Id) ON DELETE CASCADE,
        FOREIGN KEY (InventoryItemId) REFERENCES InventoryItems(Id) ON DELETE RESTRICT,
        UNIQUE(MenuItemId, InventoryItemId)
    );

    CREATE TABLE IF NOT EXISTS Orders
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        OrderCode TEXT UNIQUE,
        CustomerId INTEGER NOT NULL,
        OrderDate TEXT NOT NULL,
        RequiredDateTime TEXT,
        OrderType TEXT,
        FulfillmentMethod TEXT,
        OrderStatus TEXT,
        PaymentStatus TEXT,
        CompletedDateTime TEXT,
        Subtotal REAL,
        Tax REAL,
        Total REAL,
        Notes TEXT,
        DateCreated TEXT NOT NULL,
        DateModified TEXT,
        FOREIGN KEY (CustomerId) REFERENCES Customers(Id) ON DELETE RESTRICT
    );

    CREATE TABLE IF NOT EXISTS Invoices
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        InvoiceNumber TEXT UNIQUE,
        OrderId INTEGER NOT NULL,
        OrderCode TEXT,
        InvoiceDate TEXT NOT NULL,
        DueDate TEXT NOT NULL,
        BusinessName TEXT,
        BusinessLogoPath TEXT,
        CustomerName TEXT,
        CustomerAddress TEXT,
        CustomerPhone TEXT,
        CustomerEmail TEXT,
        PaymentStatus TEXT,
        Subtotal REAL,
        Tax REAL,
        Total REAL,
        Notes TEXT,
        PaymentTerms TEXT,
        DateCreated TEXT NOT NULL,
        DateModified TEXT,
        FOREIGN KEY (OrderId) REFERENCES Orders(Id) ON DELETE RESTRICT
    );

    CREATE TABLE IF NOT EXISTS InvoiceItems
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        InvoiceId INTEGER NOT NULL,
        ProductCode TEXT,
        Description TEXT,
        Quantity REAL,
        UnitPrice REAL,
        LineTotal REAL,
        FOREIGN KEY (InvoiceId) REFERENCES Invoices(Id) ON DELETE CASCADE
    );

    CREATE TABLE IF NOT EXISTS OrderItems
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        OrderId INTEGER NOT NULL,
        MenuItemId INTEGER NOT NULL,
        Quantity REAL NOT NULL,
        UnitPrice REAL,
        LineTotal REAL,
        Notes TEXT,
        FOREIGN KEY (OrderId) REFERENCES Orders(Id) ON DELETE CASCADE,
        FOREIGN KEY (MenuItemId) REFERENCES MenuItems(Id) ON DELETE RESTRICT
    );

    CREATE TABLE IF NOT EXISTS Appointments
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        CustomerId INTEGER,
        AppointmentDateTime TEXT NOT NULL,
        AppointmentType TEXT,
        LocationMethod TEXT,
        Subject TEXT,
        Notes TEXT,
        Status TEXT,
        DateCreated TEXT NOT NULL,
        DateModified TEXT,
        FOREIGN KEY (CustomerId) REFERENCES Customers(Id) ON DELETE SET NULL
    );

    CREATE TABLE IF NOT EXISTS ToDoItems
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        DueDateTime TEXT,
        TaskText TEXT NOT NULL,
        Priority TEXT,
        Status TEXT,
        Notes TEXT,
        DateCreated TEXT NOT NULL,
        DateModified TEXT
    );

    CREATE TABLE IF NOT EXISTS Expenses
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        ExpenseCode TEXT UNIQUE,
        ExpenseDate TEXT NOT NULL,
        Vendor TEXT,
        Category TEXT,
        PaymentMethod TEXT,
        Subtotal REAL,
        Tax REAL,
        Total REAL,
        Notes TEXT,
        ReceiptPath TEXT,
        DateCreated TEXT NOT NULL,
        DateModified TEXT
    );

    CREATE TABLE IF NOT EXISTS Notes
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        NoteDate TEXT NOT NULL,
        Title TEXT NOT NULL,
        Category TEXT,
        NoteText TEXT,
        LinkedEntityType TEXT,
        LinkedEntityId INTEGER,
        DateCreated TEXT NOT NULL,
        DateModified TEXT
    );

    CREATE INDEX IF NOT EXISTS IX_Customers_FullName ON Customers(FullName);
    CREATE INDEX IF NOT EXISTS IX_LookupValues_ListKey ON LookupValues(ListKey);
    CREATE INDEX IF NOT EXISTS IX_Orders_CustomerId ON Orders(CustomerId);
    CREATE INDEX IF NOT EXISTS IX_OrderItems_OrderId ON OrderItems(OrderId);
    CREATE INDEX IF NOT EXISTS IX_Appointments_CustomerId ON Appointments(CustomerId);
    """;

    /// <summary>
    /// Read once when the manager is built; every connection opened afterwards uses this value.
    /// InitializeDatabase, however, checks and copies files through DatabasePaths.DatabaseFile
    /// directly.
    /// </summary>
    private readonly string _databasePath = DatabasePaths.DatabaseFile;

    internal string DatabasePath => _databasePath;

    /// <summary>
    /// True only when the most recent InitializeDatabase call copied a legacy file into place. It
    /// is reset at the start of each call, so it never carries over from an earlier start.
    /// </summary>
    internal bool LegacyMigrationPerformed { get; private set; }

    internal void InitializeDatabase()
    {
        // The folder must exist before File.Copy or SQLite can create the database file inside it.
        // CreateDirectory does nothing when the folder is already there.
        Directory.CreateDirectory(DatabasePaths.DataFolder);

        // Both checks are taken before any connection opens, because opening a SqliteConnection on
        // a missing path creates an empty file, and that file would then hide the legacy copy.
        bool databaseAlreadyExisted = File.Exists(DatabasePaths.DatabaseFile);
        bool migrationAlreadyCompleted = File.Exists(DatabasePaths.LegacyMigrationMarkerFile);
        LegacyMigrationPerformed = false;

        // A legacy copy is tried only on a first start: no current database and no marker. Once
        // the marker exists, deleting the database gives a fresh empty one rather than a new copy
        // of an old file.
        if (!databaseAlreadyExisted && !migrationAlreadyCompleted)
        {
            // The candidates are checked in this fixed order and the first file that exists wins.
            // The later ones are ignored even when they hold newer data.
            string? legacySource = new[]
            {
                DatabasePaths.LegacyUserDatabaseFile,
                DatabasePaths.LegacyInstallDatabaseFile,
                DatabasePaths.LegacyBusinessBookInstallDatabaseFile
            }.FirstOrDefault(File.Exists);

            // The case-insensitive path comparison stops a file from being copied onto itself when
            // a legacy location resolves to the current database path.
            if (!string.IsNullOrWhiteSpace(legacySource)
                && !string.Equals(DatabasePaths.DatabaseFile, legacySource, StringComparison.OrdinalIgnoreCase))
            {
                // overwrite is false, so if something creates the target between the existence
                // check and this copy, File.Copy throws an IOException instead of replacing it.
                // The flag is set only after the copy succeeds.
                File.Copy(legacySource, DatabasePaths.DatabaseFile, overwrite: false);
                LegacyMigrationPerformed = true;
            }
        }

        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "PRAGMA foreign_keys = ON;";
        command.ExecuteNonQuery();
        // The schema runs after any legacy copy, so a copied file gains the tables it lacks while
        // keeping its own rows and existing table shapes.
        command.CommandText = SchemaSql;
        command.ExecuteNonQuery();
        ApplySchemaMigrations();
        // Runs on every start. EnsureLookupValue skips values that are already present, so nothing
        // is duplicated, but a seeded status that a user deleted comes back at the next start.
        SeedSystemOrderStatuses();

        string? markerDirectory = Path.GetDirectoryName(DatabasePaths.LegacyMigrationMarkerFile);
        if (!string.IsNullOrWhiteSpace(markerDirectory))
        {
            Directory.CreateDirectory(markerDirectory);
        }

        // The marker is written whether or not a copy happened and is never rewritten. Its content
        // is the UTC time of the first successful initialization in round-trip format, and the
        // code above checks only that the file exists.
        if (!File.Exists(DatabasePaths.LegacyMigrationMarkerFile))
        {
            File.WriteAllText(DatabasePaths.LegacyMigrationMarkerFile, DateTime.UtcNow.ToString("O"));
        }
    }

    private void SeedSystemOrderStatuses()
    {
        // These two fixed lists are inserted in array order, so on an empty list they get
        // SortOrder 1 to 6 in this order. GetLookupValues returns them in that order until other
        // values are added.
        string[] statuses = { "New", "On Order", "In Progress", "Ready", "Completed", "Cancelled" };
        string[] payments = { "Pending", "Partially Paid", "Paid in Full", "Refunded", "Waived", "Not Applicable" };
        foreach (string status in statuses)
        {
            EnsureLookupValue("OrderStatus", status);
        }

        foreach (string payment in payments)
        {
            EnsureLookupValue("PaymentStatus", payment);
        }
    }

    /// <summary>
    /// Returns an empty string both for a key that is absent and for a stored NULL, so callers
    /// cannot tell a missing setting from a blank one.
    /// </summary>
    internal string GetAppMetadata(string key)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "SELECT Value FROM AppMetadata WHERE Key = @Key LIMIT 1;";
        command.Parameters.AddWithValue("@Key", key);
        object result = command.ExecuteScalar();

        // ExecuteScalar returns null when no row matches and DBNull.Value when the row holds NULL,
        // so both cases are checked before converting.
        return result == null || result == DBNull.Value
            ? string.Empty
            : Convert.ToString(result) ?? string.Empty;
    }

    /// <summary>
    /// Creates the key or overwrites its value in one statement. A null value is stored as an empty
    /// string, which matches what GetAppMetadata returns for a missing key.
    /// </summary>
    internal void SetAppMetadata(string key, string value)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        // ON CONFLICT(Key) relies on Key being the table's primary key. A second write for the
        // same key updates Value in place instead of failing with a constraint error.
        command.CommandText = """
        INSERT INTO AppMetadata (Key, Value)
        VALUES (@Key, @Value)
        ON CONFLICT(Key) DO UPDATE SET Value = excluded.Value;
        """;
        command.Parameters.AddWithValue("@Key", key);
        command.Parameters.AddWithValue("@Value", value ?? string.Empty);
        command.ExecuteNonQuery();
    }

    internal bool HasCustomers()
    {
        return GetTableCount("Customers") > 0;
    }

    internal bool HasMenuItems()
    {
        return GetTableCount("MenuItems") > 0;
    }

    internal int GetCustomerCount()
    {
        return GetTableCount("Customers");
    }

    /// <summary>
    /// Opens a connection per call, so HasSearchableData may open up to eight connections.
    /// </summary>
    private int GetTableCount(string tableName)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        // SQLite cannot bind table names as parameters, so the name is placed into the SQL text.
        // Every caller in this class passes a fixed literal. COUNT(*) always returns one row, so
        // ExecuteScalar never returns null here.
        command.CommandText = $"SELECT COUNT(*) FROM {tableName};";
        return Convert.ToInt32(command.ExecuteScalar());
    }

    internal List<Customer> GetCustomers()
    {
        var customers = new List<Customer>();

        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        // COLLATE NOCASE orders names without regard to ASCII case, so lowercase and uppercase
        // names interleave instead of all uppercase names sorting first.
        command.CommandText = """
        SELECT Id, CustomerCode, FullName, CompanyOrganization,
               StreetAddress, AptUnit, City, ProvinceState, PostalZip,
               Country, PrimaryPhone, AlternatePhone, Email,
               CustomerType, PreferredContactMethod, Notes,
               IsActive, DateCreated, DateModified
        FROM Customers
        ORDER BY FullName COLLATE NOCASE;
        """;

        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            customers.Add(ReadCustomer(reader));
        }

        return customers;
    }

    /// <summary>
    /// Returns null when no row has this id. CreateInvoiceFromOrder relies on that to fall back to
    /// the name stored on the order.
    /// </summary>
    internal Customer? GetCustomer(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, CustomerCode, FullName, CompanyOrganization,
               StreetAddress, AptUnit, City, ProvinceState, PostalZip,
               Country, PrimaryPhone, AlternatePhone, Email,
               CustomerType, PreferredContactMethod, Notes,
               IsActive, DateCreated, DateModified
        FROM Customers
        WHERE Id = @Id;
        """;
        command.Parameters.AddWithValue("@Id", id);

        using SqliteDataReader reader = command.ExecuteReader();
        return reader.Read() ? ReadCustomer(reader) : null;
    }

    /// <summary>
    /// Inserts the customer, then derives CustomerCode from the new row id, both in one
    /// transaction. If anything throws before Commit, disposing the transaction rolls it back, so
    /// no customer is left without a code. Returns the new id.
    /// </summary>
    internal long AddCustomer(Customer customer)
    {
        // One timestamp is taken for the whole insert, so the stored DateCreated is the time the
        // add started.
        DateTime now = DateTime.Now;

        using SqliteConnection connection = OpenConnection();
        using SqliteTransaction transaction = connection.BeginTransaction();
        using SqliteCommand insertCommand = connection.CreateCommand();
        // Microsoft.Data.Sqlite requires each command on a connection with an active transaction
        // to be enlisted in it. Both commands here set Transaction for that reason.
        insertCommand.Transaction = transaction;
        insertCommand.CommandText = """
        INSERT INTO Customers
        (
            FullName, CompanyOrganization, StreetAddress, AptUnit,
            City, ProvinceState, PostalZip, Country, PrimaryPhone,
            AlternatePhone, Email, CustomerType,
            PreferredContactMethod, Notes, IsActive, DateCreated
        )
        VALUES
        (
            @FullName, @CompanyOrganization, @StreetAddress, @AptUnit,
            @City, @ProvinceState, @PostalZip, @Country, @PrimaryPhone,
            @AlternatePhone, @Email, @CustomerType,
            @PreferredContactMethod, @Notes, @IsActive, @DateCreated
        );
        SELECT last_insert_rowid();
        """;

        AddCustomerParameters(insertCommand, customer, now);

        // last_insert_rowid() is read in the same batch and on the same connection as the INSERT,
        // so it returns this row's id and not one from another connection.
        long id = Convert.ToInt64(insertCommand.ExecuteScalar());
        // The id is padded to at least four digits: id 42 gives "C0042" and id 12345 gives
        // "C12345". Ids are never reused under AUTOINCREMENT, so the codes stay unique.
        string code = $"C{id:0000}";

        using SqliteCommand updateCommand = connection.CreateCommand();
        updateCommand.Transaction = transaction;
        updateCommand.CommandText = "UPDATE Customers SET CustomerCode = @CustomerCode WHERE Id = @Id;";
        updateCommand.Parameters.AddWithValue("@CustomerCode", code);
        updateCommand.Parameters.AddWithValue("@Id", id);
        updateCommand.ExecuteNonQuery();

        transaction.Commit();
        return id;
    }

    /// <summary>
    /// Rewrites every editable column, so fields the caller leaves empty overwrite stored values
    /// with empty text. CustomerCode and DateCreated are not in the SET list and keep their
    /// original values.
    /// </summary>
    internal void UpdateCustomer(Customer customer)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE Customers SET
            FullName = @FullName,
            CompanyOrganization = @CompanyOrganization,
            StreetAddress = @StreetAddress,
            AptUnit = @AptUnit,
            City = @City,
            ProvinceState = @ProvinceState,
            PostalZip = @PostalZip,
            Country = @Country,
            PrimaryPhone = @PrimaryPhone,
            AlternatePhone = @AlternatePhone,
            Email = @Email,
            CustomerType = @CustomerType,
            PreferredContactMethod = @PreferredContactMethod,
            Notes = @Notes,
            IsActive = @IsActive,
            DateModified = @DateModified
        WHERE Id = @Id;
        """;

        // The shared helper also binds @DateCreated. This statement never references it, so the
        // creation date in the row stays as it was.
        AddCustomerParameters(command, customer, DateTime.Now);
        command.Parameters.AddWithValue("@DateModified", DateTime.Now.ToString("O"));
        command.Parameters.AddWithValue("@Id", customer.Id);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Deleting a customer who has orders fails with a foreign key error because Orders uses ON
    /// DELETE RESTRICT. Their appointments survive with CustomerId set to NULL. Notes linked by
    /// LinkedEntityId are not tied by a key and stay.
    /// </summary>
    internal void DeleteCustomer(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "DELETE FROM Customers WHERE Id = @Id;";
        command.Parameters.AddWithValue("@Id", id);
        command.ExecuteNonQuery();
    }

    internal List<BusinessOrder> GetOrders()
    {
        var result = new List<BusinessOrder>();
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        // The inner join drops any order whose customer row is missing. The sort uses the required
        // time when it is set and the order date otherwise, newest first, with the higher id first
        // on ties. Both are round-trip text, so they sort in time order only while all values
        // share one format.
        command.CommandText = """
        SELECT o.Id,o.OrderCode,o.CustomerId,c.FullName,o.OrderDate,o.RequiredDateTime,
               o.OrderType,o.FulfillmentMethod,o.OrderStatus,o.PaymentStatus,o.CompletedDateTime,
               COALESCE(o.Subtotal,0),COALESCE(o.Tax,0),COALESCE(o.Total,0),COALESCE(o.Notes,'')
        FROM Orders o JOIN Customers c ON c.Id=o.CustomerId
        ORDER BY COALESCE(o.RequiredDateTime,o.OrderDate) DESC, o.Id DESC;
        """;
        using var reader = command.ExecuteReader();
        while (reader.Read()) result.Add(ReadOrder(reader));
        return result;
    }

    /// <summary>
    /// Loads the order header and then its lines. Returns null when the order does not exist, and
    /// in that case no line query runs.
    /// </summary>
    internal BusinessOrder? GetOrder(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT o.Id,o.OrderCode,o.CustomerId,c.FullName,o.OrderDate,o.RequiredDateTime,
               o.OrderType,o.FulfillmentMethod,o.OrderStatus,o.PaymentStatus,o.CompletedDateTime,
               COALESCE(o.Subtotal,0),COALESCE(o.Tax,0),COALESCE(o.Total,0),COALESCE(o.Notes,'')
        FROM Orders o JOIN Customers c ON c.Id=o.CustomerId WHERE o.Id=@Id;
        """;
        command.Parameters.AddWithValue("@Id", id);
        using var reader = command.ExecuteReader();
        // The line query below never runs for a missing order, so the null result never carries a
        // partial item list.
        if (!reader.Read()) return null;
        BusinessOrder order = ReadOrder(reader);
        // The header reader is closed before the second command runs on the same connection, so
        // the line query does not start while the first result set is still open.
        reader.Close();
        using var itemCommand = connection.CreateCommand();
        // Lines are joined to MenuItems to show the current product code, name and image. A menu
        // item edited after the sale therefore changes how old orders display. Quantities and
        // prices come from the line itself. ORDER BY oi.Id keeps lines in the order they were
        // saved.
        itemCommand.CommandText = """
        SELECT oi.Id,oi.MenuItemId,COALESCE(m.ProductCode,''),m.ItemName,COALESCE(m.ImagePath,''),
               oi.Quantity,COALESCE(oi.UnitPrice,0),COALESCE(oi.LineTotal,0),COALESCE(oi.Notes,'')
        FROM OrderItems oi JOIN MenuItems m ON m.Id=oi.MenuItemId
        WHERE oi.OrderId=@Id ORDER BY oi.Id;
        """;
        itemCommand.Parameters.AddWithValue("@Id", id);
        using var itemReader = itemCommand.ExecuteReader();
        while (itemReader.Read()) order.Items.Add(new BusinessOrderItem { Id=itemReader.GetInt64(0),MenuItemId=itemReader.GetInt64(1),ProductCode=itemReader.GetString(2),ProductName=itemReader.GetString(3),ImagePath=itemReader.GetString(4),Quantity=Convert.ToDecimal(itemReader.GetDouble(5)),UnitPrice=Convert.ToDecimal(itemReader.GetDouble(6)),LineTotal=Convert.ToDecimal(itemReader.GetDouble(7)),Notes=itemReader.GetString(8)});
        return order;
    }

    /// <summary>
    /// Writes the header, sets OrderCode from the new id and inserts every line in one transaction.
    /// A failing line, such as a MenuItemId with no menu row, throws before Commit, so the whole
    /// order is rolled back. Returns the new id.
    /// </summary>
    internal long AddOrder(BusinessOrder order)
    {
        using SqliteConnection connection = OpenConnection();
        using var tx = connection.BeginTransaction();
        using (var command = connection.CreateCommand())
        {
            command.Transaction = tx;
            command.CommandText = """
            INSERT INTO Orders(CustomerId,OrderDate,RequiredDateTime,OrderType,FulfillmentMethod,OrderStatus,PaymentStatus,CompletedDateTime,Subtotal,Tax,Total,Notes,DateCreated)
            VALUES(@CustomerId,@OrderDate,@Required,@Type,@Fulfillment,@Status,@Payment,@Completed,@Subtotal,@Tax,@Total,@Notes,@Created);
            SELECT last_insert_rowid();
            """;
            AddOrderParameters(command, order);
            command.Parameters.AddWithValue("@Created", DateTime.Now.ToString("O"));
            long id = Convert.ToInt64(command.ExecuteScalar());
            // Same padding rule as customer codes with a "#" prefix: id 7 gives "#0007" and id
            // 10000 gives "#10000". OrderCode on the passed object is not updated; only the
            // returned id tells the caller which row was made.
            string code = $"#{id:0000}";
            using (var codeCommand = connection.CreateCommand())
            {
                codeCommand.Transaction = tx;
                codeCommand.CommandText = "UPDATE Orders SET OrderCode=@Code WHERE Id=@Id;";
                codeCommand.Parameters.AddWithValue("@Code", code);
                codeCommand.Parameters.AddWithValue("@Id", id);
                codeCommand.ExecuteNonQuery();
            }
            SaveOrderLines(connection, tx, id, order.Items);
            // Commit is the last step, so a reader never sees an order whose code or lines are
            // only partly written.
            tx.Commit();
            return id;
        }
    }

    /// <summary>
    /// Replaces the header fields and then every line. OrderCode and DateCreated are kept.
    /// Everything runs in one transaction, so a failure leaves the previous header and lines
    /// intact.
    /// </summary>
    internal void UpdateOrder(BusinessOrder order)
    {
        using SqliteConnection connection = OpenConnection();
        using var tx = connection.BeginTransaction();
        using (var command = connection.CreateCommand())
        {
            command.Transaction = tx;
            command.CommandText = """
            UPDATE Orders SET CustomerId=@CustomerId,OrderDate=@OrderDate,RequiredDateTime=@Required,OrderType=@Type,FulfillmentMethod=@Fulfillment,
            OrderStatus=@Status,PaymentStatus=@Payment,CompletedDateTime=@Completed,Subtotal=@Subtotal,Tax=@Tax,Total=@Total,Notes=@Notes,DateModified=@Modified WHERE Id=@Id;
            """;
            AddOrderParameters(command, order);
            command.Parameters.AddWithValue("@Modified", DateTime.Now.ToString("O"));
            command.Parameters.AddWithValue("@Id", order.Id);
            command.ExecuteNonQuery();
        }
        // All existing lines are deleted and re-inserted from order.Items, so line ids change on
        // every save, and an empty Items list leaves the order with no lines.
        using (var delete = connection.CreateCommand()) { delete.Transaction=tx; delete.CommandText="DELETE FROM OrderItems WHERE OrderId=@Id;"; delete.Parameters.AddWithValue("@Id", order.Id); delete.ExecuteNonQuery(); }
        SaveOrderLines(connection, tx, order.Id, order.Items);
        tx.Commit();
    }

    /// <summary>
    /// Inserts one OrderItems row per item with the caller's transaction. LineTotal is stored as
    /// given and is not recomputed from quantity and price. With no items nothing is written.
    /// </summary>
    private static void SaveOrderLines(SqliteConnection c, SqliteTransaction tx, long orderId, IEnumerable<BusinessOrderItem> items)
    {
        foreach (var item in items)
        {
            using var command = c.CreateCommand();
            command.Transaction = tx;
            command.CommandText="INSERT INTO OrderItems(OrderId,MenuItemId,Quantity,UnitPrice,LineTotal,Notes) VALUES(@O,@M,@Q,@P,@T,@N);";
            command.Parameters.AddWithValue("@O",orderId);command.Parameters.AddWithValue("@M",item.MenuItemId);command.Parameters.AddWithValue("@Q",item.Quantity);command.Parameters.AddWithValue("@P",item.UnitPrice);command.Parameters.AddWithValue("@T",item.LineTotal);command.Parameters.AddWithValue("@N",item.Notes);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Shared by AddOrder and UpdateOrder so both write the same columns from the same fields. The
    /// string fields are trimmed, so OrderType, FulfillmentMethod, OrderStatus, PaymentStatus and
    /// Notes must not be null.
    /// </summary>
    private static void AddOrderParameters(SqliteCommand c, BusinessOrder o)
    {
        c.Parameters.AddWithValue("@CustomerId",o.CustomerId);
        c.Parameters.AddWithValue("@OrderDate",o.OrderDate.ToString("O"));
        // A missing required or completed time becomes SQL NULL rather than an empty string.
        // ReadOrder depends on that, because it checks IsDBNull before parsing.
        c.Parameters.AddWithValue("@Required",o.RequiredDateTime is null ? DBNull.Value : o.RequiredDateTime.Value.ToString("O"));
        c.Parameters.AddWithValue("@Type",o.OrderType.Trim());
        c.Parameters.AddWithValue("@Fulfillment",o.FulfillmentMethod.Trim());
        c.Parameters.AddWithValue("@Status",o.OrderStatus.Trim());
        c.Parameters.AddWithValue("@Payment",o.PaymentStatus.Trim());
        c.Parameters.AddWithValue("@Completed",o.CompletedDateTime is null ? DBNull.Value : o.CompletedDateTime.Value.ToString("O"));
        c.Parameters.AddWithValue("@Subtotal",o.Subtotal);
        c.Parameters.AddWithValue("@Tax",o.Tax);
        c.Parameters.AddWithValue("@Total",o.Total);
        c.Parameters.AddWithValue("@Notes",o.Notes.Trim());
    }

    /// <summary>
    /// Reads by position, so the column order must stay exactly as in the SELECT of GetOrders and
    /// GetOrder. Those queries COALESCE the money columns and Notes, so positions 11 to 14 are
    /// never NULL here. OrderDate goes through DateTime.Parse, which throws on text it cannot read.
    /// </summary>
    private static BusinessOrder ReadOrder(SqliteDataReader r) => new()
    {
        Id=r.GetInt64(0),
        OrderCode=r.IsDBNull(1)?string.Empty:r.GetString(1),
        CustomerId=r.GetInt64(2),
        CustomerName=r.GetString(3),
        OrderDate=DateTime.Parse(r.GetString(4)),
        RequiredDateTime=r.IsDBNull(5)?null:DateTime.Parse(r.GetString(5)),
        OrderType=r.IsDBNull(6)?string.Empty:r.GetString(6),
        FulfillmentMethod=r.IsDBNull(7)?string.Empty:r.GetString(7),
        OrderStatus=r.IsDBNull(8)?string.Empty:r.GetString(8),
        PaymentStatus=r.IsDBNull(9)?string.Empty:r.GetString(9),
        CompletedDateTime=r.IsDBNull(10)?null:DateTime.Parse(r.GetString(10)),
        Subtotal=Convert.ToDecimal(r.GetDouble(11)),
        Tax=Convert.ToDecimal(r.GetDouble(12)),
        Total=Convert.ToDecimal(r.GetDouble(13)),
        Notes=r.GetString(14)
    };

    /// <summary>
    /// The SQL ORDER BY is replaced by the in-memory sort below. It only fixes the order rows are
    /// read in.
    /// </summary>
    internal List<MenuProduct> GetMenuItems()
    {
        var items = new List<MenuProduct>();
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, ProductCode, ItemName, Category, Price, Description, ImagePath, IsAvailable, DateCreated, DateModified FROM MenuItems ORDER BY ItemName COLLATE NOCASE;
        """;
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            items.Add(ReadMenuProduct(reader));
        }
        // Sorts by ProductCodeNaturalComparer and, when the codes compare equal, by name ignoring
        // case. List.Sort is not stable, so this explicit tiebreak is what keeps equal codes in a
        // fixed order.
        items.Sort((a, b) =>
        {
            int byCode = ProductCodeNaturalComparer.Compare(a.ProductCode, b.ProductCode);
            return byCode != 0 ? byCode : string.Compare(a.ItemName, b.ItemName, StringComparison.OrdinalIgnoreCase);
        });
        return items;
    }

    internal MenuProduct? GetMenuItem(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, ProductCode, ItemName, Category, Price, Description, ImagePath, IsAvailable, DateCreated, DateModified FROM MenuItems WHERE Id=@Id;
        """;
        command.Parameters.AddWithValue("@Id", id);
        using SqliteDataReader reader = command.ExecuteReader();
        return reader.Read() ? ReadMenuProduct(reader) : null;
    }

    /// <summary>
    /// Menu items get no generated code. Whatever code the caller supplies is stored, and a blank
    /// one becomes NULL. Returns the new row id.
    /// </summary>
    internal long AddMenuItem(MenuProduct item)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        // NULLIF turns a blank code into NULL. SQLite's UNIQUE allows many NULLs, so any number of
        // items can go without a code, while two items with the same non-empty code make the
        // INSERT fail.
        command.CommandText = """
        INSERT INTO MenuItems (ProductCode,ItemName,Category,Price,Description,ImagePath,IsAvailable,DateCreated)
        VALUES (NULLIF(@Code,''),@Name,@Category,@Price,@Description,@ImagePath,@Available,@Created);
        SELECT last_insert_rowid();
        """;
        AddMenuParameters(command, item);
        command.Parameters.AddWithValue("@Created", DateTime.Now.ToString("O"));
        return Convert.ToInt64(command.ExecuteScalar());
    }

    internal void UpdateMenuItem(MenuProduct item)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE MenuItems SET ProductCode=NULLIF(@Code,''), ItemName=@Name, Category=@Category, Price=@Price,
        Description=@Description, ImagePath=@ImagePath, IsAvailable=@Available, DateModified=@Modified WHERE Id=@Id;
        """;
        AddMenuParameters(command, item);
        command.Parameters.AddWithValue("@Modified", DateTime.Now.ToString("O"));
        command.Parameters.AddWithValue("@Id", item.Id);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Ingredient rows for the item are deleted with it (CASCADE). Deletion fails with a foreign
    /// key error when any order line still references the item (RESTRICT).
    /// </summary>
    internal void DeleteMenuItem(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "DELETE FROM MenuItems WHERE Id=@Id;";
        command.Parameters.AddWithValue("@Id", id);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// The code is trimmed before NULLIF runs, so a code of only spaces also becomes NULL. Every
    /// string field must be non-null because each one is trimmed.
    /// </summary>
    private static void AddMenuParameters(SqliteCommand command, MenuProduct item)
    {
        command.Parameters.AddWithValue("@Code", item.ProductCode.Trim());
        command.Parameters.AddWithValue("@Name", item.ItemName.Trim());
        command.Parameters.AddWithValue("@Category", item.Category.Trim());
        command.Parameters.AddWithValue("@Price", item.Price);
        command.Parameters.AddWithValue("@Description", item.Description.Trim());
        command.Parameters.AddWithValue("@ImagePath", item.ImagePath.Trim());
        command.Parameters.AddWithValue("@Available", item.IsAvailable ? 1 : 0);
    }

    /// <summary>
    /// Columns are found by name, so the SELECT column order does not matter here. A NULL price
    /// reads as 0, and an unreadable DateCreated becomes DateTime.MinValue.
    /// </summary>
    private static MenuProduct ReadMenuProduct(SqliteDataReader reader) => new()
    {
        Id=reader.GetInt64(reader.GetOrdinal("Id")), ProductCode=GetString(reader,"ProductCode"), ItemName=GetString(reader,"ItemName"), Category=GetString(reader,"Category"), Price=reader.IsDBNull(reader.GetOrdinal("Price"))?0:reader.GetDecimal(reader.GetOrdinal("Price")), Description=GetString(reader,"Description"), ImagePath=GetString(reader,"ImagePath"), IsAvailable=reader.GetInt32(reader.GetOrdinal("IsAvailable"))!=0, DateCreated=ParseDate(GetString(reader,"DateCreated")) ?? DateTime.MinValue, DateModified=ParseDate(GetString(reader,"DateModified"))
    };

    /// <summary>
    /// Sorted by name ignoring case. Unlike GetMenuItems there is no second sort by code.
    /// </summary>
    internal List<InventoryItem> GetInventoryItems()
    {
        var items = new List<InventoryItem>();

        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, ItemCode, ItemName, Category, QuantityOnHand, Unit,
               ReorderLevel, StorageLocation, Notes, ImagePath,
               DateCreated, DateModified
        FROM InventoryItems
        ORDER BY ItemName COLLATE NOCASE;
        """;

        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            items.Add(ReadInventoryItem(reader));
        }

        return items;
    }

    internal InventoryItem? GetInventoryItem(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, ItemCode, ItemName, Category, QuantityOnHand, Unit,
               ReorderLevel, StorageLocation, Notes, ImagePath,
               DateCreated, DateModified
        FROM InventoryItems
        WHERE Id = @Id;
        """;
        command.Parameters.AddWithValue("@Id", id);

        using SqliteDataReader reader = command.ExecuteReader();
        return reader.Read() ? ReadInventoryItem(reader) : null;
    }

    /// <summary>
    /// Follows the same blank-code-to-NULL rule as menu items, so ItemCode is unique only among
    /// items that have one.
    /// </summary>
    internal long AddInventoryItem(InventoryItem item)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        INSERT INTO InventoryItems
        (ItemCode, ItemName, Category, QuantityOnHand, Unit, ReorderLevel,
         StorageLocation, Notes, ImagePath, DateCreated)
        VALUES
        (NULLIF(@Code,''), @Name, @Category, @Qty, @Unit, @Reorder,
         @Location, @Notes, @ImagePath, @Created);
        SELECT last_insert_rowid();
        """;

        AddInventoryParameters(command, item);
        command.Parameters.AddWithValue("@Created", DateTime.Now.ToString("O"));
        return Convert.ToInt64(command.ExecuteScalar());
    }

    internal void UpdateInventoryItem(InventoryItem item)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE InventoryItems SET
            ItemCode = NULLIF(@Code,''),
            ItemName = @Name,
            Category = @Category,
            QuantityOnHand = @Qty,
            Unit = @Unit,
            ReorderLevel = @Reorder,
            StorageLocation = @Location,
            Notes = @Notes,
            ImagePath = @ImagePath,
            DateModified = @Modified
        WHERE Id = @Id;
        """;

        AddInventoryParameters(command, item);
        command.Parameters.AddWithValue("@Modified", DateTime.Now.ToString("O"));
        command.Parameters.AddWithValue("@Id", item.Id);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Fails with a foreign key error while any menu item lists this inventory item as an
    /// ingredient, because MenuItemIngredients uses ON DELETE RESTRICT.
    /// </summary>
    internal void DeleteInventoryItem(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "DELETE FROM InventoryItems WHERE Id = @Id;";
        command.Parameters.AddWithValue("@Id", id);
        command.ExecuteNonQuery();
    }

    private static void AddInventoryParameters(SqliteCommand command, InventoryItem item)
    {
        command.Parameters.AddWithValue("@Code", item.ItemCode.Trim());
        command.Parameters.AddWithValue("@Name", item.ItemName.Trim());
        command.Parameters.AddWithValue("@Category", item.Category.Trim());
        command.Parameters.AddWithValue("@Qty", item.QuantityOnHand);
        command.Parameters.AddWithValue("@Unit", item.Unit.Trim());
        command.Parameters.AddWithValue("@Reorder", item.ReorderLevel);
        command.Parameters.AddWithValue("@Location", item.StorageLocation.Trim());
        command.Parameters.AddWithValue("@Notes", item.Notes.Trim());
        command.Parameters.AddWithValue("@ImagePath", item.ImagePath.Trim());
    }

    /// <summary>
    /// A NULL quantity or reorder level reads as 0. SearchInventory treats a reorder level of 0 as
    /// "never low".
    /// </summary>
    private static InventoryItem ReadInventoryItem(SqliteDataReader reader)
    {
        return new InventoryItem
        {
            Id = reader.GetInt64(reader.GetOrdinal("Id")),
            ItemCode = GetString(reader, "ItemCode"),
            ItemName = GetString(reader, "ItemName"),
            Category = GetString(reader, "Category"),
            QuantityOnHand = reader.IsDBNull(reader.GetOrdinal("QuantityOnHand")) ? 0 : Convert.ToDecimal(reader.GetDouble(reader.GetOrdinal("QuantityOnHand"))),
            Unit = GetString(reader, "Unit"),
            ReorderLevel = reader.IsDBNull(reader.GetOrdinal("ReorderLevel")) ? 0 : Convert.ToDecimal(reader.GetDouble(reader.GetOrdinal("ReorderLevel"))),
            StorageLocation = GetString(reader, "StorageLocation"),
            Notes = GetString(reader, "Notes"),
            ImagePath = GetString(reader, "ImagePath"),
            DateCreated = ParseDate(GetString(reader, "DateCreated")) ?? DateTime.MinValue,
            DateModified = ParseDate(GetString(reader, "DateModified"))
        };
    }



    /// <summary>
    /// The LEFT JOIN keeps appointments with no customer, including those whose customer was
    /// deleted and set to NULL, and shows them with an empty CustomerName. Sorted by the stored
    /// date text, earliest first.
    /// </summary>
    internal List<AppointmentRecord> GetAppointments()
    {
        var items = new List<AppointmentRecord>();
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT a.Id, a.CustomerId, COALESCE(c.FullName,'') AS CustomerName,
               a.AppointmentDateTime, a.AppointmentType, a.LocationMethod,
               a.Subject, a.Notes, a.Status
        FROM Appointments a
        LEFT JOIN Customers c ON c.Id = a.CustomerId
        ORDER BY a.AppointmentDateTime;
        """;
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read()) items.Add(ReadAppointment(reader));
        return items;
    }

    internal AppointmentRecord? GetAppointment(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT a.Id, a.CustomerId, COALESCE(c.FullName,'') AS CustomerName,
               a.AppointmentDateTime, a.AppointmentType, a.LocationMethod,
               a.Subject, a.Notes, a.Status
        FROM Appointments a
        LEFT JOIN Customers c ON c.Id = a.CustomerId
        WHERE a.Id=@Id;
        """;
        command.Parameters.AddWithValue("@Id", id);
        using SqliteDataReader reader = command.ExecuteReader();
        return reader.Read() ? ReadAppointment(reader) : null;
    }

    internal long AddAppointment(AppointmentRecord item)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        INSERT INTO Appointments
        (CustomerId, AppointmentDateTime, AppointmentType, LocationMethod, Subject, Notes, Status, DateCreated)
        VALUES (@CustomerId,@When,@Type,@Method,@Subject,@Notes,@Status,@Created);
        SELECT last_insert_rowid();
        """;
        AddAppointmentParameters(command, item);
        command.Parameters.AddWithValue("@Created", DateTime.Now.ToString("O"));
        return Convert.ToInt64(command.ExecuteScalar());
    }

    internal void UpdateAppointment(AppointmentRecord item)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE Appointments SET CustomerId=@CustomerId, AppointmentDateTime=@When,
        AppointmentType=@Type, LocationMethod=@Method, Subject=@Subject, Notes=@Notes,
        Status=@Status, DateModified=@Modified WHERE Id=@Id;
        """;
        AddAppointmentParameters(command, item);
        command.Parameters.AddWithValue("@Modified", DateTime.Now.ToString("O"));
        command.Parameters.AddWithValue("@Id", item.Id);
        command.ExecuteNonQuery();
    }

    internal void DeleteAppointment(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "DELETE FROM Appointments WHERE Id=@Id;";
        command.Parameters.AddWithValue("@Id", id);
        command.ExecuteNonQuery();
    }

    private static void AddAppointmentParameters(SqliteCommand command, AppointmentRecord item)
    {
        // A missing customer is stored as SQL NULL, which the CustomerId foreign key accepts. A
        // CustomerId with no matching customer fails the insert or update.
        command.Parameters.AddWithValue("@CustomerId", item.CustomerId.HasValue ? item.CustomerId.Value : DBNull.Value);
        command.Parameters.AddWithValue("@When", item.AppointmentDateTime.ToString("O"));
        command.Parameters.AddWithValue("@Type", item.AppointmentType.Trim());
        command.Parameters.AddWithValue("@Method", item.LocationMethod.Trim());
        command.Parameters.AddWithValue("@Subject", item.Subject.Trim());
        command.Parameters.AddWithValue("@Notes", item.Notes.Trim());
        command.Parameters.AddWithValue("@Status", item.Status.Trim());
    }

    /// <summary>
    /// Uses the CustomerName alias from the join. An unreadable AppointmentDateTime becomes the
    /// current time, so such a row shows up as happening now rather than raising an error.
    /// </summary>
    private static AppointmentRecord ReadAppointment(SqliteDataReader reader) => new()
    {
        Id = reader.GetInt64(reader.GetOrdinal("Id")),
        CustomerId = reader.IsDBNull(reader.GetOrdinal("CustomerId")) ? null : reader.GetInt64(reader.GetOrdinal("CustomerId")),
        CustomerName = GetString(reader, "CustomerName"),
        AppointmentDateTime = ParseDate(GetString(reader, "AppointmentDateTime")) ?? DateTime.Now,
        AppointmentType = GetString(reader, "AppointmentType"),
        LocationMethod = GetString(reader, "LocationMethod"),
        Subject = GetString(reader, "Subject"),
        Notes = GetString(reader, "Notes"),
        Status = GetString(reader, "Status")
    };

    internal List<ToDoItem> GetToDoItems()
    {
        var items = new List<ToDoItem>();
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        // The CASE term sorts tasks with no due date after all dated tasks. Dated tasks then sort
        // by their stored text, earliest first.
        command.CommandText = "SELECT Id,DueDateTime,TaskText,Priority,Status,Notes FROM ToDoItems ORDER BY CASE WHEN DueDateTime IS NULL THEN 1 ELSE 0 END, DueDateTime;";
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read()) items.Add(new ToDoItem{Id=reader.GetInt64(0),DueDateTime=ParseDate(GetString(reader,"DueDateTime")),TaskText=GetString(reader,"TaskText"),Priority=GetString(reader,"Priority"),Status=GetString(reader,"Status"),Notes=GetString(reader,"Notes")});
        return items;
    }
    /// <summary>
    /// Loads and parses every task, then picks the one with a matching id. Returns null when none
    /// matches.
    /// </summary>
    internal ToDoItem? GetToDoItem(long id)=>GetToDoItems().FirstOrDefault(x=>x.Id==id);
    internal long AddToDoItem(ToDoItem item)
    {
        using SqliteConnection c=OpenConnection();using var cmd=c.CreateCommand();
        cmd.CommandText="INSERT INTO ToDoItems(DueDateTime,TaskText,Priority,Status,Notes,DateCreated) VALUES(@Due,@Task,@Priority,@Status,@Notes,@Created); SELECT last_insert_rowid();";
        AddToDoParameters(cmd,item);cmd.Parameters.AddWithValue("@Created",DateTime.Now.ToString("O"));return Convert.ToInt64(cmd.ExecuteScalar());
    }
    internal void UpdateToDoItem(ToDoItem item)
    {
        using SqliteConnection c=OpenConnection();using var cmd=c.CreateCommand();
        cmd.CommandText="UPDATE ToDoItems SET DueDateTime=@Due,TaskText=@Task,Priority=@Priority,Status=@Status,Notes=@Notes,DateModified=@Modified WHERE Id=@Id;";
        AddToDoParameters(cmd,item);cmd.Parameters.AddWithValue("@Modified",DateTime.Now.ToString("O"));cmd.Parameters.AddWithValue("@Id",item.Id);cmd.ExecuteNonQuery();
    }
    internal void DeleteToDoItem(long id){using SqliteConnection c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="DELETE FROM ToDoItems WHERE Id=@Id;";cmd.Parameters.AddWithValue("@Id",id);cmd.ExecuteNonQuery();}
    /// <summary>
    /// A missing due date is stored as NULL. That is what lets the ordering in GetToDoItems put
    /// undated tasks last, and it keeps those tasks out of date-filtered searches.
    /// </summary>
    private static void AddToDoParameters(SqliteCommand command,ToDoItem item){command.Parameters.AddWithValue("@Due",item.DueDateTime.HasValue?item.DueDateTime.Value.ToString("O"):DBNull.Value);command.Parameters.AddWithValue("@Task",item.TaskText.Trim());command.Parameters.AddWithValue("@Priority",item.Priority.Trim());command.Parameters.AddWithValue("@Status",item.Status.Trim());command.Parameters.AddWithValue("@Notes",item.Notes.Trim());}

    /// <summary>
    /// Values come back by SortOrder and then by text ignoring case. Seeded statuses and later
    /// additions therefore keep the order they were added in, since each new value gets the next
    /// SortOrder.
    /// </summary>
    internal List<LookupValue> GetLookupValues(string listKey)
    {
        var result = new List<LookupValue>();
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, ListKey, ValueText
        FROM LookupValues
        WHERE ListKey = @ListKey
        ORDER BY SortOrder, ValueText COLLATE NOCASE;
        """;
        command.Parameters.AddWithValue("@ListKey", listKey);

        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            result.Add(new LookupValue
            {
                Id = reader.GetInt64(0),
                ListKey = reader.GetString(1),
                ValueText = reader.GetString(2)
            });
        }

        return result;
    }

    /// <summary>
    /// Adds to the MenuCategory list every distinct non-blank category used by a menu item that is
    /// not listed yet. Existing values and their order are left alone.
    /// </summary>
    internal void SynchronizeMenuCategories()
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        // New categories are numbered after the current highest SortOrder, in name order. With a
        // highest value of 3 and new categories Drinks and Bakery, Bakery gets 4 and Drinks gets
        // 5. The NOT EXISTS check compares ignoring case, so "drinks" is not added when "Drinks"
        // is present.
        command.CommandText = """
        INSERT INTO LookupValues (ListKey, ValueText, SortOrder, DateCreated)
        SELECT 'MenuCategory', source.Category,
               COALESCE((SELECT MAX(SortOrder) FROM LookupValues WHERE ListKey = 'MenuCategory'), 0)
               + ROW_NUMBER() OVER (ORDER BY source.Category COLLATE NOCASE),
               @DateCreated
        FROM
        (
            SELECT DISTINCT TRIM(Category) AS Category
            FROM MenuItems
            WHERE Category IS NOT NULL AND TRIM(Category) <> ''
        ) AS source
        WHERE NOT EXISTS
        (
            SELECT 1
            FROM LookupValues lv
            WHERE lv.ListKey = 'MenuCategory'
              AND lv.ValueText = source.Category COLLATE NOCASE
        );
        """;
        command.Parameters.AddWithValue("@DateCreated", DateTime.Now.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Inserts the trimmed value only if the list has no value equal to it ignoring case. Calling
    /// it again with the same text, in any case, does nothing. Blank input is ignored.
    /// </summary>
    internal void EnsureLookupValue(string listKey, string valueText)
    {
        string normalized = valueText.Trim();
        // Return early, because an empty or space-only value would otherwise be stored as a lookup
        // entry.
        if (string.IsNullOrWhiteSpace(normalized))
        {
            return;
        }

        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        // SortOrder becomes the list's highest value plus one, or 1 for an empty list. MAX over no
        // rows is NULL, so the COALESCE default applies.
        command.CommandText = """
        INSERT INTO LookupValues (ListKey, ValueText, SortOrder, DateCreated)
        SELECT @ListKey, @ValueText,
               COALESCE((SELECT MAX(SortOrder) + 1 FROM LookupValues WHERE ListKey = @ListKey), 1),
               @DateCreated
        WHERE NOT EXISTS
        (
            SELECT 1
            FROM LookupValues
            WHERE ListKey = @ListKey
              AND ValueText = @ValueText COLLATE NOCASE
        );
        """;
        command.Parameters.AddWithValue("@ListKey", listKey);
        command.Parameters.AddWithValue("@ValueText", normalized);
        command.Parameters.AddWithValue("@DateCreated", DateTime.Now.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// No existence check, unlike EnsureLookupValue. Exactly the same text in the same list breaks
    /// UNIQUE(ListKey, ValueText) and throws, while a value differing only in case is stored as a
    /// second entry. Returns the new row id.
    /// </summary>
    internal long AddLookupValue(string listKey, string valueText)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        INSERT INTO LookupValues (ListKey, ValueText, SortOrder, DateCreated)
        VALUES (@ListKey, @ValueText,
                COALESCE((SELECT MAX(SortOrder) + 1 FROM LookupValues WHERE ListKey = @ListKey), 1),
                @DateCreated);
        SELECT last_insert_rowid();
        """;
        command.Parameters.AddWithValue("@ListKey", listKey);
        command.Parameters.AddWithValue("@ValueText", valueText.Trim());
        command.Parameters.AddWithValue("@DateCreated", DateTime.Now.ToString("O"));
        return Convert.ToInt64(command.ExecuteScalar());
    }

    /// <summary>
    /// Renames one value in place. Records that stored the old text, such as an order's
    /// OrderStatus, keep the old text, because other tables hold copies of the text and not the
    /// lookup id. Renaming to text the list already has violates the unique constraint.
    /// </summary>
    internal void UpdateLookupValue(long id, string valueText)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE LookupValues
        SET ValueText = @ValueText, DateModified = @DateModified
        WHERE Id = @Id;
        """;
        command.Parameters.AddWithValue("@ValueText", valueText.Trim());
        command.Parameters.AddWithValue("@DateModified", DateTime.Now.ToString("O"));
        command.Parameters.AddWithValue("@Id", id);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Deletes only the list entry. Records holding that text keep it, and a seeded status that is
    /// deleted is added back at the next InitializeDatabase.
    /// </summary>
    internal void DeleteLookupValue(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "DELETE FROM LookupValues WHERE Id = @Id;";
        command.Parameters.AddWithValue("@Id", id);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Returns an open connection that the caller owns and must dispose. Each call creates a new
    /// connection.
    /// </summary>
    private SqliteConnection OpenConnection()
    {
        var connection = new SqliteConnection($"Data Source={_databasePath}");
        connection.Open();

        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA foreign_keys = ON;";
        command.ExecuteNonQuery();

        return connection;
    }

    /// <summary>
    /// Binds every customer column used by both the insert and the update. Each string is trimmed,
    /// so all string properties must be non-null. IsActive is stored as 1 or 0.
    /// </summary>
    private static void AddCustomerParameters(
        SqliteCommand command,
        Customer customer,
        DateTime dateCreated)
    {
        command.Parameters.AddWithValue("@FullName", customer.FullName.Trim());
        command.Parameters.AddWithValue("@CompanyOrganization", customer.CompanyOrganization.Trim());
        command.Parameters.AddWithValue("@StreetAddress", customer.StreetAddress.Trim());
        command.Parameters.AddWithValue("@AptUnit", customer.AptUnit.Trim());
        command.Parameters.AddWithValue("@City", customer.City.Trim());
        command.Parameters.AddWithValue("@ProvinceState", customer.ProvinceState.Trim());
        command.Parameters.AddWithValue("@PostalZip", customer.PostalZip.Trim());
        command.Parameters.AddWithValue("@Country", customer.Country.Trim());
        command.Parameters.AddWithValue("@PrimaryPhone", customer.PrimaryPhone.Trim());
        command.Parameters.AddWithValue("@AlternatePhone", customer.AlternatePhone.Trim());
        command.Parameters.AddWithValue("@Email", customer.Email.Trim());
        command.Parameters.AddWithValue("@CustomerType", customer.CustomerType.Trim());
        command.Parameters.AddWithValue("@PreferredContactMethod", customer.PreferredContactMethod.Trim());
        command.Parameters.AddWithValue("@Notes", customer.Notes.Trim());
        command.Parameters.AddWithValue("@IsActive", customer.IsActive ? 1 : 0);
        command.Parameters.AddWithValue("@DateCreated", dateCreated.ToString("O"));
    }

    /// <summary>
    /// Columns are looked up by name, and any NULL text becomes an empty string through GetString.
    /// </summary>
    private static Customer ReadCustomer(SqliteDataReader reader)
    {
        var customer = new Customer
        {
            Id = reader.GetInt64(reader.GetOrdinal("Id")),
            CustomerCode = GetString(reader, "CustomerCode"),
            FullName = GetString(reader, "FullName"),
            CompanyOrganization = GetString(reader, "CompanyOrganization"),
            StreetAddress = GetString(reader, "StreetAddress"),
            AptUnit = GetString(reader, "AptUnit"),
            City = GetString(reader, "City"),
            ProvinceState = GetString(reader, "ProvinceState"),
            PostalZip = GetString(reader, "PostalZip"),
            Country = GetString(reader, "Country"),
            PrimaryPhone = GetString(reader, "PrimaryPhone"),
            AlternatePhone = GetString(reader, "AlternatePhone"),
            Email = GetString(reader, "Email"),
            CustomerType = GetString(reader, "CustomerType"),
            PreferredContactMethod = GetString(reader, "PreferredContactMethod"),
            Notes = GetString(reader, "Notes"),
            IsActive = reader.GetInt32(reader.GetOrdinal("IsActive")) != 0
        };

        // An unreadable DateCreated becomes DateTime.MinValue, while DateModified stays null,
        // because ParseDate gives null for blank or unparsable text.
        customer.DateCreated = ParseDate(GetString(reader, "DateCreated")) ?? DateTime.MinValue;
        customer.DateModified = ParseDate(GetString(reader, "DateModified"));

        return customer;
    }

    /// <summary>
    /// Newest first by the stored date text. Id DESC puts later-entered expenses first when two
    /// share a date.
    /// </summary>
    internal List<ExpenseRecord> GetExpenses()
    {
        var items = new List<ExpenseRecord>();

        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, ExpenseCode, ExpenseDate, Vendor, Category, PaymentMethod,
               Subtotal, Tax, Total, Notes, ReceiptPath, DateCreated, DateModified
        FROM Expenses
        ORDER BY ExpenseDate DESC, Id DESC;
        """;

        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            items.Add(ReadExpense(reader));
        }

        return items;
    }

    internal ExpenseRecord? GetExpense(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, ExpenseCode, ExpenseDate, Vendor, Category, PaymentMethod,
               Subtotal, Tax, Total, Notes, ReceiptPath, DateCreated, DateModified
        FROM Expenses
        WHERE Id = @Id;
        """;
        command.Parameters.AddWithValue("@Id", id);

        using SqliteDataReader reader = command.ExecuteReader();
        return reader.Read() ? ReadExpense(reader) : null;
    }

    /// <summary>
    /// A blank code is stored as NULL, as with menu and inventory codes. Returns the new row id.
    /// </summary>
    internal long AddExpense(ExpenseRecord item)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        INSERT INTO Expenses
        (ExpenseCode, ExpenseDate, Vendor, Category, PaymentMethod,
         Subtotal, Tax, Total, Notes, ReceiptPath, DateCreated)
        VALUES
        (NULLIF(@Code,''), @Date, @Vendor, @Category, @Payment,
         @Subtotal, @Tax, @Total, @Notes, @Receipt, @Created);
        SELECT last_insert_rowid();
        """;

        AddExpenseParameters(command, item);
        command.Parameters.AddWithValue("@Created", DateTime.Now.ToString("O"));
        return Convert.ToInt64(command.ExecuteScalar());
    }

    internal void UpdateExpense(ExpenseRecord item)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE Expenses SET
            ExpenseCode = NULLIF(@Code,''),
            ExpenseDate = @Date,
            Vendor = @Vendor,
            Category = @Category,
            PaymentMethod = @Payment,
            Subtotal = @Subtotal,
            Tax = @Tax,
            Total = @Total,
            Notes = @Notes,
            ReceiptPath = @Receipt,
            DateModified = @Modified
        WHERE Id = @Id;
        """;

        AddExpenseParameters(command, item);
        command.Parameters.AddWithValue("@Modified", DateTime.Now.ToString("O"));
        command.Parameters.AddWithValue("@Id", item.Id);
        command.ExecuteNonQuery();
    }

    internal void DeleteExpense(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "DELETE FROM Expenses WHERE Id = @Id;";
        command.Parameters.AddWithValue("@Id", id);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Subtotal, Tax and Total are stored as the caller gives them and are not checked against one
    /// another.
    /// </summary>
    private static void AddExpenseParameters(SqliteCommand command, ExpenseRecord item)
    {
        command.Parameters.AddWithValue("@Code", item.ExpenseCode.Trim());
        command.Parameters.AddWithValue("@Date", item.ExpenseDate.ToString("O"));
        command.Parameters.AddWithValue("@Vendor", item.Vendor.Trim());
        command.Parameters.AddWithValue("@Category", item.Category.Trim());
        command.Parameters.AddWithValue("@Payment", item.PaymentMethod.Trim());
        command.Parameters.AddWithValue("@Subtotal", item.Subtotal);
        command.Parameters.AddWithValue("@Tax", item.Tax);
        command.Parameters.AddWithValue("@Total", item.Total);
        command.Parameters.AddWithValue("@Notes", item.Notes.Trim());
        command.Parameters.AddWithValue("@Receipt", item.ReceiptPath.Trim());
    }

    /// <summary>
    /// A NULL subtotal or tax reads as 0, and an unreadable ExpenseDate becomes today's date.
    /// </summary>
    private static ExpenseRecord ReadExpense(SqliteDataReader reader) => new()
    {
        Id = reader.GetInt64(reader.GetOrdinal("Id")),
        ExpenseCode = GetString(reader, "ExpenseCode"),
        ExpenseDate = ParseDate(GetString(reader, "ExpenseDate")) ?? DateTime.Today,
        Vendor = GetString(reader, "Vendor"),
        Category = GetString(reader, "Category"),
        PaymentMethod = GetString(reader, "PaymentMethod"),
        Subtotal = reader.IsDBNull(reader.GetOrdinal("Subtotal")) ? 0 : Convert.ToDecimal(reader.GetDouble(reader.GetOrdinal("Subtotal"))),
        Tax = reader.IsDBNull(reader.GetOrdinal("Tax")) ? 0 : Convert.ToDecimal(reader.GetDouble(reader.GetOrdinal("Tax"))),
        Notes = GetString(reader, "Notes"),
        ReceiptPath = GetString(reader, "ReceiptPath"),
        DateCreated = ParseDate(GetString(reader, "DateCreated")) ?? DateTime.MinValue,
        DateModified = ParseDate(GetString(reader, "DateModified"))
    };

    /// <summary>
    /// Maps SQL NULL to an empty string so that model string properties are never null after a
    /// read. That matters because the Add…Parameters helpers trim them on the next save.
    /// </summary>
    private static string GetString(SqliteDataReader reader, string columnName)
    {
        int ordinal = reader.GetOrdinal(columnName);

        return reader.IsDBNull(ordinal)
            ? string.Empty
            : reader.GetString(ordinal);
    }

    /// <summary>
    /// Uses the current culture, which reads the round-trip "O" text these methods write. Blank or
    /// unparsable text gives null instead of throwing.
    /// </summary>
    private static DateTime? ParseDate(string value)
    {
        return DateTime.TryParse(value, out DateTime result)
            ? result
            : null;
    }

    /// <summary>
    /// Newest first by note date, and by higher id when dates match.
    /// </summary>
    internal List<NoteRecord> GetNotes()
    {
        var items = new List<NoteRecord>();
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, NoteDate, Title, Category, NoteText, LinkedEntityType,
               LinkedEntityId, DateCreated, DateModified
        FROM Notes
        ORDER BY NoteDate DESC, Id DESC;
        """;
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read()) items.Add(ReadNote(reader));
        return items;
    }

    internal NoteRecord? GetNote(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id, NoteDate, Title, Category, NoteText, LinkedEntityType,
               LinkedEntityId, DateCreated, DateModified
        FROM Notes WHERE Id=@Id;
        """;
        command.Parameters.AddWithValue("@Id", id);
        using SqliteDataReader reader = command.ExecuteReader();
        return reader.Read() ? ReadNote(reader) : null;
    }

    internal long AddNote(NoteRecord note)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        INSERT INTO Notes
        (NoteDate, Title, Category, NoteText, LinkedEntityType, LinkedEntityId, DateCreated)
        VALUES (@Date, @Title, @Category, @Text, @Type, @EntityId, @Created);
        SELECT last_insert_rowid();
        """;
        AddNoteParameters(command, note);
        command.Parameters.AddWithValue("@Created", DateTime.Now.ToString("O"));
        return Convert.ToInt64(command.ExecuteScalar());
    }

    internal void UpdateNote(NoteRecord note)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE Notes SET
            NoteDate=@Date, Title=@Title, Category=@Category, NoteText=@Text,
            LinkedEntityType=@Type, LinkedEntityId=@EntityId, DateModified=@Modified
        WHERE Id=@Id;
        """;
        AddNoteParameters(command, note);
        command.Parameters.AddWithValue("@Modified", DateTime.Now.ToString("O"));
        command.Parameters.AddWithValue("@Id", note.Id);
        command.ExecuteNonQuery();
    }

    internal void DeleteNote(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "DELETE FROM Notes WHERE Id=@Id;";
        command.Parameters.AddWithValue("@Id", id);
        command.ExecuteNonQuery();
    }

    private static void AddNoteParameters(SqliteCommand command, NoteRecord note)
    {
        command.Parameters.AddWithValue("@Date", note.NoteDate.ToString("O"));
        command.Parameters.AddWithValue("@Title", note.Title.Trim());
        command.Parameters.AddWithValue("@Category", note.Category.Trim());
        command.Parameters.AddWithValue("@Text", note.NoteText.Trim());
        command.Parameters.AddWithValue("@Type", note.LinkedEntityType.Trim());
        // A missing link is stored as NULL. LinkedEntityId has no foreign key, so it is not
        // checked against any table.
        command.Parameters.AddWithValue("@EntityId", note.LinkedEntityId.HasValue ? note.LinkedEntityId.Value : DBNull.Value);
    }

    private static NoteRecord ReadNote(SqliteDataReader reader) => new()
    {
        Id = reader.GetInt64(reader.GetOrdinal("Id")),
        NoteDate = ParseDate(GetString(reader, "NoteDate")) ?? DateTime.Today,
        Title = GetString(reader, "Title"),
        Category = GetString(reader, "Category"),
        NoteText = GetString(reader, "NoteText"),
        LinkedEntityType = GetString(reader, "LinkedEntityType"),
        LinkedEntityId = reader.IsDBNull(reader.GetOrdinal("LinkedEntityId")) ? null : reader.GetInt64(reader.GetOrdinal("LinkedEntityId")),
        DateCreated = ParseDate(GetString(reader, "DateCreated")) ?? DateTime.MinValue,
        DateModified = ParseDate(GetString(reader, "DateModified"))
    };

    /// <summary>
    /// When an order has several invoices, the one with the highest id is returned. Returns null
    /// when none exists.
    /// </summary>
    internal BusinessInvoice? GetInvoiceForOrder(long orderId)
    {
        using SqliteConnection connection = OpenConnection();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT Id FROM Invoices WHERE OrderId=@OrderId ORDER BY Id DESC LIMIT 1;";
        command.Parameters.AddWithValue("@OrderId", orderId);
        object result = command.ExecuteScalar();
        return result is null || result == DBNull.Value ? null : GetInvoice(Convert.ToInt64(result));
    }

    /// <summary>
    /// Reads every header column with GetString, so those columns must hold text. Lines are loaded
    /// after the header reader is closed, in the order they were saved.
    /// </summary>
    internal BusinessInvoice? GetInvoice(long id)
    {
        using SqliteConnection connection = OpenConnection();
        using var command = connection.CreateCommand();
        command.CommandText = """
        SELECT Id,InvoiceNumber,OrderId,OrderCode,InvoiceDate,DueDate,BusinessName,BusinessLogoPath,
        CustomerName,CustomerAddress,CustomerPhone,CustomerEmail,PaymentStatus,Subtotal,Tax,Total,Notes,PaymentTerms
        FROM Invoices WHERE Id=@Id;
        """;
        command.Parameters.AddWithValue("@Id", id);
        using var reader = command.ExecuteReader();
        if (!reader.Read()) return null;
        var inv = new BusinessInvoice { Id=reader.GetInt64(0),InvoiceNumber=reader.GetString(1),OrderId=reader.GetInt64(2),OrderCode=reader.GetString(3),InvoiceDate=DateTime.Parse(reader.GetString(4)),DueDate=DateTime.Parse(reader.GetString(5)),BusinessName=reader.GetString(6),BusinessLogoPath=reader.GetString(7),CustomerName=reader.GetString(8),CustomerAddress=reader.GetString(9),CustomerPhone=reader.GetString(10),CustomerEmail=reader.GetString(11),PaymentStatus=reader.GetString(12),Subtotal=Convert.ToDecimal(reader.GetDouble(13)),Tax=Convert.ToDecimal(reader.GetDouble(14)),Total=Convert.ToDecimal(reader.GetDouble(15)),Notes=reader.GetString(16),PaymentTerms=reader.GetString(17) };
        reader.Close();
        using var items = connection.CreateCommand();
        items.CommandText = "SELECT ProductCode,Description,Quantity,UnitPrice,LineTotal FROM InvoiceItems WHERE InvoiceId=@Id ORDER BY Id;";
        items.Parameters.AddWithValue("@Id", id); using var ir = items.ExecuteReader();
        while (ir.Read()) inv.Items.Add(new BusinessInvoiceItem { ProductCode=ir.GetString(0),Description=ir.GetString(1),Quantity=Convert.ToDecimal(ir.GetDouble(2)),UnitPrice=Convert.ToDecimal(ir.GetDouble(3)),LineTotal=Convert.ToDecimal(ir.GetDouble(4)) });
        return inv;
    }

    internal BusinessInvoice CreateInvoiceFromOrder(BusinessOrder order)
    {
        // Creating an invoice is idempotent per order: if one already exists it is returned
        // unchanged, even when the order has been edited since.
        BusinessInvoice? existing = GetInvoiceForOrder(order.Id); if (existing is not null) return existing;
        Customer? customer = GetCustomer(order.CustomerId);
        // Builds the bill-to block from the customer's current address. Street and unit join with
        // a space. City and province join with ", ", followed by the postal code after two spaces.
        // Country comes last. Empty pieces and empty lines are dropped, and lines are joined with
        // CRLF. A missing customer gives an empty block.
        string billTo = customer is null ? string.Empty : string.Join("\r\n", new[]{string.Join(" ",new[]{customer.StreetAddress,customer.AptUnit}.Where(x=>!string.IsNullOrWhiteSpace(x))), string.Join(", ", new[]{customer.City,customer.ProvinceState}.Where(x=>!string.IsNullOrWhiteSpace(x))) + (string.IsNullOrWhiteSpace(customer.PostalZip)?"":"  "+customer.PostalZip), customer.Country}.Where(x=>!string.IsNullOrWhiteSpace(x)));
        // The due date is the required date when it is today or later, and today otherwise. A
        // required date of 3 pm today gives today, a date in the past also gives today, and a date
        // next week gives that date with no time part.
        DateTime due = order.RequiredDateTime.HasValue && order.RequiredDateTime.Value.Date >= DateTime.Today ? order.RequiredDateTime.Value.Date : DateTime.Today;
        // The invoice copies names, contact details, totals and lines at this moment, so later
        // edits to the order or customer do not change it. Lines come only from order.Items. An
        // order from GetOrders has none loaded, which gives an invoice with no lines, so pass an
        // order from GetOrder.
        var invoice = new BusinessInvoice { OrderId=order.Id,OrderCode=order.OrderCode,InvoiceDate=DateTime.Today,DueDate=due,BusinessName=AppBranding.BusinessName,BusinessLogoPath=AppBranding.BusinessLogoPath,CustomerName=customer?.FullName??order.CustomerName,CustomerAddress=billTo,CustomerPhone=customer?.PrimaryPhone??string.Empty,CustomerEmail=customer?.Email??string.Empty,PaymentStatus=order.PaymentStatus,Subtotal=order.Subtotal,Tax=order.Tax,Total=order.Total,Notes=order.Notes,PaymentTerms="Due on receipt",Items=order.Items.Select(x=>new BusinessInvoiceItem{ProductCode=x.ProductCode,Description=x.ProductName,Quantity=x.Quantity,UnitPrice=x.UnitPrice,LineTotal=x.LineTotal}).ToList() };
        using var c = OpenConnection(); using var tx=c.BeginTransaction();
        // The number is built from the invoice date's year and the new id, padded to four digits:
        // id 7 gives INV-yyyy-0007. The number is written inside the same transaction as the
        // insert, so an invoice is never left committed without it.
        using(var cmd=c.CreateCommand()){cmd.Transaction=tx;cmd.CommandText="INSERT INTO Invoices(OrderId,OrderCode,InvoiceDate,DueDate,BusinessName,BusinessLogoPath,CustomerName,CustomerAddress,CustomerPhone,CustomerEmail,PaymentStatus,Subtotal,Tax,Total,Notes,PaymentTerms,DateCreated)\n" +
"VALUES(@OrderId,@OrderCode,@InvoiceDate,@DueDate,@BusinessName,@Logo,@Customer,@Address,@Phone,@Email,@Payment,@Subtotal,@Tax,@Total,@Notes,@Terms,@Created); SELECT last_insert_rowid();";cmd.Parameters.AddWithValue("@OrderId",invoice.OrderId);cmd.Parameters.AddWithValue("@OrderCode",invoice.OrderCode);cmd.Parameters.AddWithValue("@InvoiceDate",invoice.InvoiceDate.ToString("O"));cmd.Parameters.AddWithValue("@DueDate",invoice.DueDate.ToString("O"));cmd.Parameters.AddWithValue("@BusinessName",invoice.BusinessName);cmd.Parameters.AddWithValue("@Logo",invoice.BusinessLogoPath);cmd.Parameters.AddWithValue("@Customer",invoice.CustomerName);cmd.Parameters.AddWithValue("@Address",invoice.CustomerAddress);cmd.Parameters.AddWithValue("@Phone",invoice.CustomerPhone);cmd.Parameters.AddWithValue("@Email",invoice.CustomerEmail);cmd.Parameters.AddWithValue("@Payment",invoice.PaymentStatus);cmd.Parameters.AddWithValue("@Subtotal",invoice.Subtotal);cmd.Parameters.AddWithValue("@Tax",invoice.Tax);cmd.Parameters.AddWithValue("@Total",invoice.Total);cmd.Parameters.AddWithValue("@Notes",invoice.Notes);cmd.Parameters.AddWithValue("@Terms",invoice.PaymentTerms);cmd.Parameters.AddWithValue("@Created",DateTime.Now.ToString("O"));invoice.Id=Convert.ToInt64(cmd.ExecuteScalar());invoice.InvoiceNumber=$"INV-{invoice.InvoiceDate:yyyy}-{invoice.Id:0000}"; using var numCmd=c.CreateCommand();numCmd.Transaction=tx;numCmd.CommandText="UPDATE Invoices SET InvoiceNumber=@N WHERE Id=@Id;";numCmd.Parameters.AddWithValue("@N",invoice.InvoiceNumber);numCmd.Parameters.AddWithValue("@Id",invoice.Id);numCmd.ExecuteNonQuery();
        // Each line is inserted with the same transaction, so any failure here rolls back the
        // header and the lines together.
        foreach(var item in invoice.Items){using var itemCmd=c.CreateCommand();itemCmd.Transaction=tx;itemCmd.CommandText="INSERT INTO InvoiceItems(InvoiceId,ProductCode,Description,Quantity,UnitPrice,LineTotal) VALUES(@I,@C,@D,@Q,@P,@T);";itemCmd.Parameters.AddWithValue("@I",invoice.Id);itemCmd.Parameters.AddWithValue("@C",item.ProductCode);itemCmd.Parameters.AddWithValue("@D",item.Description);itemCmd.Parameters.AddWithValue("@Q",item.Quantity);itemCmd.Parameters.AddWithValue("@P",item.UnitPrice);itemCmd.Parameters.AddWithValue("@T",item.LineTotal);itemCmd.ExecuteNonQuery();}
        // The returned object holds the new id and invoice number. Callers can use it directly
        // without reloading.
        tx.Commit(); return invoice;}
    }


    /// <summary>
    /// Changes only the due date, payment status, notes and terms. Totals, lines and customer
    /// details stay as they were copied when the invoice was created.
    /// </summary>
    internal void UpdateInvoiceDetails(BusinessInvoice inv) { using SqliteConnection c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="UPDATE Invoices SET DueDate=@D,PaymentStatus=@P,Notes=@N,PaymentTerms=@T,DateModified=@M WHERE Id=@Id;";cmd.Parameters.AddWithValue("@D",inv.DueDate.ToString("O"));cmd.Parameters.AddWithValue("@P",inv.PaymentStatus);cmd.Parameters.AddWithValue("@N",inv.Notes);cmd.Parameters.AddWithValue("@T",inv.PaymentTerms);cmd.Parameters.AddWithValue("@M",DateTime.Now.ToString("O"));cmd.Parameters.AddWithValue("@Id",inv.Id);cmd.ExecuteNonQuery(); }

    /// <summary>
    /// Runs after the schema script on every start. Each step checks before changing anything, so
    /// running it again does nothing.
    /// </summary>
    private void ApplySchemaMigrations()
    {
        EnsureColumnExists("Orders", "CompletedDateTime", "TEXT");
    }

    /// <summary>
    /// Adds a column to an existing table only when no column of that name exists, comparing names
    /// ignoring case. A missing table yields no rows from table_info, so the ALTER runs and fails.
    /// </summary>
    private void EnsureColumnExists(string tableName, string columnName, string columnDefinition)
    {
        using SqliteConnection connection = OpenConnection();

        using (SqliteCommand info = connection.CreateCommand())
        {
            // Table and column names cannot be bound as parameters, so they are placed in the text
            // inside square brackets. Callers pass fixed literals.
            info.CommandText = $"PRAGMA table_info([{tableName}]);";

            using SqliteDataReader reader = info.ExecuteReader();

            while (reader.Read())
            {
                string existing = reader.IsDBNull(1)
                    ? string.Empty
                    : reader.GetString(1);

                if (string.Equals(
                    existing,
                    columnName,
                    StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }
        }

        using SqliteCommand add = connection.CreateCommand();

        // SQLite's ADD COLUMN leaves existing rows with NULL, or with the default in
        // columnDefinition, for the new column.
        add.CommandText =
            $"ALTER TABLE [{tableName}] ADD COLUMN [{columnName}] {columnDefinition};";

        add.ExecuteNonQuery();
    }

    /// <summary>
    /// Any() stops at the first table with a row, so it counts tables only until one is found.
    /// </summary>
    internal bool HasSearchableData() => new[] { "Customers", "MenuItems", "InventoryItems", "Orders", "Appointments", "ToDoItems", "Expenses", "Notes" }.Any(t => GetTableCount(t) > 0);

    /// <summary>
    /// Lowercases the query, then derives a section, a half-open date range, intent flags and
    /// leftover keywords. It runs only the searches for that section, or all of them when none is
    /// found. Every match is collected into one list, capped at 300 results, alongside a readable
    /// interpretation.
    /// </summary>
    internal BusinessSearchResponse SearchBusinessBook(string rawQuery)
    {
        string text=(rawQuery??string.Empty).Trim(); string q=text.ToLowerInvariant(); string? section=DetectSection(q);
        // Low-stock intent counts only when the section is INVENTORY, and unpaid intent only when
        // it is ORDERS. "low customers" therefore keeps "low" as an ordinary keyword. A total is
        // wanted whenever a total word appears, but a summary row is added only for EXPENSES and
        // ORDERS.
        var (from,to,datePhrase)=DetectDateRange(q); bool lowIntent=section=="INVENTORY"&&Regex.IsMatch(q,@"\b(low|reorder|running out|short)\b"); bool unpaidIntent=section=="ORDERS"&&Regex.IsMatch(q,@"\b(unpaid|payment due|awaiting payment|pending payment|not paid)\b"); bool wantsTotal=Regex.IsMatch(q,@"\b(how much|total|sum|sales total|spent|spend|revenue)\b");
        // Words already used to choose the section, the dates or an intent are removed here.
        // Without that, "unpaid orders" would also require the text "unpaid" to appear in a
        // record.
        var keywords=ExtractKeywords(q,datePhrase,lowIntent,unpaidIntent,wantsTotal); var results=new List<BusinessSearchResult>();
        // With no section, every search runs in this fixed order, so results are grouped by
        // section in this order before the cap is applied.
        if(section==null||section=="CUSTOMERS") SearchCustomers(results,keywords);
        if(section==null||section=="ORDERS") SearchOrders(results,keywords,from,to,unpaidIntent);
        if(section==null||section=="MENU") SearchMenu(results,keywords);
        if(section==null||section=="INVENTORY") SearchInventory(results,keywords,lowIntent);
        if(section==null||section=="APPOINTMENTS") SearchAppointments(results,keywords,from,to);
        if(section==null||section=="TO-DO") SearchToDos(results,keywords,from,to);
        if(section==null||section=="EXPENSES") SearchExpenses(results,keywords,from,to);
        if(section==null||section=="NOTES") SearchNotes(results,keywords,from,to);
        if(wantsTotal&&section=="EXPENSES"){decimal total=results.Where(r=>r.Section=="EXPENSES"&&!r.IsSummary).Sum(r=>r.Amount??0);results.Insert(0,new BusinessSearchResult{Section="EXPENSES",Record=$"Total expenses: {total:C2}",Details=BuildSummaryDetail(from,to,keywords),Amount=total,IsSummary=true});}
        if(wantsTotal&&section=="ORDERS"){decimal total=results.Where(r=>r.Section=="ORDERS"&&!r.IsSummary).Sum(r=>r.Amount??0);results.Insert(0,new BusinessSearchResult{Section="ORDERS",Record=$"Total sales: {total:C2}",Details=BuildSummaryDetail(from,to,keywords),Amount=total,IsSummary=true});}
        string interpretation=BuildInterpretation(section,from,to,keywords,lowIntent,unpaidIntent);
        // The summary row was inserted at index 0, so the cap never drops it.
        return new BusinessSearchResponse{Query=text,Interpretation=interpretation,Results=results.Take(300).ToList()};
    }

    /// <summary>
    /// Checks run in a fixed order and the first match wins. "customer orders" gives ORDERS, and
    /// "sales notes" gives ORDERS, not NOTES. \b stops a match inside a longer word, so "ordering"
    /// does not count.
    /// </summary>
    private static string? DetectSection(string q)
    {
        if(Regex.IsMatch(q,@"\b(order|orders|sale|sales|sold)\b")) return "ORDERS";
        if(Regex.IsMatch(q,@"\b(customer|customers|client|clients)\b")) return "CUSTOMERS";
        if(Regex.IsMatch(q,@"\b(expense|expenses|spend|spent|spending|cost|costs)\b")) return "EXPENSES";
        if(Regex.IsMatch(q,@"\b(inventory|stock|stocks|reorder)\b")) return "INVENTORY";
        if(Regex.IsMatch(q,@"\b(menu|product|products|service|services)\b")) return "MENU";
        if(Regex.IsMatch(q,@"\b(appointment|appointments|meeting|meetings)\b")) return "APPOINTMENTS";
        if(Regex.IsMatch(q,@"\b(todo|to-do|task|tasks)\b")) return "TO-DO";
        if(Regex.IsMatch(q,@"\b(note|notes)\b")) return "NOTES";
        return null;
    }

    /// <summary>
    /// Returns half-open ranges [From, To) at midnight boundaries. Checks are plain substring tests
    /// in a fixed order, and the first phrase found wins. With no phrase, all three values are null
    /// or empty and no date filter applies.
    /// </summary>
    private static (DateTime? From,DateTime? To,string Phrase) DetectDateRange(string q)
    {
        DateTime now=DateTime.Today;
        // "today" runs from today's midnight to tomorrow's midnight, so anything timed today
        // matches and anything at midnight tomorrow does not.
        if(q.Contains("today")) return (now, now.AddDays(1), "today");
        if(q.Contains("yesterday")) return (now.AddDays(-1), now, "yesterday");
        if(q.Contains("tomorrow")) return (now.AddDays(1), now.AddDays(2), "tomorrow");
        if(q.Contains("this month")) { DateTime first=new(now.Year,now.Month,1); return (first, first.AddMonths(1), "this month"); }
        if(q.Contains("last month")) { DateTime first=new(now.Year,now.Month,1); return (first.AddMonths(-1), first, "last month"); }
        if(q.Contains("this year")) { DateTime first=new(now.Year,1,1); return (first, first.AddYears(1), "this year"); }
        if(q.Contains("last year")) { DateTime first=new(now.Year,1,1); return (first.AddYears(-1), first, "last year"); }
        // Weeks start on Monday. "next week" is the seven days after this week's Monday plus
        // seven, and "last week" is the seven days before this Monday.
        if(q.Contains("this week")) { DateTime start=StartOfWeek(now); return (start, start.AddDays(7), "this week"); }
        if(q.Contains("next week")) { DateTime start=StartOfWeek(now).AddDays(7); return (start, start.AddDays(7), "next week"); }
        if(q.Contains("last week")) { DateTime start=StartOfWeek(now); return (start.AddDays(-7), start, "last week"); }
        var m=Regex.Match(q,@"last\s+(\d+)\s+days?");
        // "last 7 days" runs from seven days before today up to tomorrow's midnight, so it spans
        // eight calendar days including today. The matched text is returned so ExtractKeywords can
        // remove it.
        if(m.Success && int.TryParse(m.Groups[1].Value,out int days)) return (now.AddDays(-days), now.AddDays(1), m.Value);
        return (null,null,string.Empty);
    }

    /// <summary>
    /// Maps Sunday=0 … Saturday=6 to days since Monday: a Wednesday (3) gives (3+6)%7 = 2, so it
    /// steps back two days. A Sunday (0) gives 6, so Sunday belongs to the week that began six days
    /// earlier.
    /// </summary>
    private static DateTime StartOfWeek(DateTime d) { int offset=((int)d.DayOfWeek + 6) % 7; return d.AddDays(-offset).Date; }

    /// <summary>
    /// Strips the date phrase and multi-word intent phrases, splits the rest into word tokens, then
    /// drops one-letter tokens, stop words, section words and any word an active intent already
    /// used. "unpaid catering orders this week" leaves only "catering".
    /// </summary>
    private static List<string> ExtractKeywords(string q,string datePhrase,bool low,bool unpaid,bool wantsTotal)
    {
        string core=q;
        // Only the phrase DetectDateRange matched is removed, so a second date phrase in the same
        // query stays and its words become keywords.
        if(!string.IsNullOrWhiteSpace(datePhrase)) core=core.Replace(datePhrase," ");
        // These phrases are removed before tokenizing because, split into single words, parts like
        // "how" or "out" would survive as keywords.
        foreach(string filler in new[]{"how much","payment due","awaiting payment","pending payment","not paid","running out","sales total"}) core=core.Replace(filler," ");
        // Tokens may contain letters, digits, @, dot, underscore, apostrophe and hyphen, so e-mail
        // addresses and codes such as c0042 stay whole. Surrounding apostrophes are trimmed
        // afterwards.
        return Regex.Matches(core,@"[a-z0-9@._'-]+")
            .Cast<Match>().Select(m=>m.Value.Trim('\'', '"'))
            .Where(w=>w.Length>1 && !SearchStopWords.Contains(w) && !SearchDomainWords.Contains(w))
            .Where(w=>!low || !(w is "low" or "short"))
            .Where(w=>!unpaid || !(w is "unpaid" or "payment" or "due" or "awaiting" or "pending" or "paid"))
            .Where(w=>!wantsTotal || !(w is "total" or "sum" or "much" or "revenue"))
            .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
    }

    /// <summary>
    /// Every keyword must appear somewhere in the record's fields (AND, not OR), as a substring
    /// ignoring case: "pie" also matches "pier". With no keywords every record matches.
    /// </summary>
    private static bool MatchesKeywords(IEnumerable<string> fields,List<string> keywords)
    {
        if(keywords.Count==0) return true;
        // Blank fields are skipped and the rest are joined with spaces. Keywords never contain
        // spaces, so a match cannot run across two fields.
        string hay=string.Join(" ", fields.Where(s=>!string.IsNullOrWhiteSpace(s))).ToLowerInvariant();
        return keywords.All(k=>hay.Contains(k,StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// A record without a date is never in range. When a date filter is active, undated tasks and
    /// rows with unreadable dates are dropped. The end bound is exclusive.
    /// </summary>
    private static bool InRange(DateTime? value,DateTime? from,DateTime? to)
    {
        return value.HasValue && (!from.HasValue || value.Value>=from.Value) && (!to.HasValue || value.Value<to.Value);
    }

    /// <summary>
    /// Tries the invariant round-trip parse first, which reads the "O" text these methods store,
    /// and falls back to the current culture for other text. Returns null when both fail.
    /// </summary>
    private static DateTime? ParseSearchDate(string value)
    {
        return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : DateTime.TryParse(value, out d) ? d : null;
    }

    /// <summary>
    /// Converts whatever SQLite stored, whether a REAL, an INTEGER or numeric text, using the
    /// invariant culture so a decimal point is read the same way on every machine. NULL reads as 0.
    /// </summary>
    private static decimal ReadDecimal(SqliteDataReader r,string name){return r.IsDBNull(r.GetOrdinal(name))?0:Convert.ToDecimal(r.GetValue(r.GetOrdinal(name)),CultureInfo.InvariantCulture);}
    private static string ReadText(SqliteDataReader r,string name){return r.IsDBNull(r.GetOrdinal(name))?string.Empty:r.GetString(r.GetOrdinal(name));}

    /// <summary>
    /// Customers have no date filter, so a date phrase in a customer query narrows nothing. Record
    /// is the name, and Details lists company and place, skipping blanks.
    /// </summary>
    private void SearchCustomers(List<BusinessSearchResult> list,List<string> k)
    {
        using var c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="SELECT * FROM Customers ORDER BY FullName COLLATE NOCASE";
        using var r=cmd.ExecuteReader();while(r.Read()){
            string name=ReadText(r,"FullName"),company=ReadText(r,"CompanyOrganization"),city=ReadText(r,"City"),prov=ReadText(r,"ProvinceState"),country=ReadText(r,"Country");
            if(!MatchesKeywords(new[]{ReadText(r,"CustomerCode"),name,company,ReadText(r,"StreetAddress"),city,prov,ReadText(r,"PostalZip"),country,ReadText(r,"PrimaryPhone"),ReadText(r,"AlternatePhone"),ReadText(r,"Email"),ReadText(r,"CustomerType"),ReadText(r,"PreferredContactMethod"),ReadText(r,"Notes")},k))continue;
            list.Add(new BusinessSearchResult{Section="CUSTOMERS",RecordId=r.GetInt64(r.GetOrdinal("Id")),Record=name,Details=string.Join(", ",new[]{company,city,prov,country}.Where(x=>!string.IsNullOrWhiteSpace(x))),Date=ParseSearchDate(ReadText(r,"DateCreated"))});
        }
    }

    /// <summary>
    /// The date filter uses OrderDate, not the required time, and unpaid intent filters on payment
    /// status before keywords are checked. Amount is the stored Total, which the ORDERS summary
    /// adds up.
    /// </summary>
    private void SearchOrders(List<BusinessSearchResult> list,List<string> k,DateTime? from,DateTime? to,bool unpaid)
    {
        using var c=OpenConnection();using var cmd=c.CreateCommand();
        // The LEFT JOINs keep orders that have no lines, and GROUP_CONCAT gathers item names with
        // " | " between them, so searching a product name finds every order containing it. GROUP
        // BY o.Id gives one row per order.
        cmd.CommandText="SELECT o.*,c.FullName CustomerName,COALESCE(GROUP_CONCAT(m.ItemName,' | '),'') ItemNames FROM Orders o JOIN Customers c ON c.Id=o.CustomerId LEFT JOIN OrderItems oi ON oi.OrderId=o.Id LEFT JOIN MenuItems m ON m.Id=oi.MenuItemId GROUP BY o.Id ORDER BY o.OrderDate DESC";
        using var r=cmd.ExecuteReader();while(r.Read()){
            // The range check is skipped when no date phrase was found, so undated rows are
            // filtered out only when a range is active.
            DateTime? date=ParseSearchDate(ReadText(r,"OrderDate"));if((from.HasValue||to.HasValue)&&!InRange(date,from,to))continue;
            string payment=ReadText(r,"PaymentStatus");if(unpaid&&!LooksUnpaid(payment))continue;
            if(!MatchesKeywords(new[]{ReadText(r,"OrderCode"),ReadText(r,"CustomerName"),ReadText(r,"OrderType"),ReadText(r,"FulfillmentMethod"),ReadText(r,"OrderStatus"),payment,ReadText(r,"Notes"),ReadText(r,"ItemNames")},k))continue;
            decimal total=ReadDecimal(r,"Total");
            list.Add(new BusinessSearchResult{Section="ORDERS",RecordId=r.GetInt64(r.GetOrdinal("Id")),Record=ReadText(r,"OrderCode")+" — "+ReadText(r,"CustomerName"),Details=string.Join(" • ",new[]{ReadText(r,"OrderStatus"),payment,ReadText(r,"ItemNames")}.Where(x=>!string.IsNullOrWhiteSpace(x))),Date=date,Amount=total});
        }
    }

    /// <summary>
    /// Case-insensitive substring test. From the seeded statuses, "Pending" counts as unpaid, while
    /// "Partially Paid", "Paid in Full", "Refunded", "Waived" and "Not Applicable" do not. Any
    /// custom status containing "due" or "await" also counts.
    /// </summary>
    private static bool LooksUnpaid(string status)
    {
        if(string.IsNullOrWhiteSpace(status))return false;string s=status.ToLowerInvariant();
        return s.Contains("not paid")|| s.Contains("unpaid")|| s.Contains("await")|| s.Contains("pending")|| s.Contains("due");
    }

    /// <summary>
    /// Menu items have no date filter. Amount carries the price, but no summary row is ever built
    /// for MENU.
    /// </summary>
    private void SearchMenu(List<BusinessSearchResult> list,List<string> k)
    {
        using var c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="SELECT * FROM MenuItems ORDER BY ItemName COLLATE NOCASE";
        using var r=cmd.ExecuteReader();while(r.Read()){
            if(!MatchesKeywords(new[]{ReadText(r,"ProductCode"),ReadText(r,"ItemName"),ReadText(r,"Category"),ReadText(r,"Description")},k))continue;
            list.Add(new BusinessSearchResult{Section="MENU",RecordId=r.GetInt64(r.GetOrdinal("Id")),Record=ReadText(r,"ItemName"),Details=ReadText(r,"Category"),Amount=ReadDecimal(r,"Price"),Date=ParseSearchDate(ReadText(r,"DateCreated"))});
        }
    }

    private void SearchInventory(List<BusinessSearchResult> list,List<string> k,bool low)
    {
        using var c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="SELECT * FROM InventoryItems ORDER BY ItemName COLLATE NOCASE";
        using var r=cmd.ExecuteReader();while(r.Read()){
            // With low intent an item is kept only when its reorder level is above 0 and quantity
            // is at or below it: quantity 2 with reorder level 5 is kept, and any item with
            // reorder level 0 is skipped. The stock test runs before keywords are checked.
            decimal qty=ReadDecimal(r,"QuantityOnHand");decimal reorder=ReadDecimal(r,"ReorderLevel");if(low&&!(reorder>0&&qty<=reorder))continue;
            if(!MatchesKeywords(new[]{ReadText(r,"ItemCode"),ReadText(r,"ItemName"),ReadText(r,"Category"),ReadText(r,"Unit"),ReadText(r,"StorageLocation"),ReadText(r,"Notes")},k))continue;
            // Quantities use up to two decimals with trailing zeros dropped, so 2.50 shows as "Qty
            // 2.5".
            list.Add(new BusinessSearchResult{Section="INVENTORY",RecordId=r.GetInt64(r.GetOrdinal("Id")),Record=ReadText(r,"ItemName"),Details=$"Qty {qty:0.##} {ReadText(r,"Unit")} • Reorder {reorder:0.##} • {ReadText(r,"StorageLocation")}",Date=ParseSearchDate(ReadText(r,"DateCreated"))});
        }
    }

    private void SearchAppointments(List<BusinessSearchResult> list,List<string> k,DateTime? from,DateTime? to)
    {
        using var c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="SELECT a.*,COALESCE(cu.FullName,'') CustomerName FROM Appointments a LEFT JOIN Customers cu ON cu.Id=a.CustomerId ORDER BY a.AppointmentDateTime";
        using var r=cmd.ExecuteReader();while(r.Read()){
            DateTime? date=ParseSearchDate(ReadText(r,"AppointmentDateTime"));if((from.HasValue||to.HasValue)&&!InRange(date,from,to))continue;
            if(!MatchesKeywords(new[]{ReadText(r,"CustomerName"),ReadText(r,"AppointmentType"),ReadText(r,"LocationMethod"),ReadText(r,"Subject"),ReadText(r,"Notes"),ReadText(r,"Status")},k))continue;
            // The subject titles the result, and the customer name is used when the subject is
            // blank. Appointments with no customer match on their own fields only, since
            // CustomerName is empty.
            list.Add(new BusinessSearchResult{Section="APPOINTMENTS",RecordId=r.GetInt64(r.GetOrdinal("Id")),Record=string.IsNullOrWhiteSpace(ReadText(r,"Subject"))?ReadText(r,"CustomerName"):ReadText(r,"Subject"),Details=string.Join(" • ",new[]{ReadText(r,"CustomerName"),ReadText(r,"AppointmentType"),ReadText(r,"Status")}.Where(x=>!string.IsNullOrWhiteSpace(x))),Date=date});
        }
    }

    private void SearchToDos(List<BusinessSearchResult> list,List<string> k,DateTime? from,DateTime? to)
    {
        using var c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="SELECT * FROM ToDoItems ORDER BY DueDateTime";
        using var r=cmd.ExecuteReader();while(r.Read()){
            // Dates come from DueDateTime, so undated tasks appear only when no date phrase was
            // given.
            DateTime? date=ParseSearchDate(ReadText(r,"DueDateTime"));if((from.HasValue||to.HasValue)&&!InRange(date,from,to))continue;
            if(!MatchesKeywords(new[]{ReadText(r,"TaskText"),ReadText(r,"Priority"),ReadText(r,"Status"),ReadText(r,"Notes")},k))continue;
            list.Add(new BusinessSearchResult{Section="TO-DO",RecordId=r.GetInt64(r.GetOrdinal("Id")),Record=ReadText(r,"TaskText"),Details=string.Join(" • ",new[]{ReadText(r,"Priority"),ReadText(r,"Status")}.Where(x=>!string.IsNullOrWhiteSpace(x))),Date=date});
        }
    }

    /// <summary>
    /// Amount is the stored Total and feeds the EXPENSES summary. Record joins the code and vendor,
    /// so an expense without a code starts with the separator.
    /// </summary>
    private void SearchExpenses(List<BusinessSearchResult> list,List<string> k,DateTime? from,DateTime? to)
    {
        using var c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="SELECT * FROM Expenses ORDER BY ExpenseDate DESC";
        using var r=cmd.ExecuteReader();while(r.Read()){
            DateTime? date=ParseSearchDate(ReadText(r,"ExpenseDate"));if((from.HasValue||to.HasValue)&&!InRange(date,from,to))continue;
            if(!MatchesKeywords(new[]{ReadText(r,"ExpenseCode"),ReadText(r,"Vendor"),ReadText(r,"Category"),ReadText(r,"PaymentMethod"),ReadText(r,"Notes")},k))continue;
            decimal total=ReadDecimal(r,"Total");
            list.Add(new BusinessSearchResult{Section="EXPENSES",RecordId=r.GetInt64(r.GetOrdinal("Id")),Record=ReadText(r,"ExpenseCode")+" — "+ReadText(r,"Vendor"),Details=string.Join(" • ",new[]{ReadText(r,"Category"),ReadText(r,"PaymentMethod")}.Where(x=>!string.IsNullOrWhiteSpace(x))),Date=date,Amount=total});
        }
    }

    private void SearchNotes(List<BusinessSearchResult> list,List<string> k,DateTime? from,DateTime? to)
    {
        // The customer join applies only to notes whose LinkedEntityType is exactly 'Customer', so
        // the text of a linked customer's name can find their notes. Other link types get an empty
        // LinkedCustomer.
        using var c=OpenConnection();using var cmd=c.CreateCommand();cmd.CommandText="SELECT n.*,CASE WHEN n.LinkedEntityType='Customer' THEN COALESCE(cu.FullName,'') ELSE '' END LinkedCustomer FROM Notes n LEFT JOIN Customers cu ON n.LinkedEntityType='Customer' AND cu.Id=n.LinkedEntityId ORDER BY n.NoteDate DESC";
        using var r=cmd.ExecuteReader();while(r.Read()){
            DateTime? date=ParseSearchDate(ReadText(r,"NoteDate"));if((from.HasValue||to.HasValue)&&!InRange(date,from,to))continue;
            if(!MatchesKeywords(new[]{ReadText(r,"Title"),ReadText(r,"Category"),ReadText(r,"NoteText"),ReadText(r,"LinkedEntityType"),ReadText(r,"LinkedCustomer")},k))continue;
            list.Add(new BusinessSearchResult{Section="NOTES",RecordId=r.GetInt64(r.GetOrdinal("Id")),Record=ReadText(r,"Title"),Details=string.Join(" • ",new[]{ReadText(r,"Category"),ReadText(r,"LinkedCustomer")}.Where(x=>!string.IsNullOrWhiteSpace(x))),Date=date});
        }
    }

    /// <summary>
    /// The range is shown as inclusive by taking one tick off the exclusive end, so "last month"
    /// shows the first to the last day of that month rather than the first day of this month. A
    /// range is listed only when both ends are set.
    /// </summary>
    private static string BuildInterpretation(string? section,DateTime? from,DateTime? to,List<string> keywords,bool low,bool unpaid)
    {
        List<string> parts=new(){section==null?"All book sections":section};if(from.HasValue && to.HasValue)parts.Add($"{from.Value:d} to {to.Value.AddTicks(-1):d}");if(low)parts.Add("at/below reorder level");if(unpaid)parts.Add("payment status indicates unpaid/pending");if(keywords.Count>0)parts.Add("matching: "+string.Join(", ",keywords));return string.Join("  •  ",parts);
    }

    /// <summary>
    /// Uses the same inclusive display of the range as BuildInterpretation. With no range and no
    /// keywords it falls back to a fixed phrase, so the summary row never has empty details.
    /// </summary>
    private static string BuildSummaryDetail(DateTime? from,DateTime? to,List<string> keywords)
    {
        List<string> parts=new(); if(from.HasValue&&to.HasValue) parts.Add($"{from.Value:d} – {to.Value.AddTicks(-1):d}"); if(keywords.Count>0) parts.Add("matching "+string.Join(", ",keywords)); return parts.Count==0?"Matching records in your Business Book":string.Join(" • ",parts);
    }

    /// <summary>
    /// Words that carry no search meaning. They are compared ignoring case and removed from
    /// keywords, so "show me all" leaves nothing and matches every record in the chosen section.
    /// </summary>
    private static readonly HashSet<string> SearchStopWords=new(StringComparer.OrdinalIgnoreCase){"show","find","list","give","tell","me","my","the","a","an","all","any","of","for","about","with","from","what","which","where","who","when","did","do","does","have","had","has","i","in","on","at","to","please","book","business","record","records","information","info"};
    private static readonly HashSet<string> SearchDomainWords=new(StringComparer.OrdinalIgnoreCase){"order","orders","sale","sales","sold","customer","customers","client","clients","expense","expenses","spend","spent","spending","cost","costs","inventory","stock","stocks","reorder","menu","product","products","service","services","appointment","appointments","meeting","meetings","todo","to-do","todos","task","tasks","note","notes","item","items","report","reports"};
}
