using BusinessBook.Data;
using BusinessBook.Models;

namespace BusinessBook.Tests;

public class ModelRuleTests : BookTestBase
{
    [Theory]
    [InlineData(0, 5, "Out of stock")]
    [InlineData(-2, 0, "Out of stock")]
    [InlineData(5, 5, "Low stock")]
    [InlineData(3, 0, "In stock")]
    [InlineData(6, 5, "In stock")]
    public void StockStatusFollowsQuantityAndReorderLevel(int quantity, int reorderLevel, string expected)
    {
        Assert.Equal(expected, new InventoryItem { QuantityOnHand = quantity, ReorderLevel = reorderLevel }.StockStatus);
    }

    [Fact]
    public void ExpenseTotalIsSubtotalPlusTaxWhenReadBack()
    {
        var db = new DatabaseManager();
        db.InitializeDatabase();
        long id = db.AddExpense(new ExpenseRecord { Vendor = "Mill", Subtotal = 10m, Tax = 1.3m });

        Assert.Equal(11.3m, db.GetExpense(id)!.Total);
    }
}
