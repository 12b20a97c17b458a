/*
 * Builds one filter set file from the settings, a header, a footer and a template for each user
 * whose address lies in a configured range. The output is written as header, user filters and
 * footer, in that order. A failure to read the header or footer stops the run before anything is
 * written.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace ConfigMaker
{
	class Program
	{
		static void Main(string[] args)
		{
			AppConfig aconf = new AppConfig();
			if ( !aconf.ReadAppConfig(true) )
				return;

			Process(aconf);
			Thread.Sleep(500);
		}

		public static void Process(AppConfig appc)
		{
			StreamReader sr;
			StreamReader srTmf;
			StreamReader srFooter;
			StreamWriter sw;

			string hdrBuff = "";
			string footerBuff = "";
			string tmfBuff = "";
			string result = "";
			string rdString = "";

			try
			{
				using (sr = new StreamReader(appc.Fsheader, Encoding.UTF8))
				{
					while ((rdString = sr.ReadLine()) != null)
					{
						// Each line is right-trimmed and ended with CRLF, so the output has CRLF
						// line ends whatever the input used.
						rdString = rdString.TrimEnd() + "\r\n";
						hdrBuff += rdString;
					}
				}
			}
			catch (Exception e)
			{
				result = "Ошибка чтения заголовочного файла, " + e.Message;
				Console.WriteLine(result);
				return;
			}

			try
			{
				using (srFooter = new StreamReader(appc.Fsfooter, Encoding.UTF8))
				{
					while ((rdString = srFooter.ReadLine()) != null)
					{
						rdString = rdString.TrimEnd() + "\r\n";
						footerBuff += rdString;
					}
				}
			}
			catch (Exception e)
			{
				result = "Ошибка чтения файла окончания, " + e.Message;
				Console.WriteLine(result);
				return;
			}

			string userFilters = "";

			foreach (User user in appc.Users)
			{
				bool isExist = false;
				int startFilterId = 0;
				uint uip = Ipaddr.FromString(user.Ip);
				// The first table that contains the address wins, and a user in no range gets no
				// filter.
				foreach (IpaddrTable itab in appc.Iptables)
				{
					if (itab.CheckIpaddr(uip))
					{
						isExist = true;
						startFilterId = itab.StartFilterId;
						break;
					}
				}
				if (isExist)
				{
					uint x = uip & 0x000000FF;
					int fid = startFilterId + (int)x * 2;
					int fid1 = fid + 1;
					tmfBuff = "";
					try
					{
						// The folder is joined by plain concatenation, so it needs a trailing
						// separator; a missing template skips the user without a message.
						string filterFile = appc.FilterFolder + user.Planname + ".tmf";
						using (srTmf = new StreamReader(filterFile, Encoding.UTF8))
						{
							while ((rdString = srTmf.ReadLine()) != null)
							{
								rdString = rdString.TrimEnd() + "\r\n";
								tmfBuff += rdString;
							}
						}
					}
					catch (Exception)
					{
						continue;
					}

					string ftmp = tmfBuff;
					ftmp = ftmp.Replace("%FilterId%", fid.ToString());
					ftmp = ftmp.Replace("%FilterId1%", fid1.ToString());
					ftmp = ftmp.Replace("%FilterName%", user.Username);
					ftmp = ftmp.Replace("%FilterIp%", user.Ip);
					userFilters += ftmp;
				}
			}

			try
			{
				sw = new StreamWriter(appc.Result);
				sw.Write(hdrBuff);
				sw.Write(userFilters);
				sw.Write(footerBuff);
				sw.Close();
			}
			catch (Exception e)
			{
				result = "Ошибка записи файла, " + e.Message;
				Console.WriteLine(result);
				return;
			}

			Console.WriteLine("");
			Console.WriteLine("Набор фильтров успешно сформирован.");
		}
	}
}
