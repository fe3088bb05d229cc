/*
 * Provides the SyncVar setters and hook delegates that the rest of MirrorPlayer calls, plus a
 * reader for double3. Each NetworkX property reads its backing field directly but writes through
 * Mirror's GeneratedSyncVarSetter with its own dirty bit. Assigning the property, not the field,
 * is therefore what marks a value for sending to clients.
 */
using System;
using Mirror;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// The members that Mirror's weaver would generate for MirrorPlayer and that the code calls: the
/// Network<field> setters (dirty bit = the field's place in DeserializeSyncVars) and the hook delegates.
/// </summary>
public partial class MirrorPlayer
{
    /// <summary>
    /// Mirror's setter compares first, so assigning the value already held changes nothing. Only a
    /// real change sets bit 0x1, and Mirror can then call SyncPlayerNameAndSkinCode with the old
    /// and new strings.
    /// </summary>
    public string NetworkplayerNameAndSkinCode
    {
        get => playerNameAndSkinCode;
        // Each mask is 1UL << n, where n is the field's position. For example, 0x1 is position 0,
        // 0x40 is 1 << 6 and 0x4000000 is 1 << 26, so no two properties may share a mask. Only
        // this setter and the spaceId one pass a hook; the others pass null and change without a
        // callback.
        set => GeneratedSyncVarSetter(value, ref playerNameAndSkinCode, 0x1UL, _Mirror_SyncVarHookDelegate_playerNameAndSkinCode);
    }

    public string NetworkplayerAnimState
    {
        get => playerAnimState;
        // Bits 0x8, 0x10 and 0x20 are left unused by these setters, so any new setter placed
        // between positions 2 and 6 must take its mask from its position, not from the next free
        // power of two here.
        set => GeneratedSyncVarSetter(value, ref playerAnimState, 0x2UL, null);
    }

    public Vector3 NetworkplayerSitPos
    {
        get => playerSitPos;
        set => GeneratedSyncVarSetter(value, ref playerSitPos, 0x4UL, null);
    }

    public string NetworkserverBrandName
    {
        get => serverBrandName;
        set => GeneratedSyncVarSetter(value, ref serverBrandName, 0x40UL, null);
    }

    public int NetworkserverBrandNameSize
    {
        get => serverBrandNameSize;
        set => GeneratedSyncVarSetter(value, ref serverBrandNameSize, 0x80UL, null);
    }

    public string NetworkserverBrandNameColorHtml
    {
        get => serverBrandNameColorHtml;
        set => GeneratedSyncVarSetter(value, ref serverBrandNameColorHtml, 0x100UL, null);
    }

    public bool NetworkisEnterSpace
    {
        get => isEnterSpace;
        set => GeneratedSyncVarSetter(value, ref isEnterSpace, 0x200UL, null);
    }

    public bool NetworkisRotateAroundCar
    {
        get => isRotateAroundCar;
        set => GeneratedSyncVarSetter(value, ref isRotateAroundCar, 0x800UL, null);
    }

    public bool NetworkisLookAtHelicopter
    {
        get => isLookAtHelicopter;
        set => GeneratedSyncVarSetter(value, ref isLookAtHelicopter, 0x1000UL, null);
    }

    public bool NetworkisOtherInterac
    {
        get => isOtherInterac;
        set => GeneratedSyncVarSetter(value, ref isOtherInterac, 0x2000UL, null);
    }

    public bool NetworkisCanCtrlUser
    {
        get => isCanCtrlUser;
        set => GeneratedSyncVarSetter(value, ref isCanCtrlUser, 0x4000UL, null);
    }

    public bool NetworkisCanSwitchPlayerState
    {
        get => isCanSwitchPlayerState;
        set => GeneratedSyncVarSetter(value, ref isCanSwitchPlayerState, 0x40000UL, null);
    }

    public bool NetworkisSitDown
    {
        get => isSitDown;
        set => GeneratedSyncVarSetter(value, ref isSitDown, 0x200000UL, null);
    }

    public bool NetworkisFreedomCamMode
    {
        get => isFreedomCamMode;
        set => GeneratedSyncVarSetter(value, ref isFreedomCamMode, 0x800000UL, null);
    }

    public string NetworkspaceId
    {
        get => spaceId;
        // spaceId uses bit 26 and its hook, so a change reaches SyncSpaceId with the previous and
        // the new id.
        set => GeneratedSyncVarSetter(value, ref spaceId, 0x4000000UL, _Mirror_SyncVarHookDelegate_spaceId);
    }

    /// <summary>
    /// Each access builds a new delegate from the method group, so the delegates are created when a
    /// setter runs rather than stored. Mirror hooks take the old value first and the new value
    /// second.
    /// </summary>
    public Action<string, string> _Mirror_SyncVarHookDelegate_playerNameAndSkinCode => SyncPlayerNameAndSkinCode;
    public Action<string, string> _Mirror_SyncVarHookDelegate_avatarSkin => ProcessAvatarSkin;
    public Action<string, string> _Mirror_SyncVarHookDelegate_playerCurrState => SyncPlayerCurrState;
    public Action<string, string> _Mirror_SyncVarHookDelegate_spaceId => SyncSpaceId;
    public Action<Vector3, Vector3> _Mirror_SyncVarHookDelegate_currSpacePos => SyncSpacePos;
}

/// <summary>
/// Readers the weaver would generate for types Mirror doesn't know.
/// </summary>
public static class GeneratedNetworkCode
{
    public static double3 _Read_Unity_002EMathematics_002Edouble3(NetworkReader reader)
    {
        // Reads x, y and z in that order as three doubles. Whatever writes a double3 must write
        // the same three values in the same order, or the components come out shifted.
        return new double3(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
    }
}

public partial class MirrorPlayer
{
    /// <summary>
    /// The state part of the download closure whose handler stands in MirrorPlayer.DownloadCallbackScopes.cs.
    /// </summary>
    private sealed partial class df
    {
        public LocalObjectData boo;
        public bool dowloadResult;
        public string tempFileSuffix;
    }
}
