/*
 * Registers a writer and a reader for every type the game sends over Mirror, and defines the
 * per-type routines those delegates call. InitReadWriters runs before the first scene loads and
 * fills the static Writer<T>.write and Reader<T>.read slots, which the library's generic Write<T>
 * and Read<T> look up when they are called. Built-in and Unity types go straight to
 * NetworkWriter/NetworkReader methods; message and game types go to the static methods below or to
 * separate serializer classes. Each Read method must consume fields in exactly the order its Write
 * method produced them, because the stream carries no field names or tags. Reference-typed records
 * are prefixed with a presence bool so that null survives the round trip, while structs and enums
 * are written field by field with no prefix.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Dissonance.Integrations.MirrorIgnorance;
using Mirror.Discovery;
using UnityEngine;
namespace Mirror
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public static class GeneratedNetworkCode
	{
		/// <summary>
		/// Running at BeforeSceneLoad fills every slot before any networked object in the first
		/// scene can send or receive. A type whose slot is still empty when Write&lt;T&gt; or
		/// Read&lt;T&gt; is used has no serializer to call. Assignment order inside this method
		/// does not matter for nested types: composite routines only reach element serializers
		/// through the slots when they run, and by then all assignments are done. Calling the
		/// method again just overwrites each slot with an equivalent delegate.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		public static void InitReadWriters()
		{
			// Each writer lambda only forwards to the matching NetworkWriter method and does not
			// transform the value, so the wire format of these types is whatever those library
			// methods produce.
			Writer<byte>.write = delegate(NetworkWriter writer, byte value)
			{
				writer.WriteByte(value);
			};
			// Nullable variants use their own library methods rather than the plain ones, so a
			// null value and a present value can be told apart when read back. The reader slot for
			// the same nullable type must use the matching Nullable read.
			Writer<byte?>.write = delegate(NetworkWriter writer, byte? value)
			{
				writer.WriteByteNullable(value);
			};
			Writer<sbyte>.write = delegate(NetworkWriter writer, sbyte value)
			{
				writer.WriteSByte(value);
			};
			Writer<sbyte?>.write = delegate(NetworkWriter writer, sbyte? value)
			{
				writer.WriteSByteNullable(value);
			};
			Writer<char>.write = delegate(NetworkWriter writer, char value)
			{
				writer.WriteChar(value);
			};
			Writer<char?>.write = delegate(NetworkWriter writer, char? value)
			{
				writer.WriteCharNullable(value);
			};
			Writer<bool>.write = delegate(NetworkWriter writer, bool value)
			{
				writer.WriteBool(value);
			};
			Writer<bool?>.write = delegate(NetworkWriter writer, bool? value)
			{
				writer.WriteBoolNullable(value);
			};
			Writer<short>.write = delegate(NetworkWriter writer, short value)
			{
				writer.WriteShort(value);
			};
			Writer<short?>.write = delegate(NetworkWriter writer, short? value)
			{
				writer.WriteShortNullable(value);
			};
			Writer<ushort>.write = delegate(NetworkWriter writer, ushort value)
			{
				writer.WriteUShort(value);
			};
			Writer<ushort?>.write = delegate(NetworkWriter writer, ushort? value)
			{
				writer.WriteUShortNullable(value);
			};
			// Integers from int upward use the variable-length methods, so small magnitudes take
			// fewer bytes than a fixed-width field would. The readers below use ReadVarInt,
			// ReadVarUInt, ReadVarLong and ReadVarULong to match, and switching only one side
			// would desynchronise every field that follows.
			Writer<int>.write = delegate(NetworkWriter writer, int value)
			{
				writer.WriteVarInt(value);
			};
			Writer<int?>.write = delegate(NetworkWriter writer, int? value)
			{
				writer.WriteIntNullable(value);
			};
			Writer<uint>.write = delegate(NetworkWriter writer, uint value)
			{
				writer.WriteVarUInt(value);
			};
			Writer<uint?>.write = delegate(NetworkWriter writer, uint? value)
			{
				writer.WriteUIntNullable(value);
			};
			Writer<long>.write = delegate(NetworkWriter writer, long value)
			{
				writer.WriteVarLong(value);
			};
			Writer<long?>.write = delegate(NetworkWriter writer, long? value)
			{
				writer.WriteLongNullable(value);
			};
			Writer<ulong>.write = delegate(NetworkWriter writer, ulong value)
			{
				writer.WriteVarULong(value);
			};
			Writer<ulong?>.write = delegate(NetworkWriter writer, ulong? value)
			{
				writer.WriteULongNullable(value);
			};
			Writer<float>.write = delegate(NetworkWriter writer, float value)
			{
				writer.WriteFloat(value);
			};
			Writer<float?>.write = delegate(NetworkWriter writer, float? value)
			{
				writer.WriteFloatNullable(value);
			};
			Writer<double>.write = delegate(NetworkWriter writer, double value)
			{
				writer.WriteDouble(value);
			};
			Writer<double?>.write = delegate(NetworkWriter writer, double? value)
			{
				writer.WriteDoubleNullable(value);
			};
			Writer<decimal>.write = delegate(NetworkWriter writer, decimal value)
			{
				writer.WriteDecimal(value);
			};
			Writer<decimal?>.write = delegate(NetworkWriter writer, decimal? value)
			{
				writer.WriteDecimalNullable(value);
			};
			// Strings, byte arrays and array segments each carry their own length prefix, which
			// lets a reader find where the next field begins without knowing the size in advance.
			Writer<string>.write = delegate(NetworkWriter writer, string value)
			{
				writer.WriteString(value);
			};
			Writer<byte[]>.write = delegate(NetworkWriter writer, byte[] value)
			{
				writer.WriteBytesAndSize(value);
			};
			Writer<ArraySegment<byte>>.write = delegate(NetworkWriter writer, ArraySegment<byte> value)
			{
				writer.WriteArraySegmentAndSize(value);
			};
			Writer<Vector2>.write = delegate(NetworkWriter writer, Vector2 value)
			{
				writer.WriteVector2(value);
			};
			Writer<Vector2?>.write = delegate(NetworkWriter writer, Vector2? value)
			{
				writer.WriteVector2Nullable(value);
			};
			Writer<Vector3>.write = delegate(NetworkWriter writer, Vector3 value)
			{
				writer.WriteVector3(value);
			};
			Writer<Vector3?>.write = delegate(NetworkWriter writer, Vector3? value)
			{
				writer.WriteVector3Nullable(value);
			};
			Writer<Vector4>.write = delegate(NetworkWriter writer, Vector4 value)
			{
				writer.WriteVector4(value);
			};
			Writer<Vector4?>.write = delegate(NetworkWriter writer, Vector4? value)
			{
				writer.WriteVector4Nullable(value);
			};
			Writer<Vector2Int>.write = delegate(NetworkWriter writer, Vector2Int value)
			{
				writer.WriteVector2Int(value);
			};
			Writer<Vector2Int?>.write = delegate(NetworkWriter writer, Vector2Int? value)
			{
				writer.WriteVector2IntNullable(value);
			};
			Writer<Vector3Int>.write = delegate(NetworkWriter writer, Vector3Int value)
			{
				writer.WriteVector3Int(value);
			};
			Writer<Vector3Int?>.write = delegate(NetworkWriter writer, Vector3Int? value)
			{
				writer.WriteVector3IntNullable(value);
			};
			Writer<Color>.write = delegate(NetworkWriter writer, Color value)
			{
				writer.WriteColor(value);
			};
			Writer<Color?>.write = delegate(NetworkWriter writer, Color? value)
			{
				writer.WriteColorNullable(value);
			};
			Writer<Color32>.write = delegate(NetworkWriter writer, Color32 value)
			{
				writer.WriteColor32(value);
			};
			Writer<Color32?>.write = delegate(NetworkWriter writer, Color32? value)
			{
				writer.WriteColor32Nullable(value);
			};
			Writer<Quaternion>.write = delegate(NetworkWriter writer, Quaternion value)
			{
				writer.WriteQuaternion(value);
			};
			Writer<Quaternion?>.write = delegate(NetworkWriter writer, Quaternion? value)
			{
				writer.WriteQuaternionNullable(value);
			};
			Writer<Rect>.write = delegate(NetworkWriter writer, Rect value)
			{
				writer.WriteRect(value);
			};
			Writer<Rect?>.write = delegate(NetworkWriter writer, Rect? value)
			{
				writer.WriteRectNullable(value);
			};
			Writer<Plane>.write = delegate(NetworkWriter writer, Plane value)
			{
				writer.WritePlane(value);
			};
			Writer<Plane?>.write = delegate(NetworkWriter writer, Plane? value)
			{
				writer.WritePlaneNullable(value);
			};
			Writer<Ray>.write = delegate(NetworkWriter writer, Ray value)
			{
				writer.WriteRay(value);
			};
			Writer<Ray?>.write = delegate(NetworkWriter writer, Ray? value)
			{
				writer.WriteRayNullable(value);
			};
			Writer<LayerMask>.write = delegate(NetworkWriter writer, LayerMask value)
			{
				writer.WriteLayerMask(value);
			};
			Writer<LayerMask?>.write = delegate(NetworkWriter writer, LayerMask? value)
			{
				writer.WriteLayerMaskNullable(value);
			};
			Writer<Matrix4x4>.write = delegate(NetworkWriter writer, Matrix4x4 value)
			{
				writer.WriteMatrix4x4(value);
			};
			Writer<Matrix4x4?>.write = delegate(NetworkWriter writer, Matrix4x4? value)
			{
				writer.WriteMatrix4x4Nullable(value);
			};
			Writer<Guid>.write = delegate(NetworkWriter writer, Guid value)
			{
				writer.WriteGuid(value);
			};
			Writer<Guid?>.write = delegate(NetworkWriter writer, Guid? value)
			{
				writer.WriteGuidNullable(value);
			};
			// Network-aware Unity objects are sent as references that the receiving side resolves
			// against its own spawned objects, not as copies of their state.
			Writer<NetworkIdentity>.write = delegate(NetworkWriter writer, NetworkIdentity value)
			{
				writer.WriteNetworkIdentity(value);
			};
			Writer<NetworkBehaviour>.write = delegate(NetworkWriter writer, NetworkBehaviour value)
			{
				writer.WriteNetworkBehaviour(value);
			};
			Writer<Transform>.write = delegate(NetworkWriter writer, Transform value)
			{
				writer.WriteTransform(value);
			};
			Writer<GameObject>.write = delegate(NetworkWriter writer, GameObject value)
			{
				writer.WriteGameObject(value);
			};
			Writer<Uri>.write = delegate(NetworkWriter writer, Uri value)
			{
				writer.WriteUri(value);
			};
			Writer<Texture2D>.write = delegate(NetworkWriter writer, Texture2D value)
			{
				writer.WriteTexture2D(value);
			};
			Writer<Sprite>.write = delegate(NetworkWriter writer, Sprite value)
			{
				writer.WriteSprite(value);
			};
			Writer<DateTime>.write = delegate(NetworkWriter writer, DateTime value)
			{
				writer.WriteDateTime(value);
			};
			Writer<DateTime?>.write = delegate(NetworkWriter writer, DateTime? value)
			{
				writer.WriteDateTimeNullable(value);
			};
			// From here on, most slots point at routines defined in this class, so changing a
			// message's layout means editing both its Write method and its Read method below.
			Writer<TimeSnapshotMessage>.write = delegate(NetworkWriter writer, TimeSnapshotMessage value)
			{
				WriteTimeSnapshotMessage(writer, value);
			};
			Writer<ReadyMessage>.write = delegate(NetworkWriter writer, ReadyMessage value)
			{
				WriteReadyMessage(writer, value);
			};
			Writer<NotReadyMessage>.write = delegate(NetworkWriter writer, NotReadyMessage value)
			{
				WriteNotReadyMessage(writer, value);
			};
			Writer<AddPlayerMessage>.write = delegate(NetworkWriter writer, AddPlayerMessage value)
			{
				WriteAddPlayerMessage(writer, value);
			};
			Writer<SceneMessage>.write = delegate(NetworkWriter writer, SceneMessage value)
			{
				WriteSceneMessage(writer, value);
			};
			Writer<SceneOperation>.write = delegate(NetworkWriter writer, SceneOperation value)
			{
				WriteSceneOperation(writer, value);
			};
			Writer<CommandMessage>.write = delegate(NetworkWriter writer, CommandMessage value)
			{
				WriteCommandMessage(writer, value);
			};
			Writer<RpcMessage>.write = delegate(NetworkWriter writer, RpcMessage value)
			{
				WriteRpcMessage(writer, value);
			};
			Writer<SpawnMessage>.write = delegate(NetworkWriter writer, SpawnMessage value)
			{
				WriteSpawnMessage(writer, value);
			};
			Writer<ChangeOwnerMessage>.write = delegate(NetworkWriter writer, ChangeOwnerMessage value)
			{
				WriteChangeOwnerMessage(writer, value);
			};
			Writer<ObjectSpawnStartedMessage>.write = delegate(NetworkWriter writer, ObjectSpawnStartedMessage value)
			{
				WriteObjectSpawnStartedMessage(writer, value);
			};
			Writer<ObjectSpawnFinishedMessage>.write = delegate(NetworkWriter writer, ObjectSpawnFinishedMessage value)
			{
				WriteObjectSpawnFinishedMessage(writer, value);
			};
			Writer<ObjectDestroyMessage>.write = delegate(NetworkWriter writer, ObjectDestroyMessage value)
			{
				WriteObjectDestroyMessage(writer, value);
			};
			Writer<ObjectHideMessage>.write = delegate(NetworkWriter writer, ObjectHideMessage value)
			{
				WriteObjectHideMessage(writer, value);
			};
			Writer<EntityStateMessage>.write = delegate(NetworkWriter writer, EntityStateMessage value)
			{
				WriteEntityStateMessage(writer, value);
			};
			Writer<NetworkPingMessage>.write = delegate(NetworkWriter writer, NetworkPingMessage value)
			{
				WriteNetworkPingMessage(writer, value);
			};
			Writer<NetworkPongMessage>.write = delegate(NetworkWriter writer, NetworkPongMessage value)
			{
				WriteNetworkPongMessage(writer, value);
			};
			// SyncData, PredictedSyncData, Stat, StatRange, StatCardContent, EvidenceDeck and
			// DissonanceNetworkMessage are handled by separate serializer classes, so their byte
			// layout is defined there and not in this file.
			Writer<SyncData>.write = delegate(NetworkWriter writer, SyncData value)
			{
				SyncDataReaderWriter.WriteSyncData(writer, value);
			};
			Writer<PredictedSyncData>.write = delegate(NetworkWriter writer, PredictedSyncData value)
			{
				PredictedSyncDataReadWrite.WritePredictedSyncData(writer, value);
			};
			Writer<ServerRequest>.write = delegate(NetworkWriter writer, ServerRequest value)
			{
				WriteServerRequest(writer, value);
			};
			Writer<ServerResponse>.write = delegate(NetworkWriter writer, ServerResponse value)
			{
				WriteServerResponse(writer, value);
			};
			Writer<Stat>.write = delegate(NetworkWriter writer, Stat value)
			{
				StatSerialize.WriteStat(writer, value);
			};
			Writer<StatRange>.write = delegate(NetworkWriter writer, StatRange value)
			{
				StatRangeSerialize.WriteStatRange(writer, value);
			};
			Writer<StatCardContent>.write = delegate(NetworkWriter writer, StatCardContent value)
			{
				StatCardContentSerialize.WriteStatCardContent(writer, value);
			};
			Writer<EvidenceDeck>.write = delegate(NetworkWriter writer, EvidenceDeck value)
			{
				EvidenceDeckSerializer.WriteItem(writer, value);
			};
			Writer<DissonanceNetworkMessage>.write = delegate(NetworkWriter writer, DissonanceNetworkMessage value)
			{
				DissonanceNetworkMessageExtensions.Serialize(writer, value);
			};
			Writer<AccusedTexture>.write = delegate(NetworkWriter writer, AccusedTexture value)
			{
				_Write_AccusedTexture(writer, value);
			};
			Writer<HighlightsArray>.write = delegate(NetworkWriter writer, HighlightsArray value)
			{
				_Write_HighlightsArray(writer, value);
			};
			// Both the wrapper HighlightsArray and the bare Highlight[] have slots. The array
			// routine relies on the Highlight slot for each element, so all three must stay
			// registered together; GameStatsArray, GameStats[] and GameStats below depend on each
			// other in the same way.
			Writer<Highlight[]>.write = delegate(NetworkWriter writer, Highlight[] value)
			{
				WriteHighlightArray(writer, value);
			};
			Writer<Highlight>.write = delegate(NetworkWriter writer, Highlight value)
			{
				_Write_Highlight(writer, value);
			};
			Writer<StatPlayerData>.write = delegate(NetworkWriter writer, StatPlayerData value)
			{
				_Write_StatPlayerData(writer, value);
			};
			Writer<ERole>.write = delegate(NetworkWriter writer, ERole value)
			{
				_Write_ERole(writer, value);
			};
			Writer<GameStatsArray>.write = delegate(NetworkWriter writer, GameStatsArray value)
			{
				_Write_GameStatsArray(writer, value);
			};
			Writer<GameStats[]>.write = delegate(NetworkWriter writer, GameStats[] value)
			{
				WriteGameStatsItems(writer, value);
			};
			Writer<GameStats>.write = delegate(NetworkWriter writer, GameStats value)
			{
				_Write_GameStats(writer, value);
			};
			Writer<List<Stat>>.write = delegate(NetworkWriter writer, List<Stat> value)
			{
				WriteStatList(writer, value);
			};
			Writer<EHammerType>.write = delegate(NetworkWriter writer, EHammerType value)
			{
				_Write_EHammerType(writer, value);
			};
			Writer<TextureStruct>.write = delegate(NetworkWriter writer, TextureStruct value)
			{
				_Write_TextureStruct(writer, value);
			};
			Writer<ETargetTransformType>.write = delegate(NetworkWriter writer, ETargetTransformType value)
			{
				_Write_ETargetTransformType(writer, value);
			};
			Writer<TargetTransformStruct>.write = delegate(NetworkWriter writer, TargetTransformStruct value)
			{
				_Write_TargetTransformStruct(writer, value);
			};
			Writer<ECardType>.write = delegate(NetworkWriter writer, ECardType value)
			{
				_Write_ECardType(writer, value);
			};
			Writer<OwnerData>.write = delegate(NetworkWriter writer, OwnerData value)
			{
				_Write_OwnerData(writer, value);
			};
			Writer<EPROJECTILE_TYPE>.write = delegate(NetworkWriter writer, EPROJECTILE_TYPE value)
			{
				_Write_EPROJECTILE_TYPE(writer, value);
			};
			// Player is sent like any NetworkBehaviour, as a reference to the component rather
			// than its fields.
			Writer<Player>.write = delegate(NetworkWriter writer, Player value)
			{
				writer.WriteNetworkBehaviour(value);
			};
			Writer<PlayerData>.write = delegate(NetworkWriter writer, PlayerData value)
			{
				_Write_PlayerData(writer, value);
			};
			Writer<EMAP_TYPE>.write = delegate(NetworkWriter writer, EMAP_TYPE value)
			{
				_Write_EMAP_TYPE(writer, value);
			};
			Writer<WitnessGameData>.write = delegate(NetworkWriter writer, WitnessGameData value)
			{
				_Write_WitnessGameData(writer, value);
			};
			Writer<ELobbyState>.write = delegate(NetworkWriter writer, ELobbyState value)
			{
				_Write_ELobbyState(writer, value);
			};
			Writer<GameParams>.write = delegate(NetworkWriter writer, GameParams value)
			{
				_Write_GameParams(writer, value);
			};
			Writer<EPARENT_TYPE>.write = delegate(NetworkWriter writer, EPARENT_TYPE value)
			{
				_Write_EPARENT_TYPE(writer, value);
			};
			Writer<CustomElementStruct>.write = delegate(NetworkWriter writer, CustomElementStruct value)
			{
				_Write_CustomElementStruct(writer, value);
			};
			Writer<EmplacementStruct>.write = delegate(NetworkWriter writer, EmplacementStruct value)
			{
				_Write_EmplacementStruct(writer, value);
			};
			Writer<List<ProofStruct>>.write = delegate(NetworkWriter writer, List<ProofStruct> value)
			{
				WriteProofStructList(writer, value);
			};
			Writer<ProofStruct>.write = delegate(NetworkWriter writer, ProofStruct value)
			{
				_Write_ProofStruct(writer, value);
			};
			Writer<BAILIFF_TOOL>.write = delegate(NetworkWriter writer, BAILIFF_TOOL value)
			{
				_Write_BAILIFF_TOOL(writer, value);
			};
			Writer<StunData>.write = delegate(NetworkWriter writer, StunData value)
			{
				_Write_StunData(writer, value);
			};
			Writer<ESTUN_TYPE>.write = delegate(NetworkWriter writer, ESTUN_TYPE value)
			{
				_Write_ESTUN_TYPE(writer, value);
			};
			// For each type registered with a writer above, the reader here uses the read method
			// that matches it. A writer/reader pair that disagreed on encoding would misread that
			// field and every field after it in the same message.
			Reader<byte>.read = (NetworkReader reader) => reader.ReadByte();
			Reader<byte?>.read = (NetworkReader reader) => reader.ReadByteNullable();
			Reader<sbyte>.read = (NetworkReader reader) => reader.ReadSByte();
			Reader<sbyte?>.read = (NetworkReader reader) => reader.ReadSByteNullable();
			Reader<char>.read = (NetworkReader reader) => reader.ReadChar();
			Reader<char?>.read = (NetworkReader reader) => reader.ReadCharNullable();
			Reader<bool>.read = (NetworkReader reader) => reader.ReadBool();
			Reader<bool?>.read = (NetworkReader reader) => reader.ReadBoolNullable();
			Reader<short>.read = (NetworkReader reader) => reader.ReadShort();
			Reader<short?>.read = (NetworkReader reader) => reader.ReadShortNullable();
			Reader<ushort>.read = (NetworkReader reader) => reader.ReadUShort();
			Reader<ushort?>.read = (NetworkReader reader) => reader.ReadUShortNullable();
			Reader<int>.read = (NetworkReader reader) => reader.ReadVarInt();
			Reader<int?>.read = (NetworkReader reader) => reader.ReadIntNullable();
			Reader<uint>.read = (NetworkReader reader) => reader.ReadVarUInt();
			Reader<uint?>.read = (NetworkReader reader) => reader.ReadUIntNullable();
			Reader<long>.read = (NetworkReader reader) => reader.ReadVarLong();
			Reader<long?>.read = (NetworkReader reader) => reader.ReadLongNullable();
			Reader<ulong>.read = (NetworkReader reader) => reader.ReadVarULong();
			Reader<ulong?>.read = (NetworkReader reader) => reader.ReadULongNullable();
			Reader<float>.read = (NetworkReader reader) => reader.ReadFloat();
			Reader<float?>.read = (NetworkReader reader) => reader.ReadFloatNullable();
			Reader<double>.read = (NetworkReader reader) => reader.ReadDouble();
			Reader<double?>.read = (NetworkReader reader) => reader.ReadDoubleNullable();
			Reader<decimal>.read = (NetworkReader reader) => reader.ReadDecimal();
			Reader<decimal?>.read = (NetworkReader reader) => reader.ReadDecimalNullable();
			Reader<string>.read = (NetworkReader reader) => reader.ReadString();
			Reader<byte[]>.read = (NetworkReader reader) => reader.ReadBytesAndSize();
			Reader<ArraySegment<byte>>.read = (NetworkReader reader) => reader.ReadArraySegmentAndSize();
			Reader<Vector2>.read = (NetworkReader reader) => reader.ReadVector2();
			Reader<Vector2?>.read = (NetworkReader reader) => reader.ReadVector2Nullable();
			Reader<Vector3>.read = (NetworkReader reader) => reader.ReadVector3();
			Reader<Vector3?>.read = (NetworkReader reader) => reader.ReadVector3Nullable();
			Reader<Vector4>.read = (NetworkReader reader) => reader.ReadVector4();
			Reader<Vector4?>.read = (NetworkReader reader) => reader.ReadVector4Nullable();
			Reader<Vector2Int>.read = (NetworkReader reader) => reader.ReadVector2Int();
			Reader<Vector2Int?>.read = (NetworkReader reader) => reader.ReadVector2IntNullable();
			Reader<Vector3Int>.read = (NetworkReader reader) => reader.ReadVector3Int();
			Reader<Vector3Int?>.read = (NetworkReader reader) => reader.ReadVector3IntNullable();
			Reader<Color>.read = (NetworkReader reader) => reader.ReadColor();
			Reader<Color?>.read = (NetworkReader reader) => reader.ReadColorNullable();
			Reader<Color32>.read = (NetworkReader reader) => reader.ReadColor32();
			Reader<Color32?>.read = (NetworkReader reader) => reader.ReadColor32Nullable();
			Reader<Quaternion>.read = (NetworkReader reader) => reader.ReadQuaternion();
			Reader<Quaternion?>.read = (NetworkReader reader) => reader.ReadQuaternionNullable();
			Reader<Rect>.read = (NetworkReader reader) => reader.ReadRect();
			Reader<Rect?>.read = (NetworkReader reader) => reader.ReadRectNullable();
			Reader<Plane>.read = (NetworkReader reader) => reader.ReadPlane();
			Reader<Plane?>.read = (NetworkReader reader) => reader.ReadPlaneNullable();
			Reader<Ray>.read = (NetworkReader reader) => reader.ReadRay();
			Reader<Ray?>.read = (NetworkReader reader) => reader.ReadRayNullable();
			Reader<LayerMask>.read = (NetworkReader reader) => reader.ReadLayerMask();
			Reader<LayerMask?>.read = (NetworkReader reader) => reader.ReadLayerMaskNullable();
			Reader<Matrix4x4>.read = (NetworkReader reader) => reader.ReadMatrix4x4();
			Reader<Matrix4x4?>.read = (NetworkReader reader) => reader.ReadMatrix4x4Nullable();
			Reader<Guid>.read = (NetworkReader reader) => reader.ReadGuid();
			Reader<Guid?>.read = (NetworkReader reader) => reader.ReadGuidNullable();
			Reader<NetworkIdentity>.read = (NetworkReader reader) => reader.ReadNetworkIdentity();
			Reader<NetworkBehaviour>.read = (NetworkReader reader) => reader.ReadNetworkBehaviour();
			Reader<NetworkBehaviourSyncVar>.read = (NetworkReader reader) => reader.ReadNetworkBehaviourSyncVar();
			Reader<Transform>.read = (NetworkReader reader) => reader.ReadTransform();
			Reader<GameObject>.read = (NetworkReader reader) => reader.ReadGameObject();
			Reader<Uri>.read = (NetworkReader reader) => reader.ReadUri();
			Reader<Texture2D>.read = (NetworkReader reader) => reader.ReadTexture2D();
			Reader<Sprite>.read = (NetworkReader reader) => reader.ReadSprite();
			Reader<DateTime>.read = (NetworkReader reader) => reader.ReadDateTime();
			Reader<DateTime?>.read = (NetworkReader reader) => reader.ReadDateTimeNullable();
			// Message and game types are read through the same static routines and external
			// serializer classes that their writers use.
			Reader<TimeSnapshotMessage>.read = (NetworkReader reader) => ReadTimeSnapshotMessage(reader);
			Reader<ReadyMessage>.read = (NetworkReader reader) => ReadReadyMessage(reader);
			Reader<NotReadyMessage>.read = (NetworkReader reader) => ReadNotReadyMessage(reader);
			Reader<AddPlayerMessage>.read = (NetworkReader reader) => ReadAddPlayerMessage(reader);
			Reader<SceneMessage>.read = (NetworkReader reader) => ReadSceneMessage(reader);
			Reader<SceneOperation>.read = (NetworkReader reader) => ReadSceneOperation(reader);
			Reader<CommandMessage>.read = (NetworkReader reader) => ReadCommandMessage(reader);
			Reader<RpcMessage>.read = (NetworkReader reader) => ReadRpcMessage(reader);
			Reader<SpawnMessage>.read = (NetworkReader reader) => ReadSpawnMessage(reader);
			Reader<ChangeOwnerMessage>.read = (NetworkReader reader) => ReadChangeOwnerMessage(reader);
			Reader<ObjectSpawnStartedMessage>.read = (NetworkReader reader) => ReadObjectSpawnStartedMessage(reader);
			Reader<ObjectSpawnFinishedMessage>.read = (NetworkReader reader) => ReadObjectSpawnFinishedMessage(reader);
			Reader<ObjectDestroyMessage>.read = (NetworkReader reader) => ReadObjectDestroyMessage(reader);
			Reader<ObjectHideMessage>.read = (NetworkReader reader) => ReadObjectHideMessage(reader);
			Reader<EntityStateMessage>.read = (NetworkReader reader) => ReadEntityStateMessage(reader);
			Reader<NetworkPingMessage>.read = (NetworkReader reader) => ReadNetworkPingMessage(reader);
			Reader<NetworkPongMessage>.read = (NetworkReader reader) => ReadNetworkPongMessage(reader);
			Reader<SyncData>.read = (NetworkReader reader) => SyncDataReaderWriter.ReadSyncData(reader);
			Reader<PredictedSyncData>.read = (NetworkReader reader) => PredictedSyncDataReadWrite.ReadPredictedSyncData(reader);
			Reader<ServerRequest>.read = (NetworkReader reader) => ReadServerRequest(reader);
			Reader<ServerResponse>.read = (NetworkReader reader) => ReadServerResponse(reader);
			Reader<Stat>.read = (NetworkReader reader) => StatSerialize.ReadStat(reader);
			Reader<StatRange>.read = (NetworkReader reader) => StatRangeSerialize.ReadStatRange(reader);
			Reader<StatCardContent>.read = (NetworkReader reader) => StatCardContentSerialize.ReadStatCardContent(reader);
			Reader<EvidenceDeck>.read = (NetworkReader reader) => EvidenceDeckSerializer.ReadItem(reader);
			Reader<DissonanceNetworkMessage>.read = (NetworkReader reader) => DissonanceNetworkMessageExtensions.Deserialize(reader);
			Reader<AccusedTexture>.read = (NetworkReader reader) => _Read_AccusedTexture(reader);
			Reader<HighlightsArray>.read = (NetworkReader reader) => _Read_HighlightsArray(reader);
			Reader<Highlight[]>.read = (NetworkReader reader) => ReadHighlightArray(reader);
			Reader<Highlight>.read = (NetworkReader reader) => _Read_Highlight(reader);
			Reader<StatPlayerData>.read = (NetworkReader reader) => _Read_StatPlayerData(reader);
			Reader<ERole>.read = (NetworkReader reader) => _Read_ERole(reader);
			Reader<GameStatsArray>.read = (NetworkReader reader) => _Read_GameStatsArray(reader);
			Reader<GameStats[]>.read = (NetworkReader reader) => ReadGameStatsItems(reader);
			Reader<GameStats>.read = (NetworkReader reader) => _Read_GameStats(reader);
			Reader<List<Stat>>.read = (NetworkReader reader) => ReadStatList(reader);
			Reader<EHammerType>.read = (NetworkReader reader) => _Read_EHammerType(reader);
			Reader<TextureStruct>.read = (NetworkReader reader) => _Read_TextureStruct(reader);
			Reader<ETargetTransformType>.read = (NetworkReader reader) => _Read_ETargetTransformType(reader);
			Reader<TargetTransformStruct>.read = (NetworkReader reader) => _Read_TargetTransformStruct(reader);
			Reader<ECardType>.read = (NetworkReader reader) => _Read_ECardType(reader);
			Reader<OwnerData>.read = (NetworkReader reader) => _Read_OwnerData(reader);
			Reader<EPROJECTILE_TYPE>.read = (NetworkReader reader) => _Read_EPROJECTILE_TYPE(reader);
			// The generic ReadNetworkBehaviour<Player> resolves the reference and returns it typed
			// as Player, mirroring the untyped WriteNetworkBehaviour used on the sending side.
			Reader<Player>.read = (NetworkReader reader) => reader.ReadNetworkBehaviour<Player>();
			Reader<PlayerData>.read = (NetworkReader reader) => _Read_PlayerData(reader);
			Reader<EMAP_TYPE>.read = (NetworkReader reader) => _Read_EMAP_TYPE(reader);
			Reader<WitnessGameData>.read = (NetworkReader reader) => _Read_WitnessGameData(reader);
			Reader<ELobbyState>.read = (NetworkReader reader) => _Read_ELobbyState(reader);
			Reader<GameParams>.read = (NetworkReader reader) => _Read_GameParams(reader);
			Reader<EPARENT_TYPE>.read = (NetworkReader reader) => _Read_EPARENT_TYPE(reader);
			Reader<CustomElementStruct>.read = (NetworkReader reader) => _Read_CustomElementStruct(reader);
			Reader<EmplacementStruct>.read = (NetworkReader reader) => _Read_EmplacementStruct(reader);
			Reader<List<ProofStruct>>.read = (NetworkReader reader) => ReadProofStructList(reader);
			Reader<ProofStruct>.read = (NetworkReader reader) => _Read_ProofStruct(reader);
			Reader<BAILIFF_TOOL>.read = (NetworkReader reader) => _Read_BAILIFF_TOOL(reader);
			Reader<StunData>.read = (NetworkReader reader) => _Read_StunData(reader);
			Reader<ESTUN_TYPE>.read = (NetworkReader reader) => _Read_ESTUN_TYPE(reader);
		}

		/// <summary>
		/// TimeSnapshotMessage has no serialized fields. The writer emits nothing and the reader
		/// consumes nothing and returns a default value, so receiving the message conveys only that
		/// it arrived.
		/// </summary>
		public static TimeSnapshotMessage ReadTimeSnapshotMessage(NetworkReader reader)
		{
			return default(TimeSnapshotMessage);
		}

		public static void WriteTimeSnapshotMessage(NetworkWriter writer, TimeSnapshotMessage value)
		{
		}

		/// <summary>
		/// ReadyMessage, NotReadyMessage and AddPlayerMessage follow the same empty pattern:
		/// nothing is written and reading consumes no bytes.
		/// </summary>
		public static ReadyMessage ReadReadyMessage(NetworkReader reader)
		{
			return default(ReadyMessage);
		}

		public static void WriteReadyMessage(NetworkWriter writer, ReadyMessage value)
		{
		}

		public static NotReadyMessage ReadNotReadyMessage(NetworkReader reader)
		{
			return default(NotReadyMessage);
		}

		public static void WriteNotReadyMessage(NetworkWriter writer, NotReadyMessage value)
		{
		}

		public static AddPlayerMessage ReadAddPlayerMessage(NetworkReader reader)
		{
			return default(AddPlayerMessage);
		}

		public static void WriteAddPlayerMessage(NetworkWriter writer, AddPlayerMessage value)
		{
		}

		/// <summary>
		/// Reads name, operation and flag in the order WriteSceneMessage writes them. Reading
		/// customHandling before sceneOperation would interpret the operation byte as a bool and
		/// shift everything after it.
		/// </summary>
		public static SceneMessage ReadSceneMessage(NetworkReader reader)
		{
			SceneMessage sceneMessage = default(SceneMessage);
			sceneMessage.sceneName = reader.ReadString();
			sceneMessage.sceneOperation = ReadSceneOperation(reader);
			sceneMessage.customHandling = reader.ReadBool();
			return sceneMessage;
		}

		/// <summary>
		/// The operation is a single raw byte cast to the enum with no range check, so any byte
		/// value read becomes a SceneOperation even when the enum names no such member.
		/// </summary>
		public static SceneOperation ReadSceneOperation(NetworkReader reader)
		{
			return (SceneOperation)reader.ReadByte();
		}

		/// <summary>
		/// Field order is sceneName, then one byte of operation, then customHandling.
		/// </summary>
		public static void WriteSceneMessage(NetworkWriter writer, SceneMessage value)
		{
			writer.WriteString(value.sceneName);
			WriteSceneOperation(writer, value.sceneOperation);
			writer.WriteBool(value.customHandling);
		}

		/// <summary>
		/// Casting to byte keeps only the low eight bits, so SceneOperation values must stay within
		/// 0 to 255 to round-trip unchanged.
		/// </summary>
		public static void WriteSceneOperation(NetworkWriter writer, SceneOperation value)
		{
			writer.WriteByte((byte)value);
		}

		/// <summary>
		/// Layout is netId as a variable-length uint, a one-byte component index, a two-byte
		/// function hash, then the length-prefixed payload. RpcMessage below uses the identical
		/// layout.
		/// </summary>
		public static CommandMessage ReadCommandMessage(NetworkReader reader)
		{
			CommandMessage result = default(CommandMessage);
			result.netId = reader.ReadVarUInt();
			result.componentIndex = reader.ReadByte();
			result.functionHash = reader.ReadUShort();
			result.payload = reader.ReadArraySegmentAndSize();
			return result;
		}

		/// <summary>
		/// Must write the four fields in the same order ReadCommandMessage reads them: netId,
		/// componentIndex, functionHash, payload.
		/// </summary>
		public static void WriteCommandMessage(NetworkWriter writer, CommandMessage value)
		{
			writer.WriteVarUInt(value.netId);
			writer.WriteByte(value.componentIndex);
			writer.WriteUShort(value.functionHash);
			writer.WriteArraySegmentAndSize(value.payload);
		}

		/// <summary>
		/// Same four fields in the same order as CommandMessage, so on the wire the two bodies
		/// differ only in which message type carries them.
		/// </summary>
		public static RpcMessage ReadRpcMessage(NetworkReader reader)
		{
			RpcMessage result = default(RpcMessage);
			result.netId = reader.ReadVarUInt();
			result.componentIndex = reader.ReadByte();
			result.functionHash = reader.ReadUShort();
			result.payload = reader.ReadArraySegmentAndSize();
			return result;
		}

		public static void WriteRpcMessage(NetworkWriter writer, RpcMessage value)
		{
			writer.WriteVarUInt(value.netId);
			writer.WriteByte(value.componentIndex);
			writer.WriteUShort(value.functionHash);
			writer.WriteArraySegmentAndSize(value.payload);
		}

		/// <summary>
		/// Nine fields in fixed order: netId, the isLocalPlayer and isOwner flags, sceneId as a
		/// variable-length ulong, assetId as a variable-length uint, position, rotation, scale and
		/// the length-prefixed payload. Because both flags are plain bools, swapping them on one
		/// side would silently exchange ownership and local-player status instead of failing to
		/// parse.
		/// </summary>
		public static SpawnMessage ReadSpawnMessage(NetworkReader reader)
		{
			SpawnMessage result = default(SpawnMessage);
			result.netId = reader.ReadVarUInt();
			result.isLocalPlayer = reader.ReadBool();
			result.isOwner = reader.ReadBool();
			result.sceneId = reader.ReadVarULong();
			result.assetId = reader.ReadVarUInt();
			result.position = reader.ReadVector3();
			result.rotation = reader.ReadQuaternion();
			result.scale = reader.ReadVector3();
			result.payload = reader.ReadArraySegmentAndSize();
			return result;
		}

		/// <summary>
		/// Must match ReadSpawnMessage step for step; a new field has to be added at the same
		/// position in both methods.
		/// </summary>
		public static void WriteSpawnMessage(NetworkWriter writer, SpawnMessage value)
		{
			writer.WriteVarUInt(value.netId);
			writer.WriteBool(value.isLocalPlayer);
			writer.WriteBool(value.isOwner);
			writer.WriteVarULong(value.sceneId);
			writer.WriteVarUInt(value.assetId);
			writer.WriteVector3(value.position);
			writer.WriteQuaternion(value.rotation);
			writer.WriteVector3(value.scale);
			writer.WriteArraySegmentAndSize(value.payload);
		}

		/// <summary>
		/// This message puts isOwner before isLocalPlayer, the reverse of SpawnMessage. Each reader
		/// follows its own writer, not the other message's layout.
		/// </summary>
		public static ChangeOwnerMessage ReadChangeOwnerMessage(NetworkReader reader)
		{
			ChangeOwnerMessage result = default(ChangeOwnerMessage);
			result.netId = reader.ReadVarUInt();
			result.isOwner = reader.ReadBool();
			result.isLocalPlayer = reader.ReadBool();
			return result;
		}

		public static void WriteChangeOwnerMessage(NetworkWriter writer, ChangeOwnerMessage value)
		{
			writer.WriteVarUInt(value.netId);
			writer.WriteBool(value.isOwner);
			writer.WriteBool(value.isLocalPlayer);
		}

		/// <summary>
		/// ObjectSpawnStartedMessage and ObjectSpawnFinishedMessage carry no fields, so only their
		/// arrival matters.
		/// </summary>
		public static ObjectSpawnStartedMessage ReadObjectSpawnStartedMessage(NetworkReader reader)
		{
			return default(ObjectSpawnStartedMessage);
		}

		public static void WriteObjectSpawnStartedMessage(NetworkWriter writer, ObjectSpawnStartedMessage value)
		{
		}

		public static ObjectSpawnFinishedMessage ReadObjectSpawnFinishedMessage(NetworkReader reader)
		{
			return default(ObjectSpawnFinishedMessage);
		}

		public static void WriteObjectSpawnFinishedMessage(NetworkWriter writer, ObjectSpawnFinishedMessage value)
		{
		}

		/// <summary>
		/// Destroy and hide messages carry only the object's netId as a variable-length uint.
		/// </summary>
		public static ObjectDestroyMessage ReadObjectDestroyMessage(NetworkReader reader)
		{
			ObjectDestroyMessage result = default(ObjectDestroyMessage);
			result.netId = reader.ReadVarUInt();
			return result;
		}

		public static void WriteObjectDestroyMessage(NetworkWriter writer, ObjectDestroyMessage value)
		{
			writer.WriteVarUInt(value.netId);
		}

		public static ObjectHideMessage ReadObjectHideMessage(NetworkReader reader)
		{
			ObjectHideMessage result = default(ObjectHideMessage);
			result.netId = reader.ReadVarUInt();
			return result;
		}

		public static void WriteObjectHideMessage(NetworkWriter writer, ObjectHideMessage value)
		{
			writer.WriteVarUInt(value.netId);
		}

		/// <summary>
		/// netId, then a length-prefixed payload whose contents are not interpreted here.
		/// </summary>
		public static EntityStateMessage ReadEntityStateMessage(NetworkReader reader)
		{
			EntityStateMessage result = default(EntityStateMessage);
			result.netId = reader.ReadVarUInt();
			result.payload = reader.ReadArraySegmentAndSize();
			return result;
		}

		public static void WriteEntityStateMessage(NetworkWriter writer, EntityStateMessage value)
		{
			writer.WriteVarUInt(value.netId);
			writer.WriteArraySegmentAndSize(value.payload);
		}

		/// <summary>
		/// Two doubles of eight bytes each, so the body is always 16 bytes: localTime, then
		/// predictedTimeAdjusted.
		/// </summary>
		public static NetworkPingMessage ReadNetworkPingMessage(NetworkReader reader)
		{
			NetworkPingMessage result = default(NetworkPingMessage);
			result.localTime = reader.ReadDouble();
			result.predictedTimeAdjusted = reader.ReadDouble();
			return result;
		}

		public static void WriteNetworkPingMessage(NetworkWriter writer, NetworkPingMessage value)
		{
			writer.WriteDouble(value.localTime);
			writer.WriteDouble(value.predictedTimeAdjusted);
		}

		/// <summary>
		/// Three doubles, 24 bytes in total: localTime, then the unadjusted and adjusted prediction
		/// errors, in that order on both sides.
		/// </summary>
		public static NetworkPongMessage ReadNetworkPongMessage(NetworkReader reader)
		{
			NetworkPongMessage result = default(NetworkPongMessage);
			result.localTime = reader.ReadDouble();
			result.predictionErrorUnadjusted = reader.ReadDouble();
			result.predictionErrorAdjusted = reader.ReadDouble();
			return result;
		}

		public static void WriteNetworkPongMessage(NetworkWriter writer, NetworkPongMessage value)
		{
			writer.WriteDouble(value.localTime);
			writer.WriteDouble(value.predictionErrorUnadjusted);
			writer.WriteDouble(value.predictionErrorAdjusted);
		}

		/// <summary>
		/// ServerRequest has no fields, so reading it consumes nothing.
		/// </summary>
		public static ServerRequest ReadServerRequest(NetworkReader reader)
		{
			return default(ServerRequest);
		}

		public static void WriteServerRequest(NetworkWriter writer, ServerRequest value)
		{
		}

		/// <summary>
		/// uri comes first, then serverId as a variable-length long; the Uri must be read before
		/// the id.
		/// </summary>
		public static ServerResponse ReadServerResponse(NetworkReader reader)
		{
			ServerResponse result = default(ServerResponse);
			result.uri = reader.ReadUri();
			result.serverId = reader.ReadVarLong();
			return result;
		}

		public static void WriteServerResponse(NetworkWriter writer, ServerResponse value)
		{
			writer.WriteUri(value.uri);
			writer.WriteVarLong(value.serverId);
		}

		/// <summary>
		/// width and height are variable-length ints, followed by pngTex with its own length
		/// prefix. TextureStruct uses the identical byte layout.
		/// </summary>
		public static AccusedTexture _Read_AccusedTexture(NetworkReader reader)
		{
			AccusedTexture result = default(AccusedTexture);
			result.width = reader.ReadVarInt();
			result.height = reader.ReadVarInt();
			result.pngTex = reader.ReadBytesAndSize();
			return result;
		}

		public static void _Write_AccusedTexture(NetworkWriter writer, AccusedTexture value)
		{
			writer.WriteVarInt(value.width);
			writer.WriteVarInt(value.height);
			writer.WriteBytesAndSize(value.pngTex);
		}

		/// <summary>
		/// The wrapper adds no bytes of its own; its encoding is exactly the encoding of the
		/// highlights array.
		/// </summary>
		public static HighlightsArray _Read_HighlightsArray(NetworkReader reader)
		{
			HighlightsArray result = default(HighlightsArray);
			result.highlights = ReadHighlightArray(reader);
			return result;
		}

		/// <summary>
		/// ReadArray reads the element count and then each element through the Highlight reader
		/// slot, which points at _Read_Highlight, so every element begins with its own presence
		/// bool.
		/// </summary>
		public static Highlight[] ReadHighlightArray(NetworkReader reader)
		{
			return reader.ReadArray<Highlight>();
		}

		/// <summary>
		/// Highlight is a reference type. A false flag yields null with no further bytes; a true
		/// flag is followed by the player data and then the stat. For example, a null element costs
		/// a single bool, while a present one costs the bool plus a StatPlayerData plus whatever
		/// StatSerialize writes for the stat.
		/// </summary>
		public static Highlight _Read_Highlight(NetworkReader reader)
		{
			if (!reader.ReadBool())
			{
				return null;
			}
			// Object-initializer members are evaluated in source order, so playerData is read
			// before stat, matching _Write_Highlight.
			return new Highlight
			{
				playerData = _Read_StatPlayerData(reader),
				stat = StatSerialize.ReadStat(reader)
			};
		}

		/// <summary>
		/// Reads pName as a string, then role and emplacementIndex as variable-length ints.
		/// StatPlayerData starts from default and has no presence flag, so every occurrence on the
		/// wire carries all three fields.
		/// </summary>
		public static StatPlayerData _Read_StatPlayerData(NetworkReader reader)
		{
			StatPlayerData result = default(StatPlayerData);
			result.pName = reader.ReadString();
			result.role = _Read_ERole(reader);
			result.emplacementIndex = reader.ReadVarInt();
			return result;
		}

		/// <summary>
		/// The enum is read as a variable-length int and cast, so values with no named member pass
		/// through unchanged. This ERole encoding is shared by StatPlayerData, OwnerData,
		/// PlayerData, EmplacementStruct and StunData, so changing it changes all of them.
		/// </summary>
		public static ERole _Read_ERole(NetworkReader reader)
		{
			return (ERole)reader.ReadVarInt();
		}

		/// <summary>
		/// Delegates straight to the array writer, with no wrapper-level prefix, matching
		/// _Read_HighlightsArray.
		/// </summary>
		public static void _Write_HighlightsArray(NetworkWriter writer, HighlightsArray value)
		{
			WriteHighlightArray(writer, value.highlights);
		}

		/// <summary>
		/// WriteArray writes the count and then each element through the Highlight writer slot,
		/// which is _Write_Highlight.
		/// </summary>
		public static void WriteHighlightArray(NetworkWriter writer, Highlight[] value)
		{
			writer.WriteArray(value);
		}

		/// <summary>
		/// For null, writes a single false and stops. Otherwise writes true followed by the same
		/// two parts, in the same order, that _Read_Highlight expects.
		/// </summary>
		public static void _Write_Highlight(NetworkWriter writer, Highlight value)
		{
			if (value == null)
			{
				writer.WriteBool(value: false);
				return;
			}
			writer.WriteBool(value: true);
			_Write_StatPlayerData(writer, value.playerData);
			StatSerialize.WriteStat(writer, value.stat);
		}

		/// <summary>
		/// Same three-field order as _Read_StatPlayerData: name, role, emplacement index.
		/// </summary>
		public static void _Write_StatPlayerData(NetworkWriter writer, StatPlayerData value)
		{
			writer.WriteString(value.pName);
			_Write_ERole(writer, value.role);
			writer.WriteVarInt(value.emplacementIndex);
		}

		/// <summary>
		/// Enums are written as variable-length ints through an int cast. Every enum writer in this
		/// class follows this pattern except SceneOperation's, which writes one byte.
		/// </summary>
		public static void _Write_ERole(NetworkWriter writer, ERole value)
		{
			writer.WriteVarInt((int)value);
		}

		/// <summary>
		/// Like HighlightsArray, the wrapper adds no bytes; the GameStats array is read through the
		/// GameStats slot for each element.
		/// </summary>
		public static GameStatsArray _Read_GameStatsArray(NetworkReader reader)
		{
			GameStatsArray result = default(GameStatsArray);
			result.gameStats = ReadGameStatsItems(reader);
			return result;
		}

		public static GameStats[] ReadGameStatsItems(NetworkReader reader)
		{
			return reader.ReadArray<GameStats>();
		}

		/// <summary>
		/// Presence flag first; when present, a StatPlayerData followed by a list of Stat. The list
		/// reader resolves each element through the Stat slot, which points at
		/// StatSerialize.ReadStat.
		/// </summary>
		public static GameStats _Read_GameStats(NetworkReader reader)
		{
			if (!reader.ReadBool())
			{
				return null;
			}
			return new GameStats
			{
				playerData = _Read_StatPlayerData(reader),
				stats = ReadStatList(reader)
			};
		}

		/// <summary>
		/// ReadList reads a count and then each Stat through Reader&lt;Stat&gt;.read.
		/// </summary>
		public static List<Stat> ReadStatList(NetworkReader reader)
		{
			return reader.ReadList<Stat>();
		}

		public static void _Write_GameStatsArray(NetworkWriter writer, GameStatsArray value)
		{
			WriteGameStatsItems(writer, value.gameStats);
		}

		public static void WriteGameStatsItems(NetworkWriter writer, GameStats[] value)
		{
			writer.WriteArray(value);
		}

		/// <summary>
		/// Mirrors _Read_GameStats: false alone for null, otherwise true, player data, then the
		/// stat list.
		/// </summary>
		public static void _Write_GameStats(NetworkWriter writer, GameStats value)
		{
			if (value == null)
			{
				writer.WriteBool(value: false);
				return;
			}
			writer.WriteBool(value: true);
			_Write_StatPlayerData(writer, value.playerData);
			WriteStatList(writer, value.stats);
		}

		/// <summary>
		/// WriteList writes the count and then each item through Writer&lt;Stat&gt;.write, which
		/// calls StatSerialize.WriteStat.
		/// </summary>
		public static void WriteStatList(NetworkWriter writer, List<Stat> value)
		{
			writer.WriteList(value);
		}

		/// <summary>
		/// Same variable-length int encoding as the other enums; _Read_EHammerType reverses it.
		/// </summary>
		public static void _Write_EHammerType(NetworkWriter writer, EHammerType value)
		{
			writer.WriteVarInt((int)value);
		}

		public static EHammerType _Read_EHammerType(NetworkReader reader)
		{
			return (EHammerType)reader.ReadVarInt();
		}

		/// <summary>
		/// width, height, then pngTex with its own length prefix: the same byte layout
		/// AccusedTexture uses.
		/// </summary>
		public static void _Write_TextureStruct(NetworkWriter writer, TextureStruct value)
		{
			writer.WriteVarInt(value.width);
			writer.WriteVarInt(value.height);
			writer.WriteBytesAndSize(value.pngTex);
		}

		/// <summary>
		/// Reads back in writing order: width, height, then the length-prefixed bytes.
		/// </summary>
		public static TextureStruct _Read_TextureStruct(NetworkReader reader)
		{
			TextureStruct result = default(TextureStruct);
			result.width = reader.ReadVarInt();
			result.height = reader.ReadVarInt();
			result.pngTex = reader.ReadBytesAndSize();
			return result;
		}

		public static void _Write_ETargetTransformType(NetworkWriter writer, ETargetTransformType value)
		{
			writer.WriteVarInt((int)value);
		}

		public static ETargetTransformType _Read_ETargetTransformType(NetworkReader reader)
		{
			return (ETargetTransformType)reader.ReadVarInt();
		}

		/// <summary>
		/// Position, rotation, then the transform type as a variable-length int;
		/// _Read_TargetTransformStruct reads them back in this order.
		/// </summary>
		public static void _Write_TargetTransformStruct(NetworkWriter writer, TargetTransformStruct value)
		{
			writer.WriteVector3(value.targetPos);
			writer.WriteQuaternion(value.targetRot);
			_Write_ETargetTransformType(writer, value.type);
		}

		public static TargetTransformStruct _Read_TargetTransformStruct(NetworkReader reader)
		{
			TargetTransformStruct result = default(TargetTransformStruct);
			result.targetPos = reader.ReadVector3();
			result.targetRot = reader.ReadQuaternion();
			result.type = _Read_ETargetTransformType(reader);
			return result;
		}

		/// <summary>
		/// ECardType is carried inside ProofStruct as well as on its own, using the same
		/// variable-length int.
		/// </summary>
		public static void _Write_ECardType(NetworkWriter writer, ECardType value)
		{
			writer.WriteVarInt((int)value);
		}

		public static ECardType _Read_ECardType(NetworkReader reader)
		{
			return (ECardType)reader.ReadVarInt();
		}

		/// <summary>
		/// role, then emplacementIndex, both as variable-length ints. As a struct, OwnerData has no
		/// presence flag.
		/// </summary>
		public static void _Write_OwnerData(NetworkWriter writer, OwnerData value)
		{
			_Write_ERole(writer, value.role);
			writer.WriteVarInt(value.emplacementIndex);
		}

		public static void _Write_EPROJECTILE_TYPE(NetworkWriter writer, EPROJECTILE_TYPE value)
		{
			writer.WriteVarInt((int)value);
		}

		/// <summary>
		/// Reads role before emplacementIndex, matching _Write_OwnerData.
		/// </summary>
		public static OwnerData _Read_OwnerData(NetworkReader reader)
		{
			OwnerData result = default(OwnerData);
			result.role = _Read_ERole(reader);
			result.emplacementIndex = reader.ReadVarInt();
			return result;
		}

		public static EPROJECTILE_TYPE _Read_EPROJECTILE_TYPE(NetworkReader reader)
		{
			return (EPROJECTILE_TYPE)reader.ReadVarInt();
		}

		/// <summary>
		/// PlayerData is a reference type with a presence flag. When the flag is true, the name,
		/// role and emplacement index follow in that order.
		/// </summary>
		public static PlayerData _Read_PlayerData(NetworkReader reader)
		{
			if (!reader.ReadBool())
			{
				return null;
			}
			return new PlayerData
			{
				playerName = reader.ReadString(),
				playerRole = _Read_ERole(reader),
				emplacementIndex = reader.ReadVarInt()
			};
		}

		/// <summary>
		/// false alone for null; otherwise true, then playerName, playerRole and emplacementIndex,
		/// exactly as _Read_PlayerData consumes them.
		/// </summary>
		public static void _Write_PlayerData(NetworkWriter writer, PlayerData value)
		{
			if (value == null)
			{
				writer.WriteBool(value: false);
				return;
			}
			writer.WriteBool(value: true);
			writer.WriteString(value.playerName);
			_Write_ERole(writer, value.playerRole);
			writer.WriteVarInt(value.emplacementIndex);
		}

		public static void _Write_EMAP_TYPE(NetworkWriter writer, EMAP_TYPE value)
		{
			writer.WriteVarInt((int)value);
		}

		/// <summary>
		/// Presence flag, then witnessName and witness_ref as two length-prefixed strings. Because
		/// both fields are strings, swapping their order on one side would silently exchange them
		/// rather than break parsing.
		/// </summary>
		public static void _Write_WitnessGameData(NetworkWriter writer, WitnessGameData value)
		{
			if (value == null)
			{
				writer.WriteBool(value: false);
				return;
			}
			writer.WriteBool(value: true);
			writer.WriteString(value.witnessName);
			writer.WriteString(value.witness_ref);
		}

		public static EMAP_TYPE _Read_EMAP_TYPE(NetworkReader reader)
		{
			return (EMAP_TYPE)reader.ReadVarInt();
		}

		/// <summary>
		/// Reads the two strings in the order the writer produced them; a false flag returns null
		/// without consuming anything more.
		/// </summary>
		public static WitnessGameData _Read_WitnessGameData(NetworkReader reader)
		{
			if (!reader.ReadBool())
			{
				return null;
			}
			return new WitnessGameData
			{
				witnessName = reader.ReadString(),
				witness_ref = reader.ReadString()
			};
		}

		/// <summary>
		/// Same variable-length int encoding as the other enums.
		/// </summary>
		public static void _Write_ELobbyState(NetworkWriter writer, ELobbyState value)
		{
			writer.WriteVarInt((int)value);
		}

		public static ELobbyState _Read_ELobbyState(NetworkReader reader)
		{
			return (ELobbyState)reader.ReadVarInt();
		}

		/// <summary>
		/// evidenceDeck is written first through EvidenceDeckSerializer, then MAP_TYPE. The reader
		/// can only locate the map type after EvidenceDeckSerializer.ReadItem has consumed exactly
		/// what WriteItem produced.
		/// </summary>
		public static void _Write_GameParams(NetworkWriter writer, GameParams value)
		{
			EvidenceDeckSerializer.WriteItem(writer, value.evidenceDeck);
			_Write_EMAP_TYPE(writer, value.MAP_TYPE);
		}

		/// <summary>
		/// Same order as _Write_GameParams: deck, then map type.
		/// </summary>
		public static GameParams _Read_GameParams(NetworkReader reader)
		{
			GameParams result = default(GameParams);
			result.evidenceDeck = EvidenceDeckSerializer.ReadItem(reader);
			result.MAP_TYPE = _Read_EMAP_TYPE(reader);
			return result;
		}

		/// <summary>
		/// Same variable-length int encoding as the other enums.
		/// </summary>
		public static void _Write_EPARENT_TYPE(NetworkWriter writer, EPARENT_TYPE value)
		{
			writer.WriteVarInt((int)value);
		}

		public static EPARENT_TYPE _Read_EPARENT_TYPE(NetworkReader reader)
		{
			return (EPARENT_TYPE)reader.ReadVarInt();
		}

		/// <summary>
		/// index and textIndex are written as 32-bit floats, then isBody as a bool. The reader must
		/// use ReadFloat for both index fields.
		/// </summary>
		public static void _Write_CustomElementStruct(NetworkWriter writer, CustomElementStruct value)
		{
			writer.WriteFloat(value.index);
			writer.WriteFloat(value.textIndex);
			writer.WriteBool(value.isBody);
		}

		/// <summary>
		/// Reads index, textIndex and isBody in writing order.
		/// </summary>
		public static CustomElementStruct _Read_CustomElementStruct(NetworkReader reader)
		{
			CustomElementStruct result = default(CustomElementStruct);
			result.index = reader.ReadFloat();
			result.textIndex = reader.ReadFloat();
			result.isBody = reader.ReadBool();
			return result;
		}

		/// <summary>
		/// Presence flag; when present, _index as a variable-length int and then _role.
		/// </summary>
		public static void _Write_EmplacementStruct(NetworkWriter writer, EmplacementStruct value)
		{
			if (value == null)
			{
				writer.WriteBool(value: false);
				return;
			}
			writer.WriteBool(value: true);
			writer.WriteVarInt(value._index);
			_Write_ERole(writer, value._role);
		}

		/// <summary>
		/// A false flag returns null; otherwise reads _index and then _role, in the order the
		/// initializer lists them.
		/// </summary>
		public static EmplacementStruct _Read_EmplacementStruct(NetworkReader reader)
		{
			if (!reader.ReadBool())
			{
				return null;
			}
			return new EmplacementStruct
			{
				_index = reader.ReadVarInt(),
				_role = _Read_ERole(reader)
			};
		}

		/// <summary>
		/// WriteList writes the count and then each element through the ProofStruct writer slot,
		/// which is _Write_ProofStruct.
		/// </summary>
		public static void WriteProofStructList(NetworkWriter writer, List<ProofStruct> value)
		{
			writer.WriteList(value);
		}

		/// <summary>
		/// content, tagline, then cardType. ProofStruct is a struct, so it has no presence flag.
		/// </summary>
		public static void _Write_ProofStruct(NetworkWriter writer, ProofStruct value)
		{
			writer.WriteString(value.content);
			writer.WriteString(value.tagline);
			_Write_ECardType(writer, value.cardType);
		}

		/// <summary>
		/// ReadList reads the count and then each element through Reader&lt;ProofStruct&gt;.read,
		/// which is _Read_ProofStruct.
		/// </summary>
		public static List<ProofStruct> ReadProofStructList(NetworkReader reader)
		{
			return reader.ReadList<ProofStruct>();
		}

		/// <summary>
		/// Reads the two strings before the card type, matching _Write_ProofStruct.
		/// </summary>
		public static ProofStruct _Read_ProofStruct(NetworkReader reader)
		{
			ProofStruct result = default(ProofStruct);
			result.content = reader.ReadString();
			result.tagline = reader.ReadString();
			result.cardType = _Read_ECardType(reader);
			return result;
		}

		/// <summary>
		/// Same variable-length int encoding as the other enums.
		/// </summary>
		public static void _Write_BAILIFF_TOOL(NetworkWriter writer, BAILIFF_TOOL value)
		{
			writer.WriteVarInt((int)value);
		}

		public static BAILIFF_TOOL _Read_BAILIFF_TOOL(NetworkReader reader)
		{
			return (BAILIFF_TOOL)reader.ReadVarInt();
		}

		/// <summary>
		/// Presence flag, then loaded, stunCounter, stunType and stunner. For example, null costs
		/// one false bool; a present value costs a true bool, the loaded bool, the counter as a
		/// variable-length int, and two enum values as variable-length ints.
		/// </summary>
		public static void _Write_StunData(NetworkWriter writer, StunData value)
		{
			if (value == null)
			{
				writer.WriteBool(value: false);
				return;
			}
			writer.WriteBool(value: true);
			writer.WriteBool(value.loaded);
			writer.WriteVarInt(value.stunCounter);
			_Write_ESTUN_TYPE(writer, value.stunType);
			_Write_ERole(writer, value.stunner);
		}

		/// <summary>
		/// Same variable-length int encoding as the other enums.
		/// </summary>
		public static void _Write_ESTUN_TYPE(NetworkWriter writer, ESTUN_TYPE value)
		{
			writer.WriteVarInt((int)value);
		}

		/// <summary>
		/// The initializer runs in source order, so loaded, stunCounter, stunType and stunner are
		/// read in the same sequence _Write_StunData wrote them.
		/// </summary>
		public static StunData _Read_StunData(NetworkReader reader)
		{
			if (!reader.ReadBool())
			{
				return null;
			}
			return new StunData
			{
				loaded = reader.ReadBool(),
				stunCounter = reader.ReadVarInt(),
				stunType = _Read_ESTUN_TYPE(reader),
				stunner = _Read_ERole(reader)
			};
		}

		/// <summary>
		/// Reverses _Write_ESTUN_TYPE; values with no named member are cast through unchanged.
		/// </summary>
		public static ESTUN_TYPE _Read_ESTUN_TYPE(NetworkReader reader)
		{
			return (ESTUN_TYPE)reader.ReadVarInt();
		}
	}
}
