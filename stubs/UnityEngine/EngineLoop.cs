// Stand-in for Unity's player loop: what the engine does each frame with the scene's scripts
// (Start once before the first Update, Update, FixedUpdate and the physics step at a fixed step,
// coroutines), and the application messages OnApplicationPause / OnApplicationQuit.
// The host (player/) calls Frame with the real time that passed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FixedStep = 0.02f;

        private static float _fixedTime;

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // A script that a Start activates gets its Start in the same frame, before any Update.
            List<MonoBehaviour> starting;
            while ((starting = ActiveBehaviours().Where(b => !b.IsStarted && b.gameObject.activeInHierarchy).ToList()).Count > 0)
                foreach (var behaviour in starting)
                    if (!behaviour.IsStarted && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.IsStarted = true;
                        behaviour.SendMessageToSelf("Start");
                    }
            while (_fixedTime + FixedStep <= Time.time)
            {
                _fixedTime += FixedStep;
                Time.deltaTime = FixedStep;
                Send("FixedUpdate");
                Physics2D.Simulate(FixedStep);
            }
            Time.deltaTime = deltaTime;
            Send("Update", true);
            foreach (var behaviour in ActiveBehaviours())
                foreach (var coroutine in behaviour.Coroutines.ToList())
                    if (coroutine.ResumeAt <= Time.time && behaviour.Coroutines.Contains(coroutine) && !Step(coroutine))
                        behaviour.Coroutines.Remove(coroutine);
            Input.EndFrame();
        }

        public static void Pause(bool isPaused)
        {
            Send("OnApplicationPause", false, isPaused);
        }

        public static void Quit()
        {
            Send("OnApplicationQuit");
        }

        // Every enabled script on an active object, in hierarchy order.
        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return GameObject.Roots.ToList()
                .SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>())
                .Where(b => b.enabled)
                .ToList();
        }

        private static void Send(string message, bool startedOnly = true, params object[] args)
        {
            foreach (var behaviour in ActiveBehaviours())
                if ((!startedOnly || behaviour.IsStarted) && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    behaviour.SendMessageToSelf(message, args);
        }

        // Runs a coroutine to its next yield; false when it has ended.
        internal static bool Step(Coroutine coroutine)
        {
            bool hasNext;
            try
            {
                hasNext = coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            if (!hasNext)
                return false;
            var wait = coroutine.Routine.Current as WaitForSeconds;
            coroutine.ResumeAt = Time.time + (wait != null ? wait.Seconds : 0.0001f);
            return true;
        }
    }
}
