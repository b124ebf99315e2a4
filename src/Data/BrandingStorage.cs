/*
 * Keeps one business logo as a file named BusinessLogo plus an extension in a Branding folder
 * under the user's local application data. Migration moves a logo from an older Branding folder
 * into that folder once through SaveBusinessLogo. Display code calls ResolveLogoPath and
 * LoadImageCopy, which fall back to a bundled default when no logo is set.
 */
using System;
using System.IO;
using System.Linq;

namespace BusinessBook.Data
{
    internal static class BrandingStorage
    {
        internal static string BrandingFolder =>
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "BusinessBook",
                "Branding");

        internal static string LegacyBrandingFolder =>
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "AlrarelBook",
                "Branding");

        internal static string DefaultLogoPath =>
            Path.Combine(AppContext.BaseDirectory, "Resources", "BusinessBookDefaultLogo.png");

        internal static string DeveloperLogoPath =>
            Path.Combine(AppContext.BaseDirectory, "Resources", "MitaNoLogo.png");

        /// <summary>
        /// Returns the path to store in settings: a working path outside the old folder stays as it
        /// is. An old-folder path, or with none set, the first BusinessLogo.* found there, is
        /// copied over. Otherwise it returns an empty string.
        /// </summary>
        internal static string MigrateLegacyBusinessLogo(string configuredPath)
        {
            if (!string.IsNullOrWhiteSpace(configuredPath) && File.Exists(configuredPath))
            {
                var full = Path.GetFullPath(configuredPath);
                // The trailing separator stops a sibling folder whose name starts the same, such
                // as Branding2, from passing the prefix test.
                var legacy = Path.GetFullPath(LegacyBrandingFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (full.StartsWith(legacy, StringComparison.OrdinalIgnoreCase))
                    return SaveBusinessLogo(configuredPath);
                return configuredPath;
            }

            if (Directory.Exists(LegacyBrandingFolder))
            {
                var legacyFile = Directory.GetFiles(LegacyBrandingFolder, "BusinessLogo.*").FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(legacyFile))
                    return SaveBusinessLogo(legacyFile);
            }

            return string.Empty;
        }

        internal static string SaveBusinessLogo(string sourcePath)
        {
            if (string.IsNullOrWhiteSpace(sourcePath) || !File.Exists(sourcePath))
                return string.Empty;

            Directory.CreateDirectory(BrandingFolder);
            var source = Path.GetFullPath(sourcePath);
            // A source already inside the folder is returned untouched, so saving the current logo
            // again never deletes it.
            foreach (var existing in Directory.GetFiles(BrandingFolder, "BusinessLogo.*"))
            {
                if (string.Equals(source, Path.GetFullPath(existing), StringComparison.OrdinalIgnoreCase))
                    return existing;
            }

            var extension = Path.GetExtension(sourcePath).ToLowerInvariant();
            // Any other extension, e.g. .gif, gets the name BusinessLogo.png.
            if (extension != ".png" && extension != ".jpg" && extension != ".jpeg" && extension != ".bmp")
                extension = ".png";

            // Clearing first leaves a single logo; a file that cannot be deleted is skipped
            // silently and may remain beside the new one.
            foreach (var existing in Directory.GetFiles(BrandingFolder, "BusinessLogo.*"))
            {
                try { File.Delete(existing); } catch { }
            }

            var destination = Path.Combine(BrandingFolder, "BusinessLogo" + extension);
            if (!string.Equals(Path.GetFullPath(sourcePath), Path.GetFullPath(destination), StringComparison.OrdinalIgnoreCase))
                File.Copy(sourcePath, destination, true);

            return destination;
        }

        internal static void RemoveBusinessLogo()
        {
            if (!Directory.Exists(BrandingFolder))
                return;

            foreach (var existing in Directory.GetFiles(BrandingFolder, "BusinessLogo.*"))
            {
                try { File.Delete(existing); } catch { }
            }
        }

        internal static string ResolveLogoPath(string configuredPath)
        {
            if (!string.IsNullOrWhiteSpace(configuredPath) && File.Exists(configuredPath))
                return configuredPath;
            // The default path is returned without checking that the bundled file exists.
            return DefaultLogoPath;
        }

        internal static Image LoadImageCopy(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                return null;

            // ReadWrite sharing lets the file open while another handle has it open for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var image = Image.FromStream(stream))
            {
                // Drawing the image into a new Bitmap lets the stream close. Without it, the image
                // would keep the file locked, and SaveBusinessLogo could not replace or delete it.
                return new Bitmap(image);
            }
        }
    }
}
