/*
 * Converts dotted IPv4 text to and from a 32-bit number with the first octet in the high byte, and
 * pads short network prefixes to four octets.
 */
using System;
using System.Text.RegularExpressions;


namespace ConfigMaker
{
	public class Ipaddr
	{

		public static uint FromString(string ipaddr_str)
		{
			string[]	tokens;
			tokens = ipaddr_str.Split('.');
			if (tokens.Length != 4)
			{
				throw new Exception("Bad Ipaddress");
			}

			uint o1 = uint.Parse(tokens[0]);
			uint o2 = uint.Parse(tokens[1]);
			uint o3 = uint.Parse(tokens[2]);
			uint o4 = uint.Parse(tokens[3]);

			if (o1 < 0 || o2 < 0 || o3 < 0 || o4 < 0)
			{
				throw new Exception("Bad Ipaddress");
			}
			if (o1 > 255 || o2 > 255 || o3 > 255 || o4 > 255)
			{
				throw new Exception("Bad Ipaddress");
			}
			
			uint retval = o1 << 24;
			retval += o2 << 16;
			retval += o3 << 8;
			retval += o4;

			return retval;
		}

		public static string ToString(uint a)
		{
			uint o1 = (a >> 24) & 0xFF;
			uint o2 = (a >> 16) & 0xFF;
			uint o3 = (a >> 8) & 0xFF;
			uint o4 = (a >> 0) & 0xFF;

			string s = string.Format("{0}.{1}.{2}.{3}", o1, o2, o3, o4);

			return s;
		}

		public static string Get3Octet(string ip_addr)
		{
			uint addr = Ipaddr.FromString(ip_addr);
			return Get3Octet(addr);
		}

		/// <summary>
		/// Drops the last octet, so 167838211 gives "10.1.2".
		/// </summary>
		public static string Get3Octet(uint a)
		{
			uint o1 = (a >> 24) & 0xFF;
			uint o2 = (a >> 16) & 0xFF;
			uint o3 = (a >> 8) & 0xFF;

			string s = string.Format("{0}.{1}.{2}", o1, o2, o3);

			return s;
		}


		public static string NormalizeIp(string ip)
		{
			string retval = ip;

			// ip 4 октета
			Regex prereg;
			Match premat;

			prereg = new Regex(@"^(\d{1,3}\.){3}\d{1,3}$");
			premat = prereg.Match(ip);

			if (premat.Success)
			{
				return retval;
			}

			// ip 3 октет
			prereg = new Regex(@"^(\d{1,3}\.){2}\d{1,3}$");
			premat = prereg.Match(ip);

			if (premat.Success)
			{
				retval += ".0";
				return retval;
			}

			// ip 2 октета
			prereg = new Regex(@"^\d{1,3}\.\d{1,3}$");
			premat = prereg.Match(ip);

			if (premat.Success)
			{
				retval += ".0.0";
				return retval;
			}

			// не ip адрес
			throw new Exception("bad ip address");
		}

	}
}
