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
		static readonly string[] ProgramFiles = { "ReportHelper.exe", "ReportHelper.exe.config", "Utility.dll", "CrystalDecisions.dll", "Books.rpt" };
		protected readonly string Dir = Path.Combine(Path.GetTempPath(), "ReportHelper.Tests." + Guid.NewGuid().ToString("N"));
		protected string Output;

		public ProgramTests() {
			Directory.CreateDirectory(Dir);
			foreach (var name in ProgramFiles) {
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(Dir, name));
			}
		}

		public void Dispose() {
			Directory.Delete(Dir, true);
		}

		protected int Run(params string[] args) {
			var start = new ProcessStartInfo("mono", "ReportHelper.exe " + string.Join(" ", args.Select(a => "\"" + a + "\""))) {
				WorkingDirectory = Dir,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			using (var process = Process.Start(start)) {
				Output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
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
			Assert.Equal("PortableDocFormat\nBooks\nBooks in stock\nBy year\nFrom = 01/01/2020 00:00:00\nMaxPrice = 25\n", Read("Books.pdf"));
		}

		[Fact]
		public void ExportWithParameterFileAndPath() {
			Directory.CreateDirectory(Path.Combine(Dir, "work"));
			File.Move(Path.Combine(Dir, "Books.rpt"), Path.Combine(Dir, "work", "Books.rpt"));
			File.WriteAllText(Path.Combine(Dir, "work", "params.xml"), "<ArrayOfParamValue><ParamValue><Name>From</Name><Value>2021-06-30</Value></ParamValue><ParamValue><Name>MaxPrice</Name><Value>12.5</Value></ParamValue></ArrayOfParamValue>");
			Assert.Equal(0, Run("/Action=Export", "/Path=work", "/Report=Books.rpt", "/ReportParams=params.xml", "/Output=Books.txt"));
			var text = Read("work/Books.txt");
			Assert.Contains("From = 06/30/2021", text);
			Assert.Contains("MaxPrice = 12.5", text);
		}

		[Fact]
		public void PrintToPrinterFile() {
			Assert.Equal(0, Run("/Action=Print", "/Report=Books.rpt", "/ReportParams=[From:2020-01-01]", "/Output=Office"));
			Assert.Contains("Print complete.", Output);
			Assert.StartsWith("Print\nBooks\n", Read("Office.prn"));
		}

		[Theory]
		[InlineData("/Action=Fly /Report=Books.rpt", "Error: Can't convert 'Fly' to a Utility.ReportHelperAction")]
		[InlineData("/Action=Export /Report=None.rpt", "Can't process report, Report file [None.rpt] missing.")]
		[InlineData("/Action=Export /Report=Books.rpt /ReportParams=[From:2020-01-01;Pages:3]", "Can't set param [Pages] with value '3', Invalid Param [Pages]")]
		[InlineData("/Action=Export /Report=Books.rpt /ReportParams=[From:2020-01-01;MaxPrice:cheap]", "Can't convert to either Long or Double.")]
		[InlineData("/Action=Export /Report=Books.rpt /ReportParams=[MaxPrice:25]", "Missing parameter value for [From].")]
		public void FailuresExitWithErrorAndWriteNoOutput(string args, string error) {
			Assert.Equal(1, Run((args + " /Output=Out.pdf").Split(' ')));
			Assert.Contains(error, Output);
			Assert.False(File.Exists(Path.Combine(Dir, "Out.pdf")));
		}
	}
}
