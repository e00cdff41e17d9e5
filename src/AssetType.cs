/*
 * XML-serializable record read from an AssetItem element, with Link, Version, ChangeLog and Label
 * child elements.
 */
using System;
using System.Xml.Serialization;
using System.Xml.XPath;
using UnityEngine;

[XmlRootAttribute("AssetItem")]
public class AssetType
{
    [XmlElement("Link")]
    public string link;
    [XmlElement("Version")]
    public int version;
    [XmlElement("ChangeLog")]
    public string changes;
    [XmlElement("Label")]
    public string label;
}
