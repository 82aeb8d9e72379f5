// Stands in for Mirror: NetworkAnimator, NetworkTransformReliable and the synced collections.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public class NetworkAnimator : NetworkBehaviour
    {
        public Animator animator;

        public void SetTrigger(string triggerName)
        {
            animator.SetTrigger(triggerName);
            SendToOthers(nameof(SetTrigger), triggerName);
        }

        public void ResetTrigger(string triggerName)
        {
            animator.ResetTrigger(triggerName);
            SendToOthers(nameof(ResetTrigger), triggerName);
        }

        private void SendToOthers(string call, string triggerName)
        {
            if (!isServer) return;
            foreach (var conn in netIdentity.observers)
            {
                if (!conn.isLocal && conn.isReady && conn != connectionToClient) conn.Record(new Received(call, this, new object[] { triggerName }, null));
            }
        }
    }

    public class NetworkTransformReliable : NetworkBehaviour { }

    /// <summary>
    /// Plain collections: Mirror's SyncList and SyncDictionary send their changes to observing
    /// clients, these do not.
    /// </summary>
    public class SyncList<T> : List<T> { }

    public class SyncDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}
