// Stand-in for Unity's UnityWebRequestTexture and DownloadHandlerTexture (engine stand-in, stubs/UnityEngine):
// a GET whose downloaded bytes are loaded into a Texture2D (PNG or JPEG; other data gives no texture).
namespace UnityEngine.Networking
{
    public class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool readable;
        Texture2D loaded;
        byte[] loadedFrom;

        public DownloadHandlerTexture() : this(true) { }

        public DownloadHandlerTexture(bool readable) { this.readable = readable; }

        /// <summary>The downloaded image as a texture (null until an image has arrived).</summary>
        public Texture2D texture
        {
            get
            {
                if (bytes == null || bytes.Length == 0) return null;
                if (loadedFrom != bytes)
                {
                    loadedFrom = bytes;
                    var t = new Texture2D(2, 2);
                    loaded = t.LoadImage(bytes, !readable) ? t : null;
                }
                return loaded;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
            => www?.downloadHandler is DownloadHandlerTexture handler ? handler.texture : null;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);

        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
            => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(!nonReadable), null);
    }
}
