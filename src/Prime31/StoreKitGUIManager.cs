/*
 * Declares a Prime31 class deriving from MonoBehaviourGUI that adds no members.
 */
using UnityEngine;

namespace Prime31
{
	public class StoreKitGUIManager : MonoBehaviourGUI
	{
	
	
	}
}
