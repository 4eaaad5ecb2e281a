/*
 * Downloads one image URL at a time into a Texture2D with UnityWebRequest, optionally reading and
 * storing textures through an ImageCache. Download resets state and either takes a cached texture
 * at once or starts a request. The caller must then call Update repeatedly; it polls the request
 * and, when the request finishes, extracts the texture or retries. IsDone is true whenever no
 * request is outstanding, and a failure ends with the request cleared and its message kept in
 * ErrorMessage.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Game.UI
{
    public class ImageDownloader
    {
        /// <summary>
        /// Non-null only while a request is in flight; every completion path disposes it and sets
        /// it back to null.
        /// </summary>
        private UnityWebRequest _loadingImageWebRequest;
        private readonly bool _cacheImage;
        
        private readonly ImageCache _imageCache = new ImageCache();
        /// <summary>
        /// Counts retries after the first attempt, so one URL gets at most four attempts.
        /// </summary>
        private int _retries = 3;
        private string _imageUrl;
        private Texture2D _texture;
        private string _error;

        public ImageDownloader(bool cacheImage)
        {
            _cacheImage = cacheImage;
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
        }

        public bool IsDone
        {
            // Also true before any Download and right after a cache hit, so check IsError and
            // Image as well.
            get { return _loadingImageWebRequest == null; }
        }

        public bool IsOk
        {
            // True while a download is still running, since only a recorded error makes it false.
            get { return !IsError; }
        }

        public bool IsError
        {
            get { return !String.IsNullOrEmpty(_error); }
        }

        public string ErrorMessage
        {
            get { return _error; }
        }

        public Texture2D Image
        {
            get { return _texture; }
        }

        public void Download(string imageUrl)
        {
            _imageUrl = imageUrl;
            _retries = 3;
            _error = null;
            _texture = null;
            if (_cacheImage && _imageCache.IsInCache(imageUrl))
            {
                _texture = _imageCache.GetFromCache(imageUrl);
            }
            else
            {
                StartImageDownload();
            }
        }

        private void StartImageDownload()
        {
            try
            {
                _loadingImageWebRequest = UnityWebRequestTexture.GetTexture(_imageUrl);
                _loadingImageWebRequest.SendWebRequest();
            }
            catch (Exception e)
            {
                // A request that fails to start is not retried; clearing it makes IsDone true with
                // the error set.
                _loadingImageWebRequest = null;
                Debug.LogErrorFormat("Error trying to start image download from {0} : {1}", _imageUrl, e.Message);
                Debug.LogException(e);
                _error = e.Message;
            }
        }

        public void Update()
        {
            if (IsImageDownloadComplete())
            {
                FinishImageDownload();
            }
        }

        private void FinishImageDownload()
        {
            if (IsImageDownloadOk())
            {
                ExtractTextureFromDownload();
            }
            else
            {
                RetryDownloadOrFail();
            }
        }

        private void RetryDownloadOrFail()
        {
            Debug.LogErrorFormat("Error downloading texture from url {0}: {1}", _imageUrl, _loadingImageWebRequest.error);
            // Trace: failures with _retries at 3, 2 and 1 each retry, and the fourth failure, at
            // 0, calls Fail.
            if (_retries > 0)
            {
                RetryDownload();
            }
            else
            {
                Fail();
            }
        }

        private void Fail()
        {
            // The message has to be read before Dispose because it comes from the request object.
            _error = _loadingImageWebRequest.error;
            _loadingImageWebRequest.Dispose();
            _loadingImageWebRequest = null;
        }

        private void RetryDownload()
        {
            _loadingImageWebRequest.Dispose();
            _loadingImageWebRequest = null;
            _retries--;
            Debug.LogFormat("Retrying image download from {0}", _imageUrl);
            StartImageDownload();
        }

        private void ExtractTextureFromDownload()
        {
            try
            {
                _texture = DownloadHandlerTexture.GetContent(_loadingImageWebRequest);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Error trying to get downloaded image from {0} : {1}", _imageUrl, e.Message);
                _error = e.Message;
            }
            _loadingImageWebRequest.Dispose();
            _loadingImageWebRequest = null;
            // A texture that failed to extract stays null, so nothing is cached and the error is
            // kept.
            if (_cacheImage && _texture != null)
            {
                _imageCache.AddToCache(_imageUrl, _texture);
            }
        }

        private bool IsImageDownloadOk()
        {
            // An HTTP error status such as 404 also counts as failure and is retried like a
            // network error.
            return !_loadingImageWebRequest.isNetworkError && !_loadingImageWebRequest.isHttpError;
        }

        private bool IsImageDownloadComplete()
        {
            return (_loadingImageWebRequest != null) && _loadingImageWebRequest.isDone;
        }
        
    }
}
