/*
 * Stand-in for the licensing SDK's licence management dialog: the plain modal window that
 * LicensingGui.ShowDialog opens. It lists the status entries, takes a licence ID and password, and
 * offers online activation, saving a manual request and going on with it; after each action it
 * shows the outcome and the status entries as the application left them.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using com.softwarekey.Client.Licensing;

namespace com.softwarekey.Client.Gui
{
    /// <summary>
    /// Only three actions are offered here: online activation, saving a manual request, and going
    /// on with a saved request. Each one runs through LicensingGui and then shows the outcome and
    /// redraws the status entries. The SDK's own licence management dialog also offers the other
    /// actions that LicenseManagementActionTypes lists, such as deactivation and upgrade.
    /// </summary>
    internal class LicensingGuiWindow : Form
    {
        private readonly LicensingGui gui;
        private readonly ListBox statusList = new ListBox();
        private readonly TextBox licenseIdBox = new TextBox();
        private readonly TextBox passwordBox = new TextBox();
        private readonly TextBox requestBox = new TextBox();
        private readonly Label resultLabel = new Label();

        internal LicensingGuiWindow(LicensingGui gui, LicensingGuiDialog dialog)
        {
            this.gui = gui;
            this.Text = dialog == LicensingGuiDialog.Startup ? "Licence - Startup" : "Licence Management";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            if (gui.ManagementDialogCustomIcon != null)
            {
                this.Icon = gui.ManagementDialogCustomIcon;
            }

            int top = 10;
            if (gui.SplashImage != null)
            {
                this.Controls.Add(new PictureBox { Name = "splashImage", Image = gui.SplashImage, SizeMode = PictureBoxSizeMode.Zoom, Bounds = new Rectangle(10, top, 540, 60) });
                top += 70;
            }

            this.statusList.Name = "statusList";
            this.statusList.Bounds = new Rectangle(10, top, 540, 90);
            this.licenseIdBox.Name = "licenseIdBox";
            this.licenseIdBox.Bounds = new Rectangle(110, top + 100, 150, 20);
            this.licenseIdBox.Text = gui.InitialLicenseID > 0 ? gui.InitialLicenseID.ToString(CultureInfo.InvariantCulture) : string.Empty;
            this.passwordBox.Name = "passwordBox";
            this.passwordBox.Bounds = new Rectangle(110, top + 126, 150, 20);
            this.passwordBox.UseSystemPasswordChar = true;
            this.passwordBox.Text = gui.InitialPassword;
            this.requestBox.Name = "requestBox";
            this.requestBox.Bounds = new Rectangle(10, top + 190, 540, 80);
            this.requestBox.Multiline = true;
            this.requestBox.ReadOnly = true;
            this.requestBox.ScrollBars = ScrollBars.Vertical;
            this.resultLabel.Name = "resultLabel";
            this.resultLabel.Bounds = new Rectangle(10, top + 276, 540, 40);
            this.ClientSize = new Size(560, top + 326);

            this.Controls.Add(this.statusList);
            this.Controls.Add(new Label { Text = "Licence ID:", Bounds = new Rectangle(10, top + 103, 95, 20) });
            this.Controls.Add(this.licenseIdBox);
            this.Controls.Add(new Label { Text = "Password:", Bounds = new Rectangle(10, top + 129, 95, 20) });
            this.Controls.Add(this.passwordBox);
            this.AddButton("activateButton", "Activate online", new Rectangle(10, top + 156, 130, 25), this.OnActivate);
            this.AddButton("saveRequestButton", "Save manual request", new Rectangle(150, top + 156, 140, 25), this.OnSaveRequest);
            this.AddButton("continueRequestButton", "Go on with request", new Rectangle(300, top + 156, 140, 25), this.OnContinueRequest);
            this.Controls.Add(this.requestBox);
            this.Controls.Add(this.resultLabel);
            this.CancelButton = this.AddButton("closeButton", "Close", new Rectangle(470, top + 156, 80, 25), (sender, e) => this.Close());
            this.ShowStatus();
        }

        private Button AddButton(string name, string text, Rectangle bounds, EventHandler onClick)
        {
            Button button = new Button { Name = name, Text = text, Bounds = bounds };
            button.Click += onClick;
            this.Controls.Add(button);
            return button;
        }

        private void ShowStatus()
        {
            this.statusList.Items.Clear();
            foreach (LicenseStatusEntry entry in this.gui.LicenseStatusEntries)
            {
                this.statusList.Items.Add(entry.ToString());
            }
        }

        private void ShowOutcome(LicenseManagementActionCompleteEventArgs outcome)
        {
            this.resultLabel.Text = outcome.ProcessedSuccessfully && outcome.PostProcessingSuccessful ?
                outcome.ActionType + " done." :
                outcome.ActionType + " failed: " + outcome.LastError.ErrorNumber + " " + outcome.LastError;
            this.ShowStatus();
        }

        private void OnActivate(object sender, EventArgs e)
        {
            int licenseId;
            int.TryParse(this.licenseIdBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out licenseId);
            this.ShowOutcome(this.gui.Activate(licenseId, this.passwordBox.Text));
        }

        private void OnSaveRequest(object sender, EventArgs e)
        {
            int licenseId;
            int.TryParse(this.licenseIdBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out licenseId);
            this.requestBox.Text = this.gui.SaveManualRequest(licenseId, this.passwordBox.Text);
            this.resultLabel.Text = "Manual request saved.";
        }

        private void OnContinueRequest(object sender, EventArgs e)
        {
            LicenseManagementActionCompleteEventArgs outcome;
            this.requestBox.Text = this.gui.ContinueManualRequest(out outcome) ?? string.Empty;
            if (outcome == null)
            {
                this.resultLabel.Text = "No saved manual request.";
            }
            else
            {
                this.ShowOutcome(outcome);
            }
        }
    }
}
