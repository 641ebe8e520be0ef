/// <summary>
/// A screen of the game. BaseState calls Enter every frame on the current one.
/// </summary>
public interface StateMachine
{
    void Enter();

    void Update();
}
