// Stands in for the engine's per-frame physics and animation steps: the frame loop's hooks for the stand-ins beyond the core.
namespace UnityEngine
{
	public static partial class Engine
	{
		static partial void AfterFixedUpdate()
		{
			Physics.SendTriggerMessages();
		}

		static partial void BeforeUpdate()
		{
			NavMeshAgent.MoveAll();
			Animator.FireEvents();
		}

		static partial void OnReset()
		{
			Physics.Reset();
			Input.Reset();
			Social.Reset();
			AndroidJavaClass.calls.Clear();
			WWW.ClearCache();
		}
	}
}
