// Stand-in for the Unity packages that the game uses (TextMeshPro, UI, the Input System, A* Pathfinding
// Project's AIPath, Cinemachine), not the packages themselves: only the members that the game calls.
using UnityEngine;

namespace UnityEngine.Audio { }

namespace UnityEngine.UIElements { }

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        /// <summary>What an action's callback receives; the host fills it in.</summary>
        public struct CallbackContext
        {
            public object value;
            public bool started, performed, canceled;

            public T ReadValue<T>() where T : struct => (T)value;
        }
    }
}

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : Component
    {
        public LensSettings m_Lens;
    }
}

namespace Pathfinding
{
    /// <summary>Moves in a straight line toward destination at maxSpeed: no grid, no obstacles.</summary>
    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 5;
        public Vector3 destination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        public bool pathPending;

        public bool reachedEndOfPath => (destination - transform.position).magnitude <= 0.2f;
        public Vector3 desiredVelocity => reachedEndOfPath ? Vector3.zero : (destination - transform.position).normalized * maxSpeed;

        /// <summary>A straight line needs no search.</summary>
        public void SearchPath() { }

        void Update()
        {
            Vector3 way = destination - transform.position;
            float step = maxSpeed * Time.deltaTime;
            if (!float.IsInfinity(destination.x)) transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scenes of the build settings, by name.</summary>
        public static readonly System.Collections.Generic.Dictionary<string, System.Action> scenes = new System.Collections.Generic.Dictionary<string, System.Action>();

        public static void LoadScene(string sceneName) => PlayerLoop.pendingScene = sceneName;
    }
}
