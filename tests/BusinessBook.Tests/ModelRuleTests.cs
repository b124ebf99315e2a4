/*
 * An inventory item's stock status depends on its quantity and reorder level. Zero or less is out
 * of stock, a quantity equal to the reorder level is low, and anything above it is in stock.
 */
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
}
