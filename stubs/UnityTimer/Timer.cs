// Stand-in for UnityTimer: Timer.Register(duration, onComplete) fires once after `duration` seconds of scaled time, in
// the frame loop after Update; Cancel drops it. Timers belong to the scene: unloading it drops them, as the plug-in's
// TimerManager object goes with the scene. The game calls `Timer` bare inside namespace Cooking (and Cameras, which
// imports Cooking), so Cooking.Timer gives the same timer under that name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityTimer
{
    public class Timer
    {
        static readonly List<Timer> timers = new List<Timer>();
        Action onComplete;
        float fireTime;

        static Timer()
        {
            PlayerLoop.AfterUpdate += UpdateAll;
            PlayerLoop.OnReset += timers.Clear;
            SceneManager.sceneUnloaded += _ => timers.Clear();
        }

        public static Timer Register(float duration, Action onComplete) => Add(new Timer(), duration, onComplete);

        protected static T Add<T>(T timer, float duration, Action onComplete) where T : Timer
        {
            timer.onComplete = onComplete;
            timer.fireTime = Time.time + duration;
            timers.Add(timer);
            return timer;
        }

        public void Cancel() => timers.Remove(this);

        static void UpdateAll()
        {
            foreach (var t in timers.ToArray())
            {
                if (Time.time < t.fireTime || !timers.Remove(t)) continue;
                try { t.onComplete?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace Cooking
{
    public class Timer : UnityTimer.Timer
    {
        public static new Timer Register(float duration, Action onComplete) => Add(new Timer(), duration, onComplete);
    }
}
