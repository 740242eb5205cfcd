// Stand-in for the Unity engine (temporary marker until the core lands).
namespace UnityEngine { internal static class EnginePlaceholder { } }
