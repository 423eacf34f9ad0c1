/// <summary>
/// What callers need from a level-finish sequence: starting it, and passing it input.
/// </summary>
public interface ILevelFinishAnimator
{
    void Animate();

    void ProcessInput();
}
