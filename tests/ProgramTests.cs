/*
 * Runs the built program as a separate process in a fresh temp folder with a generated app config,
 * then checks its console text and the result file. NewDir prepares the folder with a filters
 * subfolder and a footer, and RunExe must follow it because it copies the executable and writes
 * the config into that folder. One test covers filtering users by comment, field count, dates,
 * duplicate ids, missing templates and ranges. The other checks that configuration errors are all
 * reported and no result is written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace ConfigMaker.Tests
{
	public class ProgramTests
	{
		// Copies ConfigMaker.exe into a new temp folder, writes its config there and starts it.
		static string RunExe(string dir, string header, string range)
		{
			// The config is written beside the copy as ConfigMaker.exe.config so the started
			// process reads it as its own app settings.
			File.Copy(typeof(AppConfig).Assembly.Location, Path.Combine(dir, "ConfigMaker.exe"));
			File.WriteAllText(Path.Combine(dir, "ConfigMaker.exe.config"),
				"<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<configuration><appSettings>\n" +
				"<add key=\"FilterSetHeader\" value=\"" + header + "\" />\n" +
				"<add key=\"FilterSetFooter\" value=\"" + Path.Combine(dir, "footer.txt") + "\" />\n" +
				"<add key=\"FilterFolder\" value=\"" + Path.Combine(dir, "filters") + Path.DirectorySeparatorChar + "\" />\n" +
				"<add key=\"Users\" value=\"" + Path.Combine(dir, "users.txt") + "\" />\n" +
				"<add key=\"Result\" value=\"" + Path.Combine(dir, "result.txt") + "\" />\n" +
				range + "</appSettings></configuration>\n");

			ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(dir, "ConfigMaker.exe"));
			psi.UseShellExecute = false;
			psi.WorkingDirectory = dir;
			psi.RedirectStandardOutput = true;
			psi.StandardOutputEncoding = Encoding.UTF8;
			// UTF-8 output on both sides keeps the Cyrillic messages comparable.
			psi.EnvironmentVariables["LANG"] = "C.UTF-8";
			using (Process p = Process.Start(psi))
			{
				// Output is read to the end before waiting so a full pipe cannot block the child;
				// the wait then allows up to 60 seconds.
				string output = p.StandardOutput.ReadToEnd();
				Assert.True(p.WaitForExit(60000));
				return output;
			}
		}

		static string NewDir()
		{
			// A GUID name keeps parallel or repeated runs from sharing a folder.
			string dir = Path.Combine(Path.GetTempPath(), "cm-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "filters"));
			File.WriteAllText(Path.Combine(dir, "footer.txt"), "end\n");
			return dir;
		}

		[Fact]
		public void WritesFiltersOfCurrentUsersInRanges()
		{
			string dir = NewDir();
			// Trailing spaces are expected to be trimmed, and lines to be written with CRLF.
			File.WriteAllText(Path.Combine(dir, "header.txt"), "begin  \n");
			File.WriteAllText(Path.Combine(dir, "filters", "basic.tmf"),
				"f %FilterId% %FilterName% %FilterIp%\nf %FilterId1% %FilterName%\n");
			string today = DateTime.Today.ToString("dd.MM.yyyy");
			string yesterday = DateTime.Today.AddDays(-1).ToString("dd.MM.yyyy");
			string tomorrow = DateTime.Today.AddDays(1).ToString("dd.MM.yyyy");
			// Written in windows-1251 for the Cyrillic name. Only the today-only user and Petrov
			// are expected: the comment line, the five-field line, out-of-range, expired and
			// future users, the second id 1, and the plan with no template are all dropped.
			File.WriteAllText(Path.Combine(dir, "users.txt"),
				"; comment,a,192.168.5.7,basic,01.01.2000,31.12.2099\n" +
				"9,broken,192.168.5.9,basic,01.01.2000\n" +
				"1,Иванов,192.168.5.7,basic," + today + "," + today + "\n" +
				"2,Petrov,172.16.0.3,basic,01.01.2000,31.12.2099\n" +
				"3,Outside,192.168.6.1,basic,01.01.2000,31.12.2099\n" +
				"4,Expired,192.168.5.8,basic,01.01.2000," + yesterday + "\n" +
				"5,Future,192.168.5.10,basic," + tomorrow + ",31.12.2099\n" +
				"1,Repeated,192.168.5.11,basic,01.01.2000,31.12.2099\n" +
				"6,NoPlan,192.168.5.12,gold,01.01.2000,31.12.2099\n",
				Encoding.GetEncoding("windows-1251"));

			// Expected ids are the range base plus twice the last octet (100+2·7=114,
			// 500+2·3=506), with FilterId1 one higher.
			string output = RunExe(dir, Path.Combine(dir, "header.txt"),
				"<add key=\"range1\" value=\"192.168.5.1;192.168.5.254;100\" />\n" +
				"<add key=\"Range2\" value=\"172.16.0.1;172.16.0.9;500\" />\n");

			Assert.Contains("Набор фильтров успешно сформирован.", output);
			Assert.Equal("begin\r\n" +
				"f 114 Иванов 192.168.5.7\r\nf 115 Иванов\r\n" +
				"f 506 Petrov 172.16.0.3\r\nf 507 Petrov\r\n" +
				"end\r\n", File.ReadAllText(Path.Combine(dir, "result.txt")));
			Directory.Delete(dir, true);
		}

		[Fact]
		public void ReportsEveryErrorAndWritesNothing()
		{
			string dir = NewDir();
			File.WriteAllText(Path.Combine(dir, "users.txt"), "");

			// An empty header and an octet of 300 each produce their own error, and no result file
			// appears.
			string output = RunExe(dir, "",
				"<add key=\"range\" value=\"192.168.5.300;192.168.5.254;100\" />\n");

			Assert.Contains("Ошибка! Не задан файл заголовка набора фильтров.", output);
			Assert.Contains("Ошибка! Не задан диапазон IP адресов пользователей.", output);
			Assert.DoesNotContain("успешно", output);
			Assert.False(File.Exists(Path.Combine(dir, "result.txt")));
			Directory.Delete(dir, true);
		}
	}
}
