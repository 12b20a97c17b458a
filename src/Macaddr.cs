/*
 * Checks and compares MAC address strings written as colon-separated hex pairs, ignoring case.
 */
using System;


namespace ConfigMaker
{
	public class Macaddr
	{

		/// <summary>
		/// Colons are stripped and case is lowered before comparing, so "AA:BB:CC:DD:EE:FF" equals
		/// "aabbccddeeff".
		/// </summary>
		public static bool Compare(string m1, string m2)
		{
			string t1 = m1.ToLower();
			int ind = t1.IndexOf(':');
			while (ind >= 0)
			{
				t1 = t1.Remove(ind, 1);
				ind = t1.IndexOf(':');
			}

			string t2 = m2.ToLower();
			ind = t2.IndexOf(':');
			while (ind >= 0)
			{
				t2 = t2.Remove(ind, 1);
				ind = t2.IndexOf(':');
			}

			if (t1 != t2)
				return false;

			return true;
		}

		/// <summary>
		/// Only the first four octets are tested, after lowering case and trimming trailing
		/// whitespace.
		/// </summary>
		public static bool IsFakeAddr(string mac_str)
		{
			string s = mac_str.ToLower().TrimEnd();
			if (s.StartsWith("ff:ff:ff:ff"))
				return true;
			if (s.StartsWith("00:ff:00:ff"))
				return true;
			if (s.StartsWith("ff:00:ff:00"))
				return true;

			return false;
		}

		/// <summary>
		/// Trailing whitespace is trimmed first. A part count other than six throws, while a badly
		/// formed pair only returns false.
		/// </summary>
		public static bool CheckAddr(string mac_str)
		{
			// если пустая строка, возвращаем true
			string str = mac_str.ToLower().TrimEnd();
			if (str.Length == 0)
				return true;

			string[] tokens = str.Split(':');
			if (tokens.Length != 6)
			{
				throw new Exception("Bad Ipaddress");
			}

			for (int i = 0; i < 6; i++)
			{
				if (!CheckOctet(tokens[i]))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Callers pass lowercase text, so only digits and a to f count: "0A" fails, "0a" passes,
		/// and any length other than two fails.
		/// </summary>
		public static bool CheckOctet(string s)
		{
			if (s.Length != 2)
				return false;

			char[] ch = s.ToCharArray(0, 2);
			bool ch1 = false;
			bool ch2 = false;

			if (Char.IsDigit(ch[0]))
				ch1 = true;
			switch (ch[0])
			{
				case 'a':		ch1 = true; break;
				case 'b':		ch1 = true; break;
				case 'c':		ch1 = true; break;
				case 'd':		ch1 = true; break;
				case 'e':		ch1 = true; break;
				case 'f':		ch1 = true; break;
			}

			if (Char.IsDigit(ch[1]))
				ch2 = true;
			switch (ch[1])
			{
				case 'a':		ch2 = true; break;
				case 'b':		ch2 = true; break;
				case 'c':		ch2 = true; break;
				case 'd':		ch2 = true; break;
				case 'e':		ch2 = true; break;
				case 'f':		ch2 = true; break;
			}
			if (!ch1 || !ch2)       // неправильный формат октета
				return false;

			return true;
		}


	}
}
