/*
 * Holds one catalog product or service record as read from and written to the local database, and
 * shown on the menu page.
 */
namespace BusinessBook.Models
{
    public class MenuProduct
    {
        public long Id { get; set; }
        /// <summary>
        /// Optional; the menu page shows "#" plus Id when this is blank.
        /// </summary>
        public string? ProductCode { get; set; }
        public string ItemName { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        public decimal Price { get; set; }
        public bool IsAvailable { get; set; } = true;
        public bool ServiceItem { get; set; }
        public string? ImagePath { get; set; }
        public string? Description { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
