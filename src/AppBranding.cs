/*
 * Keeps the business's branding as static properties that every caller shares. The properties
 * start blank, or at the default cover colour, and change only through the setters. The metadata
 * key constants name where each value is stored. The cover colour is saved as a "#RRGGBB" string
 * by SerializeBookCoverColor and read back by ParseBookCoverColor, and BookTitle builds the
 * display title from whatever business name is current.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace BusinessBook
{
    internal static class AppBranding
    {
        internal const string BusinessNameMetadataKey = "BusinessName";
        internal const string BusinessLogoPathMetadataKey = "BusinessLogoPath";
        internal const string BookCoverColorMetadataKey = "BookCoverColor";
        internal const string SetupCompleteMetadataKey = "FirstRunSetupComplete";

        internal static readonly Color DefaultBookCoverColor = Color.FromArgb(31, 27, 22);

        internal static string BusinessName { get; private set; } = string.Empty;
        internal static string BusinessLogoPath { get; private set; } = string.Empty;
        internal static Color BookCoverColor { get; private set; } = DefaultBookCoverColor;

        internal const string DeveloperName = "MELDANIX Software Works";
        internal const string ProductName = "Business Book";

        /// <summary>
        /// Falls back to the plain product name when no business name is set; a name such as
        /// "Corner Shop" gives "Corner Shop Business Book".
        /// </summary>
        internal static string BookTitle => string.IsNullOrWhiteSpace(BusinessName) ? ProductName : BusinessName + " Business Book";

        internal static string ToolTipTitle => BookTitle;

        internal static void SetBusinessName(string businessName)
        {
            BusinessName = (businessName ?? string.Empty).Trim();
        }

        internal static void SetBusinessLogoPath(string logoPath)
        {
            BusinessLogoPath = (logoPath ?? string.Empty).Trim();
        }

        internal static void SetBookCoverColor(Color color)
        {
            // Rebuilding from R, G and B alone forces alpha to 255, so a translucent colour passed
            // in is stored as opaque.
            BookCoverColor = Color.FromArgb(color.R, color.G, color.B);
        }

        internal static void SetBookCoverColor(string storedValue)
        {
            BookCoverColor = ParseBookCoverColor(storedValue);
        }

        internal static string SerializeBookCoverColor(Color color)
        {
            // Alpha is never written; for example, the default colour (31, 27, 22) becomes
            // "#1F1B16".
            return "#" + color.R.ToString("X2")
                + color.G.ToString("X2")
                + color.B.ToString("X2");
        }

        internal static Color ParseBookCoverColor(string storedValue)
        {
            if (string.IsNullOrWhiteSpace(storedValue)) return DefaultBookCoverColor;

            // TrimStart removes every leading '#'. Anything other than exactly six remaining
            // characters, or any non-hex text, returns the default colour instead of throwing.
            var trimmed = storedValue.Trim().TrimStart('#');
            if (trimmed.Length != 6) return DefaultBookCoverColor;

            if (!int.TryParse(trimmed, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb)) return DefaultBookCoverColor;
            // For example, "1F1B16" parses to 0x1F1B16; shifting by 16 and by 8 then masking picks
            // out 0x1F = 31 and 0x1B = 27, and the last mask gives 0x16 = 22.
            return Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
        }
    }
}
