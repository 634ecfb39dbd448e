/*
 * Pairs a prefab with a path trimmed to the form Resources.Load expects.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class NetworkPrefab
{
    public GameObject prefab;
    public string path;

    public NetworkPrefab(GameObject obj, string s)
    {
        prefab = obj;
        path = ReturnPrefabPathModified(s);
    }

    private string ReturnPrefabPathModified(string path)
    {
        string extension = System.IO.Path.GetExtension(path);
        int extensionLength = extension.Length;

        int networkResourcesIndex = path.ToLower().IndexOf("resources");

        if (networkResourcesIndex == -1)
        {
            return string.Empty;
        }
        networkResourcesIndex += "resources/".Length;   //Resources.Load takes the path inside the folder
        // Example: "Assets/Resources/Prefabs/Player.prefab" gives start 7+10=17 and length
        // 38-(17+7)=14, so "Prefabs/Player"; a path without "resources" gives an empty string.
        return path.Substring(networkResourcesIndex, path.Length - (networkResourcesIndex + extensionLength));
    }
}
