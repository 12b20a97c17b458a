/*
 * Reads the user list from a windows-1251 text file into User objects. It keeps only users whose
 * start and end dates include today, and only the first entry for each Uid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;


namespace ConfigMaker
{
	public class User
	{
		public int Uid;
		public string Username;
		public string Ip;
		public string Planname;
		public DateTime Dts;
		public DateTime Dte;

		public User()
		{
			Uid = 0;
			Username = "";
			Ip = "";
			Planname = "";
			Dts = new DateTime(2000, 1, 1, 0, 0, 0);
			Dte = new DateTime(2099, 12, 31, 23, 59, 59);
		}

		public static void ReadUserConfig(string fileusers, ref List<User> users)
		{
			CultureInfo provider = new CultureInfo("ru-RU");
			
			Encoding ec = Encoding.GetEncoding("windows-1251");
			string rdString = "";
			int line = 0;
			using (StreamReader sr = new StreamReader(fileusers, ec))
			{
				while ((rdString = sr.ReadLine()) != null)
				{
					line++;
					rdString = rdString.TrimEnd();
					// Lines starting with ';' are comments. Other lines must split into exactly
					// six comma-separated fields: uid, name, ip, plan name, and start and end
					// dates as dd.MM.yyyy. Empty fields are dropped before counting, so a line
					// with a blank field is too short.
					if (!rdString.StartsWith(";"))
					{
						string[] tokens;
						tokens = rdString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

						if (tokens.Length == 6)
						{
							User user = new User();
							try
							{
								// The address is validated first; any parse failure in this block
								// drops only this line through the empty catch.
								Ipaddr.FromString(tokens[2]);
								user.Uid = int.Parse(tokens[0]);
								user.Username = tokens[1];
								user.Ip = tokens[2];
								user.Planname = tokens[3];

								DateTime dts = DateTime.ParseExact(tokens[4], "dd.MM.yyyy", provider);
								DateTime dte = DateTime.ParseExact(tokens[5], "dd.MM.yyyy", provider);

								// The start is set to midnight and the end to 23:59:59, so a plan
								// that ends today still counts as current.
								user.Dts = new DateTime(dts.Year, dts.Month, dts.Day, 0, 0, 0);
								user.Dte = new DateTime(dte.Year, dte.Month, dte.Day, 23, 59, 59);

								// проверяем актуальность абонемента
								if (user.Dts > new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0))
									continue;
								if ( user.Dte < new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) )
									continue;

								bool bExist = false;
								foreach (User us0 in users)
								{
									if (us0.Uid == user.Uid)
									{
										bExist = true;
										break;
									}
								}

								if (!bExist)
									users.Add(user);
							}
							catch
							{
							}
						}
					}
				}
			}
		}

	}
}
