// Stand-in for the Windows-only report runtime (CrystalDecisions.ReportAppServer): the printer is a
// file, <PrinterName>.prn in the current folder, and the report definition is plain XML.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.Shared;

namespace CrystalDecisions.ReportAppServer.ClientDoc {
	public class ReportClientDocument {
		public ReportClientDocument(ReportDocument document) {
			PrintOutputController = new PrintOutputController(document);
		}

		public PrintOutputController PrintOutputController { get; }
	}
}

namespace CrystalDecisions.ReportAppServer.Controllers {
	public class PrintReportOptions {
		public string PrinterName;
	}

	public class PrintOutputController {
		private readonly ReportDocument document;

		public PrintOutputController(ReportDocument document) {
			this.document = document;
		}

		public void PrintReport(PrintReportOptions options) {
			File.AppendAllText(options.PrinterName + ".prn", document.Render("Print"));
		}
	}
}

namespace CrystalDecisions.ReportAppServer.DataDefModel {
	/// <summary>
	/// The report file: an XML document read with XmlSerializer.
	/// </summary>
	public class Report {
		public string Title, Subject, Comments;
		public bool HasSavedData;
		[XmlArrayItem("Connection")] public List<InternalConnectionInfo> Connections = new List<InternalConnectionInfo>();
		[XmlArrayItem("Parameter")] public ParameterFields Parameters = new ParameterFields();
	}
}
