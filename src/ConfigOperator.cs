using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// Reads a config table shipped as JSON under Resources/Config.
/// </summary>
public class ConfigOperator
{
    public JToken ReadTable(string table)
    {
        TextAsset asset = Resources.Load("Config/" + table) as TextAsset;
        return JToken.Parse(asset.text);
    }
}
