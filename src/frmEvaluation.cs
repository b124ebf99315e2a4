/*
 * Shows the start-up evaluation screen from a TrialResult, with its remaining days in large text
 * and three buttons. Each button records an EvaluationChoice through Finish, which also sets the
 * dialog result and closes the form, so the caller reads Choice once ShowDialog returns.
 */
using MELDANIXRegistration;

namespace BusinessBook
{
    internal sealed class frmEvaluation : Form
    {
        /// <summary>
        /// Keeps the default EvaluationChoice value until a button is pressed; closing the window
        /// from its title bar bypasses Finish and leaves that default in place.
        /// </summary>
        internal EvaluationChoice Choice { get; private set; }

        internal frmEvaluation(TrialResult trial)
        {
            Text = "Business Book — Evaluation";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // Unlike the other dialogs, this one shows in the taskbar and centres on the screen
            // rather than on a parent.
            ShowInTaskbar = true;
            ClientSize = new Size(620, 330);
            BackColor = Color.FromArgb(42, 35, 27);
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 10F);

            var title = new Label
            {
                Text = "BUSINESS BOOK",
                AutoSize = false,
                Bounds = new Rectangle(25, 24, 570, 40),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 20F, FontStyle.Bold),
                ForeColor = Color.Gold
            };

            var licenseType = new Label
            {
                Text = "FULL 30-DAY EVALUATION",
                AutoSize = false,
                Bounds = new Rectangle(25, 72, 570, 30),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 12F, FontStyle.Bold),
                ForeColor = Color.LightGreen
            };

            var days = new Label
            {
                Text = $"{trial.DaysRemaining} DAY(S) REMAINING",
                AutoSize = false,
                Bounds = new Rectangle(25, 108, 570, 42),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 18F, FontStyle.Bold),
                ForeColor = Color.White
            };

            var message = new Label
            {
                Text = "Everything in Business Book is available during your evaluation.\r\nNo trial key or trial registration is required.",
                AutoSize = false,
                Bounds = new Rectangle(45, 160, 530, 58),
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.Gainsboro
            };

            var continueButton = new Button { Text = "CONTINUE EVALUATION", Bounds = new Rectangle(35, 252, 190, 42) };
            continueButton.Click += (_, _) => Finish(EvaluationChoice.ContinueEvaluation);

            var registerButton = new Button { Text = "REGISTER NOW", Bounds = new Rectangle(235, 252, 150, 42) };
            registerButton.Click += (_, _) => Finish(EvaluationChoice.RegisterNow);

            var exitButton = new Button { Text = "EXIT", Bounds = new Rectangle(395, 252, 190, 42) };
            // Exit is the only choice that closes with Cancel; Continue and Register use Finish's
            // OK default.
            exitButton.Click += (_, _) => Finish(EvaluationChoice.Exit, DialogResult.Cancel);

            Controls.AddRange(new Control[] { title, licenseType, days, message, continueButton, registerButton, exitButton });
            // Enter continues the evaluation and Esc exits, both through the buttons' Finish
            // handlers.
            AcceptButton = continueButton;
            CancelButton = exitButton;
        }

        /// <summary>
        /// Sets Choice before DialogResult and Close so the value is already in place when
        /// ShowDialog returns to the caller.
        /// </summary>
        private void Finish(EvaluationChoice choice, DialogResult result = DialogResult.OK)
        {
            Choice = choice;
            DialogResult = result;
            Close();
        }
    }
}
