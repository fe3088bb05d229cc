using System.Collections.Generic;
using MS;
using UnityEngine.UI;

/// <summary>
/// Driving panel. Its sound switch mutes or restores the current car's engine sounds;
/// UpdateSwitchSoundUI binds the switch to the car the player has just entered.
/// </summary>
public class UICarController : UIBase
{
    public Toggle toggSwitchSound;

    private RCCP_CarController currCar;
    // The engine volumes of the current car before muting, restored when the sound comes back.
    private readonly List<float> savedVolumes = new List<float>();

    protected override void Awake()
    {
        base.Awake();
        toggSwitchSound.onValueChanged.AddListener(SetCarSound);
    }

    /// <summary>Binds the switch to this car and shows whether its engine is audible.</summary>
    public void UpdateSwitchSoundUI(RCCP_CarController car)
    {
        currCar = car;
        savedVolumes.Clear();
        bool audible = false;
        if (car != null && car.Audio != null)
        {
            foreach (RCCP_Audio.EngineSound sound in car.Audio.engineSounds)
            {
                audible |= sound.maxVolume > 0;
            }
        }
        toggSwitchSound.SetIsOnWithoutNotify(audible);
    }

    private void SetCarSound(bool isOn)
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        if (currCar == null || currCar.Audio == null)
        {
            return;
        }
        RCCP_Audio.EngineSound[] sounds = currCar.Audio.engineSounds;
        if (!isOn)
        {
            savedVolumes.Clear();
            foreach (RCCP_Audio.EngineSound sound in sounds)
            {
                savedVolumes.Add(sound.maxVolume);
                sound.maxVolume = 0;
            }
        }
        else if (savedVolumes.Count == sounds.Length)
        {
            for (int i = 0; i < sounds.Length; i++)
            {
                sounds[i].maxVolume = savedVolumes[i];
            }
            savedVolumes.Clear();
        }
    }
}
