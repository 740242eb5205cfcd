// Stand-in for the Unity engine: UnityEngine.Video.VideoPlayer. It keeps its state (url, playing) and shows nothing.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isPrepared { get; private set; }

        public void Prepare() { isPrepared = !string.IsNullOrEmpty(url); }
        public void Play() { Prepare(); isPlaying = isPrepared; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() { isPlaying = false; isPaused = false; isPrepared = false; }
    }
}
