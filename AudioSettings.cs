/*
 * Wires two buttons that mute music and sound effects through AudioManager. After each toggle it
 * reads the mute state back, so the icon shows the state AudioManager reports rather than an
 * assumed one. Start subscribes to the buttons and sets both icons once, so they match from the
 * first frame.
 */
using UnityEngine;

public class AudioSettings : MonoBehaviour
{
    public PRButton MuteMusic;
    public PRButton MuteSFX;

    public string MutedMusicIcon;
    public string UnmutedMusicIcon;
    public string MutedSfxIcon;
    public string UnmutedSfxIcon;

    private void Start()
    {
        MuteMusic.ButtonClicked += ToggleMusicMute;
        MuteSFX.ButtonClicked += ToggleSFXMute;
        RefreshMusicIcon();
        RefreshSfxIcon();
    }

    private void ToggleMusicMute()
    {
        AudioManager.ToggleMusicMute();
        RefreshMusicIcon();
    }

    private void ToggleSFXMute()
    {
        AudioManager.ToggleSFXMute();
        RefreshSfxIcon();
    }

    private void RefreshMusicIcon()
    {
        if (AudioManager.IsMutedMusic())
            MuteMusic.ChangeIcon(MutedMusicIcon);
        else
            MuteMusic.ChangeIcon(UnmutedMusicIcon);
    }

    private void RefreshSfxIcon()
    {
        if (AudioManager.IsMutedSfx())
            MuteSFX.ChangeIcon(MutedSfxIcon);
        else
            MuteSFX.ChangeIcon(UnmutedSfxIcon);
    }
}
