/*
 * Runs every 150 ms during a game and handles the ball returned by GetMaxUpdateTime once its
 * UpdatedTime is at least 350 ms old. It destroys that ball's joined chain and feeds the quest
 * counters. It tracks combos of destructions less than ComboStepMs apart, plays sounds, and turns
 * random balls special as a reward. It adds score, and once scoring or an empty field starts the
 * end sequence, it ends the game EndMs later at an update where no ball is ready.
 */
namespace Assets.Game.Machines
{
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.Helpers;
using Assets.Game.Machines.Base;
using Assets.Game.Machines.DataContracts;
using Assets.Game.Queue;
using Assets.Game.Quests;
using Assets.Game.UI;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Tests;
using System;
using UnityEngine;
public class DestroyBallMachine: MachineBase
{
    /// <summary>
    /// A gap between destructions longer than this ends the current combo.
    /// </summary>
    public const int ComboStepMs = 2600;
    public const int EndMs = 1000; 
    public static DestroyBallMachine Instanse;

    private DateTime _prevCombo;
    private int _currentCombo;
    /// <summary>
    /// Flags marking that the bonus for combo above 3, above 5 and above 8 was already given in the
    /// current combo run.
    /// </summary>
    private bool _append1;
    private bool _append2;
    private bool _append3;
    private DateTime _endTime;
    /// <summary>
    /// Set by scoring or by CheckEndGame; the game ends on an update with no ready ball once more
    /// than EndMs has passed since _endTime.
    /// </summary>
    public bool _endGameBegin;

    public DestroyBallCounter Counter;

    public DestroyBallMachine() : base(150)
    {
        Instanse = this;
    }

    /// <summary>
    /// Draws random balls until one is in Game state, not kinematic, Simple and of TypeId at most
    /// 6. After 30 failed redraws it logs and gives up without changing any ball.
    /// </summary>
    public void AppendRandomBall(SpecState state)
    {
        int x = 0;
        var ball = BallCollection.GetRandomBall();
        while (ball == null || ball.State != BallState.Game || ball.IsKinematic || ball.SpecState != SpecState.Simple || ball.TypeId > 6)
        {
            ball = BallCollection.GetRandomBall();
            x++;
            if (x > 30)
            {
                Debug.Log("Аварийный выход RandomBalls");
                return;
            }
        }

        ball.SetSpecState(state);
    }

    public void AppendToDestroy(Ball ball)
    {
        // Unexpected balls are only logged; the ball is marked Dead in every case.
        if (!ball.IsSimpleBall() || ball.IsKinematic || ball.State == BallState.Dark)
        {
            Debug.Log("Error appended to destroy" + ball.TypeId + " " + ball.IsKinematic + " " + ball.State);   
        }
        ball.State = BallState.Dead;
    }

    public void OnStartGame()
    {
        this._endGameBegin = false;
        this.Counter = new DestroyBallCounter();
    }

    protected override void OnUpdate()
    {
        if (TestAutoLevelFrame.IsDisableEndGame)
        {
            return;
        }
        if (!BallContainer.Instanse.IsGameBegin)
        {
            return;
        }

        var sourceBall = BallCollection.GetMaxUpdateTime();
        // With no ball to process, a line may be added and a pending end sequence finished.
        if (sourceBall == null)
        {
            this.CheckAppendLine();
            if (this._endGameBegin)
            {
                if ((DateTime.Now - this._endTime).TotalMilliseconds > EndMs)
                {
                    BallContainer.Instanse.EndGame(false);
                }
                return;
            }
            return;
        }
        // A ball is left alone until 350 ms after its last update.
        if ((DateTime.Now - sourceBall.UpdatedTime).TotalMilliseconds < 350)
        {
            return;
        }
        if (sourceBall.State == BallState.Dark || !sourceBall.IsSimpleBall())
        {
            Debug.Log("Appended to delete dark");
        }

        SpecState specState;
        Vector2 deadPosition;
        int mineRemovedCount = 0;
        // Returns the chain length and outputs the chain's special kind, the death position and
        // the number of mines removed.
        var chainCount = sourceBall.Joints.SetAsDied(out specState, out deadPosition, out mineRemovedCount);

        if (mineRemovedCount > 0)
        {
            QuestPrefs.GetQuestsState().OnMineDestroyd(mineRemovedCount);
        }
        
        if (this.Counter == null)
        {
            this.Counter = new DestroyBallCounter();
        }
        this.Counter.OnBallsDestroyed(sourceBall.TypeId, chainCount);
        if (specState == SpecState.Simple)
        {
            QuestPrefs.GetQuestsState().OnMaxChainChanged(chainCount);
        }
        if (specState == SpecState.Bomb || specState == SpecState.SpecBomb)
        {
            CameraShake.CameraShaker.Shake(this._currentCombo);
        }

        var now = DateTime.Now;
        // Example: destructions at 0 s, 1 s and 2 s raise the combo to 2 (PlayCombo each time).
        // One at 5 s then reports combo 2 to quests and score, and resets to 0 and the bonus
        // flags.
        if ((now - this._prevCombo).TotalMilliseconds > ComboStepMs)
        {
            QuestPrefs.GetQuestsState().OnCombo(this._currentCombo);
            BallContainer.Instanse.PointBar.AppendScore(this._currentCombo);

            this._currentCombo = 0;
            this._append1 = false;
            this._append2 = false;
            this._append3 = false;
        }
        else
        {
            this._currentCombo++;
            ComboBehaviour.Instanse.PlayCombo(this._currentCombo);
        }

        this._prevCombo = now;

        switch (specState)
        {
            case SpecState.Simple: AudioHelper.PlaySound(SoundType.Boom); break;
            case SpecState.Bomb:
            case SpecState.SpecBomb:
                AudioHelper.PlaySound(SoundType.BombBoom); break;
            case SpecState.Electro:
            case SpecState.SpecElectro:
                AudioHelper.PlaySound(SoundType.ElectroBoom); break;
        }

        // Chain rewards for simple chains: 4 gives a bomb, 5 an electro, and above 5 an electro
        // only when ShowBoomButton returns false.
        if (specState == SpecState.Simple)
        {
            if (chainCount == 4)
            {
                this.AppendRandomBall(SpecState.Bomb);
            }
            else if (chainCount == 5)
            {
                this.AppendRandomBall(SpecState.Electro);
            }
            else if (chainCount > 5 && !GameFrame.Instanse.ShowBoomButton())
            {
                this.AppendRandomBall(SpecState.Electro);
            }
        }

        // Each combo bonus is given once per combo run and is re-armed by the reset above.
        if (this._currentCombo > 3 && !this._append1)
        {
            this.AppendRandomBall(SpecState.Bomb);
            this._append1 = true;
        }

        if (this._currentCombo > 5 && !this._append2)
        {
            this.AppendRandomBall(SpecState.Electro);
            this._append2 = true;
        }

        if (this._currentCombo > 8 && !this._append3)
        {
            if (!GameFrame.Instanse.ShowBoomButton())
            {
                this.AppendRandomBall(SpecState.Electro); 
            }
            this._append3 = true;
        }

        Modifier.Instanse.SetCombo(this._currentCombo);

        // Chain bonus is 0.5 per ball over 3, capped at 2; combo bonus is 0.5 per step over 2.
        // Example: chain 5, combo 4 gives 1 + 1 + 1 = 3, so the score is 15.
        float scoreModifier = 1f + Math.Min(2f, Math.Max(0, (chainCount-3)*0.5f)) + Math.Max(0f, (this._currentCombo - 2)*0.5f);
        if (specState == SpecState.SpecBomb || specState == SpecState.SpecElectro)
        {
            scoreModifier += 0.75f;
        }
        // Convert.ToInt32 rounds to nearest, halves to even; e.g. chain 3 of a SpecBomb gives 3 ×
        // 1.75 = 5.25, so 5.
        var score = Convert.ToInt32(chainCount * scoreModifier);
        // When AppendScore reports true, the end sequence starts once: all special balls are
        // queued for destruction and the timer is started.
        if (BallContainer.Instanse.PointBar.AppendScore(score))
        {
            if (!this._endGameBegin)
            {
                BallCollection.AppendAllSpecBallsToDestroy();
                this._endGameBegin = true;
                this._endTime = DateTime.Now;
            }
        }

        DigitContainer.Instanse.AppendDigit(deadPosition, score, sourceBall.ShadowColor);

        this.CheckEndGame();
    }

    /// <summary>
    /// Скан на удаление
    /// </summary>
    public void CheckEndGame(bool isForceEndGame = false)
    {
        // Does nothing unless IsPressVisible is true.
        if (!BallContainer.Instanse.IsPressVisible())
        {
            return;
        }
        var types = BallCollection.GetGameTypes();
        // An empty field or a forced end starts the end sequence; _endTime is kept if it had
        // already begun, so the countdown is not restarted.
        if (isForceEndGame || BallCollection.IsGameEmpty(types))
        {
            if (!this._endGameBegin)
            {
                this._endTime = DateTime.Now;
            }

            this._endGameBegin = true;
            return;
        }

        // Shadow types 0 to 6 that no longer exist on the field are removed from the upcoming
        // queue before it is refreshed.
        for (int i = 0; i < 7; i++)
        {
            if (!BallCollection.IsShadowTypeExistOnGame(types, i))
            {
                QueueBoard.Instanse.RemoveNextFromQueue(i);
            }
        }

        QueueBoard.Instanse.RefreshAfterDelete();
    }

    public void CheckAppendLine()
    {
        // A new line is added only when IsPressVisible is false and fewer than 30 balls remain.
        if (!BallContainer.Instanse.IsPressVisible() && BallCollection.Count < 30)
        {
            BallContainer.Instanse.AppendLine(false, null); 
        }
    }
}
}
