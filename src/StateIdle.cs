/// <summary>
/// Does nothing itself and, on every update, asks the super state for a random transition.
/// </summary>
public class StateIdle: State
{
    public override void OnStart(SuperState superState)
    {
    }
    
    public override void Update(SuperState superState)
    {
        superState.OnRandomTickEvent();
    }
    
    public override void OnQuit(SuperState superState)
    {
    }
}
