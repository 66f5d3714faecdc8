/*
 * Each test gets a fresh folder, because xUnit builds a new instance per test and Dispose deletes
 * it. So every run starts from a clean copy of ReportHelper.exe.config and saves no login for
 * later tests. The constructor also writes Login.rpt, a copy of Books.rpt whose connection needs a
 * saved login. Run passes each argument in double quotes, waits for exit and keeps stdout followed
 * by stderr in Output. Assertions then check the exit code (0 on success, 1 on failure), Output
 * and the files written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Xunit;

namespace ReportHelper.Tests {
	/// <summary>
	/// Runs the built ReportHelper.exe under mono, as a user would, from a temp copy of its folder.
	/// </summary>
	public class ProgramTests : IDisposable {
		/// <summary>
		/// File.Copy throws if any of these is missing from the test output folder, so every test
		/// then fails in the constructor.
		/// </summary>
		static readonly string[] ProgramFiles = { "ReportHelper.exe", "ReportHelper.exe.config", "Utility.dll", "CrystalDecisions.dll", "DataProtection.dll", "Books.rpt" };
		/// <summary>
		/// The "N" format gives the GUID as 32 hex digits without hyphens, so tests running in
		/// parallel never share a folder.
		/// </summary>
		protected readonly string Dir = Path.Combine(Path.GetTempPath(), "ReportHelper.Tests." + Guid.NewGuid().ToString("N"));
		protected string Output;

		public ProgramTests() {
			Directory.CreateDirectory(Dir);
			foreach (var name in ProgramFiles) {
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(Dir, name));
			}
			// A report whose connection needs a saved login.
			File.WriteAllText(Path.Combine(Dir, "Login.rpt"), Read("Books.rpt").Replace("UserID=\"\"", "UserID=\"Fred\"").Replace("IntegratedSecurity=\"true\"", "IntegratedSecurity=\"false\""));
		}

		public void Dispose() {
			Directory.Delete(Dir, true);
		}

		protected int Run(params string[] args) {
			// Quoting keeps a value with spaces as one argument; with no args the command is just
			// "ReportHelper.exe ".
			var start = new ProcessStartInfo("mono", "ReportHelper.exe " + string.Join(" ", args.Select(a => "\"" + a + "\""))) {
				WorkingDirectory = Dir,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			using (var process = Process.Start(start)) {
				// Output joins both streams, so an assertion does not depend on which stream the
				// program used for a message.
				Output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
				// ExitCode can only be read after the process has exited.
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		protected string Read(string name) {
			return File.ReadAllText(Path.Combine(Dir, name));
		}

		[Fact]
		public void HelpWithoutArguments() {
			Assert.Equal(1, Run());
			Assert.Contains(" /ReportParams  Report Parameters.", Output);
			Assert.Contains("Export Options: csv, doc, html, pdf", Output);
		}

		[Fact]
		public void InspectWritesReportDetails() {
			Assert.Equal(0, Run("/Action=inspect", "/Report=Books.rpt", "/Output=Books.xml"));
			var xml = Read("Books.xml");
			Assert.Contains("<Title>Books</Title>", xml);
			Assert.Contains("<Name>From</Name>", xml);
			Assert.Contains("<Name>MaxPrice</Name>", xml);
			Assert.DoesNotContain("Author", xml);
		}

		[Fact]
		public void ExportWithInlineParameters() {
			Assert.Equal(0, Run("/Action=Export", "/Report=Books.rpt", "/ReportParams=[From:2020-01-01;MaxPrice:25]", "/Output=Books.pdf"));
			// This matches the stub's plain-text render: a format line picked by the .pdf
			// extension, then title, subject and comments, then "Name = value". The date prints in
			// invariant culture as 01/01/2020 00:00:00.
			Assert.Equal("PortableDocFormat\nBooks\nBooks in stock\nBy year\nFrom = 01/01/2020 00:00:00\nMaxPrice = 25\n", Read("Books.pdf"));
			Assert.Equal(0, Run("/Action=Export", "/Report=Books.rpt", "/ReportParams=[From:2020-01-01;MaxPrice:25]", "/Output=Books.csv"));
			// For .csv the header lines are left out, and each parameter becomes a quoted name and
			// value joined by a comma.
			Assert.Equal("\"From\",\"01/01/2020 00:00:00\"\n\"MaxPrice\",\"25\"\n", Read("Books.csv"));
		}

		[Fact]
		public void ExportWithParameterFileAndPath() {
			Directory.CreateDirectory(Path.Combine(Dir, "work"));
			File.Move(Path.Combine(Dir, "Books.rpt"), Path.Combine(Dir, "work", "Books.rpt"));
			// The parameter file is an XML array of ParamValue elements, each with Name and Value;
			// 12.5 must take the Double path.
			File.WriteAllText(Path.Combine(Dir, "work", "params.xml"), "<ArrayOfParamValue><ParamValue><Name>From</Name><Value>2021-06-30</Value></ParamValue><ParamValue><Name>MaxPrice</Name><Value>12.5</Value></ParamValue></ArrayOfParamValue>");
			// /Path=work makes the report, the parameter file and the output relative to the work
			// folder, so the export lands in work/Books.txt.
			Assert.Equal(0, Run("/Action=Export", "/Path=work", "/Report=Books.rpt", "/ReportParams=params.xml", "/Output=Books.txt"));
			var text = Read("work/Books.txt");
			Assert.Contains("From = 06/30/2021", text);
			Assert.Contains("MaxPrice = 12.5", text);
		}

		[Fact]
		public void PrintToPrinterFile() {
			// MaxPrice is left out, yet Render only accepts that for optional prompts, so
			// Books.rpt must mark MaxPrice optional; the printer Office becomes the file
			// Office.prn.
			Assert.Equal(0, Run("/Action=Print", "/Report=Books.rpt", "/ReportParams=[From:2020-01-01]", "/Output=Office"));
			Assert.Contains("Print complete.", Output);
			Assert.StartsWith("Print\nBooks\n", Read("Office.prn"));
		}

		[Fact]
		public void SavePasswordListsLoginsWithoutPasswords() {
			Assert.Equal(0, Run("/Action=SavePassword", "/Server=localhost", "/Database=CompanyDB", "/User=Fred", "/Password=FredIsRed"));
			Assert.Contains("Password Saved.", Output);
			Run("/Action=SavePassword", "/Server=db2", "/Database=Sales", "/User=Ann", "/Password=AnnIsRed");
			// Saving Fred's login again replaces his entry, so the later listing still has only
			// two rows, in the order they were first saved.
			Run("/Action=SavePassword", "/Server=localhost", "/Database=CompanyDB", "/User=Fred", "/Password=FredIsBlue");
			Assert.Equal(0, Run("/Action=SavePassword"));
			// Columns are padded, so runs of spaces are collapsed before the rows are compared.
			var rows = Output.Split('\n').Where(l => l.StartsWith("localhost") || l.StartsWith("db2")).Select(l => string.Join(" ", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
			Assert.Equal(new[] { "localhost CompanyDB Fred", "db2 Sales Ann" }, rows);
			// Neither the first nor the replacing password may appear in the listing or in the
			// config file.
			Assert.DoesNotContain("IsRed", Output + Read("ReportHelper.exe.config"));
			Assert.DoesNotContain("IsBlue", Output + Read("ReportHelper.exe.config"));
		}

		[Fact]
		public void ClearConfigForgetsLogins() {
			Run("/Action=SavePassword", "/Server=localhost", "/Database=CompanyDB", "/User=Fred", "/Password=FredIsRed");
			Assert.Equal(0, Run("/Action=ClearConfig"));
			Run("/Action=SavePassword");
			Assert.DoesNotContain("Fred", Output);
		}

		[Fact]
		public void ExportUsesSavedLogin() {
			Run("/Action=SavePassword", "/Server=localhost", "/Database=CompanyDB", "/User=Fred", "/Password=FredIsRed");
			// With one saved login the program reports the match as Single; once a second login is
			// saved, the matching one is reported as Selected.
			Assert.Equal(0, Run("/Action=Export", "/Report=Login.rpt", "/ReportParams=[From:2020-01-01]", "/Output=Single.pdf"));
			Assert.Contains("Login to 'localhost/CompanyDB' as 'Fred' (Single)", Output);
			Run("/Action=SavePassword", "/Server=db2", "/Database=Sales", "/User=Ann", "/Password=AnnIsRed");
			Assert.Equal(0, Run("/Action=Export", "/Report=Login.rpt", "/ReportParams=[From:2020-01-01]", "/Output=Selected.pdf"));
			Assert.Contains("Login to 'localhost/CompanyDB' as 'Fred' (Selected)", Output);
			Assert.True(File.Exists(Path.Combine(Dir, "Single.pdf")) && File.Exists(Path.Combine(Dir, "Selected.pdf")));
		}

		/// <summary>
		/// Each row gives an optional argument to save Fred's login first, the arguments split on
		/// spaces, and text the output must contain. "/Password" with no value saves an empty
		/// password, and VerifyDatabase then rejects it.
		/// </summary>
		[Theory]
		[InlineData(null, "/Action=Fly /Report=Books.rpt", "Error: Can't convert 'Fly' to a Utility.ReportHelperAction")]
		[InlineData(null, "/Action=Export /Report=None.rpt", "Can't process report, Report file [None.rpt] missing.")]
		[InlineData(null, "/Action=Export /Report=Books.rpt /ReportParams=[From:2020-01-01;Pages:3]", "Can't set param [Pages] with value '3', Invalid Param [Pages]")]
		[InlineData(null, "/Action=Export /Report=Books.rpt /ReportParams=[From:2020-01-01;MaxPrice:cheap]", "Can't convert to either Long or Double.")]
		[InlineData(null, "/Action=Export /Report=Books.rpt /ReportParams=[MaxPrice:25]", "Missing parameter value for [From].")]
		[InlineData(null, "/Action=Export /Report=Login.rpt /ReportParams=[From:2020-01-01]", "No credentials found for Server: [localhost], Database: [CompanyDB], User: [Fred].")]
		[InlineData("/Password", "/Action=Export /Report=Login.rpt /ReportParams=[From:2020-01-01]", "Logon failed for [localhost/CompanyDB] as [Fred].")]
		public void FailuresExitWithErrorAndWriteNoOutput(string savedPassword, string args, string error) {
			if (savedPassword != null) {
				Run("/Action=SavePassword", "/Server=localhost", "/Database=CompanyDB", "/User=Fred", savedPassword);
			}
			// Out.pdf is appended so the test can check that a failed run writes no output file;
			// no argument may contain a space.
			Assert.Equal(1, Run((args + " /Output=Out.pdf").Split(' ')));
			Assert.Contains(error, Output);
			Assert.False(File.Exists(Path.Combine(Dir, "Out.pdf")));
		}
	}
}
