/*
 * Plain data holders for the records DatabaseManager reads and writes beside those in Models.cs:
 * customers, inventory items, appointments and expenses, and the answer of the plain-English book
 * search. String properties start as empty strings. Two values are derived rather than stored:
 * an inventory item's stock status and an expense's total.
 */
using System;
using System.Collections.Generic;

namespace BusinessBook.Models
{
    internal sealed class Customer
    {
        internal long Id { get; set; }
        internal string CustomerCode { get; set; } = string.Empty;
        internal string FullName { get; set; } = string.Empty;
        internal string CompanyOrganization { get; set; } = string.Empty;
        internal string StreetAddress { get; set; } = string.Empty;
        internal string AptUnit { get; set; } = string.Empty;
        internal string City { get; set; } = string.Empty;
        internal string ProvinceState { get; set; } = string.Empty;
        internal string PostalZip { get; set; } = string.Empty;
        internal string Country { get; set; } = string.Empty;
        internal string PrimaryPhone { get; set; } = string.Empty;
        internal string AlternatePhone { get; set; } = string.Empty;
        internal string Email { get; set; } = string.Empty;
        internal string CustomerType { get; set; } = string.Empty;
        internal string PreferredContactMethod { get; set; } = string.Empty;
        internal string Notes { get; set; } = string.Empty;
        internal bool IsActive { get; set; } = true;
        internal DateTime DateCreated { get; set; }
        internal DateTime? DateModified { get; set; }

        /// <summary>
        /// The customer pick lists are given these objects, so customers appear by name.
        /// </summary>
        public override string ToString()
        {
            return FullName;
        }
    }

    internal sealed class InventoryItem
    {
        internal long Id { get; set; }
        internal string ItemCode { get; set; } = string.Empty;
        internal string ItemName { get; set; } = string.Empty;
        internal string Category { get; set; } = string.Empty;
        internal decimal QuantityOnHand { get; set; }
        internal string Unit { get; set; } = string.Empty;
        internal decimal ReorderLevel { get; set; }
        internal string StorageLocation { get; set; } = string.Empty;
        internal string Notes { get; set; } = string.Empty;
        internal string ImagePath { get; set; } = string.Empty;
        internal DateTime DateCreated { get; set; }
        internal DateTime? DateModified { get; set; }

        /// <summary>
        /// Nothing on hand is out of stock; reaching a reorder level above 0 is low stock.
        /// </summary>
        internal string StockStatus => QuantityOnHand <= 0m
            ? "Out of stock"
            : ReorderLevel > 0m && QuantityOnHand <= ReorderLevel ? "Low stock" : "In stock";
    }

    internal sealed class AppointmentRecord
    {
        internal long Id { get; set; }
        internal long? CustomerId { get; set; }
        internal string CustomerName { get; set; } = string.Empty;
        internal DateTime AppointmentDateTime { get; set; } = DateTime.Now;
        internal string AppointmentType { get; set; } = string.Empty;
        internal string LocationMethod { get; set; } = string.Empty;
        internal string Subject { get; set; } = string.Empty;
        internal string Notes { get; set; } = string.Empty;
        internal string Status { get; set; } = string.Empty;
    }

    internal sealed class ExpenseRecord
    {
        internal long Id { get; set; }
        internal string ExpenseCode { get; set; } = string.Empty;
        internal DateTime ExpenseDate { get; set; } = DateTime.Today;
        internal string Vendor { get; set; } = string.Empty;
        internal string Category { get; set; } = string.Empty;
        internal string PaymentMethod { get; set; } = string.Empty;
        internal decimal Subtotal { get; set; }
        internal decimal Tax { get; set; }
        internal decimal Total => Subtotal + Tax;
        internal string Notes { get; set; } = string.Empty;
        internal string ReceiptPath { get; set; } = string.Empty;
        internal DateTime DateCreated { get; set; }
        internal DateTime? DateModified { get; set; }
    }

    internal sealed class BusinessSearchResult
    {
        internal string Section { get; set; } = string.Empty;
        /// <summary>
        /// Null on a summary row, which stands for no single record.
        /// </summary>
        internal long? RecordId { get; set; }
        internal string Record { get; set; } = string.Empty;
        internal string Details { get; set; } = string.Empty;
        internal DateTime? Date { get; set; }
        internal decimal? Amount { get; set; }
        internal bool IsSummary { get; set; }
    }

    internal sealed class BusinessSearchResponse
    {
        internal string Query { get; set; } = string.Empty;
        internal string Interpretation { get; set; } = string.Empty;
        internal List<BusinessSearchResult> Results { get; set; } = new List<BusinessSearchResult>();
    }
}
