// Stand-in for Unity's engine: NavMeshAgent (not the real engine). The scripts only destroy it.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
	}
}
