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
                    status.optionBoardXNLAddress = recvXnlMsg.GetUInt16FromBuf(18 + i * 5);
                    break;
                }
            }
        }

        public void ReceiveLoop()
        {
            CXNLMsg msg = new CXNLMsg();
            // The endpoint connected to, not read from the socket: Dispose may have closed it
            // before this thread runs.
            msg.epXNL = netEP;
            // One 1024-byte buffer is reused for every frame. A frame is gathered in two steps, its
            // 2-byte length and then the rest, however the bytes arrive: a frame split across
            // receives comes whole, and frames received together are taken one at a time. Frames
            // shorter than 12 bytes are skipped.
            msg.buf = new byte[1024];
            int count = 0;
            while (alive)
            {
                try
                {
                    int length = count < 2 ? 2 : msg.MsgLength + 2;
                    int retVal = mySocket.Receive(msg.buf, count, Math.Min(length, msg.buf.Length) - count, SocketFlags.None);
                    if (retVal == 0)
                    {
                        // The radio closed the connection. Closing the socket ends the sender's
                        // loop too, so it sees the lost connection.
                        mySocket.Close();
                        resetEvent.Set();
                        break;
                    }
                    count += retVal;
                    if (count < 2 || count < msg.MsgLength + 2)
                    {
                        continue;
                    }
                    length = count;
                    count = 0;
                    if (length < 12)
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
                        // thread; other exceptions are logged and keep it looping.
                        resetEvent.Set();
                        break;
                    }
                    else
                    {
                        Trace.WriteLine(e.ToString());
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
                        try
                        {
                            mySocket.Send(msg.buf);
                        }
                        catch (Exception)
                        {
                            // A connection reset or closed under the send ends this connection;
                            // it is closed and made again below.
                            break;
                        }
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
                if (this.alive)
                {
                    if (ConnectionClosed != null)
                    {
                        ConnectionClosed(this, null);
                    }
                    // A closed Socket cannot reconnect, so a new one is created for the next
                    // connect attempt, whether or not a handler is subscribed.
                    mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
            }
        }
    }
}
