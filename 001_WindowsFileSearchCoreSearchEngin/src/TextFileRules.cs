/*
 * Supplies the default 5 MiB cap for content search and a binary check that reads up to the first
 * 8192 bytes and treats any zero byte as binary.
 */
using System.IO;

namespace WindowsFileSearch.Core.SearchEngine;

public static class TextFileRules
{
    public const long DefaultMaxFileSizeBytes = 5 * 1024 * 1024;

    private const int BinarySniffBytes = 8192;

    /// <summary>
    /// An empty file counts as text, while a file that can't be opened or read counts as binary, so
    /// content search skips it.
    /// </summary>
    public static bool IsLikelyBinary(string filePath)
    {
        try
        {
            using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var bytesToRead = (int)Math.Min(BinarySniffBytes, stream.Length);
            if (bytesToRead == 0)
            {
                return false;
            }

            var buffer = new byte[bytesToRead];
            var read = stream.Read(buffer, 0, bytesToRead);
            for (var i = 0; i < read; i++)
            {
                if (buffer[i] == 0)
                {
                    return true;
                }
            }
        }
        catch
        {
            return true;
        }

        return false;
    }
}
