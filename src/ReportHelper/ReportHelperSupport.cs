/*
 * Provides helpers for the command-line front end: reading /Name switches, turning strings into
 * enum values, joining exception messages, and building help text from assembly and enum
 * attributes. Program calls ArgGet and GetEnumOrFail while parsing arguments and FormatError when
 * reporting failures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using static Utility.ReportHelperExtensions;
using static Utility.ReportHelperShared;


namespace ReportHelper {
	internal static class ReportHelperSupport {
		/// <summary>
		/// Joins an exception message with its inner message without repeating text: if either
		/// contains the other, that one is kept; else a trailing newline joins directly, trailing
		/// punctuation adds two spaces and anything else ", ". E.g. "Can't Load Crystal Report"
		/// with inner "File not found." gives "Can't Load Crystal Report, File not found."
		/// </summary>
		internal static string FormatError(Exception ex) {
			if (ex == null) return null;
			var m1 = ex.Message;
			var m2 = ex.InnerException?.Message?.Trim();
			if (m2 == null) return m1;
			if (m1 == null) return m2;
			if (m1.Contains(m2)) return m1;
			if (m2.Contains(m1)) return m2;
			if (m1.EndsWith("\n")) return m1 + m2;
			switch (m1[m1.Length - 1]) {
				case '.':
				case ',':
				case ';':
				case ':':
				case '?':
				case '!':
					return m1.Trim() + "  " + m2;
			}
			return m1.Trim() + ", " + m2;
		}

		internal static string GetExecutableName() {
			return Path.GetFileName(Assembly.GetExecutingAssembly().CodeBase);
		}

		public static T GetEnumOrFail<T>(string input) where T : Enum {
			// Always getting a T and failing hard if it isn't.
			if (string.IsNullOrEmpty(input)) throw new ArgumentNullException();
			try {
				return (T)Enum.Parse(typeof(T), input, true);
			} catch (Exception ex) {
				// Names the input and target type in the message; Enum.Parse also accepts numeric
				// strings, so a number can parse to a value without a name.
				throw new ArgumentException("Can't convert '" + input + "' to a " + typeof(T), ex);
			}
		}

		internal static string GetAssemblyHelp() {
			var sb = new StringBuilder();
			sb.Append(GetExecutableName());
			var at = Assembly.GetExecutingAssembly().GetAssemblyAttribute<AssemblyDescriptionAttribute>();
			if (at != null) {
				sb.AppendLine(": " + at.Description);
			} else {
				sb.AppendLine();
			}
			return sb.ToString();
		}

		/// <summary>
		/// Column width is the longest member name plus two; e.g. names Help and Action pad to 8
		/// characters before the description.
		/// </summary>
		internal static string GetEnumHelp<T>(string valuePrefix, string descPrefix) where T : Enum {
			var valueList = new List<T>();
			var valueMap = new Dictionary<T, string>();
			int maxValueLength = 0;
			// Assumes every member carries a Description attribute; a member without one throws
			// here.
			foreach (T value in Enum.GetValues(typeof(T))) {
				var name = value.ToString();
				var descriptions = (DescriptionAttribute[])typeof(T).GetField(name).GetCustomAttributes(typeof(DescriptionAttribute), false);
				valueList.Add(value);
				valueMap.Add(value, descriptions[0].Description);
				if (name.Length > maxValueLength) {
					maxValueLength = name.Length;
				}
			}
			var sb = new StringBuilder();
			maxValueLength += 2;
			if (valuePrefix == null) {
				foreach (var v in valueList) {
					sb.AppendLine(descPrefix + valueMap[v]);
				}
			} else if (descPrefix == null) {
				foreach (var v in valueList) {
					sb.AppendLine(valuePrefix + v.ToString());
				}
			} else {
				foreach (var v in valueList) {
					sb.AppendLine(valuePrefix + v.ToString().PadRight(maxValueLength) + descPrefix + valueMap[v]);
				}
			}
			return sb.ToString();
		}

		internal static string GetEnumOptions<T>() where T : Enum {
			var options = new List<string>();
			foreach (var v in Enum.GetValues(typeof(T))) {
				options.Add(v.ToString());
			}
			return string.Join(", ", options);
		}

		internal static T GetAssemblyAttribute<T>(this Assembly assembly) where T : Attribute {
			var attributes = assembly.GetCustomAttributes(typeof(T), false);
			if (attributes == null || attributes.Length == 0) {
				return null;
			}
			// SingleOrDefault throws if the attribute appears more than once.
			return attributes.OfType<T>().SingleOrDefault();
		}

		/// <summary>
		/// Finds the first argument whose lower-cased text starts with '/' and the key name and
		/// returns its value after ':' or '=', keeping the original case; a bare switch gives an
		/// empty string and an absent one null. E.g. for key Report, "/Report=Sales.rpt" gives
		/// "Sales.rpt", while "/ReportParams=[A:1]" is skipped because "Params=..." does not start
		/// with ':' or '='.
		/// </summary>
		internal static string ArgGet(this string[] args, Enum key) {
			string keyString = "/" + key.ToString().ToLower();
			for (int i = 0; i < args.Count(); i++) {
				string a = args[i].Trim();
				string ar = a.ToLower();
				if (ar.StartsWith(keyString)) {
					string v = "";
					if (ar != keyString) {
						v = (a.Substring(keyString.Length) ?? "").Trim();
						if (!v.StartsWith(":") && !v.StartsWith("=")) {
							continue;
						}
						v = v.Substring(1).Trim();
					}
					return v;
				}
			}
			return null;
		}
	}
}
