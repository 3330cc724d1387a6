// Stand-in for UnityEngine.EventSystems.EventSystem: only its enabled flag (Behaviour) is used.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
}
