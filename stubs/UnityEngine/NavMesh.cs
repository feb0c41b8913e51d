// Stands in for Unity's navigation: agents walk straight to their destination, the whole world counts as nav mesh.
namespace UnityEngine
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance,
		LowQualityObstacleAvoidance,
		MedQualityObstacleAvoidance,
		GoodQualityObstacleAvoidance,
		HighQualityObstacleAvoidance
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float radius = 0.5f;
		public int avoidancePriority = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		[System.NonSerialized] Vector3 destination;
		[System.NonSerialized] bool hasPath;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		public void Move(Vector3 offset)
		{
			transform.position += offset;
		}

		/// <summary>Each frame, enabled agents with a destination step toward it at their speed.</summary>
		internal static void MoveAll()
		{
			foreach (NavMeshAgent agent in FindObjectsOfType<NavMeshAgent>())
			{
				if (!agent.hasPath || !agent.isActiveAndEnabled)
					continue;
				Transform t = agent.transform;
				t.position = Vector3.MoveTowards(t.position, agent.destination, agent.speed * Time.deltaTime);
				agent.hasPath = t.position != agent.destination;
			}
		}
	}

	public class NavMeshObstacle : Behaviour
	{
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public bool hit;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>Every point lies on the nav mesh, so the nearest point is the point itself.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, hit = true };
			return true;
		}
	}
}
