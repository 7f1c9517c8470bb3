/*
 * Drives the Windows Forms user interface in-process: it builds the MDI main window and device
 * child forms, then checks their menus, settings pages, validation and saved config. Helpers walk
 * the control tree to find controls by type and name, and match menu items by text with mnemonic
 * ampersands removed. Calls that block in a modal dialog are wrapped so that a 200 ms timer,
 * started before the call and stopped after it, closes or fills in the dialogs. The options test
 * changes the shared config and writes the old values back at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using GarnoTor.Device;
using GarnoTor.Device.Properties;
using SyvaTo.Manager.User;
using SyvaTo.Manager.User.FormProgress;
using Xunit;

namespace GarnoTor.Tests
{
    // Windows run under Xvfb (build.sh runs the suite with xvfb-run).
    public class UiTests
    {
        /// <summary>
        /// Walks depth-first in pre-order, yielding each control before its descendants; the root
        /// itself is never yielded.
        /// </summary>
        static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control cc in All(c))
                    yield return cc;
            }
        }

        static T Find<T>(Control root, string name = null) where T : Control
        {
            // Returns the first match in pre-order; a null name matches any control of type T, and
            // First throws if nothing matches, which fails the test.
            return All(root).OfType<T>().First(c => name == null || c.Name == name);
        }

        internal static ToolStripItem Item(ToolStripItemCollection items, string text)
        {
            // Ampersands are removed so a mnemonic caption such as "&File" matches "File"; First
            // throws when no item has that text.
            return items.Cast<ToolStripItem>().First(i => i.Text.Replace("&", "") == text);
        }

        // Runs show (which opens a modal window) and closes each modal window it opens, returning their type names.
        internal static List<string> CloseModals(Action show)
        {
            var seen = new List<string>();
            // This is the Windows Forms timer, whose ticks are sent by the message loop, including
            // the nested loop a modal ShowDialog runs, so it fires while show() is still blocked.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The modal forms are copied to a list before any is closed, because closing one
                // changes Application.OpenForms; a dialog opened by another dialog is caught on a
                // later tick.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    seen.Add(f.GetType().Name);
                    f.Close();
                }
            };
            timer.Start();
            show();
            timer.Stop();
            return seen;
        }

        [Fact]
        public void MainWindowOpensWithMenusToolbarStatusBarAndConfigFile()
        {
            using (var main = new MDIParent1())
            {
                var items = main.MainMenuStrip.Items.Cast<ToolStripItem>().ToList();
                // Top-level menu captions must appear in exactly this order.
                Assert.Equal(new[] { "File", "Device", "View", "Options", "Windows", "Help" },
                    items.OfType<ToolStripMenuItem>().Select(i => i.Text.Replace("&", "")));
                // The connection-path combo box on the menu bar lists LAN, USB and NRF in that
                // order.
                Assert.Equal(new object[] { CConfig.EPath.LAN, CConfig.EPath.USB, CConfig.EPath.NRF },
                    items.OfType<ToolStripComboBox>().Single().Items.Cast<object>());
                // The toolbar is told apart as the ToolStrip that is neither the menu strip nor
                // the status strip, and it must hold seven items.
                Assert.Contains(main.Controls.OfType<ToolStrip>(), s => !(s is MenuStrip) && !(s is StatusStrip) && s.Items.Count == 7);
                Assert.Single(main.Controls.OfType<StatusStrip>());
                // Constructing the main window is enough to create the config file in the parent
                // folder of the local user app-data path.
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(Application.LocalUserAppDataPath), "SwiftFirmwareLoader.config")));
                // With no child window the items that act on one start disabled.
                var file = (ToolStripMenuItem)Item(main.MainMenuStrip.Items, "File");
                Assert.False(Item(file.DropDownItems, "Save As...").Enabled || Item(main.MainMenuStrip.Items, "Windows").Enabled);
            }
        }

        /// <summary>
        /// Each row gives the device class, its model and the names of the pages below the info
        /// page, joined by spaces; an empty string means the tree has only the info page.
        /// </summary>
        [Theory]
        [InlineData(typeof(CSwiftAnalogAgentV5), EModels.SwiftAnalogAgent, "Network Channels Audio RS232 Pins")]
        [InlineData(typeof(CSwiftAnalogAgentV2), EModels.SwiftAnalogAgent, "Network Channels Audio RS232")]
        [InlineData(typeof(CSwiftAgentV2), EModels.SwiftAgent, "NRF Network RS232")]
        [InlineData(typeof(CSwiftRetranslator), EModels.SwiftRetranslator, "NRF")]
        [InlineData(typeof(CSwift6), EModels.Swift6, "")]
        public void ChildFormShowsTheInfoPageAndThePagesOfItsModel(Type type, EModels model, string pages)
        {
            using (var child = new ChildForm(DeviceTests.Make(type, model, 1), null))
            {
                // The first root node of the tree is named after the model and carries the info
                // page in its Tag.
                TreeNode root = Find<TreeView>(child).Nodes[0];
                Assert.Equal(model.ToString(), root.Text);
                Assert.Equal(pages, string.Join(" ", root.Nodes.Cast<TreeNode>().Select(n => n.Text)));
                Assert.IsType<UserControlViewInfo>(root.Tag);
            }
        }

        [Fact]
        public void ProgrammedDateIsSetOnTheDeviceAndShownOnTheInfoPage()
        {
            var device = DeviceTests.Make(typeof(CSwiftAnalogAgentV3), EModels.SwiftAnalogAgent, 1);
            using (var child = new ChildForm(device, null))
            {
                var info = Find<UserControlViewInfo>(child);
                // Both sides use DateTime.ToString with the current culture, so the text compares
                // equal to the device's value.
                Assert.Equal(device.ProgDateTimeInfo.ProgrDateTime.ToString(), info.TextBoxProgrDateTime.Text);
                var when = new DateTime(2024, 1, 2, 3, 4, 5);
                // SetProgTime must report success and update both the device and the text box
                // shown on the info page.
                Assert.True(child.SetProgTime(when));
                Assert.Equal(when, device.ProgDateTimeInfo.ProgrDateTime);
                Assert.Equal(when.ToString(), info.TextBoxProgrDateTime.Text);
            }
        }

        [Theory]
        [InlineData("10.1.2.300")]
        [InlineData("::1")]
        public void NetworkPageRefusesAnAddressThatIsNoIPv4AndWritesNothing(string bad)
        {
            var net = new CNetConfig { IpAddress = IPAddress.Parse("10.1.2.3"), IpMask = IPAddress.Parse("255.0.0.0"), GateWay = IPAddress.Parse("10.0.0.1") };
            using (var page = new UserControlNetConfig(net))
            {
                Find<TextBox>(page, "textBoxNetName").Text = "renamed";
                Find<TextBox>(page, "textBoxGateWay").Text = bad;
                // Only the gateway is bad, yet the name stays unwritten: the page checks every
                // field before storing any of them.
                Assert.False(page.UpdateData());
                Assert.Equal("", net.NetName);
                Find<TextBox>(page, "textBoxGateWay").Text = "10.9.8.7";
                // Once the gateway is valid, the update stores both the gateway and the name typed
                // earlier.
                Assert.True(page.UpdateData());
                Assert.Equal(IPAddress.Parse("10.9.8.7"), net.GateWay);
                Assert.Equal("renamed", net.NetName);
            }
        }

        [Fact]
        public void AudioPageRefusesAVolumeThatIsNoNumber()
        {
            var audio = new CAudioSetting { ADCVolume = 3 };
            using (var page = new UserControlAudioSettings(audio))
            {
                Find<TextBox>(page, "textBoxADCVolume").Text = "loud";
                // Non-numeric text is refused; "7" is then accepted and stored as the number 7.
                Assert.False(page.UpdateData());
                Find<TextBox>(page, "textBoxADCVolume").Text = "7";
                Assert.True(page.UpdateData());
                Assert.Equal(7, audio.ADCVolume);
            }
        }

        [Fact]
        public void ChildFormBringsForwardThePageThatRefusesAndTellsTheUser()
        {
            using (var child = new ChildForm(DeviceTests.Make(typeof(CSwiftAgent), EModels.SwiftAgent, 1), null))
            {
                var net = Find<UserControlNetConfig>(child);
                Find<TextBox>(net, "textBoxIpAddress").Text = "not an address";
                bool result = true;
                // The refusal shows at least one modal message, which CloseModals closes so
                // UpdateData can return false.
                Assert.NotEmpty(CloseModals(() => result = child.UpdateData()));
                Assert.False(result);
                // The refusing page must be brought to the front, which puts it first in its
                // parent's control collection.
                Assert.Same(net, net.Parent.Controls[0]);
            }
        }

        [Fact]
        public void OptionsAreKeptInTheConfig()
        {
            // These values are saved here and written back after the main window is disposed.
            CConfig config = CConfig.GetConfig();
            string ip = config.strNRFIP, pass = config.strLanPass;
            CConfig.EPath path = config.m_Path;
            bool select = config.m_fSelectFirmwareEnabled;
            using (var main = new MDIParent1())
            {
                var options = (ToolStripMenuItem)Item(main.MainMenuStrip.Items, "Options");
                var ipBox = ((ToolStripMenuItem)Item(options.DropDownItems, "NRF IP")).DropDownItems[0];
                ipBox.Text = "127.0.0.1";
                // Text typed into the menu box is written to the config at once.
                Assert.Equal("127.0.0.1", config.strNRFIP);
                ipBox.Text = "127.0.0.";
                // An incomplete address is stored as an empty string rather than kept as typed.
                Assert.Equal("", config.strNRFIP);
                ((ToolStripMenuItem)Item(options.DropDownItems, "LAN password")).DropDownItems[0].Text = "pw";
                Assert.Equal("pw", config.strLanPass);
                Item(options.DropDownItems, "Enable firmware selection").PerformClick();
                Assert.Equal(!select, config.m_fSelectFirmwareEnabled);
                // Picks a path different from the current one, so the change can be seen in the
                // config.
                main.MainMenuStrip.Items.OfType<ToolStripComboBox>().Single().SelectedItem = path == CConfig.EPath.NRF ? CConfig.EPath.USB : CConfig.EPath.NRF;
                Assert.NotEqual(path, config.m_Path);
                // The new password is already saved to the config file on disk as an XML element.
                Assert.Contains("<strLanPass>pw</strLanPass>", File.ReadAllText(Path.Combine(Path.GetDirectoryName(Application.LocalUserAppDataPath), "SwiftFirmwareLoader.config")));
            }
            config.strNRFIP = ip; config.strLanPass = pass; config.m_Path = path; config.m_fSelectFirmwareEnabled = select;
            // Writes the restored values back to disk.
            CConfig.SetConfig();
        }

        [Fact]
        public void ViewHidesBarsWindowsClosesAllAndHelpShowsAbout()
        {
            using (var main = new MDIParent1())
            {
                // The main window is shown so a child form can be attached to it and shown as an
                // MDI child.
                main.Show();
                var child = new ChildForm(DeviceTests.Make(typeof(CSwift6), EModels.Swift6, 1), null);
                child.MdiParent = main;
                child.Show();
                var menu = main.MainMenuStrip.Items;
                var view = (ToolStripMenuItem)Item(menu, "View");
                Item(view.DropDownItems, "Toolbar").PerformClick();
                Item(view.DropDownItems, "Status bar").PerformClick();
                // Clicking the View items hides the toolbar and the status strip.
                Assert.False(main.Controls.OfType<ToolStrip>().Single(s => !(s is MenuStrip) && !(s is StatusStrip)).Visible);
                Assert.False(main.Controls.OfType<StatusStrip>().Single().Visible);
                Item(((ToolStripMenuItem)Item(menu, "Windows")).DropDownItems, "Close all").PerformClick();
                Assert.Empty(main.MdiChildren);
                // Mono leaves Save As enabled after the last child closes; it must do nothing then.
                Item(((ToolStripMenuItem)Item(menu, "File")).DropDownItems, "Save As...").PerformClick();
                var help = (ToolStripMenuItem)Item(menu, "Help");
                // About must open exactly one modal form, of type AboutBox.
                Assert.Equal(new[] { "AboutBox" }, CloseModals(() => Item(help.DropDownItems, "About...").PerformClick()));
                main.Close();
            }
        }

        // Save and Save As (its file typed in the dialog, the overwrite confirmed) onto a longer file.
        [Fact]
        public void SaveOntoALongerKnownFileLeavesOnlyTheCodeplug()
        {
            string path = Path.GetTempFileName();
            // The file is filled with 4096 zero bytes so that saving must also cut it down: the
            // comparison covers the whole file.
            File.WriteAllBytes(path, new byte[4096]);
            using (var main = new MDIParent1())
            using (var timer = new Timer { Interval = 200 })
            {
                main.Show();
                BaseDevice device = DeviceTests.Make(typeof(CSwift6), EModels.Swift6, 1);
                // The child is given the file path, so Save writes straight to it without a
                // dialog.
                new ChildForm(device, path) { MdiParent = main }.Show();
                var file = ((ToolStripMenuItem)Item(main.MainMenuStrip.Items, "File")).DropDownItems;
                Item(file, "Save").PerformClick();
                Assert.Equal(DeviceTests.Render(device), File.ReadAllBytes(path));

                // The file is padded again before Save As is tried on it.
                File.WriteAllBytes(path, new byte[4096]);
                timer.Tick += (s, e) =>
                {
                    // The last modal form is the topmost one: first the Save As dialog, then the
                    // overwrite question it raises.
                    Form f = Application.OpenForms.Cast<Form>().LastOrDefault(m => m.Modal);
                    if (f == null)
                        return;
                    // The file name is typed into the dialog's combo box before its Save button is
                    // clicked.
                    if (f.Text == "Save As")
                        Find<ComboBox>(f).Text = path;
                    // Clicked after the tick, which the overwrite question would otherwise hold up.
                    f.BeginInvoke(new Action(All(f).OfType<Button>().First(b => b.Text == "Save" || b.Text == "OK").PerformClick));
                };
                timer.Start();
                Item(file, "Save As...").PerformClick();
                timer.Stop();
                Assert.Equal(DeviceTests.Render(device), File.ReadAllBytes(path));
                main.Close();
            }
            // The temporary file is deleted after the forms are disposed.
            File.Delete(path);
        }

        // A LAN write to a searched device that does not go through (its window closed) puts the programmed time back.
        [Fact]
        public void LanWriteAfterASearch_PutsTheTimeBackWhenItFails()
        {
            using (var main = new MDIParent1())
            using (var timer = new Timer { Interval = 200 })
            {
                main.Show();
                BaseDevice device = DeviceTests.Make(typeof(CSwiftAgent), EModels.SwiftAgent, 1);
                var child = new ChildForm(device, null) { MdiParent = main };
                child.Show();
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        if (f is FormSearchDevice)
                        {
                            // The private RecvUpdate is called through reflection to act as a
                            // reply from a SwiftAgent device at the loopback address.
                            typeof(FormSearchDevice).GetMethod("RecvUpdate", BindingFlags.Instance | BindingFlags.NonPublic)
                                .Invoke(f, new object[] { new ModelInfo { strIpAddress = "127.0.0.1", nModelCode = (byte)EModels.SwiftAgent } });
                            DataGridView grid = Find<DataGridView>(f);
                            // Selecting a cell in the first row chooses that device when the
                            // dialog closes.
                            grid.CurrentCell = grid.Rows[0].Cells[1];
                            // Setting DialogResult ends the dialog's modal loop with OK; every
                            // other modal form is closed, which makes the write fail.
                            f.DialogResult = DialogResult.OK;
                        }
                        else
                            f.Close();
                    }
                };
                timer.Start();
                Item(((ToolStripMenuItem)Item(main.MainMenuStrip.Items, "Device")).DropDownItems, "Write").PerformClick();
                timer.Stop();
                // After the failed write, the device's programmed time is back at
                // DeviceTests.Programmed.
                Assert.Equal(DeviceTests.Programmed, device.ProgDateTimeInfo.ProgrDateTime);
                main.Close();
            }
        }

        [Fact]
        public void EveryListedEnumValueHasItsOwnText()
        {
            // CItem gives NoParity the display text "None".
            Assert.Equal("None", new CItem(CRS232Setting.ERS232ParityType.NoParity).ToString());
            foreach (Type t in new[] { typeof(ENrfTxPower), typeof(ENrfAirDataRate), typeof(ENrfALnaGain),
                typeof(CPinsSettings.ECsqDetectPin), typeof(CPinsSettings.ECsqDetectPinV1), typeof(CPinsSettings.EPttPin),
                typeof(CPinsSettings.ECsqDetectDelay), typeof(CRS232Setting.ERS232BaudRate), typeof(CRS232Setting.ERS232CharacterLength),
                typeof(CRS232Setting.ERS232ParityType), typeof(CRS232Setting.ERS232NumberOfStopBits),
                typeof(CRS232Setting.ERS232TimeGuard), typeof(CRS232Setting.ERS232UsartMode) })
            {
                // Every value of each listed enum must get a non-null text through CItem.ToString,
                // and no two values of one enum may share a text.
                var texts = Enum.GetValues(t).Cast<object>().Select(CItem.ToString).ToList();
                Assert.DoesNotContain(null, texts);
                Assert.Equal(texts.Count, texts.Distinct().Count());
            }
        }
    }
}
