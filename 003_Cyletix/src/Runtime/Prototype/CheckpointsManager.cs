/*
 * Tracks the active checkpoint and moves the player to it by key. Awake starts at the first
 * checkpoint. Start points every checkpoint's callback here and sets its tag to the player's, so
 * entering a checkpoint makes it current. Keys restart at the current checkpoint or step to the
 * next or previous one, placing the player at its position and rotation, zeroing 2D velocity, and
 * raising onLoadCheckpoint.
 */
using System;
using Cyletix.Extensions;
using UnityEngine;
namespace Cyletix.Runtime.Prototype
{
    public class CheckpointsManager:MonoSingleton<CheckpointsManager>
    {
        public KeyCode restartKey=KeyCode.R;
        public KeyCode nextKey=KeyCode.M;
        public KeyCode prevKey=KeyCode.N;
        public Checkpoint[] checkpoints;
        public Checkpoint currentCheckpoint;
        public GameObject player;
        public Action onLoadCheckpoint;
        void Awake()
        {
            // checkpoints must hold at least one entry before Awake runs.
            currentCheckpoint = checkpoints[0];
        }
        void Start()
        {
            foreach (var c in checkpoints)
            {
                c.onEnter = HandleCheckpointEnter;
                c.targetTag = player.tag;
            }
        }

        private void HandleCheckpointEnter(Checkpoint checkpoint, GameObject target)
        {
            currentCheckpoint = checkpoint;
        }

        void Update()
        {
            if (Input.GetKeyDown(restartKey))
            {
                JumpToCheckpoint(currentCheckpoint);
            }else if (Input.GetKeyDown(nextKey))
            {
                
                // A null result falls back to jumping to the current checkpoint.
                JumpToCheckpoint(checkpoints.Next(currentCheckpoint) ?? currentCheckpoint);
            }else if (Input.GetKeyDown(prevKey))
            {
                JumpToCheckpoint(checkpoints.Prev(currentCheckpoint) ?? currentCheckpoint);
            }
        }

        private void JumpToCheckpoint(Checkpoint c)
        {
            if (c)
            {
                var tf = c.transform;
                player.transform.position = tf.position;
                player.transform.rotation = tf.rotation;
                if (player.TryGetComponent<Rigidbody2D>(out var rb))
                {
                    rb.velocity = Vector2.zero;
                }
                onLoadCheckpoint?.Invoke();
            }
        }
    }
}
