/*
 * Builds and reads XNL frames held in a byte array: a 14-byte big-endian header carrying length,
 * opcode, version, flag, destination, source, transaction and payload length, followed by an XCMP
 * payload. The constructors either wrap received bytes or build request frames from a CStatus. The
 * properties decode header fields in place from buf. MsgList queues these messages under a lock
 * and signals a waiting handler thread each time one is added.
 */
using System;
using System.Net;
using System.Threading;
using System.Collections.Generic;

namespace SyvaTo.Manager.XNL_XCMP {
    public class CXNLMsg {
        public const int XCMP_PACKET_OFFSET = 14;
        public byte[] buf;
        public EndPoint epXNL;
        public bool needACK;
        public int count;
        public Timer timer;
        public CXNLMsg() {
            count = 3;
        }
        /// <summary>
        /// Keeps a reference to the received array without copying or checking it; buf needs at
        /// least four bytes for the opcode check below.
        /// </summary>
        public CXNLMsg(Byte[] buf, EndPoint epXNL) {
            count = 3;
            this.buf = buf;
            this.epXNL = epXNL;
            // Only data messages expect an acknowledgement.
            this.needACK = XNLOpcode == (UInt16)XNL_MESSAGE.XNL_DATA_MSG;
        }
        // only call for Request
        public CXNLMsg(EndPoint epXNL, CStatus status, byte[] pcPayload) {
            count = 3;            
            this.epXNL = epXNL;
            this.needACK = true;
            int nPayloadLen = 0;

            if(pcPayload != null)
                nPayloadLen = pcPayload.Length;

            // Header plus payload: a 3-byte payload gives a 17-byte buf and a length field of 15,
            // because that field counts every byte after its own two.
            buf = new byte[nPayloadLen + XCMP_PACKET_OFFSET];
            buf[0] = (byte)((nPayloadLen + 12)>>8);
            buf[1] = (byte)((nPayloadLen + 12) & 0xFF);
            buf[2] = 0;
            buf[3] = (byte)XNL_MESSAGE.XNL_DATA_MSG;
            buf[4] = 1; //XNLVersion;
            buf[5] = status.XNLFlag;

            // The short-circuit keeps pcPayload[0] from being read when there is no payload; a
            // first payload byte whose high nibble is 0xB, such as 0xB4, gets destination 0
            // instead of the master address.
            if(nPayloadLen == 0 || (pcPayload[0]&0xf0) != 0xB0) {
                buf[6] = (byte)(status.masterXNLAddress>>8);
                buf[7] = (byte)(status.masterXNLAddress & 0xFF);
            } else {
                buf[6] = 0;
                buf[7] = 0;
            }

            buf[8] = (byte)(status.mainXNLAddress>>8);
            buf[9] = (byte)(status.mainXNLAddress & 0xFF);
            // The transaction id puts the base byte in the high half and TransID in the low half,
            // matching how XNLTrans reads it back.
            buf[10] = status.transactionIdBase;
            buf[11] = status.TransID;
            buf[12] = (byte)(nPayloadLen>>8);
            buf[13] = (byte)(nPayloadLen & 0xFF);

            if(nPayloadLen > 0) {
                Array.Copy(pcPayload, 0, buf, XCMP_PACKET_OFFSET, nPayloadLen);
            }
        }
        // only call for Request 
        public CXNLMsg(EndPoint epXNL, CStatus status, int nPayloadLen) {
            count = 3;
            this.epXNL = epXNL;
            this.needACK = true;
 
            buf = new byte[nPayloadLen + XCMP_PACKET_OFFSET];
            buf[0] = (byte)((nPayloadLen + 12)>>8);
            buf[1] = (byte)((nPayloadLen + 12) & 0xFF);
            buf[2] = 0;
            buf[3] = (byte)XNL_MESSAGE.XNL_DATA_MSG;
            buf[4] = 1; //XNLVersion;
            buf[5] = status.XNLFlag;
            
            buf[6] = (byte)(status.masterXNLAddress>>8);
            buf[7] = (byte)(status.masterXNLAddress & 0xFF);

            buf[8] = (byte)(status.mainXNLAddress>>8);
            buf[9] = (byte)(status.mainXNLAddress & 0xFF);
            buf[10] = status.transactionIdBase;
            buf[11] = status.TransID;
            buf[12] = (byte)(nPayloadLen>>8);
            buf[13] = (byte)(nPayloadLen & 0xFF);
        }

        public UInt16 MsgLength {
            get {return (UInt16)(buf[0] << 8 | buf[1]);}
        }

        public UInt16 XNLOpcode {
            get {return (UInt16)(buf[2] << 8 | buf[3]);}
        }
        
        public UInt16 XNLTrans {
            get {return (UInt16)(buf[10] << 8 | buf[11]);}
            set {buf[10]= (byte)(value>>8); buf[11] = (byte)(value);}
        }
        public byte XNLFlag {
            get {return buf[5];}
        }

        public UInt16 XNLDestinationAddress {
            get {return (UInt16)(buf[6] << 8 | buf[7]);}
            set {buf[6]= (byte)(value>>8); buf[7] = (byte)(value);}
        }

        public UInt16 XNLSourceAddress {
            get {return (UInt16)(buf[8] << 8 | buf[9]);}
        }
        public UInt16 PayloadLength {
            get {return (UInt16)(buf[12] << 8 | buf[13]);}
        }
        /// <summary>
        /// Reads the first two payload bytes, so a frame with fewer than two payload bytes throws
        /// IndexOutOfRangeException.
        /// </summary>
        public UInt16 XCMPOpcode {
            get {return (UInt16)(buf[XCMP_PACKET_OFFSET] << 8 | buf[XCMP_PACKET_OFFSET+1]);}
        }
        /// <summary>
        /// Reads the third payload byte, which follows the XCMP opcode.
        /// </summary>
        public XCMPReplyResult XCMPReplyResult {
            get {return (XCMPReplyResult)buf[XCMP_PACKET_OFFSET + 2];}
        }
        public UInt16 GetUInt16FromBuf(int offset) {
            return (UInt16)(buf[offset] << 8 | buf[offset+1]);
        }
        /// <summary>
        /// Big-endian; each byte is widened to UInt32 before shifting, so the first byte lands in
        /// bits 24-31 as an unsigned value.
        /// </summary>
        public UInt32 GetUInt32FromBuf(int offset) {
            return (UInt32)buf[offset] << 24 | (UInt32)buf[offset+1] << 16 | (UInt32)buf[offset+2] << 8 | buf[offset+3];
        }
    }

    /// <summary>
    /// The new modifiers hide the List methods, so only calls made through a MsgList reference take
    /// the lock, and only those Add calls signal the handler.
    /// </summary>
    public class MsgList: List<CXNLMsg> {
        private Object thisLock = new Object();
        EventWaitHandle eHandleContinueHandlerThread;

        public MsgList(EventWaitHandle continueHandlerThread) {
            eHandleContinueHandlerThread = continueHandlerThread;
        }

        public new void Add(CXNLMsg msg) {
            lock (thisLock) {
                base.Add(msg);
            }
            // Signalled after the lock is released, so the message is already in the list when the
            // waiting thread wakes.
            eHandleContinueHandlerThread.Set();
        }
        
        public new void RemoveAt(int index) {
            lock (thisLock) {
                base.RemoveAt(index);
            }
        }
        
        public new void Clear() {
            lock (thisLock) {
                base.Clear();
            }
        }
    }
}
