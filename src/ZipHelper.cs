/*
 * Turns a string into UTF-8 bytes, gzips them and returns base64 text, and the second method
 * reverses this, so any string survives the round trip unchanged.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Text packed with gzip and kept as base64.
/// </summary>
public static class ZipHelper
{
    public static string GZipCompressString(string text)
    {
        MemoryStream output = new MemoryStream();
        using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            zip.Write(bytes, 0, bytes.Length);
        }
        // The bytes are read only after the using block, because the gzip footer is written when
        // the stream is disposed.
        return Convert.ToBase64String(output.ToArray());
    }

    public static string GZipDecompressString(string packed)
    {
        using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(packed)), CompressionMode.Decompress))
        using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }
}
