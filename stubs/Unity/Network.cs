// Stand-in for Unity (UnityEngine): WWW, WWWForm, AssetBundle, AssetBundleRequest, Caching; real HTTP through one HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    /// <summary>
    /// GET (or POST of a form) started at construction on the thread pool; a coroutine yielding it
    /// resumes on the first frame after the answer is in.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static HttpClient _client;
        static Dictionary<string, byte[]> _cache;

        // No proxy: requests go straight to the URL given (the local game server).
        static HttpClient Client
        {
            get
            {
                if (_client == null)
                    _client = new HttpClient(new HttpClientHandler { UseProxy = false });
                return _client;
            }
        }

        static Dictionary<string, byte[]> Cache
        {
            get
            {
                if (_cache == null)
                    _cache = new Dictionary<string, byte[]>();
                return _cache;
            }
        }

        volatile bool _isDone;
        Task _fetch;
        byte[] _bytes = new byte[0];
        string _error;
        AssetBundle _assetBundle;

        public string url { get; private set; }

        public WWW(string url)
            : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form)
            : this(url, form ?? new WWWForm(), null)
        {
        }

        WWW(string url, WWWForm form, string cacheKey)
        {
            this.url = url;
            List<KeyValuePair<string, string>> fields = form == null ? null : new List<KeyValuePair<string, string>>(form.Fields);
            HttpClient client = Client;
            _fetch = Task.Run(() => Fetch(client, fields, cacheKey));
        }

        WWW(string url, byte[] cached)
        {
            this.url = url;
            _bytes = cached;
            _isDone = true;
        }

        /// <summary>The bytes for url and version, downloaded once and then kept in memory.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string key = url + "#" + version;
            byte[] cached;
            lock (Cache)
            {
                if (Cache.TryGetValue(key, out cached))
                    return new WWW(url, cached);
            }
            return new WWW(url, null, key);
        }

        async Task Fetch(HttpClient client, List<KeyValuePair<string, string>> fields, string cacheKey)
        {
            try
            {
                HttpResponseMessage response;
                if (fields == null)
                    response = await client.GetAsync(url).ConfigureAwait(false);
                else
                    response = await client.PostAsync(url, new FormUrlEncodedContent(fields)).ConfigureAwait(false);
                using (response)
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    else if (cacheKey != null)
                    {
                        lock (Cache)
                            Cache[cacheKey] = _bytes;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.GetBaseException().Message;
            }
            finally
            {
                _isDone = true;
            }
        }

        public bool isDone { get { return _isDone; } }

        // The host's clock does not run ahead of the answer: a coroutine yielding this waits (up to
        // 10 s of real time) for the request, then resumes with the answer on its next frame.
        public override bool keepWaiting
        {
            get
            {
                if (!_isDone && _fetch != null)
                    _fetch.Wait(TimeSpan.FromSeconds(10));
                return !_isDone;
            }
        }

        /// <summary>Null while loading or on success, the reason otherwise.</summary>
        public string error { get { return _isDone ? _error : null; } }

        public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }

        public string text { get { return _isDone ? Encoding.UTF8.GetString(_bytes) : string.Empty; } }

        /// <summary>The answer as an asset bundle (null while loading or on error).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!_isDone || _error != null)
                    return null;
                if (_assetBundle == null)
                    _assetBundle = new AssetBundle(_bytes);
                return _assetBundle;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A downloaded image: any asset loaded from it is a prefab GameObject of that name holding an
    /// Image whose sprite's texture carries the bytes.
    /// </summary>
    public class AssetBundle : Object
    {
        readonly byte[] _data;

        internal AssetBundle(byte[] data)
        {
            _data = data;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            GameObject prefab;
            using (Host.PrefabScope())
            {
                prefab = new GameObject(name, typeof(RectTransform), typeof(Image));
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(_data);
            texture.name = name;
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
            sprite.name = name;
            prefab.GetComponent<Image>().sprite = sprite;
            return new AssetBundleRequest(prefab);
        }

        /// <summary>Loaded assets stay usable either way (nothing is rendered).</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    /// <summary>Done at once.</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; private set; }

        public override bool isDone { get { return true; } }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }
}
