/*
 * Main MDI window of a device configuration tool: it opens and saves device parameter files, and
 * it reads, writes or updates firmware on devices over one of three paths (LAN, USB, NRF). The
 * path is chosen in a combo box and kept in the shared CConfig object. Each menu or toolbar action
 * looks at that path, or at the model of the active ChildForm's device, and hands off to a
 * path-specific method. That method opens a modal search, transfer or progress dialog and, on
 * success, creates a ChildForm holding the device data. The USB paths find their target by probing
 * TCP port 8002 on every IPv4 gateway, while LAN and NRF use a stored address or a search dialog.
 * Settings edited here are written through CConfig.SetConfig as soon as they change, except the
 * language, which is saved on closing and applied at the next start.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Net.NetworkInformation;
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using System.Xml.Serialization;
using SyvaTo.Manager.User.Usb;
using SyvaTo.Manager.User.FormProgress;
using SyvaTo.Manager.User.Lan;
using SyvaTo.Manager.firmware;
using GarnoTor.Device;
using GarnoTor.Device.Properties;


namespace SyvaTo.Manager.User
{
    public partial class MDIParent1 : Form
    {
        /// <summary>
        /// Culture name chosen in the Language menu; it starts as the stored culture and is written
        /// to the config only by MDIParent1_FormClosing.
        /// </summary>
        private string strSelectedLanguage;

        /// <summary>
        /// Collects the addresses of gateways that accept a TCP connection. ConnectCompleted runs
        /// on thread-pool threads while the caller waits, so every access to listIP, from the
        /// callbacks and from the caller, locks on the list itself.
        /// </summary>
        private sealed class GatewayProbe
        {
            /// <summary>
            /// Must be assigned before any connect is started, since the callback adds to it and
            /// locks on it; GetFirstDeviceByGatewayProbe sets a new empty list for each probe.
            /// </summary>
            public List<String> listIP;
            public void ConnectCompleted(IAsyncResult ar)
            {
                // This runs on a thread-pool thread when the connect completes or fails. Only a
                // connect that EndConnect accepts records the gateway address passed in the state
                // object, not a value read from the socket; the probe socket is then closed.
                Tuple<Socket, IPAddress> state = (Tuple<Socket, IPAddress>)ar.AsyncState;
                try
                {
                    state.Item1.EndConnect(ar);
                    lock (listIP)
                    {
                        listIP.Add(state.Item2.ToString());
                    }
                }
                catch (SocketException)
                {
                }
                finally
                {
                    // Closing in finally releases the probe socket on success and on failure
                    // alike; no data is exchanged, only the fact that the connect succeeded
                    // counts.
                    state.Item1.Close();
                }
            }
        }

        /// <summary>
        /// Fills the menus from the stored config once the designer layout exists: path choices,
        /// NRF address, LAN password, the language list and the firmware-selection flag.
        /// </summary>
        public MDIParent1()
        {
            strSelectedLanguage = CConfig.GetConfig().strCultureInfo;
            // Must come before InitializeComponent: the ApplyResources calls there load strings
            // for the current UI culture, so the window comes up in the saved language. A changed
            // language therefore shows only after a restart.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(strSelectedLanguage);
            InitializeComponent();

            // Every EPath value becomes an item, boxed as the enum itself, so
            // comboBoxPath_SelectedIndexChanged can cast SelectedItem straight back to
            // CConfig.EPath.
            foreach (CConfig.EPath Path in Enum.GetValues(typeof(CConfig.EPath)))
            {
                comboBoxPath.Items.Add(Path);
            }
            // In this drop-down-list box, setting Text picks the item whose text equals the stored
            // path's name. That selection reaches comboBoxPath_SelectedIndexChanged, which finds
            // it equal to the config and writes nothing.
            comboBoxPath.Text = CConfig.GetConfig().m_Path.ToString();

            //загрузить NRF IP в текстовое поле
            toolStripTextBoxIP.Text = CConfig.GetConfig().strNRFIP;

            //и загрузить LAN Password
            toolStripTextBoxLanPass.Text = CConfig.GetConfig().strLanPass;

            // Each subfolder of the program folder whose name is a valid culture name becomes a
            // language item. The item text is the culture's display name, and the Tag is its name,
            // which SelectLanguage stores.
            foreach (string dir in Directory.GetDirectories( System.IO.Path.GetDirectoryName( Application.ExecutablePath ) ) ) 
            {
                CultureInfo l_ci = null;
                try
                {
                    // GetCultureInfo throws for a folder name that is no culture; the empty catch
                    // leaves l_ci null, so that folder is skipped.
                    l_ci = CultureInfo.GetCultureInfo( System.IO.Path.GetFileName(dir) );
                }
                catch
                {

                }
	            if(l_ci!=null)
                {
                    ToolStripMenuItem l_tsmi = new ToolStripMenuItem(l_ci.DisplayName);
                    l_tsmi.Tag = l_ci.Name;
                    languageToolStripMenuItem.DropDownItems.Add(l_tsmi);
                    // Only the first two characters are compared, so the language part decides:
                    // with a stored culture of de-DE, a folder named de is checked. Several items
                    // can end up checked if several folders share those two letters.
                    if (string.Compare(l_ci.Name, 0, strSelectedLanguage, 0, 2) == 0)
                    {
                        l_tsmi.Checked = true;
                    }
                    l_tsmi.Click += new EventHandler(this.SelectLanguage);
                }
            }
            // Setting Checked in code raises no Click, so loading the stored flag does not write
            // the config back. It also replaces the checked default set by the designer.
            enableFirmwareSelectionToolStripMenuItem.Checked = CConfig.GetConfig().m_fSelectFirmwareEnabled;
        }

        /// <summary>
        /// These items have no CheckOnClick, so Checked still shows the state before the click, and
        /// clicking the checked item does nothing. Otherwise the check moves to the clicked item
        /// and its culture name is kept. Nothing is applied now: MDIParent1_FormClosing saves it
        /// and the constructor applies it on the next start.
        /// </summary>
        void SelectLanguage(object pnSender , EventArgs e)
        {
            if (((ToolStripMenuItem)pnSender).Checked == false)
            {
                // Every entry in this list is a ToolStripMenuItem added by the constructor, so the
                // loop's cast holds.
                foreach (ToolStripMenuItem lToolStripMenuItem in languageToolStripMenuItem.DropDownItems)
                {
                    lToolStripMenuItem.Checked = false;
                }
                ((ToolStripMenuItem)pnSender).Checked = true;
                strSelectedLanguage = (string)((ToolStripMenuItem)pnSender).Tag;
                MessageBox.Show( Resource1.strLanguageTogle , "" ,   MessageBoxButtons.OK , MessageBoxIcon.Information );
            }
        }
        /// <summary>
        /// CheckOnClick has already flipped Checked when Click is raised, so the new state is
        /// stored and saved at once. The flag decides whether the firmware update methods ask the
        /// user for an image or pass none.
        /// </summary>
        private void enableFirmwareSelectionToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            CConfig l_cconf = CConfig.GetConfig();

            l_cconf.m_fSelectFirmwareEnabled = enableFirmwareSelectionToolStripMenuItem.Checked;
            CConfig.SetConfig();
        }
        private void OpenToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            OpenFileDialog lOpenFileDialog = new OpenFileDialog();
            lOpenFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            lOpenFileDialog.Filter = Resource1.strConfigurationFiles;
            if (lOpenFileDialog.ShowDialog(this) != DialogResult.OK)
            { 
                return; 
            }
            try
            {
                BaseDevice lBaseDevice;
                // The comparison is exact and case-sensitive, so only a name ending in lower-case
                // .xml is read with XmlSerializer. Anything else, .XML included, is read whole and
                // parsed by BaseDevice.OnReadData. A null device and any exception give the same
                // error box.
                if ( System.IO.Path.GetExtension(lOpenFileDialog.FileName) == ".xml" )
                {
                    using (FileStream lFileStream = new FileStream(lOpenFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        XmlSerializer lXmlSerializer = new XmlSerializer(typeof(BaseDevice));
                        lBaseDevice = (BaseDevice)lXmlSerializer.Deserialize(lFileStream);
                        lFileStream.Close();
                    }
                }
                else
                {
                    byte[] daBuf = System.IO.File.ReadAllBytes( lOpenFileDialog.FileName );
                    lBaseDevice = BaseDevice.OnReadData(daBuf);
                }
                if (lBaseDevice != null)
                {
                    // The file name passed here is what SaveToolStripMenuItem_Click later
                    // overwrites without a dialog; devices read from hardware get null instead and
                    // go through Save As.
                    ChildForm lChildForm = new ChildForm(lBaseDevice, lOpenFileDialog.FileName);
                    lChildForm.MdiParent = this;
                    lChildForm.Show();
                }
                else
                {
                    MessageBox.Show(Resource1.strErrorOpeningFile);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Resource1.strErrorOpeningFile);
            }
        }

        private void saveAsToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            // Mono raises no MdiChildActivate when the last child closes, so the item stays enabled.
            if (ActiveMdiChild == null)
            {
                return;
            }
            SaveFileDialog l_dlg = new SaveFileDialog();
            l_dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            l_dlg.Filter = Resource1.strConfigurationFiles;
            // The suggested name is the document's file name, or its title when it has none.
            l_dlg.FileName = ((ChildForm)ActiveMdiChild).strFileName!=null? ((ChildForm)ActiveMdiChild).strFileName : ((ChildForm)ActiveMdiChild).strTitle;

            if (l_dlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Cancelling the dialog and a false UpdateData both return before the file is opened,
            // so an existing file keeps its old contents.
            if (((ChildForm)ActiveMdiChild).UpdateData() != true)
            {
                return;
            }
            // FileMode.Create truncates an existing file; RenderParameters then writes the device
            // data into the stream, and AfterSave receives the chosen name.
            using (FileStream l_FileStream = new FileStream(l_dlg.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                ((ChildForm)ActiveMdiChild).theBaseDevice.RenderParameters(l_FileStream);
                l_FileStream.Close();
            }
            ((ChildForm)ActiveMdiChild).AfterSave(l_dlg.FileName);
        }


        /// <summary>
        /// The toolbar save button is also wired here. With a known file name the file is
        /// overwritten without asking. Otherwise this falls back to the dialog in
        /// saveAsToolStripMenuItem_Click.
        /// </summary>
        private void SaveToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            // The casts below rely on every MDI child being a ChildForm, which holds for all
            // children created in this file.
            if (ActiveMdiChild == null)
            {
                return;
            }
            // Documents created by the read methods start with a null strFileName and so take the
            // Save As path.
            if (((ChildForm)ActiveMdiChild).strFileName != null)
            {
                // UpdateData must succeed before the file is truncated; on false the file is left
                // as it was.
                if (((ChildForm)ActiveMdiChild).UpdateData() != true)
                {
                    return;
                }
                using (FileStream fs = new FileStream(((ChildForm)ActiveMdiChild).strFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    ((ChildForm)ActiveMdiChild).theBaseDevice.RenderParameters(fs);
                    fs.Close();
                }
            }
            else
            {
                saveAsToolStripMenuItem_Click(pnSender, pnEvent);
            }
        }

        private void ExitToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            Close();
        }


        /// <summary>
        /// CheckOnClick has already toggled the item, so its new state becomes the toolbar's
        /// visibility; the status bar item works the same way.
        /// </summary>
        private void ToolBarToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            toolStrip.Visible = toolBarToolStripMenuItem.Checked;
        }

        private void StatusBarToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            statusStrip.Visible = statusBarToolStripMenuItem.Checked;
        }

        private void CascadeToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            this.LayoutMdi(MdiLayout.Cascade);
        }

        private void TileVerticalToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            this.LayoutMdi(MdiLayout.TileVertical);
        }

        private void TileHorizontalToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            this.LayoutMdi(MdiLayout.TileHorizontal);
        }

        /// <summary>
        /// MdiChildren returns an array, so closing children inside the loop does not change the
        /// sequence being walked.
        /// </summary>
        private void CloseAllToolStripMenuItem_Click(object pnSender, EventArgs pnEvent)
        {
            foreach (Form lForm in this.MdiChildren)
            {
                lForm.Close();
            }
        }

        /// <summary>
        /// Keeps document-bound commands in step with whether a child is active. Save, Save As,
        /// both write controls and the Windows menu are enabled only while one is; open, read and
        /// firmware update are not touched here.
        /// </summary>
        private void MDIParent1_MdiChildActivate(object pnSender, EventArgs pnEvent)
        {
            if (this.ActiveMdiChild == null)
            {
                saveToolStripMenuItem.Enabled = false;
                saveAsToolStripMenuItem.Enabled = false;
                saveToolStripButton.Enabled = false;
                writeToolStripButton.Enabled = false;
                writeToolStripMenuItem.Enabled = false;
                windowsToolStripMenuItem.Enabled = false;
            }
            else
            {
                saveToolStripMenuItem.Enabled = true;
                saveAsToolStripMenuItem.Enabled = true;
                saveToolStripButton.Enabled = true;
                writeToolStripButton.Enabled = true;
                writeToolStripMenuItem.Enabled = true;
                windowsToolStripMenuItem.Enabled = true;
            }
        }

        private string GetFirstDeviceByGatewayProbe()
        {
            NetworkInterface[] listInterfaces;
            List<Socket> listSockets;
            AsyncCallback pfnWorkerCallBack;

            string strFoundIP;

            GatewayProbe probe = new GatewayProbe();
            probe.listIP = new List<String>();

            listInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            listSockets = new List<Socket>();
            // One callback delegate serves all sockets; each BeginConnect passes its own socket
            // and gateway address as state, which ConnectCompleted unpacks.
            pfnWorkerCallBack = new AsyncCallback(probe.ConnectCompleted);
            foreach (NetworkInterface lInterface in listInterfaces)
            {
                if ((lInterface.OperationalStatus == OperationalStatus.Up))
                {
                    IPInterfaceProperties lIntProps = lInterface.GetIPProperties();
                    IPv4InterfaceProperties lipv4Props = lIntProps.GetIPv4Properties();
                    if (lipv4Props != null)
                    {
                        // A gateway shared by two interfaces is probed once per interface and can
                        // then appear twice in the list.
                        foreach (GatewayIPAddressInformation lAddress in lIntProps.GatewayAddresses)
                        {
                            if ((!(lAddress.Address.Equals(IPAddress.Any)) && (lAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)))
                            {
                                Socket l_sckt = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                try
                                {
                                    // If BeginConnect throws at once, the socket is closed here
                                    // and that gateway is skipped; otherwise ConnectCompleted
                                    // closes it.
                                    l_sckt.BeginConnect(lAddress.Address , 8002, pfnWorkerCallBack , Tuple.Create(l_sckt, lAddress.Address));
                                    listSockets.Add(l_sckt);
                                }
                                catch
                                {
                                    l_sckt.Close();
                                }
                            }
                        }
                    }
                }
            }
            // This is the only wait: answers arriving after 200 ms are not counted, although their
            // callbacks may still add to probe.listIP after the copy below.
            Thread.Sleep(200);
            strFoundIP = null;
            // A copy taken under the lock, so a late answer cannot change the list while it is read.
            List<String> listIP;
            lock (probe.listIP)
            {
                listIP = new List<String>(probe.listIP);
            }
            
            switch (listIP.Count)
            {
                case 0:
                    MessageBox.Show(Resource1.strNoCompatibleDevices);
                    break;
                case 1:
                    strFoundIP = listIP[0];
                    break;
                default:
                    FormDevices lFormDevices = new FormDevices();
                    foreach (string lstrIP in listIP)
                    {
                        lFormDevices.dataGridView1.Rows.Add(new object[] { lstrIP });
                    }
                    if (lFormDevices.ShowDialog() == DialogResult.OK)
                    {
                        // The chosen address is read from the first cell of the first selected
                        // row.
                        strFoundIP = lFormDevices.dataGridView1.SelectedRows[0].Cells[0].Value as String;
                    }
                    else
                    {
                        strFoundIP = null;
                    }
                    break;
            }

            return strFoundIP;
        }

        /// <summary>
        /// The gateway probe supplies the address handed to FormUSB. A device returned on OK opens
        /// as a new child with no file name, while a non-OK result or a null device gives the same
        /// error. The dialog's Session is disposed whatever the outcome, and when no address is
        /// found nothing else happens.
        /// </summary>
        private void ReadDeviceUSB()
        {
            String strIP = GetFirstDeviceByGatewayProbe();

            if (strIP != null)
            {
                FormUSB lFormUsb = new FormUSB(strIP);

                if (lFormUsb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (lFormUsb.mUsbDevice != null)
                    {
                        ChildForm lChildForm = new ChildForm(lFormUsb.mUsbDevice, null);
                        lChildForm.MdiParent = this;
                        lChildForm.Show();
                    }
                    else
                    {
                        MessageBox.Show(Resource1.strCannotReadCodeplug);
                    }
                }
                else
                {
                    MessageBox.Show(Resource1.strCannotReadCodeplug);
                }
                lFormUsb.Session.Dispose();
            }
        }
        
        /// <summary>
        /// Always searches first, with no model filter, then runs the lan exchange in read mode
        /// with the stored LAN password. OK opens the device as a child and records the address in
        /// strDeviceIP so WriteDeviceLAN can reuse it. Abort shows an error, any other result
        /// closes silently, and exceptions are shown as their message.
        /// </summary>
        private void ReadDeviceLAN()
        {
            try
            {
                FormSearchDevice fsd = new FormSearchDevice();

                if (fsd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    lan lan = new lan(fsd.DeviceIP, lan.EExchangeFunction.read);
                    lan.strPassWord = CConfig.GetConfig().strLanPass; 
                    DialogResult lDialogResult = lan.ShowDialog();
                    switch (lDialogResult)
                    {
                        case DialogResult.OK:
                            ChildForm lChildForm = new ChildForm(lan.m_device, null);
                            lChildForm.MdiParent = this;
                            lChildForm.strDeviceIP = fsd.DeviceIP;
                            lChildForm.Show();
                            break;
                        case DialogResult.Abort:
                            MessageBox.Show(Resource1.strCannotReadCodeplug);
                            break;
                    }
                }
            }
            catch (Exception lException)
            {
                MessageBox.Show( lException.Message );
            }
        }

        /// <summary>
        /// The NRF address typed in the options menu is used directly; only when it is empty does a
        /// search limited to SwiftIndoorBeacon run. Cancelling that search leaves the address empty
        /// and nothing further happens. Result handling matches ReadDeviceLAN, with the nrf_read
        /// exchange.
        /// </summary>
        private void ReadDeviceNrf()
        {
            try
            {
                string strIP = CConfig.GetConfig().strNRFIP;
                if (strIP == "")
                {
                    FormSearchDevice fsd = new FormSearchDevice((byte)EModels.SwiftIndoorBeacon);
                    if (fsd.ShowDialog() == DialogResult.OK)
                    {
                        strIP = fsd.DeviceIP;
                    }
                }

                if (strIP != "")
                {
                    lan lan = new lan(strIP, lan.EExchangeFunction.nrf_read);
                    lan.strPassWord = CConfig.GetConfig().strLanPass; 
                    DialogResult lDialogResult = lan.ShowDialog();
                    switch (lDialogResult)
                    {
                        case DialogResult.OK:
                            ChildForm lChildForm = new ChildForm(lan.m_device, null);
                            lChildForm.MdiParent = this;
                            lChildForm.strDeviceIP = strIP;
                            lChildForm.Show();
                            break;
                        case DialogResult.Abort:
                            MessageBox.Show(Resource1.strCannotReadCodeplug);
                            break;
                    }
                }
            }
            catch (Exception lException)
            {
                MessageBox.Show( lException.Message );
            }
        }

        /// <summary>
        /// Writes the config only when the chosen path differs from the stored one, so reselecting
        /// the same value, or the selection made by the constructor, causes no save.
        /// </summary>
        private void comboBoxPath_SelectedIndexChanged(object sender, EventArgs e)
        {
            CConfig.EPath ePath = (CConfig.EPath) comboBoxPath.SelectedItem;
            if (ePath != CConfig.GetConfig().m_Path)
            {
                CConfig.GetConfig().m_Path = ePath;
                CConfig.SetConfig();
            }
        }

        /// <summary>
        /// Both the Device menu item and the toolbar button land here; the stored path, not any
        /// device model, picks the read method, and a path value not listed does nothing.
        /// </summary>
        private void readToolStripButton_Click(object pnSender, EventArgs pnEvent)
        {
            switch (CConfig.GetConfig().m_Path)
            {
                case CConfig.EPath.LAN:
                    ReadDeviceLAN();
                    break;
                case CConfig.EPath.USB:
                    ReadDeviceUSB();
                    break;
                case CConfig.EPath.NRF:
                    ReadDeviceNrf();
                    break;
            }
        }

        /// <summary>
        /// The three agent models always go over LAN, whatever the path setting. The transfer, OB,
        /// beacon and retranslator models use USB or NRF according to the path, and nothing happens
        /// for them when the path is LAN. Any model not listed is ignored.
        /// </summary>
        private void writeToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild == null)
            {
                return;
            }
            switch (((ChildForm)this.ActiveMdiChild).theBaseDevice.ModelInfo.Model)
            {
                case EModels.SwiftAgent:
                case EModels.SwiftAnalogAgent:
                case EModels.SwiftAgentWNrfPrg:
                    WriteDeviceLAN();
                    break;
                case EModels.UsbAgentTransfer:
                case EModels.SwiftOB:
                case EModels.SwiftIndoorBeacon:
                case EModels.AgentTransfer:
                case EModels.TrackerTransfer:
                case EModels.SwiftRetranslator:
                    switch (CConfig.GetConfig().m_Path)
                    {
                        case CConfig.EPath.USB:
                            WriteDeviceUSB();
                            break;
                        case CConfig.EPath.NRF:
                            WriteDeviceNrf();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stamps the document with the current time before the transfer and puts the old time back
        /// when the write dialog does not end with OK, so a failed write leaves the stored
        /// programming time unchanged. If SetProgTime returns false, nothing is sent.
        /// </summary>
        private void WriteDeviceUSB()
        {
            String strIP = GetFirstDeviceByGatewayProbe();

            if (strIP != null)
            {
                // Saved before SetProgTime so it can be restored when the write fails.
                DateTime lTimeOrg = ((ChildForm)this.ActiveMdiChild).theBaseDevice.ProgDateTimeInfo.ProgrDateTime;
                if (((ChildForm)this.ActiveMdiChild).SetProgTime(DateTime.Now))
                {
                    Programming.DeviceWriteForm lUsbWriteConfigurationParameters = new Programming.DeviceWriteForm( strIP, ((ChildForm)this.ActiveMdiChild).theBaseDevice);
                    if (lUsbWriteConfigurationParameters.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        MessageBox.Show(Resource1.strDownloadingComplete);
                    }
                    else
                    {
                        MessageBox.Show(Resource1.strErrorDownloading);
                        ((ChildForm)this.ActiveMdiChild).SetProgTime(lTimeOrg);
                    }
                    lUsbWriteConfigurationParameters.Session.Dispose();
                }
            }
        }
        
        /// <summary>
        /// UpdateData must succeed first. The address comes from strDeviceIP, set when the document
        /// was read over LAN, or else from a search filtered by the document's own model; a null or
        /// empty result stops here. The programming time is stamped before the exchange and
        /// restored for any result other than OK, with an error message only for Abort.
        /// </summary>
        private void WriteDeviceLAN()
        {
            if (this.ActiveMdiChild != null)
            {
                try
                {
                    ChildForm lChildForm = (ChildForm)this.ActiveMdiChild;
                    if (lChildForm.UpdateData())
                    {
                        String strIP = lChildForm.strDeviceIP;
                        if (strIP == null)
                        {
                            FormSearchDevice lFormSearchDevice = new FormSearchDevice((byte)lChildForm.theBaseDevice.ModelInfo.Model);
                            if (lFormSearchDevice.ShowDialog() == DialogResult.OK)
                            {
                                strIP = lFormSearchDevice.DeviceIP;
                            }
                        }
                        if (strIP != null && strIP != "")
                        {
                            DateTime lTimeOrg = ((ChildForm)this.ActiveMdiChild).theBaseDevice.ProgDateTimeInfo.ProgrDateTime;
                            if (lChildForm.SetProgTime(DateTime.Now))
                            {
                                lan lan = new lan(strIP, lan.EExchangeFunction.write);
                                lan.m_device = ((ChildForm)this.ActiveMdiChild).theBaseDevice;
                                lan.strPassWord = CConfig.GetConfig().strLanPass; 
                                DialogResult lDialogResult = lan.ShowDialog();
                                switch (lDialogResult)
                                {
                                    case DialogResult.OK:
                                        MessageBox.Show(Resource1.strDownloadingComplete);
                                        break;
                                    case DialogResult.Abort:
                                        ((ChildForm)this.ActiveMdiChild).SetProgTime(lTimeOrg);
                                        MessageBox.Show(Resource1.strErrorDownloading);
                                        break;
                                    default:
                                        ((ChildForm)this.ActiveMdiChild).SetProgTime(lTimeOrg);
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception lException)
                {
                    MessageBox.Show( lException.Message );
                }
            }
        }

        private void WriteDeviceNrf()
        {
            if (this.ActiveMdiChild != null)
            {
                try
                {
                    ChildForm lChildForm = (ChildForm)this.ActiveMdiChild;
                    if (lChildForm.UpdateData())
                    {
                        String strIP = lChildForm.strDeviceIP;
                        if (strIP == null)
                        {
                            strIP = CConfig.GetConfig().strNRFIP;
                            if (strIP == "")
                            {
                                FormSearchDevice fsd = new FormSearchDevice((byte)EModels.SwiftIndoorBeacon);
                                if (fsd.ShowDialog() == DialogResult.OK)
                                {
                                    strIP = fsd.DeviceIP;
                                }
                            }
                        }
                        if (strIP != null && strIP != "")
                        {
                            DateTime lTimeOrg = ((ChildForm)this.ActiveMdiChild).theBaseDevice.ProgDateTimeInfo.ProgrDateTime;
                            if (lChildForm.SetProgTime(DateTime.Now))
                            {
                                lan lan = new lan(strIP, lan.EExchangeFunction.nrf_write);
                                lan.m_device = ((ChildForm)this.ActiveMdiChild).theBaseDevice;
                                lan.strPassWord = CConfig.GetConfig().strLanPass; 
                                DialogResult lDialogResult = lan.ShowDialog();
                                switch (lDialogResult)
                                {
                                    case DialogResult.OK:
                                        MessageBox.Show(Resource1.strDownloadingComplete);
                                        break;
                                    case DialogResult.Abort:
                                        ((ChildForm)this.ActiveMdiChild).SetProgTime(lTimeOrg);
                                        MessageBox.Show(Resource1.strErrorDownloading);
                                        break;
                                    default:
                                        ((ChildForm)this.ActiveMdiChild).SetProgTime(lTimeOrg);
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception lException)
                {
                    MessageBox.Show( lException.Message );
                }
            }
        }

        /// <summary>
        /// Each row shows a Resource1 label and carries the matching UpgradeRes image in its cell
        /// Tag. On OK the selected row's image is returned. Cancelling, or a Tag that is not a byte
        /// array, gives null, which the callers treat as abort.
        /// </summary>
        byte[] GetAgentFirmwareBuffer()
        {
            byte[] lfwBuf = null;
            int lRow;
            FormSelectFirmware lFormSelectFw = new FormSelectFirmware();
            lRow = lFormSelectFw.dataGridView1.Rows.Add(new object[] { Resource1.SwiftAgent });
            lFormSelectFw.dataGridView1.Rows[lRow].Cells[0].Tag = UpgradeRes.Agent;
            lRow = lFormSelectFw.dataGridView1.Rows.Add(new object[] { Resource1.SwiftAnalogAgent });
            lFormSelectFw.dataGridView1.Rows[lRow].Cells[0].Tag = UpgradeRes.AAgent;
            if (lFormSelectFw.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                lfwBuf = lFormSelectFw.dataGridView1.SelectedRows[0].Cells[0].Tag as byte[];
            }

            return lfwBuf;
        }

        /// <summary>
        /// Same pattern as GetAgentFirmwareBuffer with six images; the USB and NRF update methods
        /// use this list.
        /// </summary>
        byte[] GetOptionBoardFirmwareBuffer()
        {
            byte[] lfwBuf = null;
            int lRow;
            FormSelectFirmware lFormSelectFw = new FormSelectFirmware();
            lRow = lFormSelectFw.dataGridView1.Rows.Add(new object[] { Resource1.AgentTransfer });
            lFormSelectFw.dataGridView1.Rows[lRow].Cells[0].Tag = UpgradeRes.swiftOB;
            lRow = lFormSelectFw.dataGridView1.Rows.Add(new object[] { Resource1.UsbAgentTransfer });
            lFormSelectFw.dataGridView1.Rows[lRow].Cells[0].Tag = UpgradeRes.swiftUsbOB;
            lRow = lFormSelectFw.dataGridView1.Rows.Add(new object[] { Resource1.TrackerTransfer });
            lFormSelectFw.dataGridView1.Rows[lRow].Cells[0].Tag = UpgradeRes.swiftTrrOB;
            lRow = lFormSelectFw.dataGridView1.Rows.Add(new object[] { Resource1.SwiftRetranslator });
            lFormSelectFw.dataGridView1.Rows[lRow].Cells[0].Tag = UpgradeRes.SwiftRetr;
            lRow = lFormSelectFw.dataGridView1.Rows.Add(new object[] { Resource1.Swift6 });
            lFormSelectFw.dataGridView1.Rows[lRow].Cells[0].Tag = UpgradeRes.SWIFT6;
            lRow = lFormSelectFw.dataGridView1.Rows.Add(new object[] { Resource1.SwiftOBtest });
            lFormSelectFw.dataGridView1.Rows[lRow].Cells[0].Tag = UpgradeRes.swiftTest;
            if (lFormSelectFw.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                lfwBuf = lFormSelectFw.dataGridView1.SelectedRows[0].Cells[0].Tag as byte[];
            }

            return lfwBuf;
        }
        
        /// <summary>
        /// The probe address is required first. With firmware selection enabled, the user must pick
        /// an image, and picking none aborts. With it disabled, lfwBuf stays null and is handed to
        /// FirmwareUpdateForm as is. The form's Session is disposed after the dialog in both
        /// outcomes.
        /// </summary>
        void updateFirmwareUSB()
        {
            String strIP = GetFirstDeviceByGatewayProbe();
            if (strIP != null)
            {
                byte[] lfwBuf = null;
                if (CConfig.GetConfig().m_fSelectFirmwareEnabled)
                {
                    lfwBuf = GetOptionBoardFirmwareBuffer();
                    if (lfwBuf == null)
                    {
                        return;
                    }
                }
                Firmware.FirmwareUpdateForm lUpdateFirmwareUsbWnd = new Firmware.FirmwareUpdateForm(strIP);
                lUpdateFirmwareUsbWnd.firmwareImage = lfwBuf;
                if (lUpdateFirmwareUsbWnd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    MessageBox.Show(Resource1.strFwDownloadingComplete);
                }
                else
                {
                    MessageBox.Show(Resource1.strErrorFwDownloading);
                }
                lUpdateFirmwareUsbWnd.Session.Dispose();
            }
        }

        /// <summary>
        /// Order: device search, then the optional agent image choice, then the lan exchange in
        /// fwwrite mode. Cancelling the search or the image choice ends without a message, and a
        /// result other than OK or Abort is also silent.
        /// </summary>
        void updateFirmwareLAN()
        {
            try
            {
                FormSearchDevice fsd = new FormSearchDevice();

                if (fsd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    byte[] lfwBuf = null;
                    if (CConfig.GetConfig().m_fSelectFirmwareEnabled)
                    {
                        lfwBuf = GetAgentFirmwareBuffer();
                        if (lfwBuf == null)
                        {
                            return;
                        }
                    }

                    lan lan = new lan(fsd.DeviceIP, lan.EExchangeFunction.fwwrite);
                    lan.m_fwBuf = lfwBuf;
                    lan.strPassWord = CConfig.GetConfig().strLanPass; 
                    DialogResult lDialogResult = lan.ShowDialog();
                    switch (lDialogResult)
                    {
                        case DialogResult.OK:
                            MessageBox.Show(Resource1.strDownloadingComplete);
                            break;
                        case DialogResult.Abort:
                            MessageBox.Show(Resource1.strErrorDownloading);
                            break;
                    }
                }
            }
            catch (Exception lException)
            {
                MessageBox.Show( lException.Message );
            }
        }

        /// <summary>
        /// Unlike ReadDeviceNrf, cancelling the beacon search returns at once. The image choice
        /// uses the option-board list, and a null image reaches lan when selection is disabled.
        /// </summary>
        void updateFirmwareNrf()
        {
            byte[] lfwBuf = null;
            try
            {
                string strIP = CConfig.GetConfig().strNRFIP;
                FormSearchDevice fsd;
                if (strIP == "")
                {
                    fsd = new FormSearchDevice((byte)EModels.SwiftIndoorBeacon);
                    if (fsd.ShowDialog() == DialogResult.OK)
                    {
                        strIP = fsd.DeviceIP;
                    }
                    else
                    {
                        return;
                    }
                }

                if (CConfig.GetConfig().m_fSelectFirmwareEnabled)
                {
                    lfwBuf = GetOptionBoardFirmwareBuffer();
                    if (lfwBuf == null)
                    {
                        return;
                    }
                }

                lan lan = new lan(strIP, lan.EExchangeFunction.nrf_fwwrite);
                lan.m_fwBuf = lfwBuf;
                lan.strPassWord = CConfig.GetConfig().strLanPass; 
                DialogResult lDialogResult = lan.ShowDialog();
                switch (lDialogResult)
                {
                    case DialogResult.OK:
                        {
                            MessageBox.Show(Resource1.strDownloadingComplete);
                        } break;
                    case DialogResult.Abort:
                        {
                            MessageBox.Show(Resource1.strErrorDownloading);
                        } break;
                }
            }
            catch (Exception lException)
            {
                MessageBox.Show( lException.Message );
            }
        }

        /// <summary>
        /// The only place the language choice is saved; the config is written only when the choice
        /// differs from the stored one.
        /// </summary>
        private void MDIParent1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if ( CConfig.GetConfig().strCultureInfo != strSelectedLanguage )
            {
                CConfig.GetConfig().strCultureInfo = strSelectedLanguage;
                CConfig.SetConfig();
            }
        }

        /// <summary>
        /// Also wired to the help toolbar button; the about box is shown modally.
        /// </summary>
        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox lFormAbout = new AboutBox();
            lFormAbout.ShowDialog();
        }

        /// <summary>
        /// Firmware update dispatches on the stored path alone, independent of any open document.
        /// </summary>
        private void updateFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            switch (CConfig.GetConfig().m_Path)
            {
                case CConfig.EPath.LAN:
                    updateFirmwareLAN();
                    break;
                case CConfig.EPath.USB:
                    updateFirmwareUSB();
                    break;
                case CConfig.EPath.NRF:
                    updateFirmwareNrf();
                    break;
            }
        }

        private void toolStripTextBoxIP_TextChanged(object sender, EventArgs e)
        {
            IPAddress lIPAddress;
            string strIP = toolStripTextBoxIP.Text;
            if (!IPAddress.TryParse(strIP, out lIPAddress))
            {
                strIP = "";
            }
            CConfig.GetConfig().strNRFIP = strIP;
            CConfig.SetConfig();
        }

        /// <summary>
        /// Stored verbatim on every change with no check; every lan exchange in this file takes its
        /// strPassWord from this setting.
        /// </summary>
        private void toolStripTextBoxLanPass_TextChanged(object sender, EventArgs e)
        {
            string strLanPass = toolStripTextBoxLanPass.Text;
            CConfig.GetConfig().strLanPass = strLanPass;
            CConfig.SetConfig();
        }

    }
}
