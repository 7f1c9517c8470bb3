/*
 * Checks three pieces of the LAN interface without a board: FormIP's address check, ModelInfo's
 * display name from the Resource1 strings, and the dialog result that lan's private OnLanEvent
 * sets for an error and for a time-out.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using GarnoTor.Device.Properties;
using SyvaTo.Manager.User.FormProgress;
using SyvaTo.Manager.User.Lan;
using Xunit;

namespace GarnoTor.Tests
{
    public class LanTests
    {
        [Fact]
        public void FormIP_RefusesTextThatIsNoAddress()
        {
            using (FormIP form = new FormIP())
            {
                // The OK button follows the text: it is enabled, and ip is set, only while the
                // text parses as an address.
                TextBox text = (TextBox)form.Controls.Find("textBoxIP", true)[0];
                Button ok = (Button)form.Controls.Find("buttonOK", true)[0];
                text.Text = "no address";
                Assert.False(ok.Enabled);
                Assert.Null(form.ip);
                text.Text = "127.0.0.1";
                Assert.True(ok.Enabled);
                Assert.Equal("127.0.0.1", form.ip.ToString());
            }
        }

        [Fact]
        public void ModelInfo_ShowsTheModelsName_OrUnknownDevice()
        {
            // Reads the resource set ModelInfo uses, so the expected names come from there.
            // NotNull keeps a missing key from making both sides of the comparison null.
            ResourceManager strings = new ResourceManager("SyvaTo.Manager.User.Resource1", typeof(ModelInfo).Assembly);
            string agent = strings.GetString("SwiftAgent");
            string unknown = strings.GetString("UnknownDevice");
            Assert.NotNull(agent);
            Assert.NotNull(unknown);
            Assert.Equal(agent, new ModelInfo { nModelCode = (byte)EModels.SwiftAgent }.ToString());
            // A code that EModels does not name.
            Assert.Equal(unknown, new ModelInfo { nModelCode = 200 }.ToString());
        }

        /// <summary>
        /// The handler's final results: an error closes with Abort (the caller's error message),
        /// a time-out with Cancel after the time-out message, which the timer here dismisses.
        /// </summary>
        [Fact]
        public void Lan_ErrorGivesAbort_TimeOutGivesCancel()
        {
            // OnLanEvent is private, so it is called by reflection with a result and a null second
            // argument.
            MethodInfo onLanEvent = typeof(lan).GetMethod("OnLanEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            using (lan dialog = new lan("127.0.0.1", lan.EExchangeFunction.read))
            using (Timer closeMessage = new Timer { Interval = 200 })
            {
                onLanEvent.Invoke(dialog, new object[] { LanHandler.enmLanResult.PassError, null });
                Assert.Equal(DialogResult.Abort, dialog.DialogResult);

                // The time-out shows a message box that blocks Invoke. This timer closes the
                // topmost form after 200 ms; it is started only after the error call so it cannot
                // act earlier.
                closeMessage.Tick += (s, e) => Application.OpenForms[Application.OpenForms.Count - 1].Close();
                closeMessage.Start();
                onLanEvent.Invoke(dialog, new object[] { LanHandler.enmLanResult.TimedOut, null });
                Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
            }
        }
    }
}
