/*
 * One placed object from a map file: type, group, position, rotation, scale and extra named
 * properties.
 */
using System.Collections.Generic;

public class GE_MapItem
{
    public string objName;
    public string groupName;
    public float x;
    public float y;
    public float r;
    public float s;

    public Dictionary<string, string> properties = new Dictionary<string, string>();
}
