/*
 * Works as a level editor: it loads stored levels into the ball container with play halted, lets
 * the mouse add or remove balls, and writes the current board back as rows of seven cells. Left
 * and middle clicks place glass and game balls at the pointer, and a right click removes the
 * nearest ball under it. UI handlers set _skipMouseUp so the click that pressed a button does not
 * also place a ball. After each load or save, RefreshExistsLevel flags a level that duplicates
 * another stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
  public class TestLevelFrame : MonoBehaviour
  {
    bool _isTestStarted;
    bool _skipMouseUp;
    LevelContract _level;
    void Update()
    {
      // Level 0 is loaded on the first frame in which the ball container exists.
      if (!_isTestStarted && BallContainer.Instanse != null)
      {
        GamePrefs.SelectedLevel = 0;
        ChangeLevelIndex(0);
        _isTestStarted = true;
      }

      if (Input.GetMouseButtonUp(1))
      {


        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(0, 0, -100);
        RaycastHit2D[] hits = Physics2D.RaycastAll(mousePosition, Vector2.zero, 1000);
        if (hits.Length > 0)
        {
          List<Ball> balls = new List<Ball>();
          foreach (RaycastHit2D raycastHit in hits)
          {
            int index;
            // Only colliders whose name parses as an integer count, and that integer indexes
            // BallCollection.Balls; of these, the ball closest to the pointer is removed.
            if (int.TryParse(raycastHit.collider.name, out index))
            {
              Ball ball = BallCollection.Balls[index];
              if (ball != null)
                balls.Add(ball);
            }
          }

          if (balls.Count > 0)
          {
            Ball min = balls[0];
            for (int i = 1; i < balls.Count; i++)
            {
              if (Vector2.Distance(balls[i].GetWorldPosition(), mousePosition) < Vector2.Distance(min.GetWorldPosition(), mousePosition))
                min = balls[i];
            }

            min.Joints.RenderAsDead(SpecState.Simple,true);
          }
        }
      }
      if (Input.GetMouseButtonUp(2))
      {
        if (!_skipMouseUp)
        {
          Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(0, 0, -100);
          BallContainer.Instanse.CreateBallInContainer(p, BallState.Game, SpecState.Simple, null, 0);
        }
        _skipMouseUp = false;
      }
      if (Input.GetMouseButtonUp(0))
      {
        if (!_skipMouseUp)
        {
          Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(0, 0, -100);
          BallContainer.Instanse.CreateBallInContainer(p, BallState.Glass, SpecState.Simple, null, 0);
        }
        _skipMouseUp = false;
      }
    }

    public void Clear()
    {
      _level.Rows = new List<byte[]>();
      _level.Rows.Add(new byte[]
      {
        1, 1, 1, 1, 1, 1, 1
      });
      _level.Rows.Add(new byte[]
      {
        1, 1, 1, 1, 1, 1, 0
      });
      _level.Rows.Add(new byte[]
      {
        1, 1, 1, 1, 1, 1, 1
      });

      BallCollection.RenderAllAsDead();
      BallContainer.Instanse.BeginGame(false);
      // BeginGame rebuilds the board, and clearing IsGameBegin right after shows the layout
      // without starting play.
      BallContainer.Instanse.IsGameBegin = false;
      RefreshExistsLevel();
      _skipMouseUp = true;
    }

    private void AddNewEmptyLevel()
    {
      _level = new LevelContract();
      _level.Rows = new List<byte[]>();
      _level.Rows.Add(new byte[]
      {
        1,1,1,1,1,1,1
      });
      GamePrefs.SelectedLevel = GamePrefs.AppendLevel(_level);
      RefreshExistsLevel();

    }
    private void ChangeLevelIndex(int pos)
    {
      int index = GamePrefs.SelectedLevel + pos;
      // Out-of-range moves are ignored; for example, at level 0 OnLeftLevel leaves the selection
      // unchanged.
      if (index < 0 || index >= GamePrefs.SchemaCount)
        return;

      GamePrefs.SelectedLevel = index;
      _level = GamePrefs.GetLevel(index);
      BallCollection.RenderAllAsDead();
      BallContainer.Instanse.BeginGame(false);
      BallContainer.Instanse.IsGameBegin = false;
      RefreshExistsLevel();
    }

    public void OnAdd()
    {
      AddNewEmptyLevel();
      _skipMouseUp = true;
      BallCollection.RenderAllAsDead();
      BallContainer.Instanse.BeginGame(false);
      BallContainer.Instanse.IsGameBegin = false;
    }
    
    public void OnLeftLevel()
    {
      ChangeLevelIndex(-1);
      _skipMouseUp = true;
    }
    public void OnRightLevel()
    {
      ChangeLevelIndex(1);
      _skipMouseUp = true;
    }

    void RefreshExistsLevel()
    {
      // The title is updated only when no other stored level equals the selected one. A duplicate
      // shows the LevelExists marker and returns early, leaving the previous title in place.
      gameObject.transform.FindChild("LevelExists").gameObject.SetActive(false);
      int selectedLevel = GamePrefs.SelectedLevel;
      LevelContract level = GamePrefs.GetLevel(selectedLevel);
      for (int i = 0; i < GamePrefs.SchemaCount; i++)
      {
        if (i == selectedLevel) continue;

        LevelContract l = GamePrefs.GetLevel(i);
        if (l.IsEqual(level))
        {

          gameObject.transform.FindChild("LevelExists").gameObject.SetActive(true);
          return;
        }
      }

      gameObject.transform.FindChild("TestTextLevel").GetComponent<TextMeshProUGUI>().text = "LEVEL:" + selectedLevel;
    }
    public void OnSaveButton()
    {
      if (_level == null)
      {
        _level = GamePrefs.GetLevel(GamePrefs.SelectedLevel);
      }

      _skipMouseUp = true;
      int bsize = BallContainer.Instanse.BallSize;
      int bhalfsize = bsize / 2;
      List<Vector3> numbers = new List<Vector3>();
      for (int i = 0; i < BallCollection.Balls.Length; i++)
      {
        Ball ball = BallCollection.Balls[i];
        if (ball == null || ball.State == BallState.Queue)
          continue;
        // Maps a world position to a grid cell. With BallSize 10 the x offset is 35: a ball at x=0
        // gives 3.5-0.4-0.25=2.85, column 3; at x=-30 it gives 0.5-0.4-0.25=-0.15, column 0; at
        // x=30 it gives 5.85, column 6. The row key doubles y, so rows sit half a ball apart.
        // Glass balls store 2 and all others store 1.
        var pos = (ball.GetWorldPosition() + new Vector3(bhalfsize * 7, 0)) / bsize + new Vector3(-0.4f, 0.1f);
        numbers.Add(new Vector3((int)Math.Round(pos.x - 0.25f), (int)Math.Round(pos.y * 2 - 0.5f), ball.State == BallState.Glass ? 2 : 1));
      }


      List<byte[]> rows = new List<byte[]>();

      // Rows are ordered by ascending key, so the lowest balls come first. Heights with no ball
      // produce no row, empty cells stay 0, and when two balls share a cell the last one's value
      // is kept.
      List<IGrouping<float, Vector3>> listRows = numbers.GroupBy(p => p.y).OrderBy(p => p.Key).ToList();
      Debug.Log(listRows.Count);
      foreach (IGrouping<float, Vector3> rowCells in listRows)
      {
        byte[] row = new byte[7];
        foreach (Vector3 cell in rowCells)
        {
          // A ball beyond the side columns goes into the nearest of the seven.
          row[(int)Mathf.Clamp(cell.x, 0, 6)] = (byte)cell.z;
        }
        rows.Add(row);
      }


      _level.Rows = rows;
      GamePrefs.SaveLevels();
      RefreshExistsLevel();
      Debug.Log(GamePrefs.SchemaCount);
    }
  }
}
