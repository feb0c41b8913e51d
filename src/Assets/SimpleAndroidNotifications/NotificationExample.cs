/*
 * Declares an empty Unity component that has no fields or behavior.
 */
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public class NotificationExample : MonoBehaviour
	{
	}
}
