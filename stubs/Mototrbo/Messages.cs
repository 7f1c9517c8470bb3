// Stand-in for the radio library's XCMP messages: the replies and broadcasts the option-board
// controller reads, filled in by SimulatedRadio.
namespace Mototrbo.Xcmp.Messages
{
    public class XcmpMessage
    {
    }

    public class XcmpVersionInfoReply : XcmpMessage
    {
        public ResultCodes Result { get; set; }
        public string Value { get; set; }
    }

    public class XcmpDataReply : XcmpMessage
    {
        public DataTransferFunction Function { get; set; }
        public ResultCodes Result { get; set; }
        public byte SessionID { get; set; }
    }

    public class XcmpDataPayload
    {
        public byte SessionID { get; set; }
        /// <summary>
        /// The message type byte, then its data.
        /// </summary>
        public byte[] Payload { get; set; }
        public int PayloadLength { get { return Payload.Length; } }
    }

    public class XcmpDataBroadcast : XcmpMessage
    {
        public XcmpDataPayload DataPayload { get; set; }
    }

    public class XcmpDevMgmtReply : XcmpMessage
    {
        public ResultCodes Result { get; set; }
    }
}
