/*
 * Plays levels automatically one after another and records each result in ObscuredPrefs. Update
 * advances a state machine once per frame. Begin loads the level stored under "TestLevel", and
 * WaitBegin lets the board settle. LaserBeamCheck sweeps the launcher ray and collects hit
 * candidates in _ballAngles, then Force fires the selected ball as a bomb at the chosen angle
 * before waiting again. When the ball container reports the game has stopped, EndGame stores the
 * outcome, advances the level index and starts the next level.
 */
using System;
using Assets.Game.UI.Tests;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Game.UI.Tests.Enums;
using Assets.Game.UI.Tests.Contracts;
using Assets.Game.Contracts;
using Assets.Game.Enviroments;
using Assets.Game.Enums;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

namespace Assets.Game.UI.Tests
{
  public class TestAutoLevelFrame : MonoBehaviour
  {
    /// <summary>
    /// While true, Update does nothing; OnShowResult toggles it.
    /// </summary>
    bool _isPaused;
    void Start()
    {
      IsTest = true;
      Launcher.IsCalcMinCollider = true;
      GamePrefs.SelectedLevel = ObscuredPrefs.GetInt("TestLevel", 0);
      SetState(AutoState.Begin);
    }
    void Update()
    {
      if (_isPaused)
        return;

      switch (_state)
      {
        case AutoState.Begin: OnBegin(); break;
        case AutoState.LaserBeamCheck: OnLaserBeamCheck(); break;
        case AutoState.Wait:
        case AutoState.WaitBegin: OnWait(); break;
        case AutoState.Force: OnForce(); break;
        case AutoState.EndGame: OnGameEnd(); break;
      }

      // This check runs after the state handler, so a shot that ends the game switches to EndGame
      // in the same frame. The state comparison keeps EndGame from being set again while it is
      // already active.
      if (BallContainer.Instanse != null && !BallContainer.Instanse.IsGameBegin && _state != AutoState.EndGame)
        SetState(AutoState.EndGame);
    }

    private int _currentAngle;
    private DateTime _time;
    private BallAnglesCollection _ballAngles = new BallAnglesCollection();
    private AutoState _state;
    private DateTime _waitBegin;

    public static bool IsTest = false;
    public static bool IsDisableEndGame = false;
    public LaserBeam Launcher;
    private const int RayAngleChangeMs = 2;
    private const int MinAngle = 15;
    private const int MaxAngle = 165;

    public void OnShowResult()
    {
      // Pausing sets IsGameBegin false and unpausing restores it. The listing scans keys 0 to
      // 19999, the same cap OnGameEnd uses, and prints the index, a tab and the win flag for each
      // level that has a stored result.
      _isPaused = !_isPaused;
      BallContainer.Instanse.IsGameBegin = !_isPaused;
      QueueBoard.Instanse.SkipClick = true;
      InputField text = gameObject.transform.FindChild("InputField").GetComponent<InputField>();
      text.gameObject.SetActive(_isPaused);
      if (_isPaused)
      {
        string textStr = string.Empty;
        for (int i = 0; i < 20000; i++)
        {
          string key = "TestLevel_Win_" + i;
          if (ObscuredPrefs.HasKey(key))
          {
            bool isWin = ObscuredPrefs.GetBool(key);
            textStr += i + "\t" + isWin + "\r\n";
          }
        }
        text.text = textStr;
      }
    }

    private void SetState(AutoState state)
    {
      _state = state;
      switch (state)
      {
        case AutoState.LaserBeamCheck:
          _currentAngle = MinAngle;
          break;
        case AutoState.WaitBegin:
        case AutoState.Wait:
          _waitBegin = System.DateTime.Now;
          break;

      }
    }

    private void OnGameEnd()
    {
      int levelIndex = ObscuredPrefs.GetInt("TestLevel", 0);
      // Past the cap the handler returns without changing state, so EndGame repeats every frame
      // and the run stops here.
      if (levelIndex >= 20000)
        return;

      FrameCanvasSystem.Instanse.CloseAll();
      if (BallContainer.Instanse.PointBar.StarCount>0)
        ObscuredPrefs.SetBool("TestLevel_Win_" + levelIndex, true);
      else
        ObscuredPrefs.SetBool("TestLevel_Win_" + levelIndex, false);

      ObscuredPrefs.SetString("TestLevel_"+levelIndex, BallContainer.Instanse.MaxLineCount + " " + BallContainer.Instanse.LineIndex);
      ObscuredPrefs.SetInt("TestLevel", levelIndex + 1);
      ObscuredPrefs.Save();
      OnBegin();
    }

    private void OnForce()
    {
      int id = QueueBoard.Instanse.SelectedBall.TypeId;
      float angle = _ballAngles.GetForceAngle(id);
      // -1 means no angle is available for this ball type, so the sweep runs again.
      if (angle == -1)
      {
        SetState(AutoState.LaserBeamCheck);
        return;
      }

      var ang = Quaternion.AngleAxis(angle, Vector3.forward);
      // Rotating the x axis about z gives the aim direction in the screen plane; for example, 90
      // degrees points straight up. The target lies 10 units from the launcher and is converted to
      // screen coordinates for ForceBall.
      Vector3 targetPosition = Launcher.GetWorldPosition() + ang * Vector3.right * 10;
      QueueBoard.Instanse.SelectedBall.SetSpecState(SpecState.Bomb);
      QueueBoard.Instanse.SelectedBall.IsForseSpecBall = true;
      QueueBoard.Instanse.ForceBall(Camera.main.WorldToScreenPoint(targetPosition));
      
      _ballAngles.Clear();
      SetState(AutoState.WaitBegin);
    }

    private void OnBegin()
    {
      if (BallContainer.Instanse == null)
        return;

      GamePrefs.SelectedLevel = ObscuredPrefs.GetInt("TestLevel", 0);
      gameObject.transform.FindChild("TestLevelIndexText").GetComponent<TextMeshProUGUI>().text = "LEVEL:" + GamePrefs.SelectedLevel;
      BallContainer.Instanse.BeginGame(false);
      SetState(AutoState.WaitBegin);
    }
    private void OnWait()
    {
      // The board counts as settled only when 400 ms have passed since the wait began, the camera
      // is still, and every ball not in the queue moves at speed 15 or less. Otherwise the check
      // repeats next frame.
      if ((System.DateTime.Now - _waitBegin).TotalMilliseconds < 400)
        return;

      if (BallContainer.Instanse.IsCameraPositionChange())
        return;

      for (int i = 0; i < BallCollection.Balls.Length; i++)
      {
        Ball ball = BallCollection.Balls[i];
        if (ball == null || ball.State == BallState.Queue)
          continue;

        if (Vector2.Distance(Vector2.zero, ball.GetRbVelocity()) > 15)
          return;
      }

      if (_state == AutoState.Wait)
        SetState(AutoState.Force);
      else
        SetState(AutoState.LaserBeamCheck);

    }
    private void OnLaserBeamCheck()
    {


      // One angle is tested per frame, stepping by 3 from 15 through 165, which takes 51 frames;
      // at 168 the sweep ends.
      if (_currentAngle > MaxAngle)
      {
        Launcher.RayEnd();
        SetState(AutoState.Force);
        return;
      }

      var ang = Quaternion.AngleAxis(_currentAngle, Vector3.forward);
      Vector3 targetPosition = Launcher.GetWorldPosition() + ang * Vector3.right * 10;
      Launcher.RayUpdate(Camera.main.WorldToScreenPoint(targetPosition));
      if (Launcher.MinColliderBall != null)
      {
        _ballAngles.CheckAngle(Launcher.MinColliderBall, Launcher.Distanse, _currentAngle);
      }

      _currentAngle += 3;
      _time = DateTime.Now;
    }
  }
}
