/*
 * Lets a UI object be slid left by pointer drags. Pointer-down records the touch x and the
 * object's anchored position. Each drag event then moves the object left by the pointer's leftward
 * travel, while that travel is between 0 and 100 units. Once the object is far enough left of its
 * layout position it stops for good.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using TMPro;


public class DraggedObject : MonoBehaviour
{
    [SerializeField]
    private RectTransform transform;
    float x;
    Vector2 currentPosition;
    /// <summary>
    /// Layout position captured in Awake, before any drag, and used as the reference for the stop
    /// check.
    /// </summary>
    Vector2 initPosition;
    private bool hasStopped;

    private void Awake(){
        initPosition = transform.anchoredPosition;
        hasStopped = false;
    }

    private void Start(){
        var eventTrigger = gameObject.AddComponent<ObservableEventTrigger>();

        // Down
        eventTrigger.OnPointerDownAsObservable()
            .Subscribe(pointerEventData =>
        {
            currentPosition = transform.anchoredPosition;
            x = pointerEventData.position.x;
            Debug.LogWarning($"x = {x}");
        })
            .AddTo(this);

        // Drag
        eventTrigger.OnDragAsObservable()
            .Subscribe(pointerEventData =>
        {
            var currentX = pointerEventData.position.x;
            Debug.LogWarning($"currentX = {currentX}");
            Debug.LogWarning($"difference = {x - currentX}");

            // Only leftward travel of under 100 units from the press point moves the object.
            // Rightward drags and larger moves leave it where it is for that event, and once
            // hasStopped is set every drag event is ignored.
            if(x - currentX < 100f && x - currentX > 0f && !hasStopped){
                transform.localPosition = pointerEventData.position;

                var nowPosition = currentPosition;
                // The new x is the press-time position minus the leftward travel: pressing at 500
                // and dragging to 440 puts the object 60 units left of where it was at the press.
                nowPosition.x = currentPosition.x - (x - currentX);
                transform.anchoredPosition = nowPosition;
                Debug.LogWarning($"this.initPosition.x + nowPosition.x = {initPosition.x + nowPosition.x}");

                // Once the object is more than 80 units left of its layout position, it locks in
                // place for good; e.g. a 90-unit drag from the layout position stops it.
                if(nowPosition.x - initPosition.x < -80f){
                        hasStopped = true;
                }
            }
        })
            .AddTo(this);
    }
}
