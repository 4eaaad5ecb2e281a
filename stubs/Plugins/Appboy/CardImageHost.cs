// Stand-in for the Braze (Appboy) image host that serves news feed card images: an HTTP listener on loopback
// port 8643 (a free one when that is taken), started with the first card image, answering each image name
// with a plain PNG (600x300, one colour per name), so the game downloads card images as from the service.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Appboy
{
    public static class CardImageHost
    {
        /// <summary>Tried first, so image addresses (and the game's image cache) stay the same between runs.</summary>
        const int PreferredPort = 8643;

        static readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
        static HttpListener listener;
        static string prefix;

        /// <summary>The address of the named image; the image is made here, on the caller's thread.</summary>
        public static string UrlFor(string name)
        {
            lock (images)
            {
                if (!images.ContainsKey(name))
                {
                    images[name] = MakeImage(name);
                }
            }
            Start();
            return prefix + Uri.EscapeDataString(name);
        }

        static byte[] MakeImage(string name)
        {
            var texture = new Texture2D(600, 300);
            var pixels = new Color32[600 * 300];
            var colour = new Color32((byte)(40 + name.Length * 37 % 200), (byte)(90 + name.Length * 53 % 160), 200, 255);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = colour;
            }
            texture.SetPixels32(pixels);
            return texture.EncodeToPNG();
        }

        static void Start()
        {
            if (listener != null)
            {
                return;
            }
            try
            {
                Listen(PreferredPort);
            }
            catch (HttpListenerException)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Listen(port);
            }
            new Thread(Serve) { IsBackground = true, Name = "CardImageHost" }.Start();
            Debug.Log("Appboy: card images at " + prefix);
        }

        static void Listen(int port)
        {
            prefix = "http://127.0.0.1:" + port + "/newsfeed/";
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
        }

        static void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring("/newsfeed/".Length));
                byte[] image;
                lock (images)
                {
                    images.TryGetValue(name, out image);
                }
                context.Response.StatusCode = image == null ? 404 : 200;
                if (image != null)
                {
                    context.Response.ContentType = "image/png";
                    context.Response.OutputStream.Write(image, 0, image.Length);
                }
                context.Response.Close();
            }
        }
    }
}
