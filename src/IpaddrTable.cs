/*
 * Keeps a list of inclusive IPv4 ranges that share one base filter id and tells whether an address
 * falls in any of them.
 */
using System;
using System.Collections;

namespace ConfigMaker
{
	public class IpaddrTable
	{
		ArrayList at;

		protected int startFilterId;
		public int StartFilterId
		{
			get { return startFilterId; }
			set { startFilterId = value; }
		}

		public IpaddrTable()
		{
			at = new ArrayList();
			startFilterId = 0;
		}

		/// <summary>
		/// Bounds are inclusive, and an empty table matches nothing.
		/// </summary>
		public bool CheckIpaddr(uint addr)
		{
			bool retval = false;
			foreach (IpaddrPair ip in at)
			{
				if (ip.startIp <= addr && ip.endIp >= addr)
				{
					retval = true;
					break;
				}
			}
			return retval;
		}

		public void AddEntry(uint startIp, uint endIp)
		{
			IpaddrPair ip = new IpaddrPair(startIp, endIp);
			AddEntry(ip);
		}

		public void AddEntry(string network, int mask)
		{
			uint ip;
			try
			{
				ip = Ipaddr.FromString(network);
			}
			catch (Exception)
			{
				throw new Exception("Неправильно задан адрес сети.");
			}

			uint x = 0;
			for (int i = 32; i > mask; i--)
			{
				x = x << 1;
				x++;
			}

			AddEntry(ip, (ip + x));
		}

		public void AddEntry(IpaddrPair ipair)
		{
			if (ipair.startIp > ipair.endIp)
				throw new Exception("Неверно задан диапазон IP адресов.");

			at.Add(ipair);
		}


	}
}
