/*
 * Keeps the names of the fourteen core entities, from customers to lookup values, in one shared
 * static array.
 */
namespace BusinessBook.Data;

internal static class DatabaseSchemaPlan
{
    internal static readonly string[] CoreEntities =
    [
        "Customers",
        "Orders",
        "OrderItems",
        "Invoices",
        "InvoiceItems",
        "MenuItems",
        "InventoryItems",
        "MenuItemIngredients",
        "Appointments",
        "ToDoItems",
        "Expenses",
        "Notes",
        "LookupTypes",
        "LookupValues"
    ];
}
