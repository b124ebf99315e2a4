/*
 * Plain data holders for the business records: menu products, lookup list values, notes, orders
 * with their line items, invoices with their line items, and to-do tasks. Apart from
 * MenuProduct.ToString they carry no behaviour, so every total and status is whatever the code
 * filling them stores. String properties start as empty strings and item lists as empty lists, so
 * a freshly built object can be read or added to without null checks.
 */
using System;
using System.Collections.Generic;

namespace BusinessBook.Models
{
    internal sealed class MenuProduct
    {
        internal long Id { get; set; }
        internal string ProductCode { get; set; } = string.Empty;
        internal string ItemName { get; set; } = string.Empty;
        internal string Category { get; set; } = string.Empty;
        internal string Description { get; set; } = string.Empty;
        internal decimal Price { get; set; }
        internal string ImagePath { get; set; } = string.Empty;
        internal bool IsAvailable { get; set; } = true;
        internal DateTime DateCreated { get; set; }
        internal DateTime? DateModified { get; set; }

        /// <summary>
        /// A list or combo box given these objects without a display member shows this text, so
        /// products appear by item name.
        /// </summary>
        public override string ToString()
        {
            return ItemName;
        }
    }

    internal sealed class LookupValue
    {
        internal long Id { get; set; }
        internal string ListKey { get; set; } = string.Empty;
        internal string ValueText { get; set; } = string.Empty;
    }

    internal sealed class NoteRecord
    {
        internal long Id { get; set; }
        /// <summary>
        /// Evaluated at construction and at midnight, so a new note carries today's date with no
        /// time part.
        /// </summary>
        internal DateTime NoteDate { get; set; } = DateTime.Today;
        internal string Title { get; set; } = string.Empty;
        internal string Category { get; set; } = string.Empty;
        internal string NoteText { get; set; } = string.Empty;
        /// <summary>
        /// Paired with the nullable id: a note can stay unlinked, with an empty type and a null id.
        /// </summary>
        internal string LinkedEntityType { get; set; } = string.Empty;
        internal long? LinkedEntityId { get; set; }
        internal DateTime DateCreated { get; set; }
        internal DateTime? DateModified { get; set; }
    }

    internal sealed class BusinessOrderItem
    {
        internal long Id { get; set; }
        internal long MenuItemId { get; set; }
        internal string ProductCode { get; set; } = string.Empty;
        internal string ProductName { get; set; } = string.Empty;
        internal decimal Quantity { get; set; }
        internal decimal UnitPrice { get; set; }
        /// <summary>
        /// Nothing here keeps this equal to Quantity × UnitPrice; the filler must set it, e.g. 2.5
        /// × 4.00 = 10.00. Decimal keeps such cent values exact.
        /// </summary>
        internal decimal LineTotal { get; set; }
        internal string ImagePath { get; set; } = string.Empty;
        internal string Notes { get; set; } = string.Empty;
    }

    internal sealed class BusinessOrder
    {
        internal long Id { get; set; }
        internal string OrderCode { get; set; } = string.Empty;
        internal long CustomerId { get; set; }
        internal string CustomerName { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the invoice dates, this default keeps the time of day as local time.
        /// </summary>
        internal DateTime OrderDate { get; set; } = DateTime.Now;
        internal string OrderType { get; set; } = string.Empty;
        internal string FulfillmentMethod { get; set; } = string.Empty;
        internal string OrderStatus { get; set; } = string.Empty;
        internal string PaymentStatus { get; set; } = string.Empty;
        internal DateTime? RequiredDateTime { get; set; }
        internal DateTime? CompletedDateTime { get; set; }
        /// <summary>
        /// Subtotal, Tax and Total are stored values; nothing checks that Total equals Subtotal
        /// plus Tax.
        /// </summary>
        internal decimal Subtotal { get; set; }
        internal decimal Tax { get; set; }
        internal decimal Total { get; set; }
        internal string Notes { get; set; } = string.Empty;
        /// <summary>
        /// The setter allows replacing the whole list, including with null, which would undo the
        /// empty-list default.
        /// </summary>
        internal List<BusinessOrderItem> Items { get; set; } = new List<BusinessOrderItem>();
    }

    internal sealed class BusinessInvoiceItem
    {
        /// <summary>
        /// Invoice lines carry no id or menu item id, so a line links back to a product only by
        /// this code text.
        /// </summary>
        internal string ProductCode { get; set; } = string.Empty;
        internal string Description { get; set; } = string.Empty;
        internal decimal Quantity { get; set; }
        internal decimal UnitPrice { get; set; }
        internal decimal LineTotal { get; set; }
    }

    internal sealed class BusinessInvoice
    {
        internal long Id { get; set; }
        internal long OrderId { get; set; }
        internal string InvoiceNumber { get; set; } = string.Empty;
        internal string OrderCode { get; set; } = string.Empty;
        internal DateTime InvoiceDate { get; set; } = DateTime.Today;
        /// <summary>
        /// It defaults to the invoice date, which matches the default terms of due on receipt.
        /// </summary>
        internal DateTime DueDate { get; set; } = DateTime.Today;
        internal string BusinessName { get; set; } = string.Empty;
        internal string BusinessLogoPath { get; set; } = string.Empty;
        internal string CustomerName { get; set; } = string.Empty;
        internal string CustomerAddress { get; set; } = string.Empty;
        internal string CustomerPhone { get; set; } = string.Empty;
        internal string CustomerEmail { get; set; } = string.Empty;
        internal string PaymentStatus { get; set; } = string.Empty;
        internal string PaymentTerms { get; set; } = "Due on receipt";
        internal decimal Subtotal { get; set; }
        internal decimal Tax { get; set; }
        internal decimal Total { get; set; }
        internal string Notes { get; set; } = string.Empty;
        internal List<BusinessInvoiceItem> Items { get; set; } = new List<BusinessInvoiceItem>();
    }

    internal sealed class ToDoItem
    {
        internal long Id { get; set; }
        internal string TaskText { get; set; } = string.Empty;
        internal string Priority { get; set; } = string.Empty;
        internal string Status { get; set; } = string.Empty;
        internal DateTime? DueDateTime { get; set; }
        internal string Notes { get; set; } = string.Empty;
    }
}
