// Stand-in for UnityEngine.UI's Image and the UnityEngine.SceneManagement namespace (no engine here): the image keeps its colour, nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    // Placeholder so `using UnityEngine.SceneManagement;` compiles; the code loads scenes through Application.
    public static class SceneManager { }
}
