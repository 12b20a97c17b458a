/*
 * Checks the static address helpers against fixed inputs: parsing IPv4 text to a 32-bit value and
 * back, padding short addresses, matching addresses against a table of ranges and networks,
 * building prefix masks, and validating and comparing MAC address text.
 */
using System;
using Xunit;

namespace ConfigMaker.Tests
{
	public class HelperTests
	{
		[Fact]
		public void IpaddrParsesFormatsAndNormalizes()
		{
			// The first octet lands in the high byte: C0.A8.01.0A is 192.168.1.10.
			Assert.Equal(0xC0A8010Au, Ipaddr.FromString("192.168.1.10"));
			Assert.Equal("192.168.1.10", Ipaddr.ToString(0xC0A8010Au));
			Assert.Equal("192.168.1", Ipaddr.Get3Octet("192.168.1.10"));
			// Assert.Throws matches the exact type, so a wrong octet count or an octet above 255
			// must raise plain Exception, while a non-numeric octet surfaces as FormatException.
			Assert.Throws<Exception>(() => Ipaddr.FromString("192.168.1"));
			Assert.Throws<Exception>(() => Ipaddr.FromString("192.168.1.256"));
			Assert.Throws<FormatException>(() => Ipaddr.FromString("192.168.1.x"));

			Assert.Equal("10.1.2.3", Ipaddr.NormalizeIp("10.1.2.3"));
			// Missing trailing octets are filled with zeros, but at least two octets are required.
			Assert.Equal("10.1.2.0", Ipaddr.NormalizeIp("10.1.2"));
			Assert.Equal("10.1.0.0", Ipaddr.NormalizeIp("10.1"));
			Assert.Throws<Exception>(() => Ipaddr.NormalizeIp("10"));
		}

		[Fact]
		public void IpaddrTableMatchesRangesAndNetworks()
		{
			IpaddrTable table = new IpaddrTable();
			table.AddEntry(new IpaddrPair(Ipaddr.FromString("10.0.0.5"), Ipaddr.FromString("10.0.0.5")));
			table.AddEntry(Ipaddr.FromString("10.0.1.10"), Ipaddr.FromString("10.0.1.20"));
			table.AddEntry("10.0.2.0", 24);

			Assert.True(table.CheckIpaddr(Ipaddr.FromString("10.0.0.5")));
			Assert.False(table.CheckIpaddr(Ipaddr.FromString("10.0.0.6")));
			Assert.True(table.CheckIpaddr(Ipaddr.FromString("10.0.1.10")));
			Assert.True(table.CheckIpaddr(Ipaddr.FromString("10.0.1.20")));
			Assert.False(table.CheckIpaddr(Ipaddr.FromString("10.0.1.21")));
			Assert.True(table.CheckIpaddr(Ipaddr.FromString("10.0.2.255")));
			Assert.False(table.CheckIpaddr(Ipaddr.FromString("10.0.3.0")));

			// A range whose start is above its end is refused.
			Assert.Throws<Exception>(() => table.AddEntry(2u, 1u));
			// Network entries need a full four-octet address; the short form is not normalized
			// here.
			Assert.Throws<Exception>(() => table.AddEntry("10.0.2", 24));

			Assert.Equal(0xFFFFFF00u, Ipmask.GetBitMaskFromLen(24));
			Assert.Equal(0u, Ipmask.GetBitMaskFromLen(0));
			Assert.Equal(0xFFFFFFFFu, Ipmask.GetBitMaskFromLen(32));
		}

		[Fact]
		public void MacaddrComparesAndChecks()
		{
			// Comparison ignores letter case and colon separators.
			Assert.True(Macaddr.Compare("AA:BB:CC:00:11:22", "aabbcc001122"));
			Assert.False(Macaddr.Compare("aa:bb:cc:00:11:22", "aa:bb:cc:00:11:23"));

			Assert.True(Macaddr.IsFakeAddr("FF:FF:FF:FF:12:34"));
			Assert.True(Macaddr.IsFakeAddr("00:ff:00:ff:12:34"));
			Assert.False(Macaddr.IsFakeAddr("00:1a:2b:3c:4d:5e"));

			// Blank input counts as valid, but a wrong octet count throws instead of returning
			// false.
			Assert.True(Macaddr.CheckAddr(" "));
			Assert.True(Macaddr.CheckAddr("00:1A:2b:3c:4d:5e"));
			Assert.False(Macaddr.CheckAddr("00:1a:2b:3c:4d:5g"));
			Assert.Throws<Exception>(() => Macaddr.CheckAddr("00:1a:2b"));

			// CheckOctet alone accepts only two lower-case hex digits, yet CheckAddr above accepts
			// mixed case.
			Assert.True(Macaddr.CheckOctet("9f"));
			Assert.False(Macaddr.CheckOctet("9F"));
			Assert.False(Macaddr.CheckOctet("abc"));
		}
	}
}
