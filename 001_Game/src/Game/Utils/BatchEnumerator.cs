/*
 * Wraps a coroutine so that many of its steps run within a single frame. MoveNext advances the
 * source repeatedly and returns only when the source yields a Unity wait instruction or enough
 * real time has passed since the last return. The clock is read only every minCheckCount + 1
 * steps.
 */
using System.Collections;
using UnityEngine;

namespace Game.Utils
{
    public class BatchEnumerator : IEnumerator
    {
        private IEnumerator source;
        private float minStepTime;
        private int minCheckCount;
        private int count;
        private float now;
        private float lastTime;

        public BatchEnumerator(IEnumerator source, float minStepTime, int minCheckCount)
        {
            this.source = source;
            this.minStepTime = minStepTime;
            this.minCheckCount = minCheckCount;
            Init();
        }

        private void Init()
        {
            count = 0;
            now = Time.realtimeSinceStartup;
            lastTime = now;
        }

        public object Current
        {
            get { return source.Current; }
        }

        public bool MoveNext()
        {
            while (source.MoveNext())
            {
                object val = source.Current;
                count++;
                if (count > minCheckCount)
                {
                    count = 0;
                    now = Time.realtimeSinceStartup;
                }
                // Wait instructions are passed out at once so the engine still honours them.
                if (val is YieldInstruction || val is CustomYieldInstruction || now - lastTime > minStepTime)
                {
                    lastTime = now;
                    return true;
                }
            }
            return false;
        }

        public void Reset()
        {
            source.Reset();
            Init();
        }
    }
}
