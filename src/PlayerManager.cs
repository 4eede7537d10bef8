/*
 * Keeps the player's BGM, effect and voice volume and mute settings, saves each change to
 * PlayerPrefs, and pushes the resulting levels to the Utage AdvConfig and AudioController. Every
 * property setter ends in setSoundVolume, which reads the mutes back from PlayerPrefs rather than
 * the fields. Because of this, each mute setter writes its key before applying the levels.
 * Initialize loads the saved values through the same setters. Awake registers the object as
 * Instance.
 */
using UnityEngine;
using Utage;
using System;
using UnityEngine.UI;

/// <summary>
/// プレイヤーマネージャー。
/// </summary>
public class PlayerManager : MonoBehaviour
{
    #region 変数
    /// <summary>
    /// Null until some PlayerManager's Awake has run; the most recent Awake wins.
    /// </summary>
    public static PlayerManager Instance
    {
        get { return mInstance; }
    }

    private static PlayerManager mInstance;

    [Header("[ サウンド設定 ]")]

    [SerializeField] private AdvConfig advConfig = null;
    [SerializeField] private bool bgmMute = false;
    [SerializeField] private bool effectMute = false;
    [SerializeField] private bool voiceMute = false;
    /// <summary>
    /// Range(0, 1) limits the Inspector slider; the setters clamp values set from code.
    /// </summary>
    [SerializeField, Range(0, 1)] private float bgmVolume = 0.5f;
    [SerializeField, Range(0, 1)] private float effectVolume = 0.5f;
    [SerializeField, Range(0, 1)] private float voiceVolume = 0.5f;
    #endregion

    void Awake()
    {
        mInstance = this;
    }
    #region プロパティ

    /// <summary>
    /// BGMの音量 0 ~ 1
    /// </summary>
    public float BgmVolume
    {
        get { return bgmVolume; }
        set {
            // Clamp01 maps values outside 0..1 to the nearest end, for example 1.3 to 1. The key
            // is saved only when Equal reports a change, but the volume is applied on every call.
            var clampValue = Mathf.Clamp01(value);
            if (!bgmVolume.Equal(clampValue))
            {
                bgmVolume = clampValue;
                PlayerPrefs.SetFloat("BgmVolume", bgmVolume);
            }
            setSoundVolume();
        }
    }

    /// <summary>
    /// BGMの音量 ミュートしているか True => ミュート
    /// </summary>
    public bool BgmMute
    {
        get { return bgmMute; }
        set {
            bgmMute = value;

            if (bgmMute)
            {
                PlayerPrefs.SetInt("BgmMute", 1);
            } else
            {
                PlayerPrefs.SetInt("BgmMute", 0);
            }

            // Reassigning the current volume saves nothing new; it runs the volume setter so the
            // level is reapplied with the new mute state.
            this.BgmVolume = this.bgmVolume;
            setSoundVolume();
        }
    }

    /// <summary>
    /// 効果音の音量 0 ~ 1
    /// </summary>
    public float EffectVolume
    {
        get { return effectVolume; }
        set {
            var clampValue = Mathf.Clamp01(value);
            if (!effectVolume.Equal(clampValue))
            {
                effectVolume = clampValue;
                PlayerPrefs.SetFloat("EffectVolume", effectVolume);
            }
            setSoundVolume();
        }
    }

    /// <summary>
    /// 効果音の音量 ミュートしているか True => ミュート
    /// </summary>
    public bool EffectMute
    {
        get { return effectMute; }
        set {
            effectMute = value;

            if (effectMute)
            {
                PlayerPrefs.SetInt("EffectMute", 1);
            } else
            {
                PlayerPrefs.SetInt("EffectMute", 0);
            }

            this.EffectVolume = this.effectVolume;
            setSoundVolume();
        }
    }

    /// <summary>
    /// ボイスの音量 0 ~ 1
    /// </summary>
    public float VoiceVolume
    {
        get { return voiceVolume; }
        set {
            var clampValue = Mathf.Clamp01(value);
            if (!voiceVolume.Equal(clampValue))
            {
                voiceVolume = clampValue;
                PlayerPrefs.SetFloat("VoiceVolume", voiceVolume);
            }
            setSoundVolume();
        }
    }

    /// <summary>
    /// ボイスの音量 ミュートしているか True => ミュート
    /// </summary>
    public bool VoiceMute
    {
        get { return voiceMute; }
        set {
            voiceMute = value;

            if (voiceMute)
            {
                PlayerPrefs.SetInt("VoiceMute", 1);
            } else
            {
                PlayerPrefs.SetInt("VoiceMute", 0);
            }

            this.VoiceVolume = this.voiceVolume;
            setSoundVolume();
        }
    }

    #endregion

    /// <summary>
    /// サウンドの音量設定。
    /// </summary>
    private void setSoundVolume()
    {
        // Applies the volume fields with the saved mutes; a muted channel gets 0.
        advConfig.BgmVolume = PlayerPrefs.GetInt("BgmMute", 0) != 1 ? bgmVolume : 0;
        // A muted voice channel gets 0 while voiceVolume keeps its value, so unmuting restores the
        // previous level.
        advConfig.VoiceVolume = PlayerPrefs.GetInt("VoiceMute", 0) != 1 ? voiceVolume : 0;
        // Effect volume goes to AudioController's "Ambience" category instead of AdvConfig.
        AudioController.SetCategoryVolume("Ambience", PlayerPrefs.GetInt("EffectMute", 0) != 1 ? effectVolume : 0);
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    public void Initialize()
    {
        // Missing volume keys fall back to 0.5 and missing mute keys read as 0, so a fresh install
        // starts unmuted at half volume.
        BgmVolume = PlayerPrefs.GetFloat("BgmVolume", 0.5f);

        if (PlayerPrefs.GetInt("BgmMute") == 1)
        {
            BgmMute = true;
        } else
        {
            BgmMute = false;
        }

        // Each setter applies the sound levels, so they are applied several times during
        // Initialize; the last call reflects all saved settings.
        EffectVolume = PlayerPrefs.GetFloat("EffectVolume", 0.5f);

        if (PlayerPrefs.GetInt("EffectMute") == 1)
        {
            EffectMute = true;
        } else
        {
            EffectMute = false;
        }

        VoiceVolume = PlayerPrefs.GetFloat("VoiceVolume", 0.5f);

        if (PlayerPrefs.GetInt("VoiceMute") == 1)
        {
            VoiceMute = true;
        } else
        {
            VoiceMute = false;
        }
    }
}
