// Stand-in for UnityEngine.SceneManagement and UnityEngine.Networking: scenes come from the
// factories the host registers (StandIn.Engine.RegisterScene); web requests read a file path (the
// game asks only for its StreamingAssets configs) and complete on a later frame.
using System;
using System.IO;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => new SceneLoad(sceneName);

        private sealed class SceneLoad : AsyncOperation
        {
            private readonly string _scene;
            public SceneLoad(string scene) => _scene = scene;
            internal override bool Poll() => base.Poll() && allowSceneActivation;

            internal override void Finish()
            {
                Engine.LoadScene(_scene);
                base.Finish();
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task<string> _task;
        private readonly UnityWebRequest _request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request, Task<string> task)
        {
            _request = request;
            _task = task;
        }

        internal override bool Poll() => base.Poll() && _task.IsCompleted;

        internal override void Finish()
        {
            _request.downloadHandler.text = _task.IsCompletedSuccessfully ? _task.Result : "";
            if (!_task.IsCompletedSuccessfully) Debug.LogError("UnityWebRequest " + _request.url + ": " + _task.Exception?.GetBaseException().Message);
            base.Finish();
        }
    }

    /// <summary>
    /// Unlike Unity's UnityWebRequest, this stub has no error, result or responseCode members, so a
    /// failed read shows only as empty downloadHandler text and a logged error.
    /// </summary>
    public class UnityWebRequest
    {
        internal string url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation(this, Task.Run(() => File.ReadAllText(url)));
        }

        /// <summary>Nothing native is held here to release.</summary>
        public void Dispose()
        {
        }
    }
}
