// Stands in for Mirror: its network messages, scene operations, transform sync data and the discovery messages.
using System;
using UnityEngine;

namespace Mirror
{
    public enum SceneOperation : byte { Normal, LoadAdditive, UnloadAdditive }

    public struct TimeSnapshotMessage : NetworkMessage { }
    public struct ReadyMessage : NetworkMessage { }
    public struct NotReadyMessage : NetworkMessage { }
    public struct AddPlayerMessage : NetworkMessage { }
    public struct ObjectSpawnStartedMessage : NetworkMessage { }
    public struct ObjectSpawnFinishedMessage : NetworkMessage { }

    public struct SceneMessage : NetworkMessage
    {
        public string sceneName;
        public SceneOperation sceneOperation;
        public bool customHandling;
    }

    public struct CommandMessage : NetworkMessage
    {
        public uint netId;
        public byte componentIndex;
        public ushort functionHash;
        public ArraySegment<byte> payload;
    }

    public struct RpcMessage : NetworkMessage
    {
        public uint netId;
        public byte componentIndex;
        public ushort functionHash;
        public ArraySegment<byte> payload;
    }

    public struct SpawnMessage : NetworkMessage
    {
        public uint netId;
        public bool isLocalPlayer;
        public bool isOwner;
        public ulong sceneId;
        public uint assetId;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public ArraySegment<byte> payload;
    }

    public struct ChangeOwnerMessage : NetworkMessage
    {
        public uint netId;
        public bool isOwner;
        public bool isLocalPlayer;
    }

    public struct ObjectDestroyMessage : NetworkMessage
    {
        public uint netId;
    }

    public struct ObjectHideMessage : NetworkMessage
    {
        public uint netId;
    }

    public struct EntityStateMessage : NetworkMessage
    {
        public uint netId;
        public ArraySegment<byte> payload;
    }

    public struct NetworkPingMessage : NetworkMessage
    {
        public double localTime;
        public double predictedTimeAdjusted;
    }

    public struct NetworkPongMessage : NetworkMessage
    {
        public double localTime;
        public double predictionErrorUnadjusted;
        public double predictionErrorAdjusted;
    }

    public struct SyncData
    {
        public byte changedDataByte;
        public Vector3 position;
        public Quaternion quatRotation;
        public Vector3 vecRotation;
        public Vector3 scale;
    }

    public static class SyncDataReaderWriter
    {
        /// <summary>
        /// Writes every field as raw bytes, while Mirror's writer writes changedDataByte first and
        /// then only the parts it flags.
        /// </summary>
        public static void WriteSyncData(NetworkWriter writer, SyncData value) => writer.WriteBlittable(value);
        public static SyncData ReadSyncData(NetworkReader reader) => reader.ReadBlittable<SyncData>();
    }

    public struct PredictedSyncData
    {
        public float deltaTime;
        public Vector3 position;
        public Vector3 positionDelta;
        public Quaternion rotation;
        public Vector3 velocity;
        public Vector3 velocityDelta;
        public Vector3 angularVelocity;
        public Vector3 angularVelocityDelta;
    }

    public static class PredictedSyncDataReadWrite
    {
        public static void WritePredictedSyncData(NetworkWriter writer, PredictedSyncData value) => writer.WriteBlittable(value);
        public static PredictedSyncData ReadPredictedSyncData(NetworkReader reader) => reader.ReadBlittable<PredictedSyncData>();
    }
}

namespace Mirror.Discovery
{
    public struct ServerRequest : NetworkMessage { }

    public struct ServerResponse : NetworkMessage
    {
        public Uri uri;
        public long serverId;
    }
}
