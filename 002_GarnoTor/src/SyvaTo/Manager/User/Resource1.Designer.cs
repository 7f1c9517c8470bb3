using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace SyvaTo.Manager.User
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Resource1
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Resource1()
		{
			RuntimeInit.Loader.Initialize();
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new ResourceManager("SyvaTo.Manager.User.Resource1", typeof(Resource1).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				resourceCulture = value;
			}
		}

		internal static string _0dBm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10230), resourceCulture);
			}
		}

		internal static string _1_bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10244), resourceCulture);
			}
		}

		internal static string _1000ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10260), resourceCulture);
			}
		}

		internal static string _100ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10278), resourceCulture);
			}
		}

		internal static string _110
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10294), resourceCulture);
			}
		}

		internal static string _115200
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10306), resourceCulture);
			}
		}

		internal static string _1200
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10324), resourceCulture);
			}
		}

		internal static string _128
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10338), resourceCulture);
			}
		}

		internal static string _12dBm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10350), resourceCulture);
			}
		}

		internal static string _14400
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10366), resourceCulture);
			}
		}

		internal static string _15_bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10382), resourceCulture);
			}
		}

		internal static string _16
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10400), resourceCulture);
			}
		}

		internal static string _1800
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10410), resourceCulture);
			}
		}

		internal static string _18dBm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10424), resourceCulture);
			}
		}

		internal static string _19200
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10440), resourceCulture);
			}
		}

		internal static string _1MBPS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10456), resourceCulture);
			}
		}

		internal static string _2_bit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10472), resourceCulture);
			}
		}

		internal static string _200ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10488), resourceCulture);
			}
		}

		internal static string _2400
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10504), resourceCulture);
			}
		}

		internal static string _255
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10518), resourceCulture);
			}
		}

		internal static string _2MBPS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10530), resourceCulture);
			}
		}

		internal static string _300
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10546), resourceCulture);
			}
		}

		internal static string _300ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10558), resourceCulture);
			}
		}

		internal static string _32
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10574), resourceCulture);
			}
		}

		internal static string _38400
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10584), resourceCulture);
			}
		}

		internal static string _400ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10600), resourceCulture);
			}
		}

		internal static string _4800
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10616), resourceCulture);
			}
		}

		internal static string _5_bits
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10630), resourceCulture);
			}
		}

		internal static string _500ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10648), resourceCulture);
			}
		}

		internal static string _57600
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10664), resourceCulture);
			}
		}

		internal static string _6_bits
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10680), resourceCulture);
			}
		}

		internal static string _600
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10698), resourceCulture);
			}
		}

		internal static string _600ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10710), resourceCulture);
			}
		}

		internal static string _64
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10726), resourceCulture);
			}
		}

		internal static string _6dBm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10736), resourceCulture);
			}
		}

		internal static string _7_bits
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10750), resourceCulture);
			}
		}

		internal static string _700ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10768), resourceCulture);
			}
		}

		internal static string _7200
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10784), resourceCulture);
			}
		}

		internal static string _8_bits
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10798), resourceCulture);
			}
		}

		internal static string _800ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10816), resourceCulture);
			}
		}

		internal static string _900ms
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10832), resourceCulture);
			}
		}

		internal static string _9600
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10848), resourceCulture);
			}
		}

		internal static string _Blocked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10862), resourceCulture);
			}
		}

		internal static string AgentTransfer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10882), resourceCulture);
			}
		}

		internal static string EvenParity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10912), resourceCulture);
			}
		}

		internal static string HardwareHandshaking
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10936), resourceCulture);
			}
		}

		internal static string HCURR
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10978), resourceCulture);
			}
		}

		internal static string LCURR
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(10992), resourceCulture);
			}
		}

		internal static string MarkParity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11006), resourceCulture);
			}
		}

		internal static string NoParity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11030), resourceCulture);
			}
		}

		internal static string Normal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11050), resourceCulture);
			}
		}

		internal static string OddParity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11066), resourceCulture);
			}
		}

		internal static string Pin21_HLvl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11088), resourceCulture);
			}
		}

		internal static string Pin21_LLvl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11112), resourceCulture);
			}
		}

		internal static string Pin22_HLvl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11136), resourceCulture);
			}
		}

		internal static string Pin22_LLvl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11160), resourceCulture);
			}
		}

		internal static string Pin4_HLvl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11184), resourceCulture);
			}
		}

		internal static string Pin4_LLvl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11206), resourceCulture);
			}
		}

		internal static string SpaceParity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11228), resourceCulture);
			}
		}

		internal static string strBytes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11254), resourceCulture);
			}
		}

		internal static string strCannotReadCodeplug
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11274), resourceCulture);
			}
		}

		internal static string strConfigurationFiles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11320), resourceCulture);
			}
		}

		internal static string strConfigurationIsChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11366), resourceCulture);
			}
		}

		internal static string strConnect
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11420), resourceCulture);
			}
		}

		internal static string strDownloadingComplete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11444), resourceCulture);
			}
		}

		internal static string strErrorDownloading
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11492), resourceCulture);
			}
		}

		internal static string strErrorFwDownloading
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11534), resourceCulture);
			}
		}

		internal static string strErrorOpeningFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11580), resourceCulture);
			}
		}

		internal static string strErrorValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11622), resourceCulture);
			}
		}

		internal static string strFwDownloadingComplete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11652), resourceCulture);
			}
		}

		internal static string strLanguageTogle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11704), resourceCulture);
			}
		}

		internal static string strLoaded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11740), resourceCulture);
			}
		}

		internal static string strNoCompatibleDevices
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11762), resourceCulture);
			}
		}

		internal static string strRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11810), resourceCulture);
			}
		}

		internal static string strTimeOut
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11828), resourceCulture);
			}
		}

		internal static string strUpdate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11852), resourceCulture);
			}
		}

		internal static string strUpdateFileNotFound
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11874), resourceCulture);
			}
		}

		internal static string strWrite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11920), resourceCulture);
			}
		}

		internal static string Swift6
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11940), resourceCulture);
			}
		}

		internal static string SwiftAgent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11956), resourceCulture);
			}
		}

		internal static string SwiftAgentWNrfPrg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(11980), resourceCulture);
			}
		}

		internal static string SwiftAnalogAgent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(12018), resourceCulture);
			}
		}

		internal static string SwiftIndoorBeacon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(12054), resourceCulture);
			}
		}

		internal static string SwiftOB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(12092), resourceCulture);
			}
		}

		internal static string SwiftOBtest
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(12110), resourceCulture);
			}
		}

		internal static string SwiftRetranslator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(12136), resourceCulture);
			}
		}

		internal static string TrackerTransfer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(12174), resourceCulture);
			}
		}

		internal static string UnknownDevice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(12208), resourceCulture);
			}
		}

		internal static string UsbAgentTransfer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString(StringTable.Decoder.Get(12238), resourceCulture);
			}
		}
	}
}
