/// <summary>
/// Callbacks for an object that a gaze enters, leaves or triggers.
/// </summary>
public interface ICardboardGazeResponder
{
    void OnGazeEnter();
    void OnGazeExit();
    void OnGazeTrigger();
}
