/*
 * Unit tests that build Cyletix helpers directly, without a scene, and pin their behaviour to
 * exact numbers: ranges, curves, dampers and smoothers, change-tracking values and blockers, the
 * LiteFSM state machine, the prioritized enumerator queue, timers and bit flags. Test
 * parallelization is turned off for the whole assembly because some tests reset and step the
 * static PlayerLoop frame clock, which other tests would otherwise see change under them.
 */
using System.Collections;
using System.Collections.Generic;
using Cyletix;
using Cyletix.Prototype;
using RedBlueGames.LiteFSM;
using UnityEngine;
using Xunit;
using Range = Cyletix.Range;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class CyletixLogicTests
    {
        [Fact]
        public void RangeEvaluatesUnclampedAndMapsClamped()
        {
            // For the range 2..6, Evaluate(t) gives 2 + t * 4: 0.5 gives 4, and 1.5 gives 8
            // because Evaluate does not clamp t.
            var r = new Range(2, 6);
            Assert.Equal(4f, r.Evaluate(0.5f));
            Assert.Equal(8f, r.Evaluate(1.5f));
            Assert.Equal(6f, r.EvaluateClamped(1.5f));
            // Map clamps: 15 lies past the end of 0..10, so it maps to the end of 0..100 and gives
            // 100 rather than 150.
            Assert.Equal(100f, Range.Map(15, new Range(0, 10), new Range(0, 100)));
            // IsInside excludes the end value 6, while IsCloseInside includes it.
            Assert.False(r.IsInside(6));
            Assert.True(r.IsCloseInside(6));
            // A range built from one value is symmetric around zero, so Range(3) runs from -3 to
            // 3.
            Assert.Equal(-3f, new Range(3).from);
        }

        [Fact]
        public void CurveForcesStartAndEndKeysAndFollowsTime()
        {
            // A new curve is expected to pass through (0,0), (0.5,0.5) and (1,1), so its forced
            // start and end keys are 0 and 1.
            var curve = new Curve();
            Assert.Equal(0f, curve.Get(0), 3);
            Assert.Equal(1f, curve.Get(1), 3);
            Assert.Equal(0.5f, curve.Get(0.5f), 3);
            // Update adds its argument to the curve's time: 0.25 + 0.75 reaches time 1, where
            // Current must be the end key's value of 1.
            curve.Update(0.25f);
            curve.Update(0.75f);
            Assert.Equal(1f, curve.Current, 3);
        }

        [Fact]
        public void DamperReachesTargetAndSmootherAveragesWrittenSlots()
        {
            // Resets the frame clock and steps one 1/60 s frame, so the parameterless Update calls
            // below run with a nonzero time step.
            PlayerLoop.Reset();
            PlayerLoop.Step(1f / 60f);
            var damper = new SmoothDamper(0.1f);
            damper.Target = 10;
            // 120 frames of 1/60 s give the damper two seconds, far more than its 0.1 s smooth
            // time, to settle on exactly 10.
            for (int i = 0; i < 120 && !damper.IsCompleted; i++) damper.Update();
            Assert.True(damper.IsCompleted);
            Assert.Equal(10f, damper.Value);
            var fresh = new SmoothDamper(0.1f);
            fresh.Reset(10, 0, 0.1f);
            damper.Reset(10, 0, 0.1f);
            // A damper reused through Reset must give the same first step as a fresh one, so Reset
            // has to clear the velocity left from the first run.
            Assert.Equal(fresh.Update(), damper.Update());
            for (int i = 0; i < 120 && !damper.IsCompleted; i++) damper.Update();
            Assert.True(damper.IsCompleted);
            Assert.Equal(0f, damper.Value);

            var damper3 = new SmoothDamper3D(0.1f);
            damper3.SetTarget(new Vector3(1, 2, 3), 0.1f);
            var v = Vector3.zero;
            for (int i = 0; i < 120; i++) v = damper3.Update(v);
            Assert.True((v - new Vector3(1, 2, 3)).magnitude < 0.01f);

            var smoother = new Smoother(10);
            smoother.Add(2); smoother.Add(4);
            // Only the written slots are averaged: Get(6) adds 6 and returns (2 + 4 + 6) / 3 = 4,
            // not that sum divided over all 10 slots.
            Assert.Equal(4f, smoother.Get(6));
            var smoother3 = new Smoother3D(2);
            smoother3.Add(Vector3.one); smoother3.Add(Vector3.one * 3);
            // With two slots, Get(5 * one) overwrites the oldest entry (one), leaving 3 and 5,
            // whose average is 4 on each axis.
            Assert.Equal(Vector3.one * 4, smoother3.Get(Vector3.one * 5));
        }

        [Fact]
        public void CachedValueReportsChangeOnceAndBlockerCountsDistinctBlockers()
        {
            var value = new CachedValue<int>(1);
            var seen = new List<(int, int)>();
            value.onChange = (curr, prev) => seen.Add((curr, prev));
            // Changing to the value already held returns false and fires no onChange, so seen
            // records only the single change from 1 to 2.
            Assert.False(value.Change(1));
            Assert.True(value.Change(2));
            // The unhandled flag is reported once and cleared by the same read, so the second read
            // is false.
            Assert.True(value.HasUnhandledChangeThenHandleIt);
            Assert.False(value.HasUnhandledChangeThenHandleIt);
            Assert.Equal(new[] { (2, 1) }, seen);

            var blocker = new Blocker<string>();
            // Setting menu twice still counts one blocker, so HasOtherBlocker(menu) is true only
            // because phone is also set.
            blocker.Set("menu"); blocker.Set("menu"); blocker.Set("phone");
            Assert.True(blocker.HasOtherBlocker("menu"));
            // A single Unset removes menu even though it was set twice, leaving phone as the only
            // name.
            blocker.Unset("menu");
            Assert.True(blocker.IsBlocked);
            Assert.Equal("phone", blocker.GetBlockersNames());
            blocker.Toggle("phone", false);
            Assert.False(blocker.IsBlocked);
        }

        enum Door { Closed, Opening, Open }

        [Fact]
        public void StateMachineExitsOnceWhenThePolledExitEnds()
        {
            var log = new List<string>();
            int polls = 0;
            // The constructor below enters the initial state Closed, which writes the first log
            // entry.
            var closed = new State<Door>(Door.Closed, enter: p => log.Add("enter closed"), exit: n => log.Add("exit closed"));
            // Closed's exit is polled: exitingUpdate returns true from the third poll on.
            closed.exitingUpdate = () => ++polls >= 3;
            var fsm = new StateMachine<Door>(new IState<Door>[] { closed, new State<Door>(Door.Opening), new State<Door>(Door.Open, enter: p => log.Add("enter open from " + p)) }, Door.Closed);
            // The machine switches to Open and enters it at once with Closed as the previous
            // state, before Closed's exit has run, so exit closed is not yet in the log.
            fsm.ChangeState(Door.Open);
            Assert.True(fsm.IsNow(Door.Open));
            Assert.Equal(new[] { "enter closed", "enter open from Closed" }, log);
            // Five updates poll the exit past its third poll, yet exit closed must be logged only
            // once.
            for (int i = 0; i < 5; i++) closed.Update();
            Assert.Single(log.FindAll(l => l == "exit closed"));
            // LateUpdate must call the assigned lateUpdateMethod, which appends late as the last
            // log entry.
            fsm.lateUpdateMethod = () => log.Add("late");
            fsm.LateUpdate();
            Assert.Equal("late", log[^1]);
        }

        [Fact]
        public void StateMachineBuiltFromLooseStatesStartsLater()
        {
            var entered = new List<Door>();
            // The constructor that takes loose states enters none of them; a state is entered only
            // when Start names it.
            var fsm = new StateMachine<Door>(new State<Door>(Door.Closed, enter: p => entered.Add(Door.Closed)), new State<Door>(Door.Opening), new State<Door>(Door.Open, enter: p => entered.Add(Door.Open)));
            Assert.Empty(entered);
            fsm.Start(Door.Open);
            Assert.Equal(new[] { Door.Open }, entered);
        }

        /// <summary>
        /// Logs name plus the step index each time it is advanced; on the first step it yields sub,
        /// so the queue has to run the whole sub before the next step.
        /// </summary>
        static IEnumerator Steps(List<string> log, string name, int count, IEnumerator sub = null)
        {
            for (int i = 0; i < count; i++)
            {
                log.Add(name + i);
                if (sub != null && i == 0) yield return sub;
                else yield return null;
            }
        }

        [Fact]
        public void EnumeratorQueueRunsHigherPriorityFirstAndSubtasksInside()
        {
            var log = new List<string>();
            var queue = new EnumeratorQueue(null);
            // low has priority 0 and nests a two-step subtask; high, with priority 5, is expected
            // to run before it.
            var low = queue.Enqueue(Steps(log, "low", 2, Steps(log, "sub", 2)), "low", "t", 0);
            queue.Enqueue(Steps(log, "high", 1), "high", "t", 5);
            for (int i = 0; i < 3; i++) queue.Update();
            // mid, with priority 3, arrives while low is already running and without the interrupt
            // flag that the next test passes as true, so it waits until low and its subtask are
            // done.
            queue.Enqueue(Steps(log, "mid", 1), "mid", "t", 3);
            for (int i = 0; i < 10; i++) queue.Update();
            Assert.Equal(new[] { "high0", "low0", "sub0", "sub1", "low1", "mid0" }, log);
            Assert.Equal(EnumeratorState.Done, low.state);
            Assert.Null(queue.PeekMainTask());
        }

        [Fact]
        public void EnumeratorQueueRestartsAnInterruptedTask()
        {
            var log = new List<string>();
            var queue = new EnumeratorQueue(null);
            int made = 0, interrupted = 0;
            // Arguments after priority: interrupt flag false, a factory that counts calls and
            // makes the replacement steps, and a callback that counts interruptions.
            var task = queue.Enqueue(Steps(log, "a", 3), "a", "t", 0, false, () => { made++; return Steps(log, "again", 1); }, () => interrupted++);
            task.interruptType = InterruptType.NeedRestart;
            queue.Update();
            // urgent interrupts the running task; with NeedRestart the factory builds a fresh run
            // (again) that follows urgent, which is why a1 and a2 never appear.
            queue.Enqueue(Steps(log, "urgent", 1), "urgent", "t", 5, true);
            for (int i = 0; i < 10; i++) queue.Update();
            Assert.Equal(1, made);
            Assert.Equal(new[] { "a0", "urgent0", "again0" }, log);
            Assert.Equal(EnumeratorState.Done, task.resumedClone.state);
            // The queue is idle by now, so this interrupting enqueue finds nothing to interrupt
            // and the count stays at the one interruption by urgent.
            queue.Enqueue(Steps(log, "later", 1), "later", "t", 9, true);
            Assert.Equal(1, interrupted);
        }

        [Fact]
        public void TimeoutFiresOnceAndIntervalCarriesLeftover()
        {
            var timeout = new TimeoutChecker(0.1f);
            timeout.Reset();
            // Time accumulates from Reset: 0.06 is under the 0.1 timeout, 0.12 passes it and
            // fires, and 0.18 does not fire again.
            Assert.False(timeout.CheckForOnce(0.06f));
            Assert.True(timeout.CheckForOnce(0.06f));
            Assert.False(timeout.CheckForOnce(0.06f));
            // Once timed out, the checker stays timed out even when no time is added.
            Assert.True(timeout.CheckForTimeouted(0));

            var interval = new IntervalChecker(0.1f);
            var fired = new List<bool>();
            // The first call fires and keeps a leftover of 0.06; then 0.12 fires and keeps 0.02,
            // 0.08 does not fire, and 0.14 fires.
            for (int i = 0; i < 4; i++) fired.Add(interval.Check(0.06f));
            Assert.Equal(new[] { true, true, false, true }, fired);
        }

        [Fact]
        public void BitwiseHelperSetsAndTestsFlags()
        {
            int flags = BitwiseHelper.Add(0, 0b101);
            Assert.True(BitwiseHelper.Has(flags, 0b100));
            // Has needs every bit of the mask: 0b110 also asks for 0b010, which 0b101 lacks.
            Assert.False(BitwiseHelper.Has(flags, 0b110));
            Assert.Equal(0b001, BitwiseHelper.Remove(flags, 0b100));
            // Toggle flips only the given bits: 0b101 with 0b010 flipped gives 0b111.
            Assert.Equal(0b111, BitwiseHelper.Toggle(flags, 0b010));
        }
    }
}
