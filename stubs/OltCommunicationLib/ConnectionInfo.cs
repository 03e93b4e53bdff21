// Stand-in for the maker's OltCommunicationLib (not to be had): the description of how a host
// connects to an OLT, as the connection dialog edits it. It opens no connection.
using Utilities;

namespace OltCommunicationLib
{
	/// <summary>The values match the dialog's tabs: Ethernet, serial over TCP, local serial.</summary>
	public enum ConnectionType
	{
		Ethernet,
		Comtrol,
		Serial
	}

	public class ConnectionInfo
	{
		public ConnectionType Type { get; set; }
		public EthernetInfo Ethernet { get; set; }
		public ComtrolInfo Comtrol { get; set; }
		public SerialInfo Serial { get; set; }

		public ConnectionInfo()
		{
			Ethernet = new EthernetInfo { HostIP = new IpAddress(), OltIP = new IpAddress(), HostPort = 14113, OltPort = 14113 };
			Comtrol = new ComtrolInfo { IP = new IpAddress(), Port = 8000 };
			Serial = new SerialInfo { Port = 1, BaudRate = 9600 };
		}

		public ConnectionInfo Clone()
		{
			return new ConnectionInfo
			{
				Type = Type,
				Ethernet = new EthernetInfo { HostIP = Copy(Ethernet.HostIP), OltIP = Copy(Ethernet.OltIP), HostPort = Ethernet.HostPort, OltPort = Ethernet.OltPort },
				Comtrol = new ComtrolInfo { IP = Copy(Comtrol.IP), Port = Comtrol.Port },
				Serial = new SerialInfo { Port = Serial.Port, BaudRate = Serial.BaudRate }
			};
		}

		private static IpAddress Copy(IpAddress ip)
		{
			return new IpAddress { Address = ip.Address };
		}

		public class EthernetInfo
		{
			public IpAddress HostIP { get; set; }
			public IpAddress OltIP { get; set; }
			public int HostPort { get; set; }
			public int OltPort { get; set; }
		}

		public class ComtrolInfo
		{
			public IpAddress IP { get; set; }
			public int Port { get; set; }
		}

		public class SerialInfo
		{
			public int Port { get; set; }
			public int BaudRate { get; set; }
		}
	}
}
