/*
 * Round-trips objects through XML text with XmlSerializer. ToXml writes an indented XML string,
 * and FromXml reads one back. FromXml can also hand back a fresh instance when there is nothing
 * usable to read.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Utility
{
    public static class ReportHelperExtensions
    {
        public static T FromXml<T>(this string value, bool createIfNull) where T : new()
        {
            var result = default(T);
            if (!String.IsNullOrEmpty(value))
            {
                // Any failure to deserialize is swallowed, such as malformed XML or a root element
                // of another type, so a bad string looks the same as an empty one.
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    result = (T)serializer.Deserialize(new StringReader(value));
                }
                catch
                {
                    result = default(T);
                }
            }
            // For a value type, default(T) is never null, so it is returned as is and createIfNull
            // only affects reference types.
            if (result != null)
            {
                return result;
            }
            else if (createIfNull)
            {
                return new T();
            }
            else
            {
                return result;
            }
        }

        public static string ToXml<T>(this T value)
        {
            // Null becomes an empty string, which FromXml treats as no input, so null round-trips
            // to null or to a new T.
            if (value == null)
            {
                return string.Empty;
            }

            var xmlserializer = new XmlSerializer(typeof(T));
            // Because the target is a StringWriter, the XML declaration names utf-16 as its
            // encoding.
            using (var stringWriter = new StringWriter())
            using (var writer = XmlWriter.Create(stringWriter, new XmlWriterSettings() { Indent = true }))
            {
                xmlserializer.Serialize(writer, value);
                return stringWriter.ToString();
            }
        }
    }
}
