namespace ConfigMaker
{
	/// <summary>
	/// Holds an address and prefix length; defaults describe a single host (/32).
	/// </summary>
	public class Ipnet
	{
		public uint addr;
		public int masklen;

		public Ipnet()
		{
			addr = 0;
			masklen = 32;
		}

		public Ipnet( uint _addr, int _masklen )
		{
			addr = _addr;
			masklen = _masklen;
		}


	}
}
