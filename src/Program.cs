/*
 * Names three evaluation choices with fixed values: exit, continue, register. Program.Main starts
 * the app: an unregistered copy first shows the evaluation screen and acts on the choice made
 * there, then the main window runs.
 */
using MELDANIXRegistration;

namespace BusinessBook
{
    internal enum EvaluationChoice
    {
        Exit = 0,
        ContinueEvaluation = 1,
        RegisterNow = 2
    }

    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var registration = new RegistrationManager(RegistrationConfig.ProductId, RegistrationConfig.PublicKeyPem);
            while (!registration.IsRegistered)
            {
                TrialResult trial = registration.CheckTrial();
                using var evaluation = new frmEvaluation(trial);
                evaluation.ShowDialog();
                if (evaluation.Choice == EvaluationChoice.Exit) return;
                if (evaluation.Choice == EvaluationChoice.RegisterNow)
                {
                    // A refused registration goes back to the evaluation screen.
                    registration.Register(out string message);
                    MessageBox.Show(message, "Register Business Book", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    continue;
                }
                if (trial.IsExpired)
                {
                    MessageBox.Show("The 30-day evaluation of Business Book has ended.", "Business Book — Evaluation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                break;
            }

            Application.Run(new frmMain());
        }
    }
}
