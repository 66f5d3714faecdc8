// Stand-in for the Windows-only report runtime (CrystalDecisions.CrystalReports.Engine): it reads the
// plain XML report definition described in README.md and renders every format as the same plain text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine {
	public class ReportDocument {
		private Report definition;

		public ReportDocument() {
			ReportClientDocument = new ReportClientDocument(this);
		}

		public SummaryInfo SummaryInfo => new SummaryInfo { ReportTitle = definition.Title, ReportSubject = definition.Subject, ReportComments = definition.Comments };
		public bool HasSavedData => definition.HasSavedData;
		public List<InternalConnectionInfo> DataSourceConnections => definition.Connections;
		public ParameterFields ParameterFields => definition.Parameters;
		public ExportOptions ExportOptions { get; } = new ExportOptions();
		public ReportClientDocument ReportClientDocument { get; }

		public void Load(string path) {
			using (var stream = File.OpenRead(path)) {
				definition = (Report)new XmlSerializer(typeof(Report)).Deserialize(stream);
			}
		}

		public void SetDatabaseLogon(string user, string password) {
			foreach (var connection in DataSourceConnections) {
				connection.SetConnection(connection.ServerName, connection.DatabaseName, user, password);
			}
		}

		/// <summary>The last argument is not used by the stand-in.</summary>
		public void SetDatabaseLogon(string user, string password, string server, string database, bool unused) {
			foreach (var connection in DataSourceConnections) {
				connection.SetConnection(server, database, user, password);
			}
		}

		public void VerifyDatabase() {
			foreach (var connection in DataSourceConnections) {
				// This only checks that a connection without integrated security has a password,
				// while the library's VerifyDatabase logs on to the database server.
				if (!connection.IntegratedSecurity && string.IsNullOrEmpty(connection.Password)) {
					throw new Exception("Logon failed for [" + connection.ServerName + "/" + connection.DatabaseName + "] as [" + connection.UserID + "].");
				}
			}
		}

		public void SetParameterValue(string name, object value) {
			var field = ParameterFields[name];
			if (field == null) throw new ArgumentException("Invalid parameter name [" + name + "].");
			if (value is ParameterDiscreteValue discrete) value = discrete.Value;
			bool fits;
			switch (field.ParameterValueType) {
			case ParameterValueKind.BooleanParameter:
				fits = value is bool;
				break;
			case ParameterValueKind.DateParameter:
			case ParameterValueKind.DateTimeParameter:
				fits = value is DateTime;
				break;
			case ParameterValueKind.NumberParameter:
			case ParameterValueKind.CurrencyParameter:
				fits = value is long || value is double;
				break;
			default:
				fits = value is string;
				break;
			}
			if (!(fits || value is DBNull)) throw new ArgumentException("Value [" + value + "] does not fit " + field.ParameterValueType + " [" + name + "].");
			field.CurrentValue = value;
			field.HasCurrentValue = true;
		}

		/// <summary>
		/// Exports as ExportOptions say: to its DiskFileName, in its format, with its CSV options.
		/// </summary>
		public void Export() {
			File.WriteAllText(((DiskFileDestinationOptions)ExportOptions.DestinationOptions).DiskFileName, Render(ExportOptions.ExportFormatType.ToString(), ExportOptions.ExportFormatOptions as CharacterSeparatedValuesFormatOptions));
		}

		/// <summary>Releases the report definition.</summary>
		public void Close() {
			definition = null;
		}

		/// <summary>
		/// The renderer is not rebuilt: every format gets the same plain text, but CSV options leave out
		/// the report's sections and give each parameter a row of fields in Delimiter, split by SeparatorText.
		/// </summary>
		internal string Render(string format, CharacterSeparatedValuesFormatOptions csv = null) {
			var main = ParameterFields.Where(p => p.ReportName == "").ToList();
			var missing = main.FirstOrDefault(p => !p.IsOptionalPrompt && !p.HasCurrentValue);
			if (missing != null) throw new Exception("Missing parameter value for [" + missing.Name + "].");
			var text = new StringBuilder();
			if (csv == null) {
				text.AppendLine(format).AppendLine(definition.Title).AppendLine(definition.Subject).AppendLine(definition.Comments);
			}
			foreach (var p in main) {
				var value = Convert.ToString(p.CurrentValue, CultureInfo.InvariantCulture);
				text.AppendLine(csv == null ? p.Name + " = " + value : csv.Delimiter + p.Name + csv.Delimiter + csv.SeparatorText + csv.Delimiter + value + csv.Delimiter);
			}
			return text.ToString();
		}
	}

	public class SummaryInfo {
		public string ReportTitle, ReportSubject, ReportComments;
	}

	public class InternalConnectionInfo {
		[XmlAttribute] public string ServerName { get; set; }
		[XmlAttribute] public string DatabaseName { get; set; }
		[XmlAttribute] public string UserID { get; set; }
		[XmlAttribute] public string Password { get; set; }
		[XmlAttribute] public bool IntegratedSecurity { get; set; }

		public void SetConnection(string server, string database, string user, string password) {
			ServerName = server;
			DatabaseName = database;
			UserID = user;
			Password = password;
		}
	}
}
