using com.softwarekey.Client.Gui;
using System;
using System.Windows.Forms;
using SylaRen.Common.SoftwareLicensing.Resources;
using com.softwarekey.Client.Licensing;

namespace SylaRen.Common.SoftwareLicensing
{
    partial class SoftwareLicense
    {
        /// <summary>
        /// Disposes the classes resources.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            bool isElevated = this.IsUserElevated();
            this.m_OkButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_LicenseManagerGUI = new com.softwarekey.Client.Gui.LicensingGui();
            this.m_LicenseManagerButton = new System.Windows.Forms.Button();
            this.m_LicenseStatusLabel = new System.Windows.Forms.Label();
            this.m_ProductPropertiesLabel = new System.Windows.Forms.Label();
            this.m_TSLicenseEndDateLabel = new System.Windows.Forms.Label();
            this.m_TSSoftwareVariantLabel = new System.Windows.Forms.Label();
            this.m_LicenseNumericalSerialNumberLabel = new System.Windows.Forms.Label();
            this.m_Product_PropertiesInfLabel = new System.Windows.Forms.Label();
            this.m_LicenseInfoLabel = new System.Windows.Forms.Label();
            this.m_LD_LicenseEndDateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_OkButton
            // 
            this.m_OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OkButton.Location = new System.Drawing.Point(270, 133);
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.Size = new System.Drawing.Size(125, 23);
            this.m_OkButton.TabIndex = 1;
            this.m_OkButton.Text = SoftwareLicensingResources.LicenseStatus[SylaRen.Common.SoftwareLicensing.Constants.BUTTON_UPDATE];
            this.m_OkButton.UseVisualStyleBackColor = true;
            this.m_OkButton.Enabled = isElevated;
            this.m_OkButton.Click += new System.EventHandler(this.license_Start);

            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(458, 133);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = SoftwareLicensingResources.LicenseStatus[SylaRen.Common.SoftwareLicensing.Constants.BUTTON_CLOSE];
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.OnCloseDialog);

            // m_LicenseManagerGUI
            // 
            this.m_LicenseManagerGUI.AllowManualTriggerCode = false;
            this.m_LicenseManagerGUI.ApplicationLicense = null;
            this.m_LicenseManagerGUI.InitialLicenseID = 0;
            this.m_LicenseManagerGUI.InitialPassword = "";
            this.m_LicenseManagerGUI.LicenseManagementActionsAllowed = 127;

            // 
            // m_LicenseManagerButton
            // 
            this.m_LicenseManagerButton.Location = new System.Drawing.Point(27, 133);
            this.m_LicenseManagerButton.Name = "m_LicenseManagerButton";
            this.m_LicenseManagerButton.Size = new System.Drawing.Size(179, 23);
            this.m_LicenseManagerButton.TabIndex = 4;
            this.m_LicenseManagerButton.Text = SoftwareLicensingResources.LicenseStatus[SylaRen.Common.SoftwareLicensing.Constants.BUTTON_LOADLICENSE];
            this.m_LicenseManagerButton.UseVisualStyleBackColor = true;
            this.m_LicenseManagerButton.Enabled = isElevated;
            this.m_LicenseManagerButton.Click += new System.EventHandler(this.OnLoadLicenseFile);
            // 
            // m_LicenseStatusLabel
            // 

            this.m_LicenseStatusLabel.AutoSize = true;
            this.m_LicenseStatusLabel.Font = new System.Drawing.Font("Arial Narrow", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LicenseStatusLabel.Location = new System.Drawing.Point(12, 60);
            this.m_LicenseStatusLabel.Name = "m_LicenseStatusLabel";
            this.m_LicenseStatusLabel.Size = new System.Drawing.Size(121, 17);
            this.m_LicenseStatusLabel.TabIndex = 7;
            this.m_LicenseStatusLabel.Text = SoftwareLicensingResources.LicenseStatus[SylaRen.Common.SoftwareLicensing.Constants.PACKAGE_TYPE];
            this.m_LicenseStatusLabel.Visible = false;
            // 
            // m_ProductPropertiesLabel
            //             

            this.m_ProductPropertiesLabel.AutoSize = true;
            this.m_ProductPropertiesLabel.Font = new System.Drawing.Font("Arial Narrow", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ProductPropertiesLabel.Location = new System.Drawing.Point(12, 7);
            this.m_ProductPropertiesLabel.Name = "m_ProductPropertiesLabel";
            this.m_ProductPropertiesLabel.Size = new System.Drawing.Size(64, 17);
            this.m_ProductPropertiesLabel.TabIndex = 5;
            this.m_ProductPropertiesLabel.Text = SoftwareLicensingResources.LicenseStatus[SylaRen.Common.SoftwareLicensing.Constants.PRODUCT_PROPERTIES];
            // 
            // m_TSLicenseEndDateLabel
            // 

            this.m_TSLicenseEndDateLabel.AutoSize = true;
            this.m_TSLicenseEndDateLabel.Font = new System.Drawing.Font("Arial Narrow", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TSLicenseEndDateLabel.Location = new System.Drawing.Point(12, 33);
            this.m_TSLicenseEndDateLabel.Name = "m_TSLicenseEndDateLabel";
            this.m_TSLicenseEndDateLabel.Size = new System.Drawing.Size(74, 17);
            this.m_TSLicenseEndDateLabel.TabIndex = 6;
            this.m_TSLicenseEndDateLabel.Text = SoftwareLicensingResources.LicenseStatus[SylaRen.Common.SoftwareLicensing.Constants.SOFTWARE_VARIANT];
            this.m_TSLicenseEndDateLabel.Visible = false;
            // 
            // m_TSSoftwareVariantLabel
            // 
            this.m_TSSoftwareVariantLabel.AutoSize = true;
            this.m_TSSoftwareVariantLabel.Location = new System.Drawing.Point(129, 35);
            this.m_TSSoftwareVariantLabel.Name = "m_TSSoftwareVariantLabel";
            this.m_TSSoftwareVariantLabel.Size = new System.Drawing.Size(133, 13);
            this.m_TSSoftwareVariantLabel.TabIndex = 8;
            this.m_TSSoftwareVariantLabel.Text = SoftwareLicensingResources.LicenseStatus[Constants.OPTION_NAME];
            this.m_TSSoftwareVariantLabel.Visible = false;

            // m_LicenseNumericalSerialNumberLabel
            // 
            this.m_LicenseNumericalSerialNumberLabel.AutoSize = true;
            this.m_LicenseNumericalSerialNumberLabel.Location = new System.Drawing.Point(129, 62);
            this.m_LicenseNumericalSerialNumberLabel.Name = "m_LicenseNumericalSerialNumberLabel";
            this.m_LicenseNumericalSerialNumberLabel.Size = new System.Drawing.Size(50, 13);
            this.m_LicenseNumericalSerialNumberLabel.TabIndex = 9;
            this.m_LicenseNumericalSerialNumberLabel.Text = SoftwareLicensingResources.LicenseStatus[Constants.PRODUCT_INFO];
            this.m_LicenseNumericalSerialNumberLabel.Visible = false;
            // 
            // m_Product_PropertiesInfLabel
            // 
            this.m_Product_PropertiesInfLabel.AutoSize = true;
            this.m_Product_PropertiesInfLabel.Location = new System.Drawing.Point(129, 75);
            this.m_Product_PropertiesInfLabel.Name = "m_Product_PropertiesInfLabel";
            this.m_Product_PropertiesInfLabel.Size = new System.Drawing.Size(50, 13);
            this.m_Product_PropertiesInfLabel.TabIndex = 10;
            this.m_Product_PropertiesInfLabel.Text = SoftwareLicensingResources.LicenseStatus[Constants.SERIAL_NUMBER];
            this.m_Product_PropertiesInfLabel.Visible = false;
            // 
            // m_LicenseInfoLabel
            // 
            this.m_LicenseInfoLabel.AutoSize = true;
            this.m_LicenseInfoLabel.Location = new System.Drawing.Point(129, 7);
            this.m_LicenseInfoLabel.Name = "m_LicenseInfoWarning";
            this.m_LicenseInfoLabel.Size = new System.Drawing.Size(50, 13);
            this.m_LicenseInfoLabel.TabIndex = 11;
            this.m_LicenseInfoLabel.Text = SoftwareLicensingResources.LicenseStatus[Constants.PRODUCT_PROPERTIES];
            // 
            // m_LD_LicenseEndDateLabel
            // 
            this.m_LD_LicenseEndDateLabel.AutoSize = true;
            this.m_LD_LicenseEndDateLabel.Font = new System.Drawing.Font("Arial Narrow", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LD_LicenseEndDateLabel.Location = new System.Drawing.Point(12, 97);
            this.m_LD_LicenseEndDateLabel.Name = "m_NotLicensedLabel";
            this.m_LD_LicenseEndDateLabel.Size = new System.Drawing.Size(44, 13);
            this.m_LD_LicenseEndDateLabel.TabIndex = 12;
            this.m_LD_LicenseEndDateLabel.Text = SoftwareLicensingResources.LicenseStatus[Constants.PROMPT_LICENSEWARNINGCAPTION];
            this.m_LD_LicenseEndDateLabel.Visible = false;
            // 
            // License
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(556, 158);
            this.Controls.Add(this.m_LD_LicenseEndDateLabel);
            this.Controls.Add(this.m_LicenseInfoLabel);
            this.Controls.Add(this.m_Product_PropertiesInfLabel);
            this.Controls.Add(this.m_LicenseNumericalSerialNumberLabel);
            this.Controls.Add(this.m_TSSoftwareVariantLabel);
            this.Controls.Add(this.m_TSLicenseEndDateLabel);
            this.Controls.Add(this.m_LicenseStatusLabel);
            this.Controls.Add(this.m_LicenseManagerButton);
            this.Controls.Add(this.m_ProductPropertiesLabel);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OkButton);
      
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "License";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = SoftwareLicensingResources.LicenseStatus[Constants.WINDOW_CAPTION];
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosed);
            this.Load += new System.EventHandler(this.OnLoadForm);
            this.Shown += new System.EventHandler(OnShown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Spawns a file selection dialog for a license file.
        /// </summary>
        private void OnLoadLicenseFile(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = SoftwareLicensingResources.LicenseStatus[Constants.LICENSE_FILE_FILTER];
                dialog.InitialDirectory = LicenseSettings.GetBaseDirectory();

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    LicenseSettings.SetDataFilePath(dialog.FileName);
                    this.InitializeLicensingObjectsInternal();
                }
            }
        }

        private System.Windows.Forms.Button m_OkButton;
        private System.Windows.Forms.Button m_CancelButton;
        private com.softwarekey.Client.Gui.LicensingGui m_LicenseManagerGUI;
        private System.Windows.Forms.Button m_LicenseManagerButton;
        private System.Windows.Forms.Label m_ProductPropertiesLabel;
        private System.Windows.Forms.Label m_TSLicenseEndDateLabel;
        private System.Windows.Forms.Label m_LicenseStatusLabel;
        private System.Windows.Forms.Label m_TSSoftwareVariantLabel;
        private System.Windows.Forms.Label m_LicenseNumericalSerialNumberLabel;
        private System.Windows.Forms.Label m_Product_PropertiesInfLabel;
        private System.Windows.Forms.Label m_LicenseInfoLabel;
        private System.Windows.Forms.Label m_LD_LicenseEndDateLabel;
    }
}
