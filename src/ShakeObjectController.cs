/*
 * Jitters a RectTransform by a random offset each frame while a countdown is positive.
 * SetShakeSettings starts the countdown. Two Update streams handle the jitter and then the reset
 * that follows once the countdown drops below zero.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
public class ShakeObjectController : MonoBehaviour
{
    private RectTransform objectRectTransform;
    private float shakeDuration = 0.0f;
    private float shakeAmout = 7.5f;
    private Vector2 originalPosition;
    private float decreaseFactor = 1.0f;

    void Awake()
    {
        if (objectRectTransform == null)
        {
            objectRectTransform = GetComponent<RectTransform>();
        }
    }

    void Start()
    {
        this.UpdateAsObservable()
            .Where(_ => shakeDuration > 0.0f)
            .Subscribe(_ =>
            {
                // Offsets originalPosition, which nothing here assigns, by a random point inside a
                // circle of radius shakeAmout. Each frame subtracts deltaTime times decreaseFactor
                // from the countdown.
                objectRectTransform.localPosition = originalPosition + Random.insideUnitCircle * shakeAmout;
                shakeDuration -= Time.deltaTime * decreaseFactor;
            })
            .AddTo(this);

        this.UpdateAsObservable()
            .Where(_ => shakeDuration < 0.0f)
            .Subscribe(_ =>
            {
                // Sets the countdown to zero so this runs only once. It zeroes both offsets, so
                // the rect's edges sit on its anchors.
                shakeDuration = 0.0f;
                objectRectTransform.offsetMax = Vector2.zero;
                objectRectTransform.offsetMin = Vector2.zero;
            })
            .AddTo(this);
    }

    /// <summary>
    /// A duration of 0 starts no shake; a negative one triggers only the reset.
    /// </summary>
    public void SetShakeSettings(float duration, float amount)
    {
        shakeDuration = duration;
        shakeAmout = amount;
    }
}
