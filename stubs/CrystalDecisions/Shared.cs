// Stand-in for the Windows-only report runtime (CrystalDecisions.Shared): parameters and export settings.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CrystalDecisions.Shared {
	public enum ParameterValueKind {
		BooleanParameter,
		CurrencyParameter,
		DateParameter,
		DateTimeParameter,
		NumberParameter,
		StringParameter
	}

	public class ParameterField {
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public string PromptText { get; set; }
		/// <summary>Empty for the main report, else the subreport's name.</summary>
		[XmlAttribute] public string ReportName { get; set; } = "";
		[XmlAttribute("Type")] public ParameterValueKind ParameterValueType { get; set; }
		[XmlAttribute] public bool IsOptionalPrompt { get; set; }
		[XmlAttribute] public bool EnableNullValue { get; set; }
		[XmlIgnore] public bool HasCurrentValue { get; internal set; }
		internal object CurrentValue;
	}

	public class ParameterFields : List<ParameterField> {
		/// <summary>The main report's parameter of that name, or null.</summary>
		public ParameterField this[string name] => Find(p => p.Name == name && p.ReportName == "");
	}

	public class ParameterDiscreteValue {
		public object Value;
	}

	public enum ExportDestinationType {
		DiskFile
	}

	/// <summary>
	/// Only ten formats are listed here, while the library's ExportFormatType has more, such as
	/// CrystalReport and RichText.
	/// </summary>
	public enum ExportFormatType {
		CharacterSeparatedValues,
		EditableRTF,
		Excel,
		ExcelWorkbook,
		HTML40,
		PortableDocFormat,
		TabSeperatedText,
		Text,
		WordForWindows,
		Xml
	}

	public enum CsvExportSectionsOption {
		DoNotExport
	}

	public enum CsvExportMode {
		Standard
	}

	public class ExportOptions {
		public ExportDestinationType ExportDestinationType;
		public object DestinationOptions;
		public ExportFormatType ExportFormatType;
		public object ExportFormatOptions;
	}

	public class DiskFileDestinationOptions {
		public string DiskFileName;
	}

	public class CharacterSeparatedValuesFormatOptions {
		public CsvExportSectionsOption GroupSectionsOption, ReportSectionsOption;
		public CsvExportMode ExportMode;
		public string SeparatorText, Delimiter;
	}

	public class HTMLFormatOptions {
		public string HTMLFileName;
	}
}
