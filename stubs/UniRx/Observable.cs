// Stand-in for UniRx: an observable made from a coroutine, run on a hidden runner, telling its subscriber once when it ends, or passing on its error.
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public static class Observable
    {
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return new CoroutineObservable(coroutine);
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new ActionObserver<T>(null));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext));
        }
    }

    internal class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> mOnNext;

        public ActionObserver(Action<T> onNext)
        {
            mOnNext = onNext;
        }

        public void OnNext(T value)
        {
            if (mOnNext != null)
            {
                mOnNext(value);
            }
        }

        // With no error handler the error is thrown, as UniRx does.
        public void OnError(Exception error)
        {
            ExceptionDispatchInfo.Capture(error).Throw();
        }

        public void OnCompleted()
        {
        }
    }

    // Each subscription starts the coroutine anew; disposing it stops the coroutine.
    internal class CoroutineObservable : IObservable<Unit>
    {
        private readonly Func<IEnumerator> mCoroutine;

        public CoroutineObservable(Func<IEnumerator> coroutine)
        {
            mCoroutine = coroutine;
        }

        public IDisposable Subscribe(IObserver<Unit> observer)
        {
            return new Subscription(HiddenRunner.Run(Wrap(mCoroutine(), observer)));
        }

        // Steps the coroutine itself so that an exception it throws reaches OnError instead of OnNext.
        private static IEnumerator Wrap(IEnumerator inner, IObserver<Unit> observer)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = inner.MoveNext();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    yield break;
                }
                if (!more)
                {
                    break;
                }
                yield return inner.Current;
            }
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        private class Subscription : IDisposable
        {
            private readonly Coroutine mRoutine;

            public Subscription(Coroutine routine)
            {
                mRoutine = routine;
            }

            public void Dispose()
            {
                HiddenRunner.Stop(mRoutine);
            }
        }
    }

    // A behaviour on an object of its own that runs coroutines for code that has no behaviour.
    internal class HiddenRunner : MonoBehaviour
    {
        private static HiddenRunner mRunner;

        static HiddenRunner()
        {
            Engine.Resetting += () => mRunner = null;
        }

        private static HiddenRunner Runner
        {
            get
            {
                if (mRunner == null)
                {
                    GameObject go = new GameObject("MainThreadDispatcher");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    mRunner = go.AddComponent<HiddenRunner>();
                }
                return mRunner;
            }
        }

        public static Coroutine Run(IEnumerator routine)
        {
            return Runner.StartCoroutine(routine);
        }

        public static void Stop(Coroutine routine)
        {
            if (routine != null && mRunner != null)
            {
                mRunner.StopCoroutine(routine);
            }
        }
    }
}
