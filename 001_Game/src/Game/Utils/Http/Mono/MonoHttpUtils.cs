using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine;
using WebProxy = System.Net.WebProxy;
using Game.Settings;

namespace Game.Utils.Http.Mono { 
	public class MonoHttpUtils : HttpUtils {

		private static readonly Dictionary<string, HttpRequestHeader> httpHeaders = new Dictionary<string, HttpRequestHeader> {
			{"Accept", HttpRequestHeader.Accept},
			{"Accept-Charset", HttpRequestHeader.AcceptCharset},
			{"Accept-Encoding", HttpRequestHeader.AcceptEncoding},
			{"Accept-Language", HttpRequestHeader.AcceptLanguage},
			{"Allow", HttpRequestHeader.Allow},
			{"Authorization", HttpRequestHeader.Authorization},
			{"Cache-Control", HttpRequestHeader.CacheControl},
			{"Connection", HttpRequestHeader.Connection},
			{"Content-Encoding", HttpRequestHeader.ContentEncoding},
			{"Content-Language", HttpRequestHeader.ContentLanguage},
			{"Content-Length", HttpRequestHeader.ContentLength},
			{"Content-Location", HttpRequestHeader.ContentLocation},
			{"Content-MD5", HttpRequestHeader.ContentMd5},
			{"Content-Range", HttpRequestHeader.ContentRange},
			{"Content-Type", HttpRequestHeader.ContentType},
			{"Cookie", HttpRequestHeader.Cookie},
			{"Date", HttpRequestHeader.Date},
			{"Expect", HttpRequestHeader.Expect},
			{"Expires", HttpRequestHeader.Expires},
			{"From", HttpRequestHeader.From},
			{"Host", HttpRequestHeader.Host},
			{"If-Match", HttpRequestHeader.IfMatch},
			{"If-Modified-Since", HttpRequestHeader.IfModifiedSince},
			{"If-None-Match", HttpRequestHeader.IfNoneMatch},
			{"If-Range", HttpRequestHeader.IfRange},
			{"If-Unmodified-Since", HttpRequestHeader.IfUnmodifiedSince},
			{"Keep-Alive", HttpRequestHeader.KeepAlive},
			{"Last-Modified", HttpRequestHeader.LastModified},
			{"Max-Forwards", HttpRequestHeader.MaxForwards},
			{"Pragma", HttpRequestHeader.Pragma},
			{"Proxy-Authorization", HttpRequestHeader.ProxyAuthorization},
			{"Range", HttpRequestHeader.Range},
			{"Referer", HttpRequestHeader.Referer},
			{"TE", HttpRequestHeader.Te},
			{"Trailer", HttpRequestHeader.Trailer},
			{"Transfer-Encoding", HttpRequestHeader.TransferEncoding},
			{"Translate", HttpRequestHeader.Translate},
			{"Upgrade", HttpRequestHeader.Upgrade},
			{"User-Agent", HttpRequestHeader.UserAgent},
			{"Via", HttpRequestHeader.Via},
			{"Warning", HttpRequestHeader.Warning},
		};

		public static void AddRequestHeader(HttpWebRequest request, string key, string value) {
			HttpRequestHeader hh;
			if (httpHeaders.TryGetValue(key, out hh)) {
				switch (hh) {
				case HttpRequestHeader.Accept: request.Accept = value; break;
				case HttpRequestHeader.Connection: request.Connection = value; break;
				case HttpRequestHeader.ContentLength: request.ContentLength = long.Parse(value); break;
				case HttpRequestHeader.ContentType: request.ContentType = value; break;
				case HttpRequestHeader.Expect: request.Expect = value; break;
				case HttpRequestHeader.Referer: request.Referer = value; break;
				case HttpRequestHeader.TransferEncoding: request.TransferEncoding = value; break;
				case HttpRequestHeader.UserAgent: request.UserAgent = value; break;
				default: request.Headers.Add(hh, value); break;
				}
			} else {
				request.Headers.Add(key, value);
			}
		}

		public static Encoding GetEncoding(HttpWebResponse response, Encoding defaultEncoding) {
			return GetEncoding(response.CharacterSet, defaultEncoding);
		}

		public static IWebProxy GetSystemProxy() {
			var reachability = Application.internetReachability;
			if (reachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
				return null;
			}
			string proxyHost = LocalProperties.GetString("proxy.host");
			if (Uri.CheckHostName(proxyHost) != UriHostNameType.Unknown) {
				var proxyPort = LocalProperties.GetInt("proxy.port");
				var result = proxyPort.HasValue ? new WebProxy(proxyHost, proxyPort.Value) : new WebProxy(proxyHost);
				var proxyUser = LocalProperties.GetString("proxy.user");
				if (proxyUser != null) {
					var proxyPassword = LocalProperties.GetString("proxy.password");
					result.Credentials = new NetworkCredential(proxyUser, proxyPassword ?? String.Empty);
				}
				return result;
			}
#if UNITY_ANDROID
			if (AndroidJNI.AttachCurrentThread() == 0) { //AttachCurrentThread es requerido desde mono
				{// http://developer.android.com/reference/java/lang/System.html#getProperties()
					try {
					using (var javaSystem = new AndroidJavaClass("java.lang.System")) {
					var javaHost = javaSystem.CallStatic<string>("getProperty", "http.proxyHost");
					var javaPort = javaSystem.CallStatic<string>("getProperty", "http.proxyPort");
						int port;
					if (Uri.CheckHostName(javaHost) != UriHostNameType.Unknown && Int32.TryParse(javaPort, out port)) {
						return new WebProxy(javaHost, port);
					}
					}
					} catch (Exception) { /* IGNORED */ }
				}
				{// http://developer.android.com/reference/android/net/Proxy.html#getDefaultHost()
					try {
					using (var androidProxy = new AndroidJavaClass("android.net.Proxy")) {
					var androidHost = androidProxy.CallStatic<string>("getDefaultHost");
					var androidPort = androidProxy.CallStatic<int>("getDefaultPort");
					if (Uri.CheckHostName(androidHost) != UriHostNameType.Unknown) {
						return new WebProxy(androidHost, androidPort);
					}
					}
					} catch (Exception) { /* IGNORED */ }
				}
				{// http://developer.android.com/reference/android/net/Proxy.html#getHost(android.content.Context)
					try {
						using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
						using (var mainActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					using (var androidProxy = new AndroidJavaClass("android.net.Proxy")) {
					var androidHost = androidProxy.CallStatic<string>("getHost", mainActivity);//Requires MainActivity as param!!
					var androidPort = androidProxy.CallStatic<int>("getPort", mainActivity);
					if (Uri.CheckHostName(androidHost) != UriHostNameType.Unknown) {
						return new WebProxy(androidHost, androidPort);
					}
					}
					} catch (Exception) { /* IGNORED */ }
				}
			}
#endif
			return WebRequest.GetSystemWebProxy();
		}

	}
}
