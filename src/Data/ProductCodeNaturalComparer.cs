/*
 * Orders product codes so that embedded numbers sort by value rather than by character. One pass
 * walks both strings, comparing letters case-insensitively and whole digit runs numerically. The
 * result's sign follows the usual comparison rule, and null counts as empty.
 */
namespace BusinessBook.Data;

internal static class ProductCodeNaturalComparer
{
    internal static int Compare(string? left, string? right)
    {
        left ??= string.Empty;
        right ??= string.Empty;

        if (left.Length == 0 && right.Length == 0)
        {
            return 0;
        }

        // Empty or null codes sort after any non-empty code.
        if (left.Length == 0)
        {
            return 1;
        }

        if (right.Length == 0)
        {
            return -1;
        }

        var leftIndex = 0;
        var rightIndex = 0;

        while (leftIndex < left.Length && rightIndex < right.Length)
        {
            // Unless both sides are at a digit, the characters are compared upper-cased; a digit
            // against a letter compares by char code.
            if (!(char.IsDigit(left[leftIndex]) && char.IsDigit(right[rightIndex])))
            {
                var textComparison = char.ToUpperInvariant(left[leftIndex]).CompareTo(char.ToUpperInvariant(right[rightIndex]));
                if (textComparison != 0)
                {
                    return textComparison;
                }

                leftIndex++;
                rightIndex++;
                continue;
            }

            var leftRunStart = leftIndex;
            var rightRunStart = rightIndex;

            while (leftIndex < left.Length && left[leftIndex] == '0')
            {
                leftIndex++;
            }

            while (rightIndex < right.Length && right[rightIndex] == '0')
            {
                rightIndex++;
            }

            var leftDigitsStart = leftIndex;
            var rightDigitsStart = rightIndex;

            while (leftIndex < left.Length && char.IsDigit(left[leftIndex]))
            {
                leftIndex++;
            }

            while (rightIndex < right.Length && char.IsDigit(right[rightIndex]))
            {
                rightIndex++;
            }

            var leftDigitLength = leftIndex - leftDigitsStart;
            var rightDigitLength = rightIndex - rightDigitsStart;
            // Leading zeros are skipped first, so a run with more significant digits is the larger
            // number: "A9" against "A10" has 1 against 2 digits, so "A9" sorts first.
            if (leftDigitLength != rightDigitLength)
            {
                return leftDigitLength.CompareTo(rightDigitLength);
            }

            for (var offset = 0; offset < leftDigitLength; offset++)
            {
                var digitComparison = left[leftDigitsStart + offset].CompareTo(right[rightDigitsStart + offset]);
                if (digitComparison != 0)
                {
                    return digitComparison;
                }
            }

            var leftRunLength = leftIndex - leftRunStart;
            var rightRunLength = rightIndex - rightRunStart;
            // Equal values are split by zero padding: "A7" and "A007" have runs of 1 and 3, so
            // "A7" comes first.
            if (leftRunLength != rightRunLength)
            {
                return leftRunLength.CompareTo(rightRunLength);
            }
        }

        // When one string runs out, the shorter whole string sorts first, so "A1" comes before
        // "A1B".
        return left.Length.CompareTo(right.Length);
    }
}
