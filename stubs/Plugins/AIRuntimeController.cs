// Stand-in for an AI package's runtime controller component (not the real package): the scripts only count and destroy it.
using UnityEngine;

public class AIRuntimeController : MonoBehaviour
{
}
