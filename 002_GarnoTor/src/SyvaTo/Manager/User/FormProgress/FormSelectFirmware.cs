namespace SyvaTo.Manager.User.FormProgress
{
    /// <summary>
    /// The list of firmware images: each row's first cell names one and holds it in its Tag.
    /// </summary>
    public class FormSelectFirmware : FormDevices
    {
        public FormSelectFirmware()
        {
            this.Name = "FormSelectFirmware";
            this.Text = Resource1.strUpdate;
        }
    }
}
