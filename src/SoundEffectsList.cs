/*
 * Serializable lists of named sound effects with a volume for each, editable in the Unity
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class SfxItem
{
    public string name = string.Empty;
    [UnityEngine.Range(0.0f, 1.0f)]
    public float volume = 1.0f; // initial amount we want to play this sound at.

    /// <summary>
    /// Clamp01 keeps a volume set from code within 0..1, matching the inspector's Range slider; for
    /// example, 1.5 becomes 1.
    /// </summary>
    public SfxItem(string n, float vol)
    {
        this.name = n;
        this.volume = Mathf.Clamp01(vol);
    }
}

[System.Serializable]
public class SoundEffectsList
{
#region UI Sounds

    /// <summary>
    /// Only these two UI entries get a clip name here; every other field starts null until it is
    /// assigned.
    /// </summary>
    public SfxItem sfx_uiPositive = new SfxItem("UI Sounds_2", 1.0f);
    public SfxItem sfx_uiNegative = new SfxItem("UI Sounds_1", 1.0f);
    public SfxItem sfx_uiCoins = null;
    public SfxItem sfx_uiSkillUp = null;
    public SfxItem sfx_uiSubtleClick = null;
    public SfxItem sfx_uiNotice = null;
    public SfxItem sfx_uiWarning = null;
    public SfxItem sfx_uiShuffle = null;
#endregion

    public SfxItem sfx_pause = null;
    public SfxItem sfx_selectTower = null;
    public SfxItem sfx_buildTower = null;
    public SfxItem sfx_useAbility = null;
    public SfxItem sfx_bringItOn = null;
    public SfxItem sfx_quit = null;

    public SfxItem sfx_gainXp = null;
    public SfxItem sfx_levelUp = null;
    public SfxItem sfx_rankStars = null;
}
