// Stand-in for CLZF2, an outside LZF compression class that cannot be had here.
// It hands the work on to System.IO.Compression's DeflateStream.
using System.IO;
using System.IO.Compression;

/// <summary>
/// Byte array compression as Oxford.Util.Compression calls it.
/// </summary>
public static class CLZF2
{
	public static byte[] Compress(byte[] input)
	{
		using(var output = new MemoryStream())
		{
			using(var deflate = new DeflateStream(output, CompressionLevel.Optimal))
			{
				deflate.Write(input, 0, input.Length);
			}
			return output.ToArray();
		}
	}

	public static byte[] Decompress(byte[] input)
	{
		using(var output = new MemoryStream())
		{
			using(var deflate = new DeflateStream(new MemoryStream(input), CompressionMode.Decompress))
			{
				deflate.CopyTo(output);
			}
			return output.ToArray();
		}
	}
}
