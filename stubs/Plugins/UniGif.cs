// Stands in for UniGif's GIF player (UniGif.UniGifImage): a component that shows nothing.
using UnityEngine;

namespace UniGif
{
	public class UniGifImage : MonoBehaviour
	{
	}
}
