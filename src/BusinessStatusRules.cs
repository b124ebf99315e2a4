/*
 * Classifies order and payment status text by comparing a trimmed, lower-cased form against fixed
 * phrases, so " Paid In Full " and "paid in full" count the same. An order is finished or
 * cancelled only on an exact status match. A payment is pending only when money is owed, a status
 * is recorded, and that status is not one of the settled phrases.
 */
using System;
using BusinessBook.Models;

namespace BusinessBook
{
    internal static class BusinessStatusRules
    {
        internal static string Normalize(string value)
        {
            return (value ?? string.Empty).Trim().ToLowerInvariant();
        }

        internal static bool IsOrderFinished(BusinessOrder order)
        {
            return Normalize(order.OrderStatus) == "completed";
        }

        internal static bool IsOrderCancelled(BusinessOrder order)
        {
            return Normalize(order.OrderStatus) == "cancelled";
        }

        internal static bool IsPaymentSettled(string value)
        {
            var normalized = Normalize(value);
            return normalized == "paid in full"
                || normalized == "refunded"
                || normalized == "waived"
                || normalized == "not applicable";
        }

        internal static bool IsPaymentPending(BusinessOrder order)
        {
            // A zero or negative total never counts as pending, whatever its status text says.
            if (order.Total <= 0m) return false;

            var normalized = Normalize(order.PaymentStatus);
            // Blank status text is treated as unknown, not as pending.
            if (normalized.Length == 0) return false;

            // Any other text, for example "deposit paid", counts as pending.
            return !IsPaymentSettled(normalized);
        }
    }
}
