/// <summary>
/// Immutable event payload holding the new and previous game states and a paused flag; they can be
/// read but not set outside the class.
/// </summary>
public class GameStateChangedEvent
{
    public GameStateChangedEvent(EGameState newState, EGameState oldState, bool isPaused = false)
    {
        NewState = newState;
        OldState = oldState;
        IsPaused = isPaused;
    }
	
	public EGameState NewState {get; private set;}
    public EGameState OldState {get;private set;}
    public bool IsPaused {get;private set;}
}
