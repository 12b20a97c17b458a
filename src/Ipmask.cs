/*
 * Turns a prefix length into a netmask: 24 gives 0xFFFFFF00, and lengths outside 0..31 give all
 * ones.
 */
namespace ConfigMaker
{
	public class Ipmask
	{
		public static uint GetBitMaskFromLen(int mask)
		{
			uint retval = 0xFFFFFFFF;

			if (mask < 32 && mask >= 0)
			{
				retval = 0;
				for (int i = 0; i < mask; i++)
				{
					retval = retval >> 1;
					retval += 0x80000000;
				}
			}

			return retval;
		}

	}
}
