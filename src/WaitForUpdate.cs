/*
 * Lets async code await a hop onto Unity's main thread. GetAwaiter queues a coroutine through
 * MainThreadUtil that yields this instruction and then completes the awaiter.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
public class WaitForUpdate : CustomYieldInstruction
{
    public override bool keepWaiting => false;

    public MainThreadAwaiter GetAwaiter()
    {
        var awaiter = new MainThreadAwaiter();
        MainThreadUtil.Run(CoroutineWrapper(this, awaiter));
        return awaiter;
    }

    public static IEnumerator CoroutineWrapper(IEnumerator theWorker, MainThreadAwaiter awaiter)
    {
        yield return theWorker;
        awaiter.Complete();
    }

    public class MainThreadAwaiter : INotifyCompletion
    {
        private Action continuation = null;

        public bool IsCompleted { get; set; }

        public void GetResult() { }

        public void Complete()
        {
            IsCompleted = true;
            // The continuation runs inside the coroutine, so the code after the await resumes on
            // the main thread.
            continuation?.Invoke();
        }

        void INotifyCompletion.OnCompleted(Action continuation)
        {
            this.continuation = continuation;
        }
    }
}
