// Stand-in for Unity's UnityEngine.SceneManagement, which Quitter names.
namespace UnityEngine.SceneManagement;

/// <summary>
/// Empty here; Unity's SceneManager has members.
/// </summary>
public static class SceneManager
{
}
