// Stand-in for UniRx: ReactiveProperty, the operators and Observable.Timer the scripts use, AddTo,
// and the triggers UpdateAsObservable and ObservableEventTrigger. The work is handed on to Rx
// (System.Reactive), timed by the frame loop's game-time scheduler.
using System;
using System.Reactive.Subjects;
using UnityEngine;
using UnityEngine.EventSystems;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct Unit { }

    /// <summary>Pushes its value on Subscribe, then each change; setting the same value pushes nothing.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        readonly BehaviorSubject<T> subject;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue) { subject = new BehaviorSubject<T>(initialValue); }

        public T Value
        {
            get => subject.Value;
            set
            {
                if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(subject.Value, value)) return;
                subject.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer) => subject.Subscribe(observer);
    }

    public interface IConnectableObservable<T> : IObservable<T>
    {
        IDisposable Connect();
    }

    sealed class Connectable<T> : IConnectableObservable<T>
    {
        readonly System.Reactive.Subjects.IConnectableObservable<T> inner;

        public Connectable(System.Reactive.Subjects.IConnectableObservable<T> inner) { this.inner = inner; }

        public IDisposable Connect() => inner.Connect();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => Rx.Timer(dueTime, period, Stubs.Engine.scheduler);
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);
        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) => new Connectable<T>(Rx.Publish(source));
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) =>
            System.ObservableExtensions.Subscribe(source, onNext, onCompleted);
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            component.gameObject.disposables.Add(disposable);
            return disposable;
        }
    }
}

namespace UniRx.Triggers
{
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        /// <summary>
        /// Destroying the object never completes this subject, so subscribers get no OnCompleted.
        /// UniRx's trigger completes its stream in OnDestroy.
        /// </summary>
        internal readonly Subject<Unit> update = new Subject<Unit>();

        void Update() => update.OnNext(default(Unit));
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            var trigger = component.GetComponent<ObservableUpdateTrigger>() ?? component.gameObject.AddComponent<ObservableUpdateTrigger>();
            return trigger.update;
        }
    }

    public class ObservableEventTrigger : MonoBehaviour, IPointerDownHandler, IDragHandler
    {
        /// <summary>
        /// As with the update trigger, these subjects are never completed when the object is
        /// destroyed, unlike UniRx's ObservableEventTrigger.
        /// </summary>
        readonly Subject<PointerEventData> pointerDown = new Subject<PointerEventData>();
        readonly Subject<PointerEventData> drag = new Subject<PointerEventData>();

        public IObservable<PointerEventData> OnPointerDownAsObservable() => pointerDown;
        public IObservable<PointerEventData> OnDragAsObservable() => drag;
        public void OnPointerDown(PointerEventData eventData) => pointerDown.OnNext(eventData);
        public void OnDrag(PointerEventData eventData) => drag.OnNext(eventData);
    }
}
