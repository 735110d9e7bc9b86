/*
 * Runs IEnumerator tasks cooperatively, stepping only the head of a priority queue. A step that
 * yields another IEnumerator pushes it onto the head's sub-task stack, and that nested routine
 * runs to its end before the parent resumes. An enqueue can mark the running head as paused. With
 * willInterrupt, lower-priority paused tasks are flagged, and any that cannot continue are later
 * replaced by a clone with a fresh enumerator. WaitForTask follows a task through these clones.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;
using Cyletix.Core;

namespace Cyletix
{
    /// <summary>
    /// One schedulable task: its enumerator, priority and run state, plus the sub-tasks it has
    /// yielded and what to do when it is interrupted.
    /// </summary>
    public class EnumeratorObject : IComparable
    {
        public IEnumerator enumerator;
        public EnumeratorState state;
        public string name;
        public string type;
        public int priority;
        public bool isSubTask;
        public Stack<EnumeratorObject> subTaskStack;
        public InterruptType interruptType = InterruptType.CanContinue;
        public bool isInterrupted;
        /// <summary>
        /// Factory for a fresh enumerator; Clone takes its enumerator from here, so a clone of a
        /// task without one has a null enumerator.
        /// </summary>
        public Func<IEnumerator> getNewEnumerator;
        public Action onInterrupt;

        /// <summary>
        /// Set on each clone to the first task in the chain. That task's resumedClone points to the
        /// newest clone, so WaitForTask can follow a restart.
        /// </summary>
        public EnumeratorObject originalTask;
        public EnumeratorObject resumedClone;

        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentException("EnumeratorObject should not be null");
            }
            return priority - ((EnumeratorObject)obj).priority;
        }

        /// <summary>
        /// Copies settings but not run state. The clone starts with a new enumerator, an empty
        /// sub-task stack and isInterrupted false.
        /// </summary>
        public EnumeratorObject Clone()
        {
            return new EnumeratorObject
            {
                name = name + "-clone",
                type = type,
                priority = priority,
                isSubTask = isSubTask,
                enumerator = getNewEnumerator?.Invoke(),
                subTaskStack = new Stack<EnumeratorObject>(),
                getNewEnumerator = getNewEnumerator,
                interruptType = interruptType,
                onInterrupt = onInterrupt,
            };
        }
    }

    /// <summary>
    /// 並行で実行していくためのクラス。優先度・同じタイプのものは一つだけにするオプションを指定できる
    /// </summary>
    public class EnumeratorQueue
    {
        MonoBehaviour behaviour;

        PriorityQueue<EnumeratorObject> queue;
        public bool debug;
        public List<string> logs;
        /// <summary>
        /// Running heads that were displaced in Enqueue. Only these can be interrupted, and a task
        /// leaves this list once it is back at the head.
        /// </summary>
        protected List<EnumeratorObject> pausedTasks;
        public PriorityQueue<EnumeratorObject> _queue => queue;

        public EnumeratorQueue(MonoBehaviour behaviour)
        {
            this.behaviour = behaviour;
            queue = new PriorityQueue<EnumeratorObject>();
            logs = new List<string>();
            pausedTasks = new List<EnumeratorObject>();
        }
        /// <summary>
        /// Returns the task that Update will step: the top sub-task of the head if there is one,
        /// otherwise the head itself, or null when the queue is empty.
        /// </summary>
        public EnumeratorObject Peek()
        {
            if (queue.Count > 0)
            {
                var peek = queue.Peek();
                if (peek.subTaskStack.Count > 0)
                    return peek.subTaskStack.Peek();
                return peek;
            }
            return null;
        }

        /// <summary>
        /// Advances at most one enumerator by one step per call.
        /// </summary>
        public void Update()
        {
            var task = Peek();

            var mainTask = PeekMainTask();
            if (task == null)
                return;
            // A task at the head is no longer paused.
            pausedTasks.Remove(mainTask);

            if (mainTask.isInterrupted)
            {
                mainTask.isInterrupted = false;
                // A CanContinue task simply resumes. Any other interrupted task is removed and
                // replaced by a clone that restarts with a fresh enumerator.
                if (mainTask.interruptType != InterruptType.CanContinue)
                {
                    queue.Remove(mainTask);
                    var clone = mainTask.Clone();
                    // Linking back to the first task means repeated restarts still update the one
                    // object that WaitForTask holds.
                    clone.originalTask = mainTask.originalTask ?? mainTask;
                    clone.originalTask.resumedClone = clone;
                    queue.Push(clone, false);
                    // The step below belongs to the new head, not to the task just replaced.
                    task = Peek(); mainTask = PeekMainTask();
                }
            }

            if (task.state == EnumeratorState.Waiting)
            {
                task.state = EnumeratorState.Running;
                Log("- Running " + task.name);
            }
            // When it is finished
            if (!task.enumerator.MoveNext())
            {
                task.state = EnumeratorState.Done;
                Log("- Finished " + task.name);
                if (task.isSubTask)
                {
                    // A finished sub-task is always the top of the head's stack, so popping it
                    // lets its parent resume on the next call.
                    mainTask.subTaskStack.Pop();
                }
                else
                {
                    queue.Remove(task);
                }
            }
            else
            {
                // Only a yielded IEnumerator becomes a sub-task; null or any other yielded value
                // just ends this step.
                var sub = task.enumerator.Current as IEnumerator;
                if (sub != null)
                {
                    mainTask.subTaskStack.Push(new EnumeratorObject
                    {
                        enumerator = sub,
                        name = string.Format("{0}/{1}", task.name, sub),
                        isSubTask = true,
                    });
                }
            }
        }

        /// <summary>
        /// 今動いているもののサブタスクを消去
        /// </summary>
        public void ClearSubTasks()
        {
            // Drops every nested enumerator of the head, so the head resumes from the step after
            // its last yield.
            var peek = PeekMainTask();
            if (peek != null)
                peek.subTaskStack.Clear();
        }

        public void ClearTasks()
        {
            queue.Clear();
            pausedTasks.Clear();
        }

        EnumeratorObject Dequeue()
        {
            if (queue.Count > 0)
            {
                var peek = queue.Peek();
                if (peek.subTaskStack.Count > 0)
                    return peek.subTaskStack.Pop();
                return queue.Pop();
            }
            return null;
        }

        public EnumeratorObject PeekMainTask()
        {
            if (queue.Count > 0)
            {
                return queue.Peek();
            }
            return null;
        }
        public EnumeratorObject Enqueue(IEnumerator enumerator, string name, string type, int priority = 0, bool willInterrupt = false, Func<IEnumerator> getNewEnumerator = null, Action onInterrupt = null)
        {
            return Enqueue(new EnumeratorObject
            {
                enumerator = enumerator,
                name = name,
                type = type,
                priority = priority,
                getNewEnumerator = getNewEnumerator,
                onInterrupt = onInterrupt,
            }, willInterrupt);
        }

        public EnumeratorObject Enqueue(EnumeratorObject task, bool willInterrupt = false)
        {
            var peek = PeekMainTask();
            // headCanBeReplaced is true when the queue is empty, the head has not started, or the head
            // cannot continue.
            var headCanBeReplaced = peek == null || peek.state == EnumeratorState.Waiting || peek.interruptType != InterruptType.CanContinue;

            if (task.subTaskStack == null)
                task.subTaskStack = new Stack<EnumeratorObject>();
            // When Push returns 0 and the previous head was mid-run, that head is recorded as
            // paused so that a later interrupt can reach it.
            if (queue.Push(task, !headCanBeReplaced) == 0)
            {
                if (peek != null && peek.state == EnumeratorState.Running)
                    pausedTasks.Add(peek);
            }

            if (willInterrupt)
            {
                // Only paused tasks with strictly lower priority are flagged, not those with equal
                // priority. Update acts on the flag once the task is back at the head.
                foreach (var pausedTask in pausedTasks)
                {
                    if (pausedTask.priority < task.priority)
                    {
                        pausedTask.isInterrupted = true;
                        pausedTask.onInterrupt?.Invoke();
                        Log(string.Format("{0} is interrupted by {1}", pausedTask.name, task));
                    }
                }
            }
            return task;
        }

        /// <summary>
        /// タスクが終わるのを待つ
        /// </summary>
        public IEnumerator WaitForTask(EnumeratorObject task)
        {
            Log($"Start waiting for " + task.name);
            // Loops until the latest clone, or task itself, reaches Done. A task removed by
            // ClearTasks never does.
            while ((task.resumedClone ?? task).state != EnumeratorState.Done)
                yield return null;
            Log($"Return " + task.name);
        }

        void Log(string message)
        {
        }
    }
}
