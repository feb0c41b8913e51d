// Stands in for the Moments GIF recorder (Moments.Recorder, a camera component): holds its frame size and viewport origin, records nothing.
using UnityEngine;

namespace Moments
{
	public class Recorder : MonoBehaviour
	{
		public int m_Width;
		public int m_Height;
		public float startPointViewX;
		public float startPointViewY;
	}
}
