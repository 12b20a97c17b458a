/*
 * Holds one inclusive IPv4 range as two numbers from Ipaddr.FromString.
 */
namespace ConfigMaker
{
	public class IpaddrPair
	{
		public uint startIp;
		public uint endIp;

		public IpaddrPair()
		{
			startIp = 0;
			endIp = 0;
		}

		public IpaddrPair( uint start, uint end )
		{
			startIp = start;
			endIp = end;
		}


	}
}
