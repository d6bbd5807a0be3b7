/*
 * Runs delayed callbacks off the frame clock and exposes a pausable, scalable delta time.
 * addTimedCall queues a TimedCall, runs it at once when the delay is not positive, or restarts a
 * pending call that has the same periodic ID. Each OnUpdate ticks every pending call once and
 * drops the ones that fired and were not restarted. The list is only created in OnStart, so calls
 * must come after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : BaseManager<TimeManager>
{
    private bool m_ingamePause;
    private float m_timeScale = 1f;

    List<TimedCall> m_timedCalls;

    public bool IngamePause {get {return m_ingamePause;} set {m_ingamePause = value;} }
    /// <summary>
    /// Returns 0 while paused or for frames longer than one second; otherwise the frame time is
    /// scaled, so 0.02 s at TimeScale 0.5 gives 0.01.
    /// </summary>
    public float DeltaTime {
        get {
            if (m_ingamePause) {
                return 0;
            }

            if (Time.deltaTime > 1f) {
                return 0;
            }
            return Time.deltaTime * m_timeScale;
        }
    }

    public float TimeScale {get {return m_timeScale;} set {m_timeScale = value;} }
    public float UnaffectedDeltaTime { get { return Time.deltaTime; } }

    public TimeManager()
    {
    }

    public void addTimedCall(Action target, float time, bool unaffected = true)
    {
        addTimedCall(target, time, unaffected, string.Empty);
    }

    public void addTimedCall(Action target, float time, bool unaffected, string periodicID)
    {
        if (target == null) {
            return;
        }

        // The periodic check comes before the zero-delay shortcut, so a periodic ID that is
        // already pending is restarted with the new time rather than run now.
        if (!periodicID.Equals(String.Empty)) {
            for (int i = 0; i < m_timedCalls.Count; i++) {
                if (m_timedCalls[i].equalPeriodicID(periodicID)) {
                    m_timedCalls[i].redo(time);
                    return;
                }
            }
        }

        if (time <= 0f) {
            target();
            return;
        }

        m_timedCalls.Add(new TimedCall(target, time, unaffected, periodicID));
    }

    public bool hasTimedCall(string periodicID)
    {
        for (int i = 0; i < m_timedCalls.Count; i++) {
            if (m_timedCalls[i].equalPeriodicID(periodicID)) {
                return true;
            }
        }
        return false;
    }

    public override void OnStart()
    {
        base.OnStart();
        m_timedCalls = new List<TimedCall>();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        for (int i = 0; i < m_timedCalls.Count; i++) {
            if (m_timedCalls[i].isFinished()) {
                // The decrement keeps the index on the element that moved into the freed slot.
                m_timedCalls.RemoveAt(i--);
            }
        }
    }

    private class TimedCall
    {
        private Action m_call;
        private float m_timer;
        private bool m_unaffected;
        private string m_periodicID;
        private bool m_redo;

        public TimedCall(Action target, float time, bool unaffected, string periodicID)
        {
            m_call = target;
            m_timer = time;
            m_unaffected = unaffected;
            m_periodicID = periodicID;
        }

        public bool isFinished()
        {
            // Each call subtracts one frame, so the timer counts down once per OnUpdate.
            m_timer -= m_unaffected ? TimeManager.Instance.UnaffectedDeltaTime : TimeManager.Instance.DeltaTime;
            if (m_timer < 0) {
                m_redo = false;
                if (m_call != null) {
                    m_call();
                }
                // If the callback re-added its own periodic ID, redo set m_redo, so the call stays
                // queued with the new timer and repeats.
                return !m_redo;
            }
            return false;
        }

        public bool equalPeriodicID(string periodicID)
        {
            return m_periodicID == periodicID;
        }

        public void redo(float time)
        {
            m_redo = true;
            m_timer = time;
        }
    }
}
