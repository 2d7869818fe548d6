// Stand-in for the Windows Runtime: Windows.Data.Xml.Dom over System.Xml.
using X = System.Xml;

namespace Windows.Data.Xml.Dom
{
    public interface IXmlNode
    {
        internal X.XmlNode Node { get; }

        IXmlNode AppendChild(IXmlNode newChild)
        {
            Node.AppendChild(newChild.Node);
            return newChild;
        }

        /// <summary>
        /// These are default interface members, so XmlElement, XmlAttribute and XmlText reach
        /// Attributes (and the last two reach InnerText and AppendChild as well) only through an
        /// IXmlNode reference. The platform classes expose these members directly.
        /// </summary>
        XmlNamedNodeMap Attributes
        {
            get { return new XmlNamedNodeMap(Node.Attributes); }
        }

        string InnerText
        {
            get { return Node.InnerText; }
            set { Node.InnerText = value; }
        }
    }

    /// <summary>
    /// Unlike the platform's XmlDocument, this one does not implement IXmlNode, so it cannot be
    /// passed or cast as a node.
    /// </summary>
    public sealed class XmlDocument
    {
        internal readonly X.XmlDocument Doc = new X.XmlDocument();

        public IXmlNode AppendChild(IXmlNode newChild)
        {
            Doc.AppendChild(newChild.Node);
            return newChild;
        }

        public XmlAttribute CreateAttribute(string name)
        {
            return new XmlAttribute(Doc.CreateAttribute(name));
        }

        public XmlElement CreateElement(string tagName)
        {
            return new XmlElement(Doc.CreateElement(tagName));
        }

        public XmlText CreateTextNode(string data)
        {
            return new XmlText(Doc.CreateTextNode(data));
        }

        public XmlNodeList GetElementsByTagName(string tagName)
        {
            return new XmlNodeList(Doc.GetElementsByTagName(tagName));
        }
    }

    public sealed class XmlElement : IXmlNode
    {
        private readonly X.XmlElement node;

        internal XmlElement(X.XmlElement node)
        {
            this.node = node;
        }

        X.XmlNode IXmlNode.Node
        {
            get { return node; }
        }

        public IXmlNode AppendChild(IXmlNode newChild)
        {
            node.AppendChild(newChild.Node);
            return newChild;
        }

        public string InnerText
        {
            get { return node.InnerText; }
            set { node.InnerText = value; }
        }

        public void SetAttribute(string attributeName, string attributeValue)
        {
            node.SetAttribute(attributeName, attributeValue);
        }
    }

    public sealed class XmlAttribute : IXmlNode
    {
        private readonly X.XmlAttribute node;

        internal XmlAttribute(X.XmlAttribute node)
        {
            this.node = node;
        }

        X.XmlNode IXmlNode.Node
        {
            get { return node; }
        }

        public string Value
        {
            get { return node.Value; }
            set { node.Value = value; }
        }
    }

    public sealed class XmlText : IXmlNode
    {
        private readonly X.XmlText node;

        internal XmlText(X.XmlText node)
        {
            this.node = node;
        }

        X.XmlNode IXmlNode.Node
        {
            get { return node; }
        }
    }

    public sealed class XmlNodeList
    {
        private readonly X.XmlNodeList list;

        internal XmlNodeList(X.XmlNodeList list)
        {
            this.list = list;
        }

        public IXmlNode this[int index]
        {
            get { return new XmlElement((X.XmlElement)list[index]); }
        }
    }

    public sealed class XmlNamedNodeMap
    {
        private readonly X.XmlAttributeCollection attributes;

        internal XmlNamedNodeMap(X.XmlAttributeCollection attributes)
        {
            this.attributes = attributes;
        }

        public IXmlNode SetNamedItem(IXmlNode node)
        {
            attributes.SetNamedItem(node.Node);
            return node;
        }
    }
}
