// Stands in for Dissonance's Mirror integration: the network message that carries voice packets, and its serializer.
using System;
using Mirror;

namespace Dissonance.Integrations.MirrorIgnorance
{
    public struct DissonanceNetworkMessage : NetworkMessage
    {
        public ArraySegment<byte> Data;

        public DissonanceNetworkMessage(ArraySegment<byte> data)
        {
            Data = data;
        }
    }

    public static class DissonanceNetworkMessageExtensions
    {
        public static void Serialize(this NetworkWriter writer, DissonanceNetworkMessage value) => writer.WriteArraySegmentAndSize(value.Data);
        public static DissonanceNetworkMessage Deserialize(this NetworkReader reader) => new DissonanceNetworkMessage(reader.ReadArraySegmentAndSize());
    }
}
