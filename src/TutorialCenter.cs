using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the tutorials (bin_tutorials steps ID/Step). StartTutorial starts one that is not completed;
/// each step is shown by TutorialPlayer at the TutorialEvent of that step found in the scene, or as
/// a portrait hint when the scene has none. CostTutorial (the hint was clicked) passes a BtnClick on
/// to the button under the box and moves to the next step; after the last step the tutorial is saved
/// as completed and OnTutorialSetDone fires. The instance is created on first access.
/// </summary>
public class TutorialCenter
{
    public delegate void TutorialStepDelegate();
    public TutorialStepDelegate OnTutorialSetDone;

    private static TutorialCenter _instance;
    public static TutorialCenter instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialCenter();
            }
            return _instance;
        }
    }

    private List<TutorialEvent> events = new List<TutorialEvent>();
    private PlayTutorial tutorialPlayer;
    private TutorialEvent defaultEvent;

    /// <summary>
    /// The hint layer, built from UI/UI_Prefab_Panel_Tutorial and kept across scenes.
    /// </summary>
    public PlayTutorial TutorialPlayer
    {
        get
        {
            if (tutorialPlayer == null)
            {
                GameObject prefab = Resources.Load("UI/UI_Prefab_Panel_Tutorial") as GameObject;
                GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
                go.name = "PanelTutorial";
                Object.DontDestroyOnLoad(go);
                tutorialPlayer = go.GetComponent<PlayTutorial>();
                if (tutorialPlayer == null)
                {
                    tutorialPlayer = go.AddComponent<PlayTutorial>();
                }
                defaultEvent = go.AddComponent<TutorialEvent>();
                defaultEvent.tutorialType = TutorialTypes.PortraitClick;
            }
            return tutorialPlayer;
        }
    }

    /// <summary>
    /// Mercs unlock once the running tutorial has reached DataCenter.mercTutorialStep, or when no
    /// tutorial is running.
    /// </summary>
    public bool IsMercTutorialStarted()
    {
        PlayerArchive pa = DataCenter.instance.PlayerArchive;
        if (!DataCenter.tutorialEnable || !pa.IsTutorialHandling)
        {
            return true;
        }
        return pa.CurrentTutorialKey.Step >= DataCenter.mercTutorialStep;
    }

    public void StartTutorial(string tutorialID, int step)
    {
        PlayerArchive pa = DataCenter.instance.PlayerArchive;
        TutorialDataArchive archive = null;
        if (!DataCenter.tutorialEnable || !pa.TutorialDatas.TryGetValue(tutorialID, out archive) || archive.IsCompleted)
        {
            return;
        }
        TutorialKey key = new TutorialKey();
        key.ID = tutorialID;
        key.Step = step;
        pa.CurrentTutorialKey = key;
        if (!DataCenter.instance.HasTutorialNext())
        {
            Debug.LogWarning("新手引导没有数据！" + key.ToString());
            pa.CurrentTutorialKey = new TutorialKey();
            return;
        }
        Debug.Log("开始新手引导 " + key.ToString());
        pa.IsTutorialHandling = true;
        ShowStep();
    }

    /// <summary>
    /// The current step is done: go on to the next one, or finish the tutorial.
    /// </summary>
    public void CostTutorial()
    {
        PlayerArchive pa = DataCenter.instance.PlayerArchive;
        if (!pa.IsTutorialHandling)
        {
            return;
        }
        TutorialKey key = pa.CurrentTutorialKey;
        TutorialDataArchive archive = pa.GetTutorialArchive(key.ID);
        TutorialEvent done = archive.TutorialEvent;
        archive.TutorialEvent = null;

        TutorialKey next = new TutorialKey();
        next.ID = key.ID;
        next.Step = key.Step + 1;
        pa.CurrentTutorialKey = next;

        if (done != null && done != defaultEvent && done.tutorialType == TutorialTypes.BtnClick && done.clickPoint != null)
        {
            GameObject target = done.clickPoint.gameObject;
            UIEventListener listener = UIEventListener.Get(target);
            if (listener.onClick != null)
            {
                listener.onClick(target);
            }
        }

        if (!pa.IsTutorialHandling || !next.IsEqual(pa.CurrentTutorialKey))
        {
            return;
        }
        if (DataCenter.instance.HasTutorialNext())
        {
            ShowStep();
        }
        else
        {
            FinishTutorial(archive);
        }
    }

    public void AddEvent(TutorialEvent tutorialEvent)
    {
        if (!events.Contains(tutorialEvent))
        {
            events.Add(tutorialEvent);
        }
        PlayerArchive pa = DataCenter.instance.PlayerArchive;
        if (pa != null && pa.IsTutorialHandling && tutorialEvent.IsStep(pa.CurrentTutorialKey))
        {
            ShowStep();
        }
    }

    public void RemoveEvent(TutorialEvent tutorialEvent)
    {
        events.Remove(tutorialEvent);
        PlayerArchive pa = DataCenter.instance.PlayerArchive;
        if (pa == null || !pa.IsTutorialHandling || defaultEvent == null)
        {
            return;
        }
        TutorialDataArchive archive = null;
        if (pa.TutorialDatas.TryGetValue(pa.CurrentTutorialKey.ID, out archive) && archive.TutorialEvent == tutorialEvent)
        {
            archive.TutorialEvent = defaultEvent;
        }
    }

    private void ShowStep()
    {
        PlayTutorial player = TutorialPlayer;
        PlayerArchive pa = DataCenter.instance.PlayerArchive;
        TutorialEvent stepEvent = defaultEvent;
        events.RemoveAll(e => e == null);
        for (int i = 0; i < events.Count; i++)
        {
            if (events[i].IsStep(pa.CurrentTutorialKey) && events[i].gameObject.activeInHierarchy)
            {
                stepEvent = events[i];
                break;
            }
        }
        pa.GetTutorialArchive(pa.CurrentTutorialKey.ID).TutorialEvent = stepEvent;
        player.ShowTutorial();
    }

    private void FinishTutorial(TutorialDataArchive archive)
    {
        PlayerArchive pa = DataCenter.instance.PlayerArchive;
        Debug.Log("新手引导完成 " + archive.ID);
        archive.IsCompleted = true;
        pa.IsTutorialHandling = false;
        pa.CurrentTutorialKey = new TutorialKey();
        TutorialPlayer.HideTutorial();
        DataCenter.instance.SaveArchive();
        if (OnTutorialSetDone != null)
        {
            OnTutorialSetDone();
        }
    }
}
