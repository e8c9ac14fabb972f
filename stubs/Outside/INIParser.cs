// Stand-in for the INIParser that the game's scripts call: a small working reader of [Section] and key=value lines.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class INIParser
{
    readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>A missing file reads as empty, so every value takes its default.</summary>
    public void Open(string path)
    {
        OpenFromString(File.Exists(path) ? File.ReadAllText(path) : "");
    }

    public void OpenFromString(string text)
    {
        sections.Clear();
        Dictionary<string, string> section = null;
        foreach (var raw in text.Split('\n'))
        {
            var line = raw.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                var name = line.Substring(1, line.Length - 2).Trim();
                if (!sections.TryGetValue(name, out section)) sections[name] = section = new Dictionary<string, string>();
            }
            else if (section != null && line.Contains("=") && !line.StartsWith(";") && !line.StartsWith("#"))
            {
                int i = line.IndexOf('=');
                section[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
    }

    public string ReadValue(string sectionName, string key, string defaultValue)
    {
        return sections.TryGetValue(sectionName, out var section) && section.TryGetValue(key, out var value) ? value : defaultValue;
    }

    public int ReadValue(string sectionName, string key, int defaultValue)
    {
        return int.TryParse(ReadValue(sectionName, key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
    }

    public double ReadValue(string sectionName, string key, double defaultValue)
    {
        return double.TryParse(ReadValue(sectionName, key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
    }
}
