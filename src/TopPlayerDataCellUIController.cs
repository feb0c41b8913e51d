using UnityEngine;

/// <summary>
/// One row of the leaderboard: rank, name and score, with the local player's row highlighted.
/// </summary>
public class TopPlayerDataCellUIController : MonoBehaviour
{
	[SerializeField]
	protected UILabel rankUILabel;
	[SerializeField]
	protected UILabel userNameUILabel;
	[SerializeField]
	protected UILabel scoreUILabel;
	// Shown on the local player's row only.
	[SerializeField]
	protected GameObject localPlayerHighlightGameObject;
	// Shown on the rows of the top players only.
	[SerializeField]
	protected GameObject topPlayerIconGameObject;

	public void Setup(int rank, string userName, long score, bool isLocalPlayer, bool isTopPlayer)
	{
		rankUILabel.text = rank.ToString();
		userNameUILabel.text = userName;
		scoreUILabel.text = score.ToString();
		NGUITools.SetActive(localPlayerHighlightGameObject, isLocalPlayer);
		NGUITools.SetActive(topPlayerIconGameObject, isTopPlayer);
	}
}
