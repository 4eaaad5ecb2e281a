// Stand-in for the xxHashSharp library (stubs/Plugins/xxHashSharp): the 32-bit xxHash of a byte array,
// handed on to System.IO.Hashing.XxHash32 (package System.IO.Hashing) with the library's default seed 0.
namespace xxHashSharp
{
    public class xxHash
    {
        public static uint CalculateHash(byte[] buf)
        {
            return CalculateHash(buf, buf.Length, 0);
        }

        public static uint CalculateHash(byte[] buf, int len, uint seed)
        {
            return System.IO.Hashing.XxHash32.HashToUInt32(new System.ReadOnlySpan<byte>(buf, 0, len), unchecked((int)seed));
        }
    }
}
