using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BIT.Core.Domain.Sections;

/// <summary>
/// DataContractSerializer writes a list as its items only, so the section writes itself: Name and
/// It as attributes, the contours inside, of the known types below.
/// </summary>
[KnownType(typeof(SectionContour))]
[KnownType(typeof(CircleSectionContour))]
[KnownType(typeof(RectSectionContour))]
public class SectionDefinition : List<ISectionContour>, ISectionDefinition, IXmlSerializable
{
    private static readonly DataContractSerializer ContoursSerializer = new(typeof(List<ISectionContour>),
        typeof(SectionDefinition).GetCustomAttributes<KnownTypeAttribute>().Select(a => a.Type));

    public string Name { get; set; }
    /// <summary>
    /// Torsion constant, a stored value.
    /// </summary>
    public double It { get; set; }

    public SectionDefinition()
    {
    }

    public SectionDefinition(IEnumerable<ISectionContour> contours) : base(contours)
    {
    }

    public XmlSchema GetSchema() => null;

    public void ReadXml(XmlReader reader)
    {
        Name = reader.GetAttribute(nameof(Name));
        It = XmlConvert.ToDouble(reader.GetAttribute(nameof(It)));
        reader.ReadStartElement();
        AddRange((List<ISectionContour>)ContoursSerializer.ReadObject(reader));
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        if (Name != null) writer.WriteAttributeString(nameof(Name), Name);
        writer.WriteAttributeString(nameof(It), XmlConvert.ToString(It));
        ContoursSerializer.WriteObject(writer, new List<ISectionContour>(this));
    }
}
