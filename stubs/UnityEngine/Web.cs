// Plain stand-in for Unity's WWW, AsyncOperation and SceneManager. WWW sends an HTTP GET only
// through the proxy named by the http_proxy setting, never straight to the address in the code;
// with no proxy it fails with an error. Scenes are not written: a scene load builds the scene
// through the builder the host registered under its name, holds it inactive at 0.9 until
// allowSceneActivation is set, then activates it at the end of a frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly Task<string> request;
        string _error;
        static int pending;

        /// <summary>Stand-in only: how many requests sent have no answer yet.</summary>
        public static int Pending { get { return pending; } }

        public WWW(string url)
        {
            Uri proxy = Proxy();
            if (proxy == null)
            {
                _error = "Cannot resolve destination host: no network";
                return;
            }
            HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true });
            client.Timeout = TimeSpan.FromSeconds(10);
            request = client.GetStringAsync(url);
            Interlocked.Increment(ref pending);
            request.ContinueWith(t => Interlocked.Decrement(ref pending));
        }

        internal static Uri Proxy()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            return string.IsNullOrEmpty(proxy) ? null : new Uri(proxy);
        }

        public bool isDone { get { return request == null || request.IsCompleted; } }

        public string error
        {
            get
            {
                if (_error == null && request != null && request.IsFaulted) _error = request.Exception.InnerException.Message;
                return _error;
            }
        }

        public string text { get { return request != null && request.IsCompletedSuccessfully ? request.Result : ""; } }

        public void Dispose() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        internal GameObject scene;

        public float progress { get { return isDone ? 1f : 0.9f; } }

        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        /// <summary>Stand-in only: the host's builder of a scene, which gives its root object inactive.</summary>
        public static void Register(string sceneName, Func<GameObject> build) { builders[sceneName] = build; }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.scene = builders[sceneName]();
            loading.Add(op);
            return op;
        }

        /// <summary>At the end of a frame: activates each loaded scene whose activation is allowed.</summary>
        internal static void Activate()
        {
            foreach (AsyncOperation op in loading.FindAll(o => o.allowSceneActivation))
            {
                loading.Remove(op);
                op.scene.SetActive(true);
                op.isDone = true;
            }
        }

        internal static void Reset() { loading.Clear(); }
    }
}

namespace UnityEngine.Networking
{
    // The game imports this namespace and calls nothing from it.
    internal static class Unused { }
}
