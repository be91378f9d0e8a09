/*
 * Makes the image blink at random real-time intervals by switching to the eyes-closed sprite for a
 * tenth of a second and back, and then schedules the next blink.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DoodleManView : MonoBehaviour
{
    [SerializeField] private Image _doodleManImage;
    [SerializeField] private Sprite _doodleManEyesOpenSprite;
    [SerializeField] private Sprite _doodleManEyesClosedSprite;

    private IEnumerator _emojiRoutine;

    private const float MIN_EMOJI_WAIT_SECONDS = 3f;
    private const float MAX_EMOJI_WAIT_SECONDS = 40f;
    private const float EMOJI_DURATION_SECONDS = 0.1f;

    private void OnEnable()
    {
        // The field keeps the latest routine so that OnDisable can stop it.
        StartCoroutine(_emojiRoutine = DoEmojiAtRandomTime());
    }

    private void OnDisable()
    {
        if (_emojiRoutine != null)
        {
            StopCoroutine(_emojiRoutine);
        }
    }

    private IEnumerator DoEmojiAtRandomTime()
    {
        // Realtime waits ignore Time.timeScale, so blinking continues while the game is paused.
        yield return new WaitForSecondsRealtime(GetRandomWaitTime());

        _doodleManImage.sprite = _doodleManEyesClosedSprite;

        yield return new WaitForSecondsRealtime(EMOJI_DURATION_SECONDS);

        _doodleManImage.sprite = _doodleManEyesOpenSprite;

        // Each cycle starts a new routine and stores it, so OnDisable stops the one that is
        // waiting.
        StartCoroutine(_emojiRoutine = DoEmojiAtRandomTime());
    }

    private float GetRandomWaitTime()
    {
        //blink chance
        if (Random.Range(0, 5) == 1)
        {
            // Integer Random.Range excludes 5, so the values 0 to 4 give a 1-in-5 chance of a
            // 0.1-second wait, which produces a quick double blink.
            return EMOJI_DURATION_SECONDS;
        }

        return Random.Range(MIN_EMOJI_WAIT_SECONDS, MAX_EMOJI_WAIT_SECONDS);
    }
}
