/*
 * Cycles through levels as a start-up check: the level stored under "TestBeginLevel" is started,
 * left to run for two seconds, ended, and the key is advanced by one before the next level begins.
 * Update keeps calling OnBegin until a ball container exists, then calls OnEnd whenever the
 * deadline passes.
 */
using System;
using Assets.Game.UI.Tests;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Game.UI.Tests.Enums;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.UI.Tests
{
  public class TestBeginLevel : MonoBehaviour
  {
    void Start()
    {
      TestAutoLevelFrame.IsTest = true;
    }
    void Update()
    {
      if (!_isStarted)
      {
        OnBegin();
      }
      else if (DateTime.Now > _waitToTime)
      {
        OnEnd();
      }
    }
    private DateTime _waitToTime;
    private bool _isStarted;

    private void OnEnd()
    {
      BallContainer.Instanse.EndGame(false);
      FrameCanvasSystem.Instanse.CloseAll();
      // The index is saved before OnBegin reads it back, so the next level is the one that loads.
      ObscuredPrefs.SetInt("TestBeginLevel", GamePrefs.SelectedLevel + 1);
      ObscuredPrefs.Save();
      OnBegin();
    }

    private void OnBegin()
    {
      if (BallContainer.Instanse == null)
        return;

      GamePrefs.SelectedLevel = ObscuredPrefs.GetInt("TestBeginLevel", 0);
      gameObject.transform.FindChild("TestLevelIndexText").GetComponent<TextMeshProUGUI>().text = "LEVEL:" + GamePrefs.SelectedLevel;
      BallContainer.Instanse.BeginGame(false);
      _waitToTime = DateTime.Now.AddSeconds(2);
      _isStarted = true;
    }

  }
}
