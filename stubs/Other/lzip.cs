// Stand-in for lzip (a native zip plug-in): compressDir hands on to System.IO.Compression.ZipFile.
#pragma warning disable CS8981 // the plug-in's own lower-case class name
using System;
using System.IO;
using System.IO.Compression;

public static class lzip
{
    /// <summary>Zips the contents of <paramref name="sourceDir"/> (not the folder itself) into <paramref name="zipArchive"/>, replacing it; level 0 stores, 1-5 is fast, 6-9 smallest. Returns 1 when written, 0 when not.</summary>
    public static int compressDir(string sourceDir, int levelOfCompression, string zipArchive)
    {
        try
        {
            if (!Directory.Exists(sourceDir)) return 0;
            CompressionLevel level = levelOfCompression <= 0 ? CompressionLevel.NoCompression
                : levelOfCompression <= 5 ? CompressionLevel.Fastest : CompressionLevel.SmallestSize;
            string dir = Path.GetDirectoryName(Path.GetFullPath(zipArchive));
            Directory.CreateDirectory(dir);
            if (File.Exists(zipArchive)) File.Delete(zipArchive);
            ZipFile.CreateFromDirectory(sourceDir, zipArchive, level, false);
            return 1;
        }
        catch (IOException) { return 0; }
        catch (UnauthorizedAccessException) { return 0; }
    }
}
