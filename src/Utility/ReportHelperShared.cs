/*
 * Holds the data shapes for report details and parameter values, all public fields so
 * XmlSerializer can carry them. It also adds two helpers that turn a report's declared parameters
 * into a ready-to-paste /ReportParams argument. GetSampleParamValues makes one placeholder value
 * per parameter. FormatParametersForCommandLine joins such values into the quoted
 * name:value;name:value list and returns null when it cannot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Utility
{
    public static class ReportHelperShared
    {
        public static List<ParamValue> GetSampleParamValues(this ReportInfo reportInfo)
        {
            var paramValues = new List<ParamValue>();
            if (reportInfo != null && reportInfo.Params != null)
            {
                foreach (var item in reportInfo.Params)
                {
                    string value;
                    // The type name is lowercased, so "Number" and "number" both match. Any type
                    // outside the three known ones still gets a placeholder, so the output count
                    // equals the input count.
                    switch (item.Type.ToLower())
                    {
                        case "number":
                            value = "0";
                            break;
                        case "date":
                            // A date placeholder is today's date as year-month-day, such as a
                            // value with four, two and two digits joined by dashes.
                            value = DateTime.Today.ToString("yyyy-MM-dd");
                            break;
                        case "string":
                            value = "String value";
                            break;
                        default:
                            value = "Unknown value";
                            break;
                    }
                    paramValues.Add(new ParamValue(item.Name, value));
                }
            }
            return paramValues;
        }

        public static string FormatParametersForCommandLine(this List<ParamValue> paramValues)
        {
            if (paramValues == null || paramValues.Count == 0)
            {
                return null;
            }
            // Names and values are run together only to search for the delimiters. A colon in
            // either part makes the joined list impossible to split back.
            var checkString = string.Join("", paramValues.Select(p => p.Name + p.Value).ToArray());
            // can't contain these chars
            if (!checkString.Contains(':') && !checkString.Contains(';') && !checkString.Contains('\"'))
            {
                var delim1 = ":";
                var delim2 = ";";
                // For example, pairs (from, 0) and (to, x) give "[from:0;to:x]", with the
                // surrounding double quotes included in the string.
                return "\"[" + string.Join(delim2, paramValues.Select(p => p.Name + delim1 + p.Value).ToArray()) + "]\"";
            }
            // A forbidden character yields null, the same as an empty list, so callers cannot tell
            // the two apart.
            return null;
        }

        /// <summary>
        /// Nested types are serialized by ToXml and FromXml. Lists left null are written without
        /// elements.
        /// </summary>
        [Serializable]
        public class ReportInfo
        {
            public string Title;
            public string Info;
            public List<ParamInfo> Params;
            public string InitError;
            public List<string> Outputs;
            public DateTime FileLastModifiedDT;

            [Serializable]
            public class ParamInfo
            {
                public string Name;
                public string Prompt;
                public string Type;
                public bool Required;
            }
        }

        [Serializable]
        public class ParamValue
        {
            public string Name;
            public string Value;
            /// <summary>
            /// XmlSerializer needs this parameterless constructor to rebuild a ParamValue when
            /// reading XML.
            /// </summary>
            public ParamValue()
            {
            }
            public ParamValue(string name, string value)
            {
                this.Name = name;
                this.Value = value;
            }
        }

        /// <summary>
        /// Member names read as lowercase file extensions, numbered 0 through 9 in alphabetical
        /// order.
        /// </summary>
        public enum SupportedTypes
        {
            csv = 0,
            doc = 1,
            html = 2,
            pdf = 3,
            rtf = 4,
            txt = 5,
            tsv = 6,
            xls = 7,
            xlsx = 8,
            xml = 9
        }
    }
}
