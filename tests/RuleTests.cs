/*
 * These tests call the shared helpers directly through static usings, without starting a process.
 */
using System;
using System.Collections.Generic;

using Utility;
using Xunit;

using static ReportHelper.ReportHelperSupport;
using static Utility.ReportHelperShared;

namespace ReportHelper.Tests {
	public class RuleTests {
		[Fact]
		public void ArgGetMatchesWholeKeys() {
			// The key matches only as a whole word and ignoring case, ":" also separates it from
			// the value, and the value is trimmed. A key without a value gives "", and an absent
			// key gives null.
			var args = new[] { "/ReportParams=[a:1]", "/report: Books.rpt ", "/Help" };
			Assert.Equal("Books.rpt", args.ArgGet(ReportHelperArguments.Report));
			Assert.Equal("", args.ArgGet(ReportHelperArguments.Help));
			Assert.Null(args.ArgGet(ReportHelperArguments.Output));
		}

		[Fact]
		public void FormatErrorJoinsMessages() {
			// A message ending in "." is joined to the inner one by two spaces, otherwise by ", ".
			// When the inner message repeats the outer one, only the inner message is kept.
			Assert.Equal("Load failed.  Bad file", FormatError(new Exception("Load failed.", new Exception("Bad file"))));
			Assert.Equal("Load failed, Bad file", FormatError(new Exception("Load failed", new Exception("Bad file"))));
			Assert.Equal("Bad file here", FormatError(new Exception("Bad file", new Exception("Bad file here"))));
		}

		[Fact]
		public void GetEnumOrFailIgnoresCaseAndFailsHard() {
			Assert.Equal(ReportHelperAction.Export, GetEnumOrFail<ReportHelperAction>("eXport"));
			Assert.Throws<ArgumentException>(() => GetEnumOrFail<SupportedTypes>("exe"));
			Assert.Throws<ArgumentNullException>(() => GetEnumOrFail<SupportedTypes>(""));
		}

		[Fact]
		public void ParametersForCommandLine() {
			Assert.Equal("\"[a:1;b:x]\"", new List<ParamValue> { new ParamValue("a", "1"), new ParamValue("b", "x") }.FormatParametersForCommandLine());
			// A value holding ";" cannot be written in the bracket form, so the result is null, as
			// it is for an empty list.
			Assert.Null(new List<ParamValue> { new ParamValue("a", "1;2") }.FormatParametersForCommandLine());
			Assert.Null(new List<ParamValue>().FormatParametersForCommandLine());
		}

		[Fact]
		public void SampleValuesFollowParameterType() {
			var info = new ReportInfo { Params = new List<ReportInfo.ParamInfo>() };
			foreach (var type in new[] { "Number", "DATE", "String", "Boolean" }) {
				info.Params.Add(new ReportInfo.ParamInfo { Name = type, Type = type });
			}
			var values = info.GetSampleParamValues();
			// Types match ignoring case ("DATE"), dates use today in yyyy-MM-dd, and Boolean gets
			// no typed sample.
			Assert.Equal(new[] { "0", DateTime.Today.ToString("yyyy-MM-dd"), "String value", "Unknown value" }, values.ConvertAll(v => v.Value));
		}
	}
}
