/*
 * Builds a cover panel and a two-page home panel, both filling the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.Sqlite;

namespace BusinessBook
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Only the open and close buttons get click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlCover = new System.Windows.Forms.Panel();
            this.btnOpenBook = new System.Windows.Forms.Button();
            this.lblBookTitle = new System.Windows.Forms.Label();
            this.picCoverLogo = new System.Windows.Forms.PictureBox();
            this.pnlBook = new System.Windows.Forms.Panel();
            this.btnTabHome = new System.Windows.Forms.Button();
            this.lblNextAppointment = new System.Windows.Forms.Label();
            this.lblCompletedToday = new System.Windows.Forms.Label();
            this.lblFollowingAppointment = new System.Windows.Forms.Label();
            this.lblAwaitingPayment = new System.Windows.Forms.Label();
            this.lblPrepare = new System.Windows.Forms.Label();
            this.lblHomeDate = new System.Windows.Forms.Label();
            this.lblTodayHeading = new System.Windows.Forms.Label();
            this.lblAppointmentsHeading = new System.Windows.Forms.Label();
            this.lblTodayOrders = new System.Windows.Forms.Label();
            this.pnlRightPage = new System.Windows.Forms.Panel();
            this.lblUpcomingOrder2 = new System.Windows.Forms.Label();
            this.lblUpcomingOrder1 = new System.Windows.Forms.Label();
            this.lblUpcomingHeading = new System.Windows.Forms.Label();
            this.lblMonthSales = new System.Windows.Forms.Label();
            this.lblMonthOrders = new System.Windows.Forms.Label();
            this.lblPendingPayments = new System.Windows.Forms.Label();
            this.lblOpenOrders = new System.Windows.Forms.Label();
            this.lblSnapshotTitle = new System.Windows.Forms.Label();
            this.btnTabOrders = new System.Windows.Forms.Button();
            this.btnTabCustomers = new System.Windows.Forms.Button();
            this.btnTabAppointments = new System.Windows.Forms.Button();
            this.btnTabMenu = new System.Windows.Forms.Button();
            this.btnTabInventory = new System.Windows.Forms.Button();
            this.btnTabExpenses = new System.Windows.Forms.Button();
            this.btnTabNotes = new System.Windows.Forms.Button();
            this.btnTabReports = new System.Windows.Forms.Button();
            this.btnCloseBook = new System.Windows.Forms.Button();
            this.pnlLeftPage = new System.Windows.Forms.Panel();
            this.lblHomeTitle = new System.Windows.Forms.Label();
            this.pnlCover.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCoverLogo)).BeginInit();
            this.pnlBook.SuspendLayout();
            this.pnlRightPage.SuspendLayout();
            this.pnlLeftPage.SuspendLayout();
            this.SuspendLayout();

            // 
            // pnlCover
            // 
            this.pnlCover.BackColor = Color.DarkGreen;
            this.pnlCover.Controls.Add(this.btnOpenBook);
            this.pnlCover.Controls.Add(this.lblBookTitle);
            this.pnlCover.Controls.Add(this.picCoverLogo);
            this.pnlCover.Dock = DockStyle.Fill;
            this.pnlCover.Location = new Point(0, 0);
            this.pnlCover.Name = "pnlCover";
            this.pnlCover.Size = new Size(1084, 611);
            this.pnlCover.TabIndex = 0;

            // 
            // btnOpenBook
            // 
            this.btnOpenBook.BackColor = Color.DarkOliveGreen;
            this.btnOpenBook.FlatStyle = FlatStyle.Flat;
            this.btnOpenBook.ForeColor = Color.White;
            this.btnOpenBook.Location = new Point(350, 525);
            this.btnOpenBook.Name = "btnOpenBook";
            this.btnOpenBook.Size = new Size(180, 45);
            this.btnOpenBook.TabIndex = 2;
            this.btnOpenBook.Text = "OPEN BOOK";
            this.btnOpenBook.UseVisualStyleBackColor = false;
            this.btnOpenBook.Click += new EventHandler(this.btnOpenBook_Click);

            // 
            // lblBookTitle
            // 
            this.lblBookTitle.AutoSize = true;
            this.lblBookTitle.BackColor = Color.Transparent;
            this.lblBookTitle.Font = new Font("Georgia", 24F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblBookTitle.ForeColor = Color.Gold;
            this.lblBookTitle.Location = new Point(294, 471);
            this.lblBookTitle.Name = "lblBookTitle";
            this.lblBookTitle.Size = new Size(305, 38);
            this.lblBookTitle.TabIndex = 1;
            this.lblBookTitle.Text = "BUSINESS BOOK";

            // 
            // picCoverLogo
            // 
            this.picCoverLogo.BackColor = Color.Transparent;
            this.picCoverLogo.Image = null;
            this.picCoverLogo.Location = new Point(108, 22);
            this.picCoverLogo.Name = "picCoverLogo";
            this.picCoverLogo.Size = new Size(700, 420);
            this.picCoverLogo.SizeMode = PictureBoxSizeMode.Zoom;
            this.picCoverLogo.TabIndex = 0;
            this.picCoverLogo.TabStop = false;

            // 
            // pnlBook
            // 
            this.pnlBook.BackColor = Color.LightGray;
            this.pnlBook.Controls.Add(this.btnTabHome);
            this.pnlBook.Controls.Add(this.pnlRightPage);
            this.pnlBook.Controls.Add(this.btnTabOrders);
            this.pnlBook.Controls.Add(this.btnTabCustomers);
            this.pnlBook.Controls.Add(this.btnTabAppointments);
            this.pnlBook.Controls.Add(this.btnTabMenu);
            this.pnlBook.Controls.Add(this.btnTabInventory);
            this.pnlBook.Controls.Add(this.btnTabExpenses);
            this.pnlBook.Controls.Add(this.btnTabNotes);
            this.pnlBook.Controls.Add(this.btnTabReports);
            this.pnlBook.Controls.Add(this.btnCloseBook);
            this.pnlBook.Controls.Add(this.pnlLeftPage);
            this.pnlBook.Dock = DockStyle.Fill;
            this.pnlBook.Location = new Point(0, 0);
            this.pnlBook.Name = "pnlBook";
            this.pnlBook.Size = new Size(1084, 611);
            this.pnlBook.TabIndex = 1;

            // 
            // btnTabHome
            // 
            this.btnTabHome.BackColor = Color.OliveDrab;
            this.btnTabHome.FlatStyle = FlatStyle.Flat;
            this.btnTabHome.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.btnTabHome.ForeColor = Color.White;
            this.btnTabHome.Location = new Point(887, 55);
            this.btnTabHome.Name = "btnTabHome";
            this.btnTabHome.Size = new Size(116, 40);
            this.btnTabHome.TabIndex = 2;
            this.btnTabHome.Text = "HOME";
            this.btnTabHome.UseVisualStyleBackColor = false;

            // 
            // lblNextAppointment
            // 
            this.lblNextAppointment.AutoSize = true;
            this.lblNextAppointment.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNextAppointment.Location = new Point(40, 315);
            this.lblNextAppointment.Name = "lblNextAppointment";
            this.lblNextAppointment.Size = new Size(194, 17);
            this.lblNextAppointment.TabIndex = 8;
            this.lblNextAppointment.Text = "10:30 AM - Consultation - Sarah";

            // 
            // lblCompletedToday
            // 
            this.lblCompletedToday.AutoSize = true;
            this.lblCompletedToday.Location = new Point(40, 237);
            this.lblCompletedToday.Name = "lblCompletedToday";
            this.lblCompletedToday.Size = new Size(113, 15);
            this.lblCompletedToday.TabIndex = 6;
            this.lblCompletedToday.Text = "Completed Today: 2";

            // 
            // lblFollowingAppointment
            // 
            this.lblFollowingAppointment.AutoSize = true;
            this.lblFollowingAppointment.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblFollowingAppointment.Location = new Point(40, 345);
            this.lblFollowingAppointment.Name = "lblFollowingAppointment";
            this.lblFollowingAppointment.Size = new Size(243, 17);
            this.lblFollowingAppointment.TabIndex = 9;
            this.lblFollowingAppointment.Text = "2:00 PM - Catering Discussion - Michelle";

            // 
            // lblAwaitingPayment
            // 
            this.lblAwaitingPayment.AutoSize = true;
            this.lblAwaitingPayment.Location = new Point(40, 206);
            this.lblAwaitingPayment.Name = "lblAwaitingPayment";
            this.lblAwaitingPayment.Size = new Size(116, 15);
            this.lblAwaitingPayment.TabIndex = 5;
            this.lblAwaitingPayment.Text = "Awaiting Payment: 1";

            // 
            // lblPrepare
            // 
            this.lblPrepare.AutoSize = true;
            this.lblPrepare.Location = new Point(40, 176);
            this.lblPrepare.Name = "lblPrepare";
            this.lblPrepare.Size = new Size(111, 15);
            this.lblPrepare.TabIndex = 4;
            this.lblPrepare.Text = "Orders to Prepare: 3";

            // 
            // lblTodayOrders
            // 
            this.lblTodayOrders.AutoSize = true;
            this.lblTodayOrders.BackColor = Color.ForestGreen;
            this.lblTodayOrders.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblTodayOrders.ForeColor = Color.White;
            this.lblTodayOrders.Location = new Point(40, 146);
            this.lblTodayOrders.Name = "lblTodayOrders";
            this.lblTodayOrders.Size = new Size(111, 17);
            this.lblTodayOrders.TabIndex = 3;
            this.lblTodayOrders.Text = "Today's Orders: 4";

            // 
            // pnlRightPage
            // 
            this.pnlRightPage.BackColor = Color.LightBlue;
            this.pnlRightPage.Controls.Add(this.lblUpcomingOrder2);
            this.pnlRightPage.Controls.Add(this.lblUpcomingOrder1);
            this.pnlRightPage.Controls.Add(this.lblUpcomingHeading);
            this.pnlRightPage.Controls.Add(this.lblMonthSales);
            this.pnlRightPage.Controls.Add(this.lblMonthOrders);
            this.pnlRightPage.Controls.Add(this.lblPendingPayments);
            this.pnlRightPage.Controls.Add(this.lblOpenOrders);
            this.pnlRightPage.Controls.Add(this.lblSnapshotTitle);
            this.pnlRightPage.Location = new Point(465, 30);
            this.pnlRightPage.Name = "pnlRightPage";
            this.pnlRightPage.Size = new Size(430, 440);
            this.pnlRightPage.TabIndex = 1;

            // 
            // lblUpcomingOrder2
            // 
            this.lblUpcomingOrder2.AutoSize = true;
            this.lblUpcomingOrder2.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblUpcomingOrder2.Location = new Point(40, 285);
            this.lblUpcomingOrder2.Name = "lblUpcomingOrder2";
            this.lblUpcomingOrder2.Size = new Size(186, 17);
            this.lblUpcomingOrder2.TabIndex = 14;
            this.lblUpcomingOrder2.Text = "Sep 2 - Office Lunch - Michelle";

            // 
            // lblUpcomingOrder1
            // 
            this.lblUpcomingOrder1.AutoSize = true;
            this.lblUpcomingOrder1.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblUpcomingOrder1.Location = new Point(40, 255);
            this.lblUpcomingOrder1.Name = "lblUpcomingOrder1";
            this.lblUpcomingOrder1.Size = new Size(208, 17);
            this.lblUpcomingOrder1.TabIndex = 13;
            this.lblUpcomingOrder1.Text = "Aug 29 - Birthday Catering - Sarah";

            // 
            // lblUpcomingHeading
            // 
            this.lblUpcomingHeading.AutoSize = true;
            this.lblUpcomingHeading.Font = new Font("Georgia", 12F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblUpcomingHeading.Location = new Point(27, 220);
            this.lblUpcomingHeading.Name = "lblUpcomingHeading";
            this.lblUpcomingHeading.Size = new Size(164, 18);
            this.lblUpcomingHeading.TabIndex = 12;
            this.lblUpcomingHeading.Text = "UPCOMING WORK";

            // 
            // lblMonthSales
            // 
            this.lblMonthSales.AutoSize = true;
            this.lblMonthSales.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblMonthSales.Location = new Point(40, 165);
            this.lblMonthSales.Name = "lblMonthSales";
            this.lblMonthSales.Size = new Size(169, 17);
            this.lblMonthSales.TabIndex = 11;
            this.lblMonthSales.Text = "Sales This Month: $1,245.00";

            // 
            // lblMonthOrders
            // 
            this.lblMonthOrders.AutoSize = true;
            this.lblMonthOrders.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblMonthOrders.Location = new Point(40, 135);
            this.lblMonthOrders.Name = "lblMonthOrders";
            this.lblMonthOrders.Size = new Size(139, 17);
            this.lblMonthOrders.TabIndex = 10;
            this.lblMonthOrders.Text = "Orders This Month: 18";

            // 
            // lblPendingPayments
            // 
            this.lblPendingPayments.AutoSize = true;
            this.lblPendingPayments.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblPendingPayments.Location = new Point(40, 105);
            this.lblPendingPayments.Name = "lblPendingPayments";
            this.lblPendingPayments.Size = new Size(128, 17);
            this.lblPendingPayments.TabIndex = 9;
            this.lblPendingPayments.Text = "Pending Payments: 2";

            // 
            // lblOpenOrders
            // 
            this.lblOpenOrders.AutoSize = true;
            this.lblOpenOrders.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblOpenOrders.Location = new Point(40, 76);
            this.lblOpenOrders.Name = "lblOpenOrders";
            this.lblOpenOrders.Size = new Size(99, 17);
            this.lblOpenOrders.TabIndex = 8;
            this.lblOpenOrders.Text = "Open Orders: 5";

            // 
            // lblSnapshotTitle
            // 
            this.lblSnapshotTitle.AutoSize = true;
            this.lblSnapshotTitle.Font = new Font("Georgia", 18F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblSnapshotTitle.Location = new Point(25, 20);
            this.lblSnapshotTitle.Name = "lblSnapshotTitle";
            this.lblSnapshotTitle.Size = new Size(298, 29);
            this.lblSnapshotTitle.TabIndex = 7;
            this.lblSnapshotTitle.Text = "BUSINESS SNAPSHOT";

            // 
            // btnTabOrders
            // 
            this.btnTabOrders.BackColor = Color.DarkOliveGreen;
            this.btnTabOrders.FlatStyle = FlatStyle.Flat;
            this.btnTabOrders.ForeColor = Color.White;
            this.btnTabOrders.Location = new Point(887, 99);
            this.btnTabOrders.Name = "btnTabOrders";
            this.btnTabOrders.Size = new Size(116, 40);
            this.btnTabOrders.TabIndex = 9;
            this.btnTabOrders.Text = "ORDERS";
            this.btnTabOrders.UseVisualStyleBackColor = false;

            // 
            // btnTabCustomers
            // 
            this.btnTabCustomers.BackColor = Color.DarkOliveGreen;
            this.btnTabCustomers.FlatStyle = FlatStyle.Flat;
            this.btnTabCustomers.ForeColor = Color.White;
            this.btnTabCustomers.Location = new Point(887, 143);
            this.btnTabCustomers.Name = "btnTabCustomers";
            this.btnTabCustomers.Size = new Size(116, 40);
            this.btnTabCustomers.TabIndex = 3;
            this.btnTabCustomers.Text = "CUSTOMERS";
            this.btnTabCustomers.UseVisualStyleBackColor = false;

            // 
            // btnTabAppointments
            // 
            this.btnTabAppointments.BackColor = Color.DarkOliveGreen;
            this.btnTabAppointments.FlatStyle = FlatStyle.Flat;
            this.btnTabAppointments.ForeColor = Color.White;
            this.btnTabAppointments.Location = new Point(887, 189);
            this.btnTabAppointments.Name = "btnTabAppointments";
            this.btnTabAppointments.Size = new Size(116, 40);
            this.btnTabAppointments.TabIndex = 4;
            this.btnTabAppointments.Text = "APPOINTMENTS";
            this.btnTabAppointments.UseVisualStyleBackColor = false;

            // 
            // btnTabMenu
            // 
            this.btnTabMenu.BackColor = Color.DarkOliveGreen;
            this.btnTabMenu.FlatStyle = FlatStyle.Flat;
            this.btnTabMenu.ForeColor = Color.White;
            this.btnTabMenu.Location = new Point(887, 233);
            this.btnTabMenu.Name = "btnTabMenu";
            this.btnTabMenu.Size = new Size(116, 40);
            this.btnTabMenu.TabIndex = 4;
            this.btnTabMenu.Text = "MENU";
            this.btnTabMenu.UseVisualStyleBackColor = false;

            // 
            // btnTabInventory
            // 
            this.btnTabInventory.BackColor = Color.DarkOliveGreen;
            this.btnTabInventory.FlatStyle = FlatStyle.Flat;
            this.btnTabInventory.ForeColor = Color.White;
            this.btnTabInventory.Location = new Point(887, 279);
            this.btnTabInventory.Name = "btnTabInventory";
            this.btnTabInventory.Size = new Size(116, 40);
            this.btnTabInventory.TabIndex = 5;
            this.btnTabInventory.Text = "INVENTORY";
            this.btnTabInventory.UseVisualStyleBackColor = false;

            // 
            // btnTabExpenses
            // 
            this.btnTabExpenses.BackColor = Color.DarkOliveGreen;
            this.btnTabExpenses.FlatStyle = FlatStyle.Flat;
            this.btnTabExpenses.ForeColor = Color.White;
            this.btnTabExpenses.Location = new Point(887, 325);
            this.btnTabExpenses.Name = "btnTabExpenses";
            this.btnTabExpenses.Size = new Size(116, 40);
            this.btnTabExpenses.TabIndex = 6;
            this.btnTabExpenses.Text = "EXPENSES";
            this.btnTabExpenses.UseVisualStyleBackColor = false;

            // 
            // btnTabNotes
            // 
            this.btnTabNotes.BackColor = Color.DarkOliveGreen;
            this.btnTabNotes.FlatStyle = FlatStyle.Flat;
            this.btnTabNotes.ForeColor = Color.White;
            this.btnTabNotes.Location = new Point(887, 371);
            this.btnTabNotes.Name = "btnTabNotes";
            this.btnTabNotes.Size = new Size(116, 40);
            this.btnTabNotes.TabIndex = 7;
            this.btnTabNotes.Text = "NOTES";
            this.btnTabNotes.UseVisualStyleBackColor = false;

            // 
            // btnTabReports
            // 
            this.btnTabReports.BackColor = Color.DarkOliveGreen;
            this.btnTabReports.FlatStyle = FlatStyle.Flat;
            this.btnTabReports.ForeColor = Color.White;
            this.btnTabReports.Location = new Point(887, 417);
            this.btnTabReports.Name = "btnTabReports";
            this.btnTabReports.Size = new Size(116, 40);
            this.btnTabReports.TabIndex = 8;
            this.btnTabReports.Text = "REPORTS";
            this.btnTabReports.UseVisualStyleBackColor = false;

            // 
            // btnCloseBook
            // 
            this.btnCloseBook.BackColor = Color.SaddleBrown;
            this.btnCloseBook.FlatStyle = FlatStyle.Flat;
            this.btnCloseBook.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.btnCloseBook.ForeColor = Color.White;
            this.btnCloseBook.Location = new Point(887, 485);
            this.btnCloseBook.Name = "btnCloseBook";
            this.btnCloseBook.Size = new Size(106, 40);
            this.btnCloseBook.TabIndex = 10;
            this.btnCloseBook.Text = "CLOSE BOOK";
            this.btnCloseBook.UseVisualStyleBackColor = false;
            this.btnCloseBook.Click += new EventHandler(this.btnCloseBook_Click);

            // 
            // pnlLeftPage
            // 
            this.pnlLeftPage.BackColor = Color.LightYellow;
            this.pnlLeftPage.Controls.Add(this.lblAppointmentsHeading);
            this.pnlLeftPage.Controls.Add(this.lblTodayHeading);
            this.pnlLeftPage.Controls.Add(this.lblHomeDate);
            this.pnlLeftPage.Controls.Add(this.lblNextAppointment);
            this.pnlLeftPage.Controls.Add(this.lblPrepare);
            this.pnlLeftPage.Controls.Add(this.lblTodayOrders);
            this.pnlLeftPage.Controls.Add(this.lblAwaitingPayment);
            this.pnlLeftPage.Controls.Add(this.lblFollowingAppointment);
            this.pnlLeftPage.Controls.Add(this.lblCompletedToday);
            this.pnlLeftPage.Controls.Add(this.lblHomeTitle);
            this.pnlLeftPage.Location = new Point(35, 30);
            this.pnlLeftPage.Name = "pnlLeftPage";
            this.pnlLeftPage.Size = new Size(430, 440);
            this.pnlLeftPage.TabIndex = 0;

            // 
            // lblHomeDate
            // 
            this.lblHomeDate.AutoSize = true;
            this.lblHomeDate.Font = new Font("Segoe UI", 9.75F, FontStyle.Italic, GraphicsUnit.Point);
            this.lblHomeDate.Location = new Point(27, 55);
            this.lblHomeDate.Name = "lblHomeDate";
            this.lblHomeDate.Size = new Size(181, 17);
            this.lblHomeDate.TabIndex = 1;
            this.lblHomeDate.Text = "Thursday, August 27, 2026";

            // 
            // lblTodayHeading
            // 
            this.lblTodayHeading.AutoSize = true;
            this.lblTodayHeading.Font = new Font("Georgia", 12F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblTodayHeading.Location = new Point(27, 105);
            this.lblTodayHeading.Name = "lblTodayHeading";
            this.lblTodayHeading.Size = new Size(177, 18);
            this.lblTodayHeading.TabIndex = 2;
            this.lblTodayHeading.Text = "TODAY AT A GLANCE";

            // 
            // lblAppointmentsHeading
            // 
            this.lblAppointmentsHeading.AutoSize = true;
            this.lblAppointmentsHeading.Font = new Font("Georgia", 12F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblAppointmentsHeading.Location = new Point(27, 280);
            this.lblAppointmentsHeading.Name = "lblAppointmentsHeading";
            this.lblAppointmentsHeading.Size = new Size(234, 18);
            this.lblAppointmentsHeading.TabIndex = 7;
            this.lblAppointmentsHeading.Text = "UPCOMING APPOINTMENTS";

            // 
            // lblHomeTitle
            // 
            this.lblHomeTitle.AutoSize = true;
            this.lblHomeTitle.BackColor = Color.OliveDrab;
            this.lblHomeTitle.Font = new Font("Georgia", 18F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblHomeTitle.ForeColor = Color.White;
            this.lblHomeTitle.Location = new Point(25, 20);
            this.lblHomeTitle.Name = "lblHomeTitle";
            this.lblHomeTitle.Size = new Size(97, 29);
            this.lblHomeTitle.TabIndex = 0;
            this.lblHomeTitle.Text = "HOME";

            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.AppWorkspace;
            this.ClientSize = new Size(1084, 611);
            this.Controls.Add(this.pnlBook);
            this.Controls.Add(this.pnlCover);
            this.MaximumSize = new Size(1100, 650);
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Business Book";
            this.pnlCover.ResumeLayout(false);
            this.pnlCover.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCoverLogo)).EndInit();
            this.pnlBook.ResumeLayout(false);
            this.pnlRightPage.ResumeLayout(false);
            this.pnlRightPage.PerformLayout();
            this.pnlLeftPage.ResumeLayout(false);
            this.pnlLeftPage.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
