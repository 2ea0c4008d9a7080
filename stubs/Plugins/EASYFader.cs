// Stands in for EASYFader of the EASY Fader plug-in (Vortex Game Studios), the screen fade that
// FadeAnimation runs between a level and its Win/Lose frame. Draws nothing: `value` is how far the
// screen is covered (0 clear, 1 covered); while enabled, Update moves it over time and then calls
// the registered callbacks. Only the members the game calls.
using UnityEngine;

public class EASYFader : MonoBehaviour
{
    public delegate void EASYFaderCallback();

    private const float FadeSeconds = 0.5f;

    /// <summary>
    /// How far the screen is covered: a fade-out runs it up to 1, a fade-in down to 0, each from
    /// where it is (FadeAnimation sets it before fading).
    /// </summary>
    public float value;

    // +1 fading out, -1 fading in, 0 still.
    private int _direction;
    private EASYFaderCallback _fadeInComplete;
    private EASYFaderCallback _fadeOutComplete;

    public void DoFadeIn()
    {
        _direction = -1;
    }

    public void DoFadeOut()
    {
        _direction = 1;
    }

    public void OnFadeInComplete(EASYFaderCallback callback)
    {
        _fadeInComplete += callback;
    }

    public void OnFadeOutComplete(EASYFaderCallback callback)
    {
        _fadeOutComplete += callback;
    }

    private void Update()
    {
        if (_direction == 0)
            return;

        value = Mathf.Clamp01(value + _direction * Time.deltaTime / FadeSeconds);
        bool fadingOut = _direction > 0;
        if (value != (fadingOut ? 1f : 0f))
            return;

        // Stopped before the callbacks, which may start the next fade.
        _direction = 0;
        EASYFaderCallback callback = fadingOut ? _fadeOutComplete : _fadeInComplete;
        if (callback != null)
            callback();
    }
}
