// Stand-in for UnityEngine.AsyncOperation: an operation that the engine loop finishes; both
// `yield return` and `await` wait on it, and an await resumes on the main loop.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;

        public bool isDone => done;

        internal void SetDone()
        {
            done = true;
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter(this);
        }

        public struct Awaiter : INotifyCompletion
        {
            readonly AsyncOperation operation;

            public Awaiter(AsyncOperation operation)
            {
                this.operation = operation;
            }

            public bool IsCompleted => operation.isDone;

            public void OnCompleted(Action continuation)
            {
                var op = operation;
                EngineLoop.WhenDone(() => op.isDone, continuation);
            }

            public void GetResult()
            {
            }
        }
    }
}
