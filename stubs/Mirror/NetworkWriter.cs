// Stands in for Mirror: NetworkWriter and NetworkReader, the bytes of each value the game's generated code writes and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public interface NetworkMessage { }

    public static class Writer<T>
    {
        public static Action<NetworkWriter, T> write;
    }

    public static class Reader<T>
    {
        public static Func<NetworkReader, T> read;
    }

    public class NetworkWriter
    {
        private byte[] buffer = new byte[64];
        public int Position;

        public void Reset() => Position = 0;
        public byte[] ToArray() => buffer.AsSpan(0, Position).ToArray();
        public ArraySegment<byte> ToArraySegment() => new ArraySegment<byte>(buffer, 0, Position);

        private Span<byte> Take(int n)
        {
            if (Position + n > buffer.Length) Array.Resize(ref buffer, Math.Max(buffer.Length * 2, Position + n));
            Position += n;
            return buffer.AsSpan(Position - n, n);
        }

        public void Write<T>(T value)
        {
            // A type with no registered writer throws here, unlike Mirror, which logs an error and
            // writes nothing.
            if (Writer<T>.write == null) throw new InvalidOperationException($"No writer found for {typeof(T)}. GeneratedNetworkCode.InitReadWriters registers them.");
            Writer<T>.write(this, value);
        }

        public void WriteBlittable<T>(T value) where T : unmanaged => MemoryMarshal.Write(Take(Unsafe.SizeOf<T>()), in value);

        private void WriteNullable<T>(T? value) where T : unmanaged
        {
            WriteBool(value.HasValue);
            if (value.HasValue) WriteBlittable(value.Value);
        }

        public void WriteByte(byte value) => Take(1)[0] = value;
        public void WriteSByte(sbyte value) => WriteBlittable(value);
        public void WriteChar(char value) => WriteBlittable(value);
        public void WriteBool(bool value) => WriteByte((byte)(value ? 1 : 0));
        public void WriteShort(short value) => WriteBlittable(value);
        public void WriteUShort(ushort value) => WriteBlittable(value);
        public void WriteInt(int value) => WriteBlittable(value);
        public void WriteUInt(uint value) => WriteBlittable(value);
        public void WriteLong(long value) => WriteBlittable(value);
        public void WriteULong(ulong value) => WriteBlittable(value);
        public void WriteFloat(float value) => WriteBlittable(value);
        public void WriteDouble(double value) => WriteBlittable(value);
        public void WriteDecimal(decimal value) => WriteBlittable(value);

        public void WriteVarULong(ulong value)
        {
            // Sends 7 bits per byte, lowest group first, with the high bit set on every byte but
            // the last, so 300 becomes 0xAC 0x02. Mirror's own variable-length integers use a
            // different byte layout, so bytes from this stub do not match Mirror's.
            for (; value >= 0x80; value >>= 7) WriteByte((byte)(value | 0x80));
            WriteByte((byte)value);
        }

        public void WriteVarLong(long value) => WriteVarULong((ulong)((value << 1) ^ (value >> 63)));
        public void WriteVarUInt(uint value) => WriteVarULong(value);
        public void WriteVarInt(int value) => WriteVarLong(value);

        public void WriteByteNullable(byte? value) => WriteNullable(value);
        public void WriteSByteNullable(sbyte? value) => WriteNullable(value);
        public void WriteCharNullable(char? value) => WriteNullable(value);
        public void WriteBoolNullable(bool? value) => WriteNullable(value);
        public void WriteShortNullable(short? value) => WriteNullable(value);
        public void WriteUShortNullable(ushort? value) => WriteNullable(value);
        public void WriteIntNullable(int? value) => WriteNullable(value);
        public void WriteUIntNullable(uint? value) => WriteNullable(value);
        public void WriteLongNullable(long? value) => WriteNullable(value);
        public void WriteULongNullable(ulong? value) => WriteNullable(value);
        public void WriteFloatNullable(float? value) => WriteNullable(value);
        public void WriteDoubleNullable(double? value) => WriteNullable(value);
        public void WriteDecimalNullable(decimal? value) => WriteNullable(value);

        public void WriteString(string value) => WriteBytesAndSize(value == null ? null : Encoding.UTF8.GetBytes(value));
        public void WriteBytesAndSize(byte[] value) => WriteArraySegmentAndSize(value == null ? default : new ArraySegment<byte>(value));

        public void WriteArraySegmentAndSize(ArraySegment<byte> value)
        {
            WriteVarUInt(value.Array == null ? 0u : (uint)value.Count + 1);
            value.AsSpan().CopyTo(Take(value.Count));
        }

        public void WriteVector2(Vector2 value) => WriteBlittable(value);
        public void WriteVector3(Vector3 value) => WriteBlittable(value);
        public void WriteVector4(Vector4 value) => WriteBlittable(value);
        public void WriteVector2Int(Vector2Int value) => WriteBlittable(value);
        public void WriteVector3Int(Vector3Int value) => WriteBlittable(value);
        public void WriteColor(Color value) => WriteBlittable(value);
        public void WriteColor32(Color32 value) => WriteBlittable(value);
        public void WriteQuaternion(Quaternion value) => WriteBlittable(value);
        public void WriteRect(Rect value) => WriteBlittable(value);
        public void WritePlane(Plane value) => WriteBlittable(value);
        public void WriteRay(Ray value) => WriteBlittable(value);
        public void WriteLayerMask(LayerMask value) => WriteBlittable(value);
        public void WriteMatrix4x4(Matrix4x4 value) => WriteBlittable(value);
        public void WriteGuid(Guid value) => WriteBlittable(value);
        public void WriteVector2Nullable(Vector2? value) => WriteNullable(value);
        public void WriteVector3Nullable(Vector3? value) => WriteNullable(value);
        public void WriteVector4Nullable(Vector4? value) => WriteNullable(value);
        public void WriteVector2IntNullable(Vector2Int? value) => WriteNullable(value);
        public void WriteVector3IntNullable(Vector3Int? value) => WriteNullable(value);
        public void WriteColorNullable(Color? value) => WriteNullable(value);
        public void WriteColor32Nullable(Color32? value) => WriteNullable(value);
        public void WriteQuaternionNullable(Quaternion? value) => WriteNullable(value);
        public void WriteRectNullable(Rect? value) => WriteNullable(value);
        public void WritePlaneNullable(Plane? value) => WriteNullable(value);
        public void WriteRayNullable(Ray? value) => WriteNullable(value);
        public void WriteLayerMaskNullable(LayerMask? value) => WriteNullable(value);
        public void WriteMatrix4x4Nullable(Matrix4x4? value) => WriteNullable(value);
        public void WriteGuidNullable(Guid? value) => WriteNullable(value);
        /// <summary>
        /// The value is stored as the long from ToBinary, which keeps its kind and full tick
        /// precision; Mirror writes a DateTime as a double from ToOADate instead.
        /// </summary>
        public void WriteDateTime(DateTime value) => WriteLong(value.ToBinary());
        public void WriteDateTimeNullable(DateTime? value) => WriteNullable(value?.ToBinary());
        public void WriteUri(Uri value) => WriteString(value?.ToString());

        public void WriteNetworkIdentity(NetworkIdentity value) => WriteVarUInt(value ? value.netId : 0);

        public void WriteNetworkBehaviour(NetworkBehaviour value)
        {
            uint netId = value ? value.netId : 0;
            WriteVarUInt(netId);
            if (netId != 0) WriteByte(value.ComponentIndex);
        }

        public void WriteTransform(Transform value) => WriteNetworkIdentity(value ? value.GetComponent<NetworkIdentity>() : null);
        public void WriteGameObject(GameObject value) => WriteNetworkIdentity(value ? value.GetComponent<NetworkIdentity>() : null);

        public void WriteTexture2D(Texture2D value)
        {
            if (value == null)
            {
                WriteShort(-1);
                return;
            }
            WriteShort((short)value.width);
            WriteShort((short)value.height);
            foreach (var pixel in value.GetPixels32()) WriteColor32(pixel);
        }

        public void WriteSprite(Sprite value)
        {
            WriteTexture2D(value == null ? null : value.texture);
            if (value == null) return;
            WriteRect(value.rect);
            WriteVector2(new Vector2(value.pivot.x / value.rect.width, value.pivot.y / value.rect.height));
        }

        public void WriteArray<T>(T[] array) => WriteList(array);

        public void WriteList<T>(IList<T> list)
        {
            WriteVarInt(list == null ? -1 : list.Count);
            if (list != null) foreach (var item in list) Write(item);
        }

        private static readonly Dictionary<Type, MethodInfo> copies = new Dictionary<Type, MethodInfo>();

        public static T Copy<T>(T value)
        {
            var writer = new NetworkWriter();
            writer.Write(value);
            return new NetworkReader(writer.ToArraySegment()).Read<T>();
        }

        public static object Copy(Type type, object value)
        {
            if (!copies.TryGetValue(type, out var m)) copies[type] = m = typeof(NetworkWriter).GetMethod(nameof(Copy), 1, new[] { Type.MakeGenericMethodParameter(0) }).MakeGenericMethod(type);
            try
            {
                return m.Invoke(null, new[] { value });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }

    public class NetworkReader
    {
        private readonly ArraySegment<byte> data;
        public int Position;

        public NetworkReader(ArraySegment<byte> segment) => data = segment;
        public NetworkReader(byte[] bytes) => data = new ArraySegment<byte>(bytes);

        public int Remaining => data.Count - Position;

        private ReadOnlySpan<byte> Take(int n)
        {
            if (n < 0 || n > Remaining) throw new EndOfStreamException($"NetworkReader: {n} bytes asked, {Remaining} left");
            Position += n;
            return data.AsSpan(Position - n, n);
        }

        public T Read<T>()
        {
            // A type with no registered reader throws here, unlike Mirror, which logs an error and
            // returns the default value.
            if (Reader<T>.read == null) throw new InvalidOperationException($"No reader found for {typeof(T)}. GeneratedNetworkCode.InitReadWriters registers them.");
            return Reader<T>.read(this);
        }

        public T ReadBlittable<T>() where T : unmanaged => MemoryMarshal.Read<T>(Take(Unsafe.SizeOf<T>()));
        private T? ReadNullable<T>() where T : unmanaged => ReadBool() ? ReadBlittable<T>() : null;

        public byte ReadByte() => Take(1)[0];
        public sbyte ReadSByte() => ReadBlittable<sbyte>();
        public char ReadChar() => ReadBlittable<char>();
        public bool ReadBool() => ReadByte() != 0;
        public short ReadShort() => ReadBlittable<short>();
        public ushort ReadUShort() => ReadBlittable<ushort>();
        public int ReadInt() => ReadBlittable<int>();
        public uint ReadUInt() => ReadBlittable<uint>();
        public long ReadLong() => ReadBlittable<long>();
        public ulong ReadULong() => ReadBlittable<ulong>();
        public float ReadFloat() => ReadBlittable<float>();
        public double ReadDouble() => ReadBlittable<double>();
        public decimal ReadDecimal() => ReadBlittable<decimal>();

        public ulong ReadVarULong()
        {
            ulong value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = ReadByte();
                value |= (ulong)(b & 0x7F) << shift;
                if (b < 0x80) return value;
            }
        }

        public long ReadVarLong()
        {
            ulong v = ReadVarULong();
            return (long)(v >> 1) ^ -(long)(v & 1);
        }

        public uint ReadVarUInt() => (uint)ReadVarULong();
        public int ReadVarInt() => (int)ReadVarLong();

        public byte? ReadByteNullable() => ReadNullable<byte>();
        public sbyte? ReadSByteNullable() => ReadNullable<sbyte>();
        public char? ReadCharNullable() => ReadNullable<char>();
        public bool? ReadBoolNullable() => ReadNullable<bool>();
        public short? ReadShortNullable() => ReadNullable<short>();
        public ushort? ReadUShortNullable() => ReadNullable<ushort>();
        public int? ReadIntNullable() => ReadNullable<int>();
        public uint? ReadUIntNullable() => ReadNullable<uint>();
        public long? ReadLongNullable() => ReadNullable<long>();
        public ulong? ReadULongNullable() => ReadNullable<ulong>();
        public float? ReadFloatNullable() => ReadNullable<float>();
        public double? ReadDoubleNullable() => ReadNullable<double>();
        public decimal? ReadDecimalNullable() => ReadNullable<decimal>();

        public string ReadString()
        {
            var bytes = ReadArraySegmentAndSize();
            return bytes.Array == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public byte[] ReadBytesAndSize()
        {
            var bytes = ReadArraySegmentAndSize();
            return bytes.Array == null ? null : bytes.ToArray();
        }

        public ArraySegment<byte> ReadArraySegmentAndSize()
        {
            int size = (int)ReadVarUInt() - 1;
            if (size < 0) return default;
            int start = Position;
            Take(size);
            return new ArraySegment<byte>(data.Array, data.Offset + start, size);
        }

        public Vector2 ReadVector2() => ReadBlittable<Vector2>();
        public Vector3 ReadVector3() => ReadBlittable<Vector3>();
        public Vector4 ReadVector4() => ReadBlittable<Vector4>();
        public Vector2Int ReadVector2Int() => ReadBlittable<Vector2Int>();
        public Vector3Int ReadVector3Int() => ReadBlittable<Vector3Int>();
        public Color ReadColor() => ReadBlittable<Color>();
        public Color32 ReadColor32() => ReadBlittable<Color32>();
        public Quaternion ReadQuaternion() => ReadBlittable<Quaternion>();
        public Rect ReadRect() => ReadBlittable<Rect>();
        public Plane ReadPlane() => ReadBlittable<Plane>();
        public Ray ReadRay() => ReadBlittable<Ray>();
        public LayerMask ReadLayerMask() => ReadBlittable<LayerMask>();
        public Matrix4x4 ReadMatrix4x4() => ReadBlittable<Matrix4x4>();
        public Guid ReadGuid() => ReadBlittable<Guid>();
        public Vector2? ReadVector2Nullable() => ReadNullable<Vector2>();
        public Vector3? ReadVector3Nullable() => ReadNullable<Vector3>();
        public Vector4? ReadVector4Nullable() => ReadNullable<Vector4>();
        public Vector2Int? ReadVector2IntNullable() => ReadNullable<Vector2Int>();
        public Vector3Int? ReadVector3IntNullable() => ReadNullable<Vector3Int>();
        public Color? ReadColorNullable() => ReadNullable<Color>();
        public Color32? ReadColor32Nullable() => ReadNullable<Color32>();
        public Quaternion? ReadQuaternionNullable() => ReadNullable<Quaternion>();
        public Rect? ReadRectNullable() => ReadNullable<Rect>();
        public Plane? ReadPlaneNullable() => ReadNullable<Plane>();
        public Ray? ReadRayNullable() => ReadNullable<Ray>();
        public LayerMask? ReadLayerMaskNullable() => ReadNullable<LayerMask>();
        public Matrix4x4? ReadMatrix4x4Nullable() => ReadNullable<Matrix4x4>();
        public Guid? ReadGuidNullable() => ReadNullable<Guid>();
        public DateTime ReadDateTime() => DateTime.FromBinary(ReadLong());
        public DateTime? ReadDateTimeNullable() => ReadBool() ? DateTime.FromBinary(ReadLong()) : null;

        public Uri ReadUri()
        {
            string s = ReadString();
            return s == null ? null : new Uri(s);
        }

        public NetworkIdentity ReadNetworkIdentity()
        {
            uint netId = ReadVarUInt();
            if (netId == 0) return null;
            // Ids are looked up only in the server's spawned table, whichever side is reading;
            // Mirror looks in the server's table while the server is active and in the client's
            // table otherwise.
            if (NetworkServer.spawned.TryGetValue(netId, out var identity) && identity) return identity;
            Debug.LogWarning($"ReadNetworkIdentity netId:{netId} not found in spawned");
            return null;
        }

        public NetworkBehaviourSyncVar ReadNetworkBehaviourSyncVar()
        {
            uint netId = ReadVarUInt();
            return new NetworkBehaviourSyncVar(netId, netId == 0 ? (byte)0 : ReadByte());
        }

        public NetworkBehaviour ReadNetworkBehaviour()
        {
            var id = ReadNetworkBehaviourSyncVar();
            if (id.netId == 0) return null;
            // As with identities, only the server's spawned table is searched, and an index past
            // the last behaviour gives null rather than an error.
            if (!NetworkServer.spawned.TryGetValue(id.netId, out var identity) || !identity) return null;
            var behaviours = identity.NetworkBehaviours;
            return id.componentIndex < behaviours.Length ? behaviours[id.componentIndex] : null;
        }

        public T ReadNetworkBehaviour<T>() where T : NetworkBehaviour => ReadNetworkBehaviour() as T;

        public Transform ReadTransform()
        {
            var identity = ReadNetworkIdentity();
            return identity ? identity.transform : null;
        }

        public GameObject ReadGameObject()
        {
            var identity = ReadNetworkIdentity();
            return identity ? identity.gameObject : null;
        }

        public Texture2D ReadTexture2D()
        {
            short width = ReadShort();
            if (width < 0) return null;
            short height = ReadShort();
            var pixels = new Color32[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = ReadColor32();
            var texture = new Texture2D(width, height);
            texture.SetPixels32(pixels);
            texture.Apply();
            return texture;
        }

        public Sprite ReadSprite()
        {
            var texture = ReadTexture2D();
            return texture == null ? null : Sprite.Create(texture, ReadRect(), ReadVector2());
        }

        public T[] ReadArray<T>() => ReadList<T>()?.ToArray();

        public List<T> ReadList<T>()
        {
            int count = ReadVarInt();
            if (count < 0) return null;
            if (count > Remaining) throw new EndOfStreamException($"NetworkReader: list of {count} items but {Remaining} bytes left");
            var list = new List<T>(count);
            for (int i = 0; i < count; i++) list.Add(Read<T>());
            return list;
        }
    }

    public struct NetworkBehaviourSyncVar
    {
        public uint netId;
        public byte componentIndex;

        public NetworkBehaviourSyncVar(uint netId, int componentIndex)
        {
            this.netId = netId;
            this.componentIndex = (byte)componentIndex;
        }
    }
}
