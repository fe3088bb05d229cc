/*
 * Applies player state received over the network to this copy of a networked player object.
 * DeserializeSyncVars reads one of two things. When initialState is true it reads a full snapshot
 * of every field. Otherwise it reads a delta whose leading bit mask says which fields follow. Each
 * value is written into its field through GeneratedSyncVarDeserialize. Four string fields and
 * currSpacePos pass a hook delegate there so their handlers can react to the new value, and the
 * rest pass null. The read order and the mask bits must match the writing side exactly, because
 * the stream has no field tags to recover from a mismatch.
 */
using UnityEngine;
using Mirror;
using Unity.Mathematics;

public partial class MirrorPlayer : NetworkBehaviour
{
	public override void DeserializeSyncVars(NetworkReader reader, bool initialState)
	{
		// Base class sync vars are read first, so they occupy the front of the data, and moving
		// this call would shift every read below it.
		base.DeserializeSyncVars(reader, initialState);
		// A full snapshot carries all 28 values back to back with no mask, as when the object is
		// first spawned for this client.
		if (initialState)
		{
			// Each read consumes the next value from the stream, so the order of this list is the
			// wire format. Inserting, removing or reordering a line here without the same change
			// on the writing side misreads every later field.
			base.GeneratedSyncVarDeserialize<string>(ref playerNameAndSkinCode, _Mirror_SyncVarHookDelegate_playerNameAndSkinCode, reader.ReadString());
			base.GeneratedSyncVarDeserialize<string>(ref playerAnimState, null, reader.ReadString());
			base.GeneratedSyncVarDeserialize<Vector3>(ref playerSitPos, null, reader.ReadVector3());
			base.GeneratedSyncVarDeserialize<string>(ref avatarSkin, _Mirror_SyncVarHookDelegate_avatarSkin, reader.ReadString());
			base.GeneratedSyncVarDeserialize<string>(ref serverUserId, null, reader.ReadString());
			base.GeneratedSyncVarDeserialize<string>(ref serverSessionId, null, reader.ReadString());
			base.GeneratedSyncVarDeserialize<string>(ref serverBrandName, null, reader.ReadString());
			// serverBrandNameSize is read as a variable-length integer, not a fixed four bytes, so
			// the writer must use the matching variable-length form.
			base.GeneratedSyncVarDeserialize<int>(ref serverBrandNameSize, null, reader.ReadVarInt());
			base.GeneratedSyncVarDeserialize<string>(ref serverBrandNameColorHtml, null, reader.ReadString());
			base.GeneratedSyncVarDeserialize<bool>(ref isEnterSpace, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isCanDoubleClick, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isRotateAroundCar, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isLookAtHelicopter, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isOtherInterac, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isCanCtrlUser, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<string>(ref currPlayerState, null, reader.ReadString());
			base.GeneratedSyncVarDeserialize<bool>(ref isLoading, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isStartDetectPlayerPos, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isCanSwitchPlayerState, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isEndDragSpace, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isPlayDanceAnim, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isSitDown, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isSuperheroFlyMode, null, reader.ReadBool());
			base.GeneratedSyncVarDeserialize<bool>(ref isFreedomCamMode, null, reader.ReadBool());
			// double3 is read through a dedicated reader function in GeneratedNetworkCode instead
			// of a NetworkReader method.
			base.GeneratedSyncVarDeserialize<double3>(ref lonLatPos, null, GeneratedNetworkCode._Read_Unity_002EMathematics_002Edouble3(reader));
			base.GeneratedSyncVarDeserialize<string>(ref playerCurrState, _Mirror_SyncVarHookDelegate_playerCurrState, reader.ReadString());
			base.GeneratedSyncVarDeserialize<string>(ref spaceId, _Mirror_SyncVarHookDelegate_spaceId, reader.ReadString());
			base.GeneratedSyncVarDeserialize<Vector3>(ref currSpacePos, _Mirror_SyncVarHookDelegate_currSpacePos, reader.ReadVector3());
			// Returning here keeps the delta path below from reading a mask that a full snapshot
			// does not contain.
			return;
		}
		// Bit n of the mask marks the nth field in the same order as the snapshot list, and only
		// fields with set bits have a value in the stream. For example, num = 0x2000009 has bits
		// 0, 3 and 25 set. So playerNameAndSkinCode, avatarSkin and playerCurrState are read in
		// that order, and every other field keeps its current value.
		long num = (long)reader.ReadVarULong();
		// Bits are tested from lowest to highest because the values follow in that order. Testing
		// them out of order would hand a value to the wrong field.
		if ((num & 1L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref playerNameAndSkinCode, _Mirror_SyncVarHookDelegate_playerNameAndSkinCode, reader.ReadString());
		}
		if ((num & 2L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref playerAnimState, null, reader.ReadString());
		}
		if ((num & 4L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<Vector3>(ref playerSitPos, null, reader.ReadVector3());
		}
		if ((num & 8L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref avatarSkin, _Mirror_SyncVarHookDelegate_avatarSkin, reader.ReadString());
		}
		if ((num & 0x10L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref serverUserId, null, reader.ReadString());
		}
		if ((num & 0x20L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref serverSessionId, null, reader.ReadString());
		}
		if ((num & 0x40L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref serverBrandName, null, reader.ReadString());
		}
		if ((num & 0x80L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<int>(ref serverBrandNameSize, null, reader.ReadVarInt());
		}
		if ((num & 0x100L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref serverBrandNameColorHtml, null, reader.ReadString());
		}
		if ((num & 0x200L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isEnterSpace, null, reader.ReadBool());
		}
		if ((num & 0x400L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isCanDoubleClick, null, reader.ReadBool());
		}
		if ((num & 0x800L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isRotateAroundCar, null, reader.ReadBool());
		}
		if ((num & 0x1000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isLookAtHelicopter, null, reader.ReadBool());
		}
		if ((num & 0x2000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isOtherInterac, null, reader.ReadBool());
		}
		if ((num & 0x4000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isCanCtrlUser, null, reader.ReadBool());
		}
		if ((num & 0x8000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref currPlayerState, null, reader.ReadString());
		}
		if ((num & 0x10000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isLoading, null, reader.ReadBool());
		}
		if ((num & 0x20000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isStartDetectPlayerPos, null, reader.ReadBool());
		}
		if ((num & 0x40000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isCanSwitchPlayerState, null, reader.ReadBool());
		}
		if ((num & 0x80000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isEndDragSpace, null, reader.ReadBool());
		}
		if ((num & 0x100000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isPlayDanceAnim, null, reader.ReadBool());
		}
		if ((num & 0x200000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isSitDown, null, reader.ReadBool());
		}
		if ((num & 0x400000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isSuperheroFlyMode, null, reader.ReadBool());
		}
		if ((num & 0x800000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<bool>(ref isFreedomCamMode, null, reader.ReadBool());
		}
		if ((num & 0x1000000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<double3>(ref lonLatPos, null, GeneratedNetworkCode._Read_Unity_002EMathematics_002Edouble3(reader));
		}
		if ((num & 0x2000000L) != 0L)
		{
			// This block and the two after it pass hook delegates, so a set bit here can also run
			// that field's handler.
			base.GeneratedSyncVarDeserialize<string>(ref playerCurrState, _Mirror_SyncVarHookDelegate_playerCurrState, reader.ReadString());
		}
		if ((num & 0x4000000L) != 0L)
		{
			base.GeneratedSyncVarDeserialize<string>(ref spaceId, _Mirror_SyncVarHookDelegate_spaceId, reader.ReadString());
		}
		if ((num & 0x8000000L) != 0L)
		{
			// The highest bit tested is 0x8000000 (bit 27). Any higher bit has no block, so no
			// data is read for it and no field changes.
			base.GeneratedSyncVarDeserialize<Vector3>(ref currSpacePos, _Mirror_SyncVarHookDelegate_currSpacePos, reader.ReadVector3());
		}
	}
}
