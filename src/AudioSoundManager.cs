/*
 * Plays background music through one AudioSource and sound effects through one AudioSource per
 * effect name. Clips are loaded synchronously from a QFramework ResLoader. Awake stores the
 * component as the static instance, allocates the loader and looks up the children "Sound_Bg" and
 * "Sound_Effect", so those children must exist before any other call. The on/off switches write
 * the shared flags in Const, and FnPlayBg and FnPlayEffect read those flags to decide whether to
 * start playback. Effect sources are created on first request and kept in Dic_EffectClip, so the
 * bulk stop and volume calls reach only names already passed to FnPlayEffect.
 */
using System.Collections.Generic;
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// 目的：音效管理器
public class AudioSoundManager : MonoBehaviour
{
    /// <summary>
    /// Assigned unconditionally in Awake, so a later instance replaces an earlier one.
    /// </summary>
    private static AudioSoundManager _self;

    ResLoader loader;
    // Background music (AudioSource)
    private AudioSource AudioS_Bg;
    GameObject obj_AudioEffect;
    /// <summary>
    /// Prefixed to every name in FnLoadAudioClip, but not to the names queued in AnsyLoadAudio.
    /// </summary>
    private string str_AudioBasePath = "";
    public static AudioSoundManager Instance => _self;

    private void Awake()
    {
        _self = this;
        loader = ResLoader.Allocate();
        // A new AudioSource is added on each Awake rather than fetched, so the child should not
        // already carry one meant for this use.
        AudioS_Bg = transform.Find("Sound_Bg").gameObject.AddComponent<AudioSource>();
        obj_AudioEffect = transform.Find("Sound_Effect").gameObject;

    }
    // Use this for initialization
    void Start()
    {

    }


    /// <summary>
    /// Queues each name on the shared loader and then starts a single asynchronous load for the
    /// whole batch.
    /// </summary>
    public void AnsyLoadAudio(params string[] clipName)
    {

        for (int i = 0; i < clipName.Length; i++)
        {
            loader.Add2Load(clipName[i]);
        }

        loader.LoadAsync();
    }

    AudioClip FnLoadAudioClip(string name)
    {
        return loader.LoadSync<AudioClip>(str_AudioBasePath + name);
    }


    /// <summary>
    /// Stores the choice in Const.B_IsBgSound so that later FnPlayBg calls honour it.
    /// </summary>
    public void FnSetBgOnOff(bool On)
    {
        if (On)
        {
            AudioS_Bg.Play();
            Const.B_IsBgSound = true;
        }
        else
        {
            Const.B_IsBgSound = false;
            AudioS_Bg.Stop();
        }
    }

    public void FnPlayBg(string name)
    {
        AudioS_Bg.clip = FnLoadAudioClip(name);
        AudioS_Bg.loop = true;
        // The volume is reset to 0.1 on every track change, overriding any earlier FnSetBgVolume
        // value.
        AudioS_Bg.volume = 0.1f;

        // The clip is assigned even while music is off, so switching music on later through
        // FnSetBgOnOff plays this track.
        if (Const.B_IsBgSound)
        {
            AudioS_Bg.Play();
        }
        else
        {
            AudioS_Bg.Stop();
        }
    }


    /// <summary>
    /// 0~1
    /// </summary>
    /// <param name="value"></param>
    public void FnSetBgVolume(float value, bool doTween = false)
    {
        if (doTween)
        {
            // Fades over one second and returns at once, without waiting for the fade to finish.
            AudioS_Bg.DOFade(value, 1);
            return;
        }
        else
        {
            // Kills any running fade first; otherwise the fade would overwrite the directly set
            // value on the following frames.
            AudioS_Bg.DOKill();
            AudioS_Bg.volume = value;
            return;
        }
    }



    /// <summary>
    /// Changes only the flag and the volume of existing sources, so effects that are already
    /// playing keep running, muted at volume 0.
    /// </summary>
    public void FnSetEffectOnOff(bool On)
    {
        if (On)
        {
            Const.B_IsEffectSound = true;
            FnInitAllEffectVo();
        }
        else
        {
            Const.B_IsEffectSound = false;
            FnCloseAllEffectVo();
        }
    }

    /// <summary>
    /// 音效内通饿记录所有音效组件
    /// </summary>
    Dictionary<string, AudioSource> Dic_EffectClip = new Dictionary<string, AudioSource>();

    /// <summary>
    /// 判断一个音效是否在播放
    /// </summary>
    /// <param name="acName"></param>
    /// <returns></returns>
    public bool FnAudioClipIsPlay(string acName)
    {
        AudioSource tempAs = null;
        // Returns false for names never passed to FnPlayEffect.
        if (Dic_EffectClip.TryGetValue(acName, out tempAs))
        {
            return tempAs.isPlaying;
        }
        return false;
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="name"></param>
    public void FnPlayEffect(string name, bool loop = false)
    {
        AudioClip tempAc = null;
        tempAc = FnLoadAudioClip(name);
        AudioSource tempAudioS = null;
        // There is one source per name, so replaying a name restarts that source instead of
        // overlapping it, while different names can sound together.
        if (Dic_EffectClip.ContainsKey(name))
        {
            tempAudioS = Dic_EffectClip[name];
        }
        else
        {
            tempAudioS = obj_AudioEffect.AddComponent<AudioSource>();
            Dic_EffectClip.Add(name, tempAudioS);
        }
        tempAudioS.clip = tempAc;
        // When effects are off, the source is still created and given its clip, but playback does
        // not start.
        if (Const.B_IsEffectSound == false)
        {
            return;
        }
        tempAudioS.Play();
        if (loop)
            { tempAudioS.loop = true; }
        else
        { tempAudioS.loop = false; }
    }


    /// <summary>
    /// 停止所有音效
    /// </summary>
    public void FnStopAllEffect()
    {
        // Only stops playback; clips, volumes and dictionary entries remain.
        foreach (var VARIABLE in Dic_EffectClip)
        {
            VARIABLE.Value.Stop();
        }
    }

    /// <summary>
    /// 停止一个音效
    /// </summary>
    /// <param name="name"></param>
    public void FnStopEffect(string name)
    {
        if (Dic_EffectClip.ContainsKey(name))
        {
            Dic_EffectClip[name].Stop();
        }
    }

    /// <summary>
    /// 关闭所有的音量和播放水平
    /// </summary>
    public void FnCloseAllEffectVo()
    {
        foreach (var VARIABLE in Dic_EffectClip)
        {
            VARIABLE.Value.volume = 0;
        }
    }

    /// <summary>
    /// 开启所有音效默认音量
    /// </summary>
    public void FnInitAllEffectVo()
    {
        foreach (var VARIABLE in Dic_EffectClip)
        {
            // Sources that FnPlayEffect adds later are not touched by this call.
            VARIABLE.Value.volume = Const.Flt_EffectSoundDefaultVolume;
        }
    }

    /// <summary>
    /// 设置音效播放音量
    /// </summary>
    /// <param name="value"></param>
    public void FnSetEffectVolume(float value, bool tween = false)
    {
        // Applies to existing sources only; in tween mode each source fades over one second in
        // parallel.
        foreach (var VARIABLE in Dic_EffectClip)
        {
            if (tween)
            {
                VARIABLE.Value.DOFade(value, 1);
            }
            else
            {
                VARIABLE.Value.DOKill();
                VARIABLE.Value.volume = value;
            }
        }


    }
}
