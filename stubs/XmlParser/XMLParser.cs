// Stand-in for the XMLParser library (namespace XmlParser): XML text to nested XMLNode/XMLNodeList, parsed by System.Xml.
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace XmlParser
{
	public class XMLParser
	{
		/// <summary>The returned root maps the document element's tag name to a one-entry list.</summary>
		public XMLNode Parse(string content)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(content);
			XMLNode root = new XMLNode();
			root.add(doc.DocumentElement);
			return root;
		}
	}

	/// <summary>Each child tag name maps to an XMLNodeList of child nodes; "_text" is the element's own text.</summary>
	public class XMLNode : Dictionary<string, object>
	{
		internal void add(XmlElement e)
		{
			XMLNode node = new XMLNode();
			StringBuilder text = new StringBuilder();
			foreach (XmlNode c in e.ChildNodes)
			{
				if (c is XmlElement) node.add((XmlElement)c);
				else if (c is XmlCharacterData && !(c is XmlComment)) text.Append(c.Value);
			}
			node["_text"] = text.ToString();
			object list;
			if (!TryGetValue(e.Name, out list)) this[e.Name] = list = new XMLNodeList();
			((XMLNodeList)list).Add(node);
		}

		/// <summary>Walks a ">"-separated path: names look up a node's entry, numbers index a list; null when missing.</summary>
		object getObject(string path)
		{
			object cur = this;
			foreach (string part in path.Split('>'))
			{
				int i;
				object next = null;
				if (cur is XMLNodeList && int.TryParse(part, out i))
				{
					XMLNodeList list = (XMLNodeList)cur;
					if (i >= 0 && i < list.Count) next = list[i];
				}
				else if (cur is XMLNode) ((XMLNode)cur).TryGetValue(part, out next);
				if ((cur = next) == null) return null;
			}
			return cur;
		}

		public XMLNodeList GetNodeList(string path) { return getObject(path) as XMLNodeList; }

		public string GetValue(string path) { return getObject(path) as string; }
	}

	public class XMLNodeList : List<object>
	{
	}
}
