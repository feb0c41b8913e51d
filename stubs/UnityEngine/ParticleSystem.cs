// Stands in for Unity's ParticleSystem: timing settings and play state, no particles are simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public float startDelay;
		public float startLifetime = 5f;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }

		/// <summary>Removes the live particles; none are simulated here.</summary>
		public void Clear() { }
	}
}
