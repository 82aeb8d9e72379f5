// The start: builds the scene CourtScene stands for.
using UnityEngine.SceneManagement;

public static class CourtScene
{
    public static void Build(Scene scene)
    {
    }
}
