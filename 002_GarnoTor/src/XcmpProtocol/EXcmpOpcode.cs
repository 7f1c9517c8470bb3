/*
 * Maps XCMP opcode names to uint values, visible only inside its assembly. The values follow one
 * scheme: a reply is its request plus 0x8000, and a broadcast is the request plus 0xB000. Some
 * groups lack a member: MENUCTRL has no broadcast, and DEVINITSTS, PUINPUT, BATLVL and SIGBRDCST
 * have no request.
 */
using GarnoTor.Device;
using GarnoTor.Device.Properties;


namespace XcmpProtocol
{
    internal enum EXcmpOpcode : uint
    {
        RSTATUS = 14u,
        /// <summary>
        /// RSTATUS 14 is 0x000E, and 0x000E + 0x8000 = 0x800E = 32782, which is this reply.
        /// </summary>
        RSTATUSR = 32782u,
        VERINFO = 15u,
        VERINFOR = 32783u,
        /// <summary>
        /// 46080 is 0xB400, the broadcast offset on its own.
        /// </summary>
        DEVINITSTS = 46080u,
        PUINPUT = 46085u,
        BTNCONFIGREQ = 1042u,
        BTNCONFIGREP = 33810u,
        /// <summary>
        /// BTNCONFIGREQ 1042 is 0x412, and 0x412 + 0xB000 = 0xB412 = 46098, which is this
        /// broadcast.
        /// </summary>
        BTNCONFIGBRDCTS = 46098u,
        LANGPKINFO = 44u,
        LANGPKINFOR = 32812u,
        /// <summary>
        /// The offset holds for low requests too: LANGPKINFO 44 is 0x2C, and 0x2C + 0xB000 = 45100.
        /// </summary>
        LANGPKINFOBCST = 45100u,
        DISPTXTRQ = 1025u,
        DISPTXTRP = 33793u,
        DISPTEXT = 46081u,
        INDUPDRQ = 1026u,
        INDUPDRP = 33794u,
        INDUPDAT = 46082u,
        TONECTRLREQ = 1033u,
        TONECTRLREP = 33801u,
        TONECTRLBRDCST = 46089u,
        BATLVL = 46096u,
        BRIGHTNESSREQ = 1041u,
        BRIGHTNESSR = 33809u,
        BRIGHTNESSB = 46097u,
        VOLCTRLREQ = 1030u,
        VOLCTRLREP = 33798u,
        VOLSTAT = 46086u,
        SPKRCTRLREQ = 1031u,
        SPKRCTRLREP = 33799u,
        SPKRSTAT = 46087u,
        MICCTRLREQ = 1038u,
        MICCTRLREP = 33806u,
        MICCTRLSTAT = 46094u,
        AUDRTCTRLREQ = 1044u,
        AUDRTCTRLREP = 33812u,
        AUDRTCTRLBRDSCT = 46100u,
        SUBAUDDEVREQ = 1069u,
        SUBAUDDEVREP = 33837u,
        AFXCON = 28u,
        AFXCONR = 32796u,
        KEYREQ = 1045u,
        KEYREP = 33813u,
        KEYBRDCST = 46101u,
        SIGBRDCST = 46107u,
        TXPWRLVLREQ = 1032u,
        TXPWRLVLREP = 33800u,
        TXPWRLVLSTAT = 46088u,
        SHUTDWNREQ = 1034u,
        SHUTDWNREP = 33802u,
        SHUTDWNBRDCST = 46090u,
        MONREQ = 1036u,
        MONREP = 33804u,
        MONBRDCST = 46092u,
        CHZNSELREQ = 1037u,
        CHZNSELREP = 33805u,
        CHZNSELSTAT = 46093u,
        SCANREQ = 1039u,
        SCANREP = 33807u,
        SCANBRDCST = 46095u,
        RRCTRLREQ = 1052u,
        RRCTRLREP = 33820u,
        RRCTRLBRDCST = 46108u,
        DEVCTRLREQ = 1057u,
        DEVCTRLREP = 33825u,
        DEVCTRLBCST = 46113u,
        DEVMGMTREQ = 1064u,
        DEVMGMTREP = 33832u,
        DEVMGMTBCST = 46120u,
        PINCTRLREQ = 1081u,
        PINCTRLREP = 33849u,
        PINCTRLBRDCST = 46137u,
        NAVREQ = 1055u,
        NAVREP = 33823u,
        NAVBRDCST = 46111u,
        MENUCTRLREQ = 1056u,
        MENUCTRLREP = 33824u,
        EMGREQ = 1043u,
        EMGREP = 33811u,
        EMBRDCST = 46099u,
        CALLCTRLREQ = 1054u,
        CALLCTRLREP = 33822u,
        CALLCTRLBRDCST = 46110u,
        DATAREQ = 1053u,
        DATAREP = 33821u,
        DATABRDCST = 46109u,
        /// <summary>
        /// CLONEWR 265 (0x109) pairs with CLONEWRR 33033 (0x8109), and neither clone pair has a
        /// broadcast member.
        /// </summary>
        CLONEWR = 265u,
        CLONEWRR = 33033u,
        CLONERD = 266u,
        CLONERDR = 33034u
    }
}
