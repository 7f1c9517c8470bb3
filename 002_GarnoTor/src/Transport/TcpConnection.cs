using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System;
using System.Diagnostics;

using SyvaTo.Manager.XNL_XCMP;

namespace Transport
{
    /// <summary>
    /// TCP link to a radio. One thread connects and sends queued messages; a separate thread
    /// receives.
    /// </summary>
    class TcpConnection : Radio.ConnectionBase
    {
        public event MyEventHandler ConnectionClosed;
        private bool alive;
        private Socket mySocket;
        
        public TcpConnection(string theIP)
        {
            alive = true;
            // The port is always 8002. IPAddress.Parse throws on text that is not an IP address.
            netEP = new IPEndPoint(IPAddress.Parse(theIP), 8002);
            mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            new Thread(RunConnectionLoop).Start();
        }

        public TcpConnection(Socket theSocket)
        {
            alive = true;
            mySocket = theSocket;
            netEP = (IPEndPoint)theSocket.RemoteEndPoint;
            new Thread(RunConnectionLoop).Start();
        }

        public override void Dispose()
        {
            // Cleared first so both loops exit. Set wakes a sender blocked in WaitOne.
            alive = false;
            if (resetEvent != null)
            {
                resetEvent.Set();
            }
            if (mySocket != null)
            {
                if (mySocket.Connected)
                {
                    mySocket.Shutdown(SocketShutdown.Both);
                }
                mySocket.Close();
            }
        }

        protected override void SysMapMsgHandler(ref CXNLMsg recvXnlMsg)
        {
            byte[] buf = recvXnlMsg.buf;
            // The record count is read at offset 15, so shorter buffers are ignored.
            if (buf == null || buf.Length < 16)
            {
                return;
            }
            byte numRecord = buf[15];
            // Records are 5 bytes from offset 16. Record 1 has its type at 21 and its address at
            // 23–24, which needs at least 25 bytes. Only the first type-0x07 record is used.
            for (byte i = 0; i < numRecord && 20 + i * 5 <= buf.Length; ++i)
            {
                if (recvXnlMsg.buf[16 + i * 5] == 0x07)
                {
                    status.oboardXNLAddres = recvXnlMsg.GetUInt16FromBuf(18 + i * 5);
                    break;
                }
            }
        }

        public void ReceiveLoop()
        {
            CXNLMsg msg = new CXNLMsg();
            msg.epXNL = mySocket.RemoteEndPoint;
            // One 1024-byte buffer is reused for every receive. Frames shorter than 12 bytes are
            // skipped.
            msg.buf = new byte[1024];
            while (alive)
            {
                try
                {
                    int retVal = mySocket.Receive(msg.buf);
                    if (retVal < 12)
                    {
                        continue;
                    }
                    Trace.WriteLine(LogMsg(ref msg, "StreamSock Received"));
                    HandleXnlMsg(ref msg);
                }
                catch (Exception e)
                {
                    if (e.GetType() == typeof(SocketException))
                    {
                        // Wakes the sender so it sees the lost connection. This ends the receive
                        // thread; other exceptions keep it looping.
                        resetEvent.Set();
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        public void RunConnectionLoop()
        {
            while (alive)
            {
                if (!mySocket.Connected)
                {
                    try
                    {
                        mySocket.Connect(netEP);
                    }
                    catch (Exception)
                    {
                        // A failed connect is retried on the next pass for as long as alive stays
                        // set.
                        continue;
                    }
                }
                // A new receive thread starts for each established connection.
                new Thread(ReceiveLoop).Start();
                while (mySocket.Connected)
                {
                    if (msgOut.Count > 0)
                    {
                        CXNLMsg msg = msgOut[0];
                        msgOut.RemoveAt(0);
                        mySocket.Send(msg.buf);
                        if (msg.needACK && status.Authorized)
                        {
                            // Messages needing an ack get a 500 ms repeating timer, but only while
                            // authorized. The timer is disposed on a matching ack or when
                            // Authorized is assigned.
                            msg.timer = new Timer(XNLSendTimer, msg, 500, 500);
                            status.AddToWaitList(msg);
                        }
                        Trace.WriteLine(LogMsg(ref msg, "StreamSock Sent"));
                    }
                    else
                    {
                        if (mySocket.Connected)
                        {
                            // Blocks until resetEvent is set, whether by new output, a socket
                            // error or Dispose.
                            resetEvent.WaitOne();
                            continue;
                        }
                    }
                }
                mySocket.Close();
                if (this.alive && ConnectionClosed != null)
                {
                    ConnectionClosed(this, null);
                    // A closed Socket cannot reconnect, so a new one is created for the next
                    // connect attempt.
                    mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
            }
        }
    }
}
