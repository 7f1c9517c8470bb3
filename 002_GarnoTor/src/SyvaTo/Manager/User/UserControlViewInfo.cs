/*
 * Builds a read-only information page from a BaseDevice: four labelled text fields are filled from
 * its model info and programmed date, then every TextBox directly in Controls is made read-only.
 */
using System;
using System.Windows.Forms;

using GarnoTor.Device;

namespace SyvaTo.Manager.User
{
    /// <summary>
    /// Information page of a device: model, versions and the programmed date. Nothing on it is
    /// edited; ChildForm.SetProgTime writes the programmed date into TextBoxProgrDateTime.
    /// </summary>
    public class UserControlViewInfo : BaseViewUserControl
    {
        public TextBox TextBoxProgrDateTime;

        public UserControlViewInfo(BaseDevice theBaseDevice)
        {
            SuspendLayout();
            label1.Text = "Device information";
            AddTextField("textBoxModel", "Model", 0, null).Text = CItem.ToString(theBaseDevice.ModelInfo.Model);
            AddTextField("textBoxSoftVerNumber", "Software version", 1, null).Text = theBaseDevice.ModelInfo.SoftVerNumber;
            AddTextField("textBoxCodeplugVer", "Codeplug version", 2, null).Text = theBaseDevice.ModelInfo.CodeplugVer.ToString();
            TextBoxProgrDateTime = AddTextField("TextBoxProgrDateTime", "Programmed", 3, null);
            // DateTime.ToString() with no format follows the current culture, so the displayed
            // date depends on the machine's settings.
            TextBoxProgrDateTime.Text = theBaseDevice.ProgDateTimeInfo.ProgrDateTime.ToString();
            // Only direct children are visited, and only ones added before this loop, so fields
            // added later stay editable.
            foreach (Control c in Controls)
            {
                if (c is TextBox)
                    ((TextBox)c).ReadOnly = true;
            }
            Name = "UserControlViewInfo";
            // Pairs with SuspendLayout above so the new fields are laid out once, not once each.
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
