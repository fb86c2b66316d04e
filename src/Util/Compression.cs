using System;
using System.Text;
using System.IO.Compression;

namespace Oxford.Util
{
    public static class Compression
    {
        static public string Compress(string str)
        {
            // UTF-8 bytes are compressed with CLZF2, then Base64-encoded so the result is plain
            // text. Extract reverses both and throws FormatException on invalid Base64.
            byte[] compressed_bytes = CLZF2.Compress(Encoding.UTF8.GetBytes(str));
            return Convert.ToBase64String(compressed_bytes);
        }

        static public string Extract(string str)
        {
            byte[] uncompressed_bytes = CLZF2.Decompress(Convert.FromBase64String(str));
            return Encoding.UTF8.GetString(uncompressed_bytes);
        }
    }
}
