// Stands in for Prime31's MonoBehaviourGUI (base of the plugin demo GUI managers): a plain MonoBehaviour.
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}
}
