/*
 * Reads a map XML file from Resources and turns each object element into a GE_MapItem with its
 * type, group, position, rotation, optional scale and named properties. A missing asset is logged
 * and yields an empty list.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

public class GE_MapLoader
{
    public GE_MapLoader() {}

    public List<GE_MapItem> loadMap(string mapPath) {
        List<GE_MapItem> mapData = new List<GE_MapItem>();

        // Resources.Load takes a path relative to a Resources folder, without the file extension.
        TextAsset mapAsset = (TextAsset)Resources.Load(mapPath, typeof(TextAsset));

        if (mapAsset == null) {
            Debug.Log("failed to find level: " + mapPath);
            return mapData;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(mapAsset.ToString());

        //getting all objects
        XmlNodeList objects = doc.GetElementsByTagName("object");

        foreach (XmlNode node in objects) {
            GE_MapItem newItem = new GE_MapItem();

            // Only the type attribute is checked here; objects lacking it are logged and skipped.
            if (node.Attributes.GetNamedItem("type") == null) {
                Debug.LogError("bad node in level data (@type field no found), skipping --");
                continue;
            }

            newItem.objName = node.Attributes.GetNamedItem("type").Value;
            newItem.groupName = node.Attributes.GetNamedItem("group").Value;
            // The invariant culture makes "1.5" parse as 1.5 even where the system locale uses a
            // comma as the decimal separator.
            newItem.x = float.Parse(node.Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture);
            newItem.y = float.Parse(node.Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture);
            newItem.r = float.Parse(node.Attributes.GetNamedItem("r").Value, CultureInfo.InvariantCulture);
            // Scale is optional and stays 0 when the attribute is absent.
            if (node.Attributes.GetNamedItem("s") != null) {
                newItem.s = float.Parse(node.Attributes.GetNamedItem("s").Value, CultureInfo.InvariantCulture);
            }

            foreach (XmlNode childNode in node.ChildNodes) {
                // Text and comment children have null Attributes and are skipped. A repeated
                // property name throws from Dictionary.Add.
                if (childNode.Attributes != null && childNode.Attributes.GetNamedItem("name") != null) {
                    newItem.properties.Add(childNode.Attributes.GetNamedItem("name").Value, childNode.Attributes.GetNamedItem("val").Value);
                }
            }

            mapData.Add(newItem);
        }

        return mapData;
    }
}
