/// <summary>
/// States of the game; BaseGameLogic.Instance.State holds the current one.
/// </summary>
public enum EGameState
{
	undefined,
	prepare,
	game,
	pause,
	resume,
	endGame,
	settings,
	freeGift,
	lottery,
	top
}
