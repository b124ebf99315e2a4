/*
 * STAND-IN for the maker's licence library MELDANIXRegistration, which can't be had here. It
 * counts the 30-day evaluation for real from the first start, kept in a file under
 * LocalApplicationData, and it never registers a copy: every registration attempt is refused.
 */
using System;
using System.Globalization;
using System.IO;

namespace MELDANIXRegistration
{
    public sealed class TrialResult
    {
        public const int EvaluationDays = 30;

        public TrialResult(int daysRemaining)
        {
            DaysRemaining = daysRemaining;
        }

        public int DaysRemaining { get; }

        public bool IsExpired => DaysRemaining <= 0;
    }

    public sealed class RegistrationManager
    {
        private readonly string _productId;

        /// <summary>
        /// The public key would check signed registration keys; this stand-in accepts none, so it
        /// is not kept.
        /// </summary>
        public RegistrationManager(string productId, string publicKeyPem)
        {
            _productId = productId;
        }

        /// <summary>
        /// No key is ever accepted by this stand-in, so no copy is registered.
        /// </summary>
        public bool IsRegistered => false;

        private string TrialFile => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "MELDANIX",
            _productId + ".trial");

        /// <summary>
        /// The first call records today as the first start; every later call counts the days left
        /// of the evaluation from that date.
        /// </summary>
        public TrialResult CheckTrial()
        {
            if (!File.Exists(TrialFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(TrialFile)!);
                File.WriteAllText(TrialFile, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }

            DateTime firstStart = DateTime.ParseExact(File.ReadAllText(TrialFile).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            int used = (DateTime.Today - firstStart).Days;
            // A first start dated in the future (a clock set back) gives no extra days.
            return new TrialResult(Math.Min(TrialResult.EvaluationDays, Math.Max(0, TrialResult.EvaluationDays - used)));
        }

        /// <summary>
        /// The registration server is not reachable from a stand-in: the request is always refused.
        /// </summary>
        public bool Register(out string message)
        {
            message = "Registration is not available in this copy. The evaluation continues.";
            return false;
        }
    }
}
