/*
 * Loads the program's settings from the application config: paths for the header, footer, user
 * list, template folder and output file, plus IP ranges that each carry a starting filter id.
 * ReadAppConfig fills the public fields and reports each missing setting on the console. It then
 * fills Users from the user file, so the caller must check its result before using the fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;


namespace ConfigMaker
{
	public class AppConfig
	{
		/// <summary>
		/// Each path stays empty until ReadAppConfig finds a matching key, and the later checks
		/// treat an empty value as missing.
		/// </summary>
		public string	Fsheader;
		public string	Fsfooter;
		public string	Fileusers;
		public string	FilterFolder;
		public string	Result;

		/// <summary>
		/// Each entry holds one validated range and its base filter id; Program takes the first
		/// entry whose range contains a user's address.
		/// </summary>
		public List<IpaddrTable>	Iptables;
		public List<User>			Users;
	
		public AppConfig()
		{
			Fsheader = "";
			Fsfooter = "";
			Fileusers = "";
			Result = "";
			FilterFolder = "";
			Iptables = new List<IpaddrTable>();
			Users = new List<User>();
		}

		public bool ReadAppConfig(bool debug)
		{
			string[] keys = ConfigurationManager.AppSettings.AllKeys;
			NameValueCollection appSettings = ConfigurationManager.AppSettings;
			int count = appSettings.Count;
			// Keys are matched by lowercase prefix, so "range2" also counts as a range, and when
			// two keys share a path prefix the later one wins.
			for (int i = 0; i < count; i++)
			{
				if (keys[i].ToLower().StartsWith("filtersetheader"))
				{
					Fsheader = appSettings[i];
					if (debug)
						Console.WriteLine("Файл заголовка набора фильтров: " + Fsheader);
				}

				if (keys[i].ToLower().StartsWith("filterfolder"))
				{
					FilterFolder = appSettings[i];
					if (debug)
						Console.WriteLine("Папка с шаблонами фильтрами пользователей: " + FilterFolder);
				}

				if (keys[i].ToLower().StartsWith("filtersetfooter"))
				{
					Fsfooter = appSettings[i];
					if (debug)
						Console.WriteLine("Файл окончания набора фильтров: " + Fsfooter);
				}
				if (keys[i].ToLower().StartsWith("users"))
				{
					Fileusers = appSettings[i];
					if (debug)
						Console.WriteLine("Файл с пользователями: " + Fileusers);
				}
				if (keys[i].ToLower().StartsWith("result"))
				{
					Result = appSettings[i];
					if (debug)
						Console.WriteLine("Результирующий файл набора фильтров: " + Result);
				}

				if (keys[i].ToLower().StartsWith("range"))
				{
					string[] parms = appSettings[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					if ( parms.Length == 3 )
					{
						uint startIp;
						uint endIp;
						int startFilId;

						try
						{
							startIp = Ipaddr.FromString( parms[0] );
						}
						catch (Exception)
						{
							continue;
						}
						try
						{
							endIp = Ipaddr.FromString(parms[1]);
						}
						catch (Exception)
						{
							continue;
						}
						try
						{
							startFilId = int.Parse(parms[2]);
						}
						catch (Exception)
						{
							continue;
						}

						IpaddrTable ipt = new IpaddrTable();
						
						// A reversed range (start above end) is skipped like the other bad values.
						try
						{
							ipt.AddEntry(new IpaddrPair(startIp, endIp));
						}
						catch (Exception)
						{
							continue;
						}

						ipt.StartFilterId = startFilId;
						if (debug)
						{
							string s = string.Format("Диапазон IP адресов: {0}-{1}", parms[0], parms[1]);
							Console.WriteLine(s);
						}

						Iptables.Add(ipt);
					}
				}


			}

			// Every check runs even after one fails, so all missing settings are reported at once,
			// and the user file is still read.
			bool retval = true;

			if (Fsheader.Length == 0)
			{
				Console.WriteLine("Ошибка! Не задан файл заголовка набора фильтров.");
				retval = false;
			}

			if (FilterFolder.Length == 0)
			{
				Console.WriteLine("Ошибка! Не задана папка с фильтрами пользователей.");
				retval = false;
			}

			if (Fsfooter.Length == 0)
			{
				Console.WriteLine("Ошибка! Не задан файл окончания набора фильтров.");
				retval = false;
			}

			if (Fileusers.Length == 0)
			{
				Console.WriteLine("Ошибка! Не задан файл с пользователями.");
				retval = false;
			}

			if (Result.Length == 0)
			{
				Console.WriteLine("Ошибка! Не задан файл результирующего набора фильтров.");
				retval = false;
			}

			if (Iptables.Count == 0)
			{
				Console.WriteLine("Ошибка! Не задан диапазон IP адресов пользователей.");
				retval = false;
			}

			// Cleared first so that a repeated call does not add users on top of the earlier list.
			Users.Clear();

			try
			{
				User.ReadUserConfig(Fileusers, ref Users);
			}
			catch (Exception e)
			{
				string msg = "Ошибка чтения файла с пользователями, " + e.Message;
				Console.WriteLine(msg);
				retval = false;
			}

			return retval;
		}


	}
}
