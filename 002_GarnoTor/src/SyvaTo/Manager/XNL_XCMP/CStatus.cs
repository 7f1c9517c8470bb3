/*
 * Holds the XNL state of one connection: addresses, keys, counters and the sent messages still
 * awaiting acknowledgement. The sender registers a message and its retry timer with AddToWaitList.
 * ValidateAckMsg drops the message when its acknowledgement arrives, and any change to Authorized
 * discards all pending ones.
 */
using System.Collections.Generic;
using System.Net.Sockets;

namespace SyvaTo.Manager.XNL_XCMP
{
    public class CStatus
    {
        public ushort masterXNLAddress;
        public ushort optionBoardXNLAddress;
        public ushort mainXNLAddress;
        public uint mainRadioID;
        public ushort logicalAddress;
        public uint keyWord1;
        public uint keyWord2;
        public byte transactionIdBase;
        public ushort[] transactions;
        private byte xnlFlag;
        private byte transID;
        private bool authorized;
        private List<CXNLMsg> waitList;
        /// <summary>
        /// Each read advances the flag before returning it. Starting from 0, the first read gives
        /// 1, and a read after 7 gives 0.
        /// </summary>
        public byte XNLFlag
        {
            get
            {
                if(xnlFlag == 0x07)
                {
                    xnlFlag = 0x00;
                }
                else
                {
                    xnlFlag += 0x01;
                }
                return xnlFlag;
            }
        }

        /// <summary>
        /// Returns the current value, then increments it; in the default unchecked context it wraps
        /// from 255 to 0.
        /// </summary>
        public byte TransID
        {
            get
            {
                return transID++;
            }
        }
        
        public bool Authorized
        {
            get
            {
                return authorized;
            }
            // Setting either value disposes every waiting timer and empties the list.
            set
            {
                authorized = value;
                foreach (CXNLMsg xnlMsg in waitList)
                {
                    if(xnlMsg.timer != null)
                    {
                        xnlMsg.timer.Dispose();
                    }
                }
                waitList.Clear();
            }
        }

        /// <summary>
        /// Messages are tracked only while authorized.
        /// </summary>
        public void AddToWaitList(CXNLMsg msg)
        {
            if(authorized)
            {
                waitList.Add(msg);
            }
        }
        /// <summary>
        /// Removes only the first message whose transaction and flag both match, disposing its
        /// timer. An unmatched acknowledgement is ignored.
        /// </summary>
        public void ValidateAckMsg(CXNLMsg pXnlMsg)
        {
            ushort trans = pXnlMsg.XNLTrans;
            byte xnlFlag = pXnlMsg.XNLFlag;
            for (int i = 0; i < waitList.Count; ++i)
            {
                if (waitList[i].XNLTrans == trans && xnlFlag == waitList[i].XNLFlag)
                {
                    waitList[i].timer.Dispose();
                    waitList.RemoveAt(i);
                    break;
                }
            }
        }

        public CStatus()
        {
            transactions = new ushort[8];
            waitList = new List<CXNLMsg>();
        }
    }
}
