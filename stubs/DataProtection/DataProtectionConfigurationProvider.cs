// Stands in for the Windows data protection provider of protected configuration, which Mono does not
// implement: the section's XML is protected with ProtectedData (Mono keeps the key in its own store),
// scope LocalMachine, as the logins are shared by every user of the install.
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace DataProtection {
	public class DataProtectionConfigurationProvider : ProtectedConfigurationProvider {
		public override XmlNode Encrypt(XmlNode node) {
			var data = new XmlDocument().CreateElement("EncryptedData");
			data.InnerText = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(node.OuterXml), null, DataProtectionScope.LocalMachine));
			return data;
		}

		public override XmlNode Decrypt(XmlNode encryptedNode) {
			var document = new XmlDocument();
			document.LoadXml(Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(encryptedNode.InnerText), null, DataProtectionScope.LocalMachine)));
			return document.DocumentElement;
		}
	}
}
