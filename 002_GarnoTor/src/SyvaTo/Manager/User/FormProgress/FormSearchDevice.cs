/*
 * Finds devices on the local networks over UDP and lets the user pick one. When the form is shown,
 * it binds one socket per active IPv4 address to a fixed port, sends a find packet from each by
 * broadcast, and keeps an asynchronous receive running on every socket. Replies are decoded on the
 * socket thread, filtered by model and handed to the UI thread, which adds one grid row per
 * address. A manually entered address gets the packet sent to it directly and starts a time-out
 * timer. DeviceIP, DevicePassword and Model read the selected row; the sockets close when the form
 * closes or a new search starts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace SyvaTo.Manager.User.FormProgress
{
	public class FormSearchDevice : Form
	{
		/// <summary>
		/// Used both as the local port every socket binds to and as the destination port of the
		/// find packets.
		/// </summary>
		private const int SEARCH_DEVICE_PORT = 3836;
		private System.ComponentModel.IContainer components;
		private DataGridView dataGridViewTarget;
		private Button buttonOK;
		private Button buttonSearch;
		private Timer timerIPSearch;
		private TableLayoutPanel tableTargetSearch;
		private TableLayoutPanel tableButtonSearch;
		private DataGridViewTextBoxColumn columnModel;
		private DataGridViewTextBoxColumn DeviceName;
		private DataGridViewTextBoxColumn IP;
		private DataGridViewCheckBoxColumn Password;
		protected System.Net.Sockets.Socket socketSearchDevice;
		protected System.Net.IPEndPoint endpointSearchDevice;
		/// <summary>
		/// Set from FormIP; later searches also send to this address, and its reply stops the
		/// time-out.
		/// </summary>
		protected System.Net.IPAddress ipFarAddress;
		/// <summary>
		/// Zero accepts replies of every model; otherwise only replies whose model byte equals this
		/// value are kept.
		/// </summary>
		protected byte cModel;
		/// <summary>
		/// Static, so one list serves all instances; CreateSocket replaces it, and SendFind and
		/// ClearSocket walk it.
		/// </summary>
		private static System.Collections.Generic.List<System.Net.Sockets.Socket> sockets;
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Button compare;
			System.Windows.Forms.Button cancel;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSearchDevice));
			this.dataGridViewTarget = new System.Windows.Forms.DataGridView();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonSearch = new System.Windows.Forms.Button();
			this.timerIPSearch = new System.Windows.Forms.Timer(this.components);
			this.tableTargetSearch = new System.Windows.Forms.TableLayoutPanel();
			this.tableButtonSearch = new System.Windows.Forms.TableLayoutPanel();
			this.columnModel = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DeviceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Password = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			compare = new System.Windows.Forms.Button();
			cancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)this.dataGridViewTarget).BeginInit();
			this.tableTargetSearch.SuspendLayout();
			this.tableButtonSearch.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(compare, "compare");
			compare.Name = "compare";
			compare.UseVisualStyleBackColor = true;
			compare.Click += new System.EventHandler(this.buttonCompare_Click);
			cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(cancel, "cancel");
			cancel.Name = "cancel";
			cancel.UseVisualStyleBackColor = true;
			this.dataGridViewTarget.AllowUserToAddRows = false;
			this.dataGridViewTarget.AllowUserToDeleteRows = false;
			this.dataGridViewTarget.AllowUserToResizeColumns = false;
			this.dataGridViewTarget.AllowUserToResizeRows = false;
			this.dataGridViewTarget.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridViewTarget.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]
			{
				this.columnModel,
				this.DeviceName,
				this.IP,
				this.Password
			});
			resources.ApplyResources(this.dataGridViewTarget, "dataGridViewTarget");
			this.dataGridViewTarget.MultiSelect = false;
			this.dataGridViewTarget.Name = "dataGridViewTarget";
			this.dataGridViewTarget.ReadOnly = true;
			this.dataGridViewTarget.RowTemplate.Height = 18;
			this.dataGridViewTarget.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewTarget.ShowCellToolTips = false;
			this.dataGridViewTarget.ShowEditingIcon = false;
			this.dataGridViewTarget.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewTarget_DoubleClick);
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.buttonSearch, "buttonSearch");
			this.buttonSearch.Name = "buttonSearch";
			this.buttonSearch.UseVisualStyleBackColor = true;
			this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
			this.timerIPSearch.Interval = 500;
			this.timerIPSearch.Tick += new System.EventHandler(this.timerIPSearch_Tick);
			resources.ApplyResources(this.tableTargetSearch, "tableTargetSearch");
			this.tableTargetSearch.Controls.Add(this.tableButtonSearch, 0, 1);
			this.tableTargetSearch.Controls.Add(this.dataGridViewTarget, 0, 0);
			this.tableTargetSearch.MinimumSize = new System.Drawing.Size(460, 240);
			this.tableTargetSearch.Name = "tableTargetSearch";
			resources.ApplyResources(this.tableButtonSearch, "tableButtonSearch");
			this.tableButtonSearch.Controls.Add(compare, 0, 0);
			this.tableButtonSearch.Controls.Add(cancel, 3, 0);
			this.tableButtonSearch.Controls.Add(this.buttonOK, 4, 0);
			this.tableButtonSearch.Controls.Add(this.buttonSearch, 1, 0);
			this.tableButtonSearch.MinimumSize = new System.Drawing.Size(0, 15);
			this.tableButtonSearch.Name = "tableButtonSearch";
			this.columnModel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.columnModel, "Model");
			this.columnModel.Name = "Model";
			this.columnModel.ReadOnly = true;
			this.columnModel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.DeviceName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(this.DeviceName, "DeviceName");
			this.DeviceName.Name = "DeviceName";
			this.DeviceName.ReadOnly = true;
			this.IP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(this.IP, "IP");
			this.IP.Name = "IP";
			this.IP.ReadOnly = true;
			this.Password.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(this.Password, "Password");
			this.Password.Name = "Password";
			this.Password.ReadOnly = true;
			this.Password.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.Password.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			base.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			base.CancelButton = cancel;
			this.Controls.Add(this.tableTargetSearch);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			this.Name = "DialogTargetSearch";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogTargetSearch_FormClosing);
			base.Shown += new System.EventHandler(this.DialogTargetSearch_Shown);
			((System.ComponentModel.ISupportInitialize)this.dataGridViewTarget).EndInit();
			this.tableTargetSearch.ResumeLayout(false);
			this.tableButtonSearch.ResumeLayout(false);
			this.tableButtonSearch.PerformLayout();
			this.ResumeLayout(false);
		}
		public FormSearchDevice()
		{
			this.InitializeComponent();
			// Starts sorted by the device name column, so RecvUpdate keeps new rows in name order
			// until the user sorts another way.
			this.dataGridViewTarget.Sort(this.dataGridViewTarget.Columns[1], System.ComponentModel.ListSortDirection.Ascending);
			this.endpointSearchDevice = new System.Net.IPEndPoint(System.Net.IPAddress.Broadcast, SEARCH_DEVICE_PORT);
		}
		public FormSearchDevice(byte cModel) : this()
		{
			this.cModel = cModel;
		}
		private void CreateSocket()
		{
			FormSearchDevice.sockets = new System.Collections.Generic.List<System.Net.Sockets.Socket>();
			System.Collections.Generic.List<System.Net.IPAddress> addressList = FormSearchDevice.GetNetworkInterfaces();
			foreach (System.Net.IPAddress addr in addressList)
			{
				System.Net.Sockets.Socket socket = null;
				try
				{
					socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
					socket.DontFragment = true;
					socket.EnableBroadcast = true;
					// One socket per local address, so SendFind sends the packet once from each
					// address.
					socket.Bind(new System.Net.IPEndPoint(addr, SEARCH_DEVICE_PORT));
					this.RecvAsync(socket);
					FormSearchDevice.sockets.Add(socket);
				}
				catch (System.Exception)
				{
					// A socket that could not be bound is not kept, so it is closed here.
					if (socket != null)
					{
						socket.Close();
					}
				}
			}
		}
		private void SendFind(System.Net.EndPoint sendPoint)
		{
			byte[] sendData = GarnoTor.Device.CPackets.GetFindPacket();
			foreach (System.Net.Sockets.Socket socket in FormSearchDevice.sockets)
			{
				socket.SendTo(sendData, sendPoint);
			}
		}
		private void ClearSocket()
		{
			foreach (System.Net.Sockets.Socket socket in FormSearchDevice.sockets)
			{
				// No Shutdown: on an unconnected UDP socket it throws under Mono.
				socket.Close();
			}
			FormSearchDevice.sockets.Clear();
		}
		public static System.Collections.Generic.List<System.Net.IPAddress> GetNetworkInterfaces()
		{
			System.Collections.Generic.List<System.Net.IPAddress> addressList = new System.Collections.Generic.List<System.Net.IPAddress>();
			foreach (System.Net.NetworkInformation.NetworkInterface item in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
			{
				// Only interfaces that are up and carry IPv4 settings contribute, and only their
				// IPv4 unicast addresses.
				if (item.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
				{
					System.Net.NetworkInformation.IPInterfaceProperties adapterProperties = item.GetIPProperties();
					System.Net.NetworkInformation.IPv4InterfaceProperties p = adapterProperties.GetIPv4Properties();
					if (p != null)
					{
						foreach (System.Net.NetworkInformation.UnicastIPAddressInformation address in adapterProperties.UnicastAddresses)
						{
							if (address.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
							{
								addressList.Add(address.Address);
							}
						}
					}
				}
			}
			return addressList;
		}
		private void RecvAsync(System.Net.Sockets.Socket recvSocket)
		{
			System.Net.Sockets.SocketAsyncEventArgs reader = new System.Net.Sockets.SocketAsyncEventArgs();
			reader.SetBuffer(new byte[128], 0, 128);
			// ReceiveFromAsync needs an endpoint of the right family here; after completion it
			// holds the sender's address.
			reader.RemoteEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
			reader.UserToken = recvSocket;
			reader.Completed += new System.EventHandler<System.Net.Sockets.SocketAsyncEventArgs>(this.RecvCompleted);
			// A reply already queued completes at once and raises no Completed, so it is handled here.
			if (!recvSocket.ReceiveFromAsync(reader))
			{
				this.RecvCompleted(recvSocket, reader);
			}
		}
		/// <summary>
		/// Decodes a reply: bytes 0 to 15 are the NUL-padded UTF-8 name, byte 16 is the model code,
		/// and a nonzero byte 20 is the password flag. A 17-byte reply yields a name and model,
		/// with bPassword left at its default.
		/// </summary>
		public void RecvCompleted(object sender, System.Net.Sockets.SocketAsyncEventArgs e)
		{
			if (e.SocketError == System.Net.Sockets.SocketError.Success)
			{
				try
				{
					ModelInfo data = new ModelInfo();
					// Always reads 16 bytes from the fresh buffer; in a shorter reply the
					// remaining bytes are zeros, and they are trimmed along with the padding.
					data.strDeviceName = System.Text.Encoding.UTF8.GetString(e.Buffer, e.Offset, 16).Trim(new char[] { '\0' });
					data.strIpAddress = ((System.Net.IPEndPoint)e.RemoteEndPoint).Address.ToString();
					if (e.BytesTransferred > 16)
					{
						data.nModelCode = e.Buffer[e.Offset + 16];
						if (e.BytesTransferred > 20)
						{
							data.bPassword = (e.Buffer[e.Offset + 20] != 0);
						}
					}
					if (this.cModel == 0 || this.cModel == data.nModelCode)
					{
						// This runs on the socket's completion thread, so the grid is updated
						// through a synchronous Invoke on the form's thread.
						base.Invoke(new FormSearchDevice.RecvUpdateDelegate(this.RecvUpdate), new object[]
						{
							data
						});
					}
					// Re-arms the receive with a new args object; a failed receive or any
					// exception here ends the receive loop for that socket.
					this.RecvAsync((System.Net.Sockets.Socket)e.UserToken);
					e.Dispose();
				}
				catch (System.Exception)
				{
				}
			}
		}
		private void RecvUpdate(ModelInfo data)
		{
			// Checked before the duplicate test, so even a repeated reply from the entered address
			// stops the time-out.
			if (this.ipFarAddress != null && string.Compare(this.ipFarAddress.ToString(), data.strIpAddress) == 0)
			{
				this.timerIPSearch.Stop();
			}
			foreach (DataGridViewRow row in this.dataGridViewTarget.Rows)
			{
				// Rows are unique by the IP column, so a second reply from an address already
				// listed is dropped.
				if (string.Compare(row.Cells[2].Value as string, data.strIpAddress) == 0)
				{
					return;
				}
			}
			// Column 0 keeps the ModelInfo object itself, and the Model property reads it back.
			this.dataGridViewTarget.Rows.Add(new object[]
			{
				data,
				data.strDeviceName,
				data.strIpAddress,
				data.bPassword
			});
			// Adding a row does not resort, so the current column and direction are applied again;
			// with no sort order, rows stay in the order they were appended.
			switch (this.dataGridViewTarget.SortOrder)
			{
			case System.Windows.Forms.SortOrder.Ascending:
				this.dataGridViewTarget.Sort(this.dataGridViewTarget.SortedColumn, System.ComponentModel.ListSortDirection.Ascending);
				break;
			case System.Windows.Forms.SortOrder.Descending:
				this.dataGridViewTarget.Sort(this.dataGridViewTarget.SortedColumn, System.ComponentModel.ListSortDirection.Descending);
				break;
			}
			this.buttonOK.Enabled = true;
		}
		private void DialogTargetSearch_Shown(object sender, System.EventArgs e)
		{
			// The sockets exist from the first show until FormClosing or a new search replaces
			// them.
			this.CreateSocket();
			this.SendFind(this.endpointSearchDevice);
		}
		private void dataGridViewTarget_DoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (e.RowIndex != -1 && !this.dataGridViewTarget.Rows[e.RowIndex].IsNewRow)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
		}
		public string DeviceIP
		{
			get
			{
				Point cellAddress = this.dataGridViewTarget.CurrentCellAddress;
				if (cellAddress.Y != -1)
				{
					// Follows the current cell's row; returns null when no row is current.
					return this.dataGridViewTarget.Rows[this.dataGridViewTarget.CurrentCellAddress.Y].Cells[2].Value as string;
				}
				return null;
			}
		}
		public bool DevicePassword
		{
			get
			{
				Point cellAddress = this.dataGridViewTarget.CurrentCellAddress;
				// False when no row is current; otherwise the row's password flag.
				return cellAddress.Y != -1 && (bool)this.dataGridViewTarget.Rows[this.dataGridViewTarget.CurrentCellAddress.Y].Cells[3].Value;
			}
		}
		public ModelInfo Model
		{
			get
			{
				Point cellAddress = this.dataGridViewTarget.CurrentCellAddress;
				if (cellAddress.Y != -1)
				{
					return (this.dataGridViewTarget.Rows[this.dataGridViewTarget.CurrentCellAddress.Y].Cells[0].Value as ModelInfo);
				}
				return null;
			}
		}
		private void buttonCompare_Click(object sender, System.EventArgs e)
		{
			this.buttonOK.Enabled = false;
			this.dataGridViewTarget.Rows.Clear();
			// Closes and reopens all sockets, which drops their receive loops, before sending
			// afresh.
			this.ClearSocket();
			this.CreateSocket();
			this.SendFind(this.endpointSearchDevice);
			if (this.ipFarAddress != null)
			{
				this.SendFind(new System.Net.IPEndPoint(this.ipFarAddress, SEARCH_DEVICE_PORT));
			}
		}
		private void DialogTargetSearch_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			this.ClearSocket();
		}
		private void buttonSearch_Click(object sender, System.EventArgs e)
		{
			FormIP form = new FormIP();
			if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.ipFarAddress = form.ip;
				// Reuses the open sockets: first a broadcast, then the packet sent straight to the
				// entered address.
				this.SendFind(this.endpointSearchDevice);
				this.SendFind(new System.Net.IPEndPoint(this.ipFarAddress, SEARCH_DEVICE_PORT));
				// The interval is 500 ms; the tick stops the timer first, so the time-out message
				// appears only once.
				this.timerIPSearch.Start();
			}
		}
		private void timerIPSearch_Tick(object sender, System.EventArgs e)
		{
			this.timerIPSearch.Stop();
			MessageBox.Show(Resource1.strTimeOut);
		}
		private delegate void RecvUpdateDelegate(ModelInfo data);
	}
}
