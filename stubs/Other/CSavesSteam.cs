// Stand-in for CSavesSteam (the game's Steam cloud save): writes the data to a folder under the home folder.
using System;
using System.IO;

public static class CSavesSteam
{
    static string Folder
    {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".scenario-creator", "steam-cloud"); }
    }

    /// <summary>Writes <paramref name="data"/> as the file <paramref name="name"/> in ~/.scenario-creator/steam-cloud, replacing it.</summary>
    public static void SaveCloudData(string name, byte[] data)
    {
        string path = Path.Combine(Folder, Path.GetFileName(name));
        Directory.CreateDirectory(Folder);
        File.WriteAllBytes(path, data ?? new byte[0]);
    }
}
