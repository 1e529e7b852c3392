/*
 * Stand-in for the licensing SDK's licensing GUI component (com.softwarekey.Client.Gui); only the
 * members that the project calls. ShowDialog opens a plain modal window (LicensingGuiWindow) with
 * the status entries that the application put into LicenseStatusEntries, a licence ID and password,
 * and the actions that raise the events the application handles. The licence server is the
 * refusing stand-in, so online activation is reported as refused; a manual request is handed to the
 * application to save and asked back from it to go on, and since the response can't be opened
 * without the author key, that error is reported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using com.softwarekey.Client.Licensing;
using com.softwarekey.Client.WebService.XmlLicenseFileService;

namespace com.softwarekey.Client.Gui
{
    public enum LicensingGuiDialog
    {
        Default,
        Startup,
    }

    public enum LicenseStatusIcon
    {
        Ok,
        Warning,
        Error,
    }

    public enum LicenseManagementActionTypes
    {
        LicenseFileActivation,
        LicenseFileManualActivation,
        LicenseFileUpgrade,
        LicenseFileManualUpgrade,
        LicenseFileDeactivation,
        LicenseFileManualDeactivation,
        LicenseFileAutomatedTransfer,
    }

    /// <summary>
    /// One line of licence status that the GUI shows.
    /// </summary>
    public class LicenseStatusEntry
    {
        public LicenseStatusEntry(LicenseStatusIcon icon, string title, string description)
        {
            this.Icon = icon;
            this.Title = title;
            this.Description = description;
        }

        public LicenseStatusIcon Icon { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public override string ToString()
        {
            return this.Icon + " - " + this.Title + ": " + this.Description;
        }
    }

    public class LicenseManagementActionCompleteEventArgs : EventArgs
    {
        internal LicenseManagementActionCompleteEventArgs(LicenseManagementActionTypes actionType, int licenseId, string password, LicenseError lastError)
        {
            this.ActionType = actionType;
            this.LicenseID = licenseId;
            this.Password = password;
            this.LastError = lastError;
            this.ProcessedSuccessfully = lastError.ErrorNumber == 0;
            this.PostProcessingSuccessful = true;
        }

        public LicenseManagementActionTypes ActionType { get; private set; }

        public int LicenseID { get; private set; }

        public string Password { get; private set; }

        /// <summary>
        /// Gets the trigger code that a manual trigger code entry gave (none here).
        /// </summary>
        public int TriggerCodeNumber { get; private set; }

        public int TriggerCodeEventData { get; private set; }

        /// <summary>
        /// Gets the licence content that the server sent back (none: the server refuses).
        /// </summary>
        public string NewLicenseContent { get; private set; }

        public bool ProcessedSuccessfully { get; private set; }

        public bool PostProcessingSuccessful { get; set; }

        public LicenseError LastError { get; set; }
    }

    public class ManualActionSaveRequestedEventArgs : EventArgs
    {
        internal ManualActionSaveRequestedEventArgs(string contents)
        {
            this.Contents = contents;
        }

        public string Contents { get; private set; }
    }

    public class ManualActionLoadRequestedEventArgs : EventArgs
    {
        public string Contents { get; set; }
    }

    public class LicensingGui : System.ComponentModel.Component
    {
        public LicensingGui()
        {
            this.LicenseStatusEntries = new List<LicenseStatusEntry>();
        }

        public event EventHandler<LicenseManagementActionCompleteEventArgs> LicenseManagementActionComplete;

        public event EventHandler<ManualActionLoadRequestedEventArgs> ManualActionLoadRequested;

        public event EventHandler<ManualActionSaveRequestedEventArgs> ManualActionSaveRequested;

        public License ApplicationLicense { get; set; }

        public List<LicenseStatusEntry> LicenseStatusEntries { get; private set; }

        public int InitialLicenseID { get; set; }

        public string InitialPassword { get; set; }

        public int LicenseManagementActionsAllowed { get; set; }

        public bool AllowManualTriggerCode { get; set; }

        public int TriggerCodeSeed { get; set; }

        public int RegKey2Seed { get; set; }

        public Bitmap SplashImage { get; set; }

        public Icon ManagementDialogCustomIcon { get; set; }

        public Uri InternetAutoDetectionUri { get; set; }

        public Uri XmlActivationServiceUri { get; set; }

        public Uri XmlLicenseFileServiceUri { get; set; }

        public Uri XmlLicenseServiceUri { get; set; }

        public Uri XmlNetworkFloatingServiceUri { get; set; }

        public Uri ManualRequestUri { get; set; }

        public XmlLicenseFileService CreateNewXmlLicenseFileServiceObject()
        {
            return new XmlLicenseFileService(this.XmlLicenseFileServiceUri);
        }

        public DialogResult ShowDialog(LicensingGuiDialog dialog)
        {
            return this.ShowDialog(dialog, null, FormStartPosition.CenterScreen);
        }

        public DialogResult ShowDialog(LicensingGuiDialog dialog, IWin32Window owner, FormStartPosition startPosition)
        {
            using (LicensingGuiWindow window = new LicensingGuiWindow(this, dialog))
            {
                window.StartPosition = startPosition;
                return window.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Activates online: the licence server refuses, and the outcome goes to the application.
        /// </summary>
        internal LicenseManagementActionCompleteEventArgs Activate(int licenseId, string password)
        {
            using (XmlLicenseFileService activationService = new XmlLicenseFileService(this.XmlActivationServiceUri))
            {
                return this.Complete(LicenseManagementActionTypes.LicenseFileActivation, licenseId, password, activationService.Request());
            }
        }

        /// <summary>
        /// Builds a manual activation request from the inputs and hands it to the application to save.
        /// </summary>
        internal string SaveManualRequest(int licenseId, string password)
        {
            string contents = new XElement(
                "ManualActivationRequest",
                new XElement("LicenseID", licenseId),
                new XElement("Password", password),
                new XElement("InstallationID", this.ApplicationLicense == null ? string.Empty : this.ApplicationLicense.InstallationID),
                new XElement("TriggerCodeSeed", this.TriggerCodeSeed),
                new XElement("RegKey2Seed", this.RegKey2Seed)).ToString();
            EventHandler<ManualActionSaveRequestedEventArgs> handler = this.ManualActionSaveRequested;
            if (handler != null)
            {
                handler(this, new ManualActionSaveRequestedEventArgs(contents));
            }

            return contents;
        }

        /// <summary>
        /// Goes on with a saved manual request: asks the application for it, then opens the
        /// response, which needs the author key. Returns the request, or null when none was saved.
        /// </summary>
        internal string ContinueManualRequest(out LicenseManagementActionCompleteEventArgs outcome)
        {
            ManualActionLoadRequestedEventArgs request = new ManualActionLoadRequestedEventArgs();
            EventHandler<ManualActionLoadRequestedEventArgs> handler = this.ManualActionLoadRequested;
            if (handler != null)
            {
                handler(this, request);
            }

            outcome = null;
            if (string.IsNullOrEmpty(request.Contents))
            {
                return null;
            }

            XElement saved = XElement.Parse(request.Contents);
            AuthorKey authorKey = this.ApplicationLicense == null ? new AuthorKey() : this.ApplicationLicense.AuthorKey;
            outcome = this.Complete(LicenseManagementActionTypes.LicenseFileManualActivation, (int)saved.Element("LicenseID"), (string)saved.Element("Password"), authorKey.LastError);
            return request.Contents;
        }

        private LicenseManagementActionCompleteEventArgs Complete(LicenseManagementActionTypes actionType, int licenseId, string password, LicenseError error)
        {
            LicenseManagementActionCompleteEventArgs args = new LicenseManagementActionCompleteEventArgs(actionType, licenseId, password, error);
            EventHandler<LicenseManagementActionCompleteEventArgs> handler = this.LicenseManagementActionComplete;
            if (handler != null)
            {
                handler(this, args);
            }

            return args;
        }
    }
}
