/*
 * Describes an image by its name and its Resources.Load path without extension. A name carrying
 * "[x0&y0&x1&y1]" marks it isSabun, and the bracket becomes SabunOffset. SearchOriginal finds the
 * non-isSabun entry that shares its prefix.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ResourcePath
{
    public string Name;//名前
    public string Path;//Resourcesフォルダから絶対パス[拡張子抜き]

    public bool isSabun;//差分かどうか
    public Vector4 SabunOffset;//差分のオフセット

    public ResourcePath SearchOriginal(List<ResourcePath> resources)
    {
        // "ev01_b" gives the prefix "ev01_", and the first non-isSabun entry starting with it is
        // returned. A name without '_' gives an empty prefix that any entry matches; null is
        // returned when none qualifies.
        string original = Name.Substring(0, Name.LastIndexOf("_") + 1);
        for (int i = 0; i < resources.Count; i++)
        {
            if (resources[i].isSabun) continue;

            if (resources[i].Name.StartsWith(original))
            {
                return resources[i];
            }
        }
        return null;
    }

    public ResourcePath(string path)
    {
        // Adding 10 skips "Resources" and the separator after it: ".../Resources/Still/ev01.png"
        // becomes "Still/ev01.png", and "Still/ev01" once the extension is removed.
        Path = path.Substring(path.IndexOf("Resources") + 10);

        var info = new FileInfo(path);
        Name = info.Name.Replace(info.Extension, "");
        Path = Path.Replace(info.Extension, "");


        int s = Name.IndexOf("[");
        int e = Name.IndexOf("]");
        // s > 0 excludes a bracket at the very start of the name.
        if ((s > 0) && (e > 0) && (e > s))
        {
            this.isSabun = true;
            string Offset = Name.Substring(s, e - s + 1);
            Name = Name.Replace(Offset, "");
            Offset = Offset.Substring(1, Offset.Length - 2);
            string[] Offsets = Offset.Split("&".ToCharArray());

            // The invariant culture makes '.' the decimal mark whatever the system locale.
            float x0 = float.Parse(Offsets[0], System.Globalization.CultureInfo.InvariantCulture);
            float y0 = float.Parse(Offsets[1], System.Globalization.CultureInfo.InvariantCulture);
            float x1 = float.Parse(Offsets[2], System.Globalization.CultureInfo.InvariantCulture);
            float y1 = float.Parse(Offsets[3], System.Globalization.CultureInfo.InvariantCulture);

            // "[0.25&0.5&0.75&1]" gives (0.25, 0, 2, 2): the x and flipped-y start, and the
            // inverse width and height.
            SabunOffset = new Vector4(x0, 1 - y1, 1 / (x1 - x0), 1 / (y1 - y0));
        }
    }
}
