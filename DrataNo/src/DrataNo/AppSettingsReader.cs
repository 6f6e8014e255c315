using System;
using System.Xml;
using System.IO;

namespace DrataNo
{
	/// <summary>
	/// Summary description for AppSettingsReader.
	/// </summary>
	public class AppSettingsReader
	{
		private XmlNode node;
		private string m_sDocName = string.Empty;

		public AppSettingsReader(string sDocName)
		{
			m_sDocName = sDocName;
		}

		public string DocName
		{
			get
			{
				return m_sDocName;
			}
		}

		/// <summary>
		/// This method lets you read attributes from the config file without having to register them in the config section first.
		/// </summary>
		/// <param name="key">The name of the app config setting</param>
		/// <returns>a appsetting string value</returns>
		public string GetValue(string key)
		{
			string retVal = string.Empty;
			XmlDocument cfgDoc = new XmlDocument();

			// Loading sets the node field as a side effect, so it must come before the null check.
			loadConfigDoc(cfgDoc);

			if (node != null)
			{
				// The key is passed as an XPath literal so quotes in it cannot break the
				// expression.
				XmlElement aElement = (XmlElement) cfgDoc.SelectSingleNode("//appSettings//add[@key=" + ToXPathLiteral(key) + "]");
				if( (aElement != null) && aElement.HasAttribute("value"))
				{
					retVal = aElement.GetAttribute("value");
				}
			}

			return retVal;
		}

		/// <summary>
		/// Sets the attribute value for the given attribute key
		/// </summary>
		/// <param name="key">The attribute key that is to be set.</param>
		/// <param name="value">The value for the attribute key</param>
		/// <returns>Success value</returns>
		public bool SetValue (string key, string value)
		{
			XmlDocument cfgDoc = new XmlDocument();

			//  Load the XmlDocument with the XML.
			loadConfigDoc (cfgDoc);

			//are we in over our heads?
			if (node == null)
			{
				//create configuration node
				XmlNode configNode = cfgDoc["configuration"];
				
				if (configNode == null)
				{
					configNode = cfgDoc.CreateElement("configuration");	
					cfgDoc.AppendChild(configNode);
				}
				
				configNode = cfgDoc["configuration"];
				
				if (configNode["appSettings"] == null)
				{
					XmlNode appSettingNode = cfgDoc.CreateNode(XmlNodeType.Element, "appSettings", String.Empty);
					configNode.AppendChild(appSettingNode);
					cfgDoc.ReplaceChild (configNode, cfgDoc["configuration"]);
				}

				node = cfgDoc.SelectSingleNode ("//appSettings");

				//things didn't really go as planned
				if (node == null)
				{
					throw new Exception(@"appSettings node could not be created");
				}
			}

			try 
			{
				//  Retrieve the value if it exists.
				XmlElement aElement = (XmlElement) cfgDoc.SelectSingleNode("//appSettings//add[@key=" + ToXPathLiteral(key) + "]");

				if (aElement != null)
				{
					aElement.SetAttribute("value", value);
				}
				else 
				{
					XmlElement aElementNew = cfgDoc.CreateElement("add");

					aElementNew.SetAttribute ("key", key);
					aElementNew.SetAttribute ("value", value);
					// New keys are appended at the end of the section.
					node.AppendChild (aElementNew);
				}

				//save
				saveConfigDoc(cfgDoc);

				return true;
			}
			catch 
			{
				return false;
			}
		}

		private void saveConfigDoc (XmlDocument cfgDoc)
		{
			try 
			{
				//Write it back to the XML document.
				XmlTextWriter tw = new XmlTextWriter(m_sDocName, null);

				tw.Formatting = Formatting.Indented;
				cfgDoc.WriteTo(tw);
				tw.Flush();
				tw.Close();
			}
			catch 
			{
				throw; //shoot it again, we only want to know it went wrong
			}
		
		}

		/// <summary>
		/// Removes the element in the config file with the given name (appSettings)
		/// </summary>
		/// <param name="elementKey">The name of the element that will be removed.</param>
		/// <returns>Success value</returns>
		public bool removeElement (string elementKey)
		{
			try 
			{
				XmlDocument cfgDoc = new XmlDocument();
				loadConfigDoc (cfgDoc);

				if (node == null)
				{
					throw new InvalidOperationException ("appSettings section not found");
				}

				// A missing key makes RemoveChild throw, which is reported as false.
				node.RemoveChild (node.SelectSingleNode ("add[@key=" + ToXPathLiteral(elementKey) + "]"));
				
				//save
				saveConfigDoc(cfgDoc);

				return true;
			}
			catch 
			{
				return false;
			}
		}
		
		private XmlDocument loadConfigDoc (XmlDocument cfgDoc)
		{
			// External entities and DTDs are not resolved while loading.
			cfgDoc.XmlResolver = null;
			cfgDoc.Load (DocName);
			node = cfgDoc.SelectSingleNode ("//appSettings");

			if (node != null)
			{
				XmlAttribute fileAttribute = node.Attributes["file"];
				
				if (fileAttribute != null)
				{
					// A file attribute redirects all later loads and saves to that file, relative
					// to the first file's directory. The redirect persists in the field, so the
					// next load starts from the new file.
					m_sDocName = Path.Combine (Path.GetDirectoryName(m_sDocName) , fileAttribute.Value);

					cfgDoc.Load(DocName);
					node = cfgDoc.SelectSingleNode("//appSettings");
				}
			}

			return cfgDoc;
		}

		private static string ToXPathLiteral (string value)
		{
			if (value == null)
			{
				value = string.Empty;
			}

			if (value.IndexOf('\'') < 0)
			{
				return "'" + value + "'";
			}

			if (value.IndexOf('"') < 0)
			{
				return "\"" + value + "\"";
			}

			// A value with both quote kinds is split at each apostrophe. For example, a'b"c
			// becomes concat('a',"'",'b"c').
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}
	}
}
