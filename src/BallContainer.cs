/*
 * Builds and runs a level of stacked ball rows. Start scales BallSize, sets Instanse and creates
 * two machines that Update ticks every frame. BeginGame or Deserialize must then set up the type
 * generators, the row budget MaxLineCount and the glass and dark templates before rows are added.
 * AppendLine adds one row per call, alternating seven- and six-wide rows, and passes the previous
 * row to the next call through _prevLine and _prevTypes, while Update moves the camera after the
 * newest row. Serialize and Deserialize carry this state through SaveGameInfo, and EndGame settles
 * the hearts and the win and loss counters.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.Helpers;
using Assets.Game.Machines;
using Assets.Game.Machines.Base;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.Game.UI;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Tests;
using UnityEngine;

// ReSharper disable RedundantNameQualifier

public class BallContainer : MonoBehaviour
{
    /// <summary>
    /// Set in Start; if several containers start, the last one to do so is the one referenced.
    /// </summary>
    public static BallContainer Instanse;

    /// <summary>
    /// Rows that may be appended before new rows turn dark and IsPressVisible turns true; BeginGame
    /// sets it from a seeded random count plus the level's rows, extra difficulty rows and template
    /// rows.
    /// </summary>
    public int MaxLineCount;
    /// <summary>
    /// Number of rows appended so far; IncrementYPosition raises it before each row is built, so
    /// during AppendLine it counts the current row from 1.
    /// </summary>
    public int LineIndex;

    public GameObject BallPrefub;

    public float StartY;
    /// <summary>
    /// Ball diameter in world units, scaled in Start; it sets the horizontal spacing and, through
    /// IncrementYPosition, the row spacing.
    /// </summary>
    public int BallSize;
    public float CameraSpeed;

    public ExplosionContainer Explosions;

    public Transform _tr;
    public Transform CameraTr;

    public Assets.Game.UI.Controls.PointBar PointBar;
    public Canvas Canv;

    public Sprite[] BallSprites;
    public Sprite BombSpriteOn;
    public Sprite BombSpriteOff;

    public Sprite ElectoSpriteOn;
    public Sprite ElectoSpriteOff;

    /// <summary>
    /// Indexed by the created ball's TypeId in CreateBall, so it needs an entry for every type in
    /// use; 7 and 9 are the ids CreateBall requests for dark and glass balls.
    /// </summary>
    public Color[] Colors = new[]
    {
        Color.green,
        new Color(0.2705882f, 0.2705882f, 1.0f), 
        new Color(1f,0.5490196f,0.0f),
        Color.red,
        Color.magenta,
        Color.yellow,
        Color.white, 
        Color.black, 
        Color.gray,
        new Color(0.6235294f,0.4745098f,0.9333334f),
        Color.gray
    };

    public Color[] ShadowColors = new[]
    {
        Color.green,
        new Color(0.2705882f, 0.2705882f, 1.0f),
        new Color(1f, 0.5490196f, 0.0f),
        Color.red,
        Color.magenta,
        Color.yellow,
        Color.white,
        Color.black,
        Color.gray,
        new Color(0.6235294f, 0.4745098f, 0.9333334f),
        Color.gray
    };

    public static Color[] InnerColor = new[]
    {
        new Color(0.09803922f, 0.1333333f, 0f),
        new Color(0.03529412f, 0f, 0.30980393f),
        new Color(0.1764706f, 0.07843137f, 0f),
        new Color(0.24313726f, 0f, 0f),
        new Color(0.1843137f, 0.003921569f, 0.1764706f),
        new Color(0.1254902f, 0.1176471f, 0.03137255f),
        new Color(0.1254902f, 0.1254902f, 0.1254902f),
        Color.black
    };

    /// <summary>
    /// Y of the newest row; -1 until the first AppendLine, and compared against the camera to
    /// decide whether the camera must follow.
    /// </summary>
    private float _currentYPosition = -1;
    /// <summary>
    /// Balls of the last appended row by column, null where a cell is empty; eight slots hold both
    /// seven- and six-wide rows.
    /// </summary>
    private Ball[] _prevLine = new Ball[8];
    /// <summary>
    /// Type id per column of the previous row, with 7 marking an empty cell; fed to the type
    /// generator while the level's opening rows are built.
    /// </summary>
    private int[] _prevTypes = new int[8];
    
    /// <summary>
    /// Scratch row reused for template rows: 1 is a normal cell, 2 glass and 3 dark, matching what
    /// AppendLine reads from a level row.
    /// </summary>
    private byte[] _lineRow = new byte[7];

    private bool _isGameBegin;

    /// <summary>
    /// BeginGame puts the queue generator at index 0 and the game generator at index 1; CreateBall
    /// picks one by casting the ball state to a byte.
    /// </summary>
    private RandomBalls[] _randoms;

    private List<MachineBase> _machines = new List<MachineBase>();
    private SpecBallMachine _specBallTickMachine;

    private DestroyBallMachine _destroyBallMachine;

    /// <summary>
    /// True when the level's own row count is odd; AppendLine compares it with row parity to place
    /// templates.
    /// </summary>
    private bool _isSevenLevel;
    /// <summary>
    /// Whether the next row is seven wide; AppendLine flips it after every row.
    /// </summary>
    private bool _isSeven;
    private int _maxBlackBallsCount;

    /// <summary>
    /// Glass and dark templates spread across the level by AppendLine, in the order
    /// CalcAdditionalTemplates chose.
    /// </summary>
    private List<TemplateInfo> _glassTemplates = new List<TemplateInfo>(); 

    /// <summary>
    /// Reads false while BallCollection is frozen even if the game has begun; setting it only
    /// stores the flag.
    /// </summary>
    public bool IsGameBegin
    {
        get
        {
            return _isGameBegin && !BallCollection.IsFreeze;
        }
        set
        {
            _isGameBegin = value;
        }
    }

	private void Start ()
	{
        Instanse = this;

        // Rounds half to even, so a scaled size of 62.5 becomes 62.
        BallSize = Convert.ToInt32(Math.Round(BallSize * GlobalTool.GetScale(), MidpointRounding.ToEven));
        GamePrefs.Init();
        _tr = gameObject.transform;

        _machines.Clear();
        _specBallTickMachine = new SpecBallMachine();
        _destroyBallMachine = new DestroyBallMachine();

        // Update ticks machines in list order, so the special-ball machine runs before the destroy
        // machine each frame.
        _machines.Add(_specBallTickMachine);
        _machines.Add(_destroyBallMachine);

        IsGameBegin = false;
    }

	/// <summary>
	/// Restores a saved game; BallCollection is rebuilt first because the saved previous line is
	/// stored as ball ids that are looked up in BallCollection.Balls.
	/// </summary>
	public void Deserialize(SaveGameInfo info)
    {
        CameraTr.position = info.CameraPosition;

        BallCollection.Deserialize(info, _tr, BallSize);

        _currentYPosition = info.CurrentYPosition;
        _isSeven = info.IsSeven;
        _maxBlackBallsCount = info.MaxBlackBallsCount;

        MaxLineCount = info.MaxLineCount;
        LineIndex = info.LineIndex;

        GamePrefs.SelectedLevel = info.LevelIndex;

        for (int i = 0; i < _prevTypes.Length; i++)
        {
            _prevTypes[i] = info.PrevTypes[i];
        }

        for (int i = 0; i < _prevLine.Length; i++)
        {
            if (info.PrevLine[i] != -1)
            {
                _prevLine[i] = BallCollection.Balls[info.PrevLine[i]];
            }
            else
            {
                _prevLine[i] = null;
            }
        }

        // Sized for two generators as in BeginGame; each saved generator is restored into the slot
        // matching its list position.
        _randoms = new RandomBalls[2];
        for (int i = 0; i < info.Randoms.Count; i++)
        {
            _randoms[i] = RandomBalls.Deserialize(info.Randoms[i]);
        }

        PointBar.Deserialize(info);

        QueueBoard.Instanse.Deserialize(info);

        FrameCanvasSystem.Instanse.ShowGameForm();

        var level = GamePrefs.GetLevel(info.LevelIndex);

        // Not saved; recomputed from the level's row count as BeginGame does.
        _isSevenLevel = level.Rows.Count % 2 == 1;

        IsGameBegin = true;

        // Runs after the black-ball count is restored, which AppendDarkTemplate needs; the
        // template order comes from a Random seeded by the level index, so it matches the order
        // chosen when the level began.
        CalcAdditionalTemplates(level, info.LevelIndex);

        AdHelper.ShowInterstetial();
    }

	public SaveGameInfo Serialize()
    {
        var result = new SaveGameInfo
            {
                CurrentYPosition = _currentYPosition,
                PrevTypes = new List<int>(_prevTypes),
                IsSeven = _isSeven,
                MaxBlackBallsCount = _maxBlackBallsCount,
                MaxLineCount = MaxLineCount,
                LineIndex = LineIndex,
                CameraPosition = CameraTr.position,
                LevelIndex = GamePrefs.SelectedLevel
            };

        result.PrevLine = new List<int>();
        for (int i = 0; i < _prevLine.Length; i++)
        {
            // Empty cells are saved as -1, which Deserialize turns back into null.
            result.PrevLine.Add(_prevLine[i] == null ? -1 : _prevLine[i].Id);
        }

        result.Randoms = new List<RandomInfo>();
        for (int i = 0; i < _randoms.Length; i++)
        {
            result.Randoms.Add(_randoms[i].Serialize());
        }

        BallCollection.SerializeTo(result);

        PointBar.SerializeTo(result);

        QueueBoard.Instanse.SerializeTo(result);

        // Saving also pushes the destroy counter into the quest, as OnGameEnd does.
        if (_destroyBallMachine != null && _destroyBallMachine.Counter != null)
        {
            _destroyBallMachine.Counter.ApplyToQuest();
        }

        return result;
    }

	/// <summary>
	/// Returns at once when FrameCanvasSystem.CheckHeartsLoss returns true; otherwise resets the
	/// row state, picks the row budget and score target, pre-spawns the level rows and starts the
	/// queue.
	/// </summary>
	public void BeginGame(bool isFromLevels = false)
	{
        if (FrameCanvasSystem.Instanse.CheckHeartsLoss())
        {
            return;
        }

        IsGameBegin = true;

        if (_destroyBallMachine != null)
        {
            _destroyBallMachine.OnStartGame();
        }

        // Gravity points along +y with strength 26; FixedUpdate later tilts it sideways while a
        // ball is ready.
        Physics2D.gravity = new Vector2(0, 26);

        for (int i = 0; i < _prevLine.Length; i++)
        {
            _prevLine[i] = null;
            // 7 marks an empty cell, so the first row is generated as if every column of a
            // previous row were empty.
            _prevTypes[i] = 7;
        }
        
        FrameCanvasSystem.Instanse.ShowGameForm();

        var levelIndex = GamePrefs.SelectedLevel;

        // Both generators are seeded with the level index, except that level 3 uses 403.
        var rndSeed = levelIndex;

        if(levelIndex == 3)
            rndSeed += 400;

        _randoms = new RandomBalls[2];

        _randoms[1] = new RandomBalls(rndSeed, BallState.Game, GamePrefs.GetCurrentTypesCount(GamePrefs.SelectedLevel), null);
        // The queue generator is given its own game-state generator with the same seed, separate
        // from the one in slot 1.
        _randoms[0] = new RandomBalls(rndSeed, BallState.Queue, GamePrefs.GetCurrentTypesCount(GamePrefs.SelectedLevel), new RandomBalls(rndSeed, BallState.Game, GamePrefs.GetCurrentTypesCount(GamePrefs.SelectedLevel), null));

        _currentYPosition = -1;
        LineIndex = 0;

        var level = GamePrefs.GetLevel(levelIndex);

        var diffIndex = 0;
        var diff = GamePrefs.GetLevels()[levelIndex];

        // Difficulty 1 or 2 adds 3 to 7 extra rows, since Random.Range excludes its integer
        // maximum.
        if (diff > 0 && diff < 3)
        {
            diffIndex = UnityEngine.Random.Range(3, 8);
        }

        // Seeded Next(7, 12) gives 7 to 11; for a level with 4 rows, a draw of 9 and no extra
        // rows, MaxLineCount is 13 before template rows are added.
        MaxLineCount = new System.Random(levelIndex).Next(7, 12) + level.Rows.Count + diffIndex;

        // Both counts cover only rows beyond the level's own; the second also leaves out the extra
        // difficulty rows and feeds the score target.
        var newBallCount = CalcBallCount(level.BallCount, MaxLineCount - level.Rows.Count);
        var ballCountWithoutWall = CalcBallCount(level.BallCount, (MaxLineCount - level.Rows.Count) - diffIndex);

        _maxBlackBallsCount = GamePrefs.GetCurrentBlackBallCount(GamePrefs.SelectedLevel);
        CalcAdditionalTemplates(level, levelIndex);

        if (_glassTemplates.Count > 0)
        {
            var appendingLines = 0;

            for (int i = 0; i < _glassTemplates.Count; i++)
            {
                appendingLines += _glassTemplates[i].RowCount;
            }

            MaxLineCount += appendingLines;
        }

        _isSevenLevel = level.Rows.Count % 2 == 1;
        _isSeven = _isSevenLevel;

        // Opening rows are built with isBegin, which passes _prevTypes to the generator and
        // suppresses the row sound.
        for (int j = 0; j < level.Rows.Count; j++)
        {
            AppendLine(true, level.Rows[j]);
        }

        CameraTr.position = new Vector3(0, 0, -100);

        var scores = GamePrefs.GetLevelScore(levelIndex);

        // Only when no score is stored for the level: the target divides ballCountWithoutWall
        // times the modifier by 5, converts it to a whole number, multiplies it by 5, then adds 20
        // percent; 100 balls at modifier 1 give 20, then 100, then 120.
        if (scores == 0)
        {
            var multilpy = GamePrefs.GetCurrentScoreModifier(levelIndex);

            scores = Convert.ToInt32(ballCountWithoutWall*multilpy/5)*5;
            scores += Convert.ToInt32(scores * 0.2f);
            GamePrefs.SaveLevelScore(levelIndex, scores);
            GooglePlayAnalitics.LogLevelBegin(levelIndex);
        }

        PointBar.BeginGame(newBallCount, scores, isFromLevels);

        QueueBoard.Instanse.InitQueue();
        GamePrefs.DeleteSavedGame();
        AdHelper.ShowInterstetial();
    }

    private void CalcAdditionalTemplates(LevelContract level, int levelIndex)
    {
        _glassTemplates.Clear();

        try
        {
            // Next(0, 2) yields 0 or 1 from a Random seeded by the level index, so each call for a
            // level picks the same order: 0 puts the dark template first, 1 the glass one.
            var templateIndex = new System.Random(levelIndex).Next(0, 2);

            var up = templateIndex == 0;

            if (up)
            {
                AppendDarkTemplate();
                AppendGlassTemplate(levelIndex);
            }
            else
            {
                AppendGlassTemplate(levelIndex);
                AppendDarkTemplate();
            }
        }
        catch (Exception exc)
        {
            // A failure is only logged and reported; templates added before it stay in the list
            // and the game continues.
            Debug.Log(exc.Message);
            GooglePlayAnalitics.HandleException(exc.Message, exc.StackTrace, LogType.Exception);
        }
    }

    /// <summary>
    /// Estimates balls over maxLineCount rows as half six-wide and half seven-wide, plus the
    /// level's extra balls and a force term; with 9 rows, no extras and zero force, 4.5 lines give
    /// 27 plus 31.5 rounded to even 32, so 59.
    /// </summary>
    private int CalcBallCount(int levelBallCount, int maxLineCount)
    {
        var lines = maxLineCount/(float) 2;

        var sixBallRowBalls = Convert.ToInt32(lines*6);
        var sevenBallRowBalls = Convert.ToInt32(lines*7);

        var forceMax = Convert.ToInt32(GamePrefs.GetCurrentForceMax(GamePrefs.SelectedLevel)*maxLineCount*0.7f);

        var result = sixBallRowBalls + sevenBallRowBalls + levelBallCount + forceMax;

        return result;
    }

    /// <summary>
    /// Used by EndGame: flushes the destroy counter to the quest, renders every ball dead, and
    /// stops the aiming ray, combo and modifier where they exist.
    /// </summary>
    public void OnGameEnd()
    {
        if (_destroyBallMachine != null && _destroyBallMachine.Counter != null)
        {
            _destroyBallMachine.Counter.ApplyToQuest();
        }

        BallCollection.RenderAllAsDead();

        if (QueueBoard.Instanse != null)
        {
            QueueBoard.Instanse.Launcher.RayEnd();
        }

        if (ComboBehaviour.Instanse != null)
        {
            ComboBehaviour.Instanse.Stop();
        }
        if (Modifier.Instanse != null)
        {
            Modifier.Instanse.Stop();
        }
    }
    public void EndGame(bool isLose = false)
    {
        OnGameEnd();

        IsGameBegin = false;

        GamePrefs.DeleteSavedGame();

        // In test runs the save is already deleted, but no hearts or win and loss counters change.
        if(TestAutoLevelFrame.IsTest)
            return;

        // Zero stars counts as a loss even without isLose: a heart is removed, both win streaks
        // reset and the loss streak grows.
        if (isLose || PointBar.StarCount == 0)
        {
            GamePrefs.RemoveHeart();
            GamePrefs.FullWinCount = 0;
            GamePrefs.WinCount = 0;
            GamePrefs.LostCount++;
            FadeAnimation.Instanse.ShowLoseForm();
        }
        else
        {
            GamePrefs.LostCount = 0;
            // Any win raises FullWinCount, but WinCount grows only on three stars and resets
            // otherwise.
            GamePrefs.FullWinCount++;

            if (PointBar.StarCount == 3)
            {
                GamePrefs.WinCount++;
            }
            else
            {
                GamePrefs.WinCount = 0;
            }

            FadeAnimation.Instanse.ShowWinForm();
        }
    }

    public bool IsCameraPositionChange()
    {
        // No follow while the shake runs, since CameraShake restores its own saved position when
        // it stops and would undo the move.
        if (CameraShake.CameraShaker.IsShake)
        {
            return false;
        }

        // True once the newest row reaches StartY above the camera's y.
        return _currentYPosition >= CameraTr.position.y + StartY;
    }

    private void SetCameraPosition(bool isLerp)
    {
        if (IsCameraPositionChange())
        {
            var cameraPos = CameraTr.position;

            // Moves a CameraSpeed*deltaTime fraction of the way toward a target that keeps the
            // newest row StartY minus two ball sizes above the camera, so the follow slows as it
            // nears.
            CameraTr.position = Vector3.Lerp(CameraTr.position, new Vector3(cameraPos.x, _currentYPosition - StartY + (BallSize *2), cameraPos.z), CameraSpeed*Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if (QueueBoard.Instanse.IsBallReady)
        {
            // Normalized tilt x lies in -1..1, so the sideways pull ranges from -26 to 26 while
            // the vertical 26 stays fixed.
            var angle = Input.acceleration.normalized.x*26;
            Physics2D.gravity = new Vector2(angle, 26);
        }
    }


    private void Update()
    {
        BallCollection.NextInit();

        SetCameraPosition(true);

        // One timestamp is shared by all machines in this frame.
        var date = DateTime.Now;

        for (int i = 0; i < _machines.Count; i++)
        {
            _machines[i].OnUpdate(date);
        }
    }

    public void TryAppendToDelete(int count, Ball ball)
    {
        // Only groups of three or more balls are queued for destruction.
        if (count > 2)
        {
            _destroyBallMachine.AppendToDestroy(ball);
        }
    }

    public void AppendExplosion(Vector3 pos, SpecState spec)
    {
        Explosions.Explosion(spec,pos, Color.white);
    }

    /// <summary>
    /// Becomes true once the row budget is used up; AppendLine then makes every new ball dark, and
    /// CreateBall passes the flag to the type generator.
    /// </summary>
    public bool IsPressVisible()
    {
        return LineIndex >= MaxLineCount;
    }

    public bool IsGlassPrevLine()
    {
        for (int i = 0; i < _prevLine.Length; i++)
        {
            if (_prevLine[i] != null && _prevLine[i].State == BallState.Glass)
            {
                return true;
            }
        }

        return false;
    }

    private void AppendDarkTemplate()
    {
        // No dark template when the level allows no black balls, leaving only the glass one.
        if (_maxBlackBallsCount < 1)
        {
            return;
        }

        _glassTemplates.Add(new TemplateInfo {Template = TemplatesTool.GetBlackTemplate(_maxBlackBallsCount), Type = BallState.Dark});
    }

    private void AppendGlassTemplate(int levelIndex)
    {
        _glassTemplates.Add(new TemplateInfo { Template = TemplatesTool.GetGlassTemplates(levelIndex), Type = BallState.Glass });
    }

    /// <summary>
    /// Row is optional: null fills every cell with a game ball, otherwise 0 leaves a cell empty, 2
    /// makes it glass and 3 dark.
    /// </summary>
    public void AppendLine(bool isBegin = false, byte[] row = null)
	{
        IncrementYPosition();

        var ballLine = _isSeven ? 7 : 6;

        if (_glassTemplates.Count > 0)
        {
            // Templates are spread evenly: with MaxLineCount 20 and two templates the step is 6,
            // so the first template starts near row 6 and the second near row 12.
            var appendingStep = MaxLineCount/(_glassTemplates.Count + 1);

            if (LineIndex >= appendingStep)
            {
                // Worked case, step 6 on a seven-row level: LineIndex 8 gives index 0 and base 6,
                // so template row 8 - 6 = 2, which the shift below turns into 1.
                var appendingIndex = (int) Mathf.Floor(LineIndex/appendingStep) - 1;
                var baseIndex = (appendingIndex + 1)*appendingStep;

                if (appendingIndex < _glassTemplates.Count)
                {
                    var appending = _glassTemplates[appendingIndex];
                    var appedingLineIndex = LineIndex - (appendingIndex + 1)*appendingStep;

                    // Counting rows from 1, this holds when the row at baseIndex is six wide under
                    // the alternation BeginGame starts; the shift moves template row 0 to the
                    // next, seven-wide row.
                    if ((_isSevenLevel && baseIndex%2 == 0) || (!_isSevenLevel && baseIndex%2 == 1))
                    {
                        appedingLineIndex--;
                    }

                    // Rows past the template's height, or the row skipped by the shift, fall
                    // through to the row passed in.
                    if (appedingLineIndex >= 0 && appedingLineIndex < appending.Template.GetLength(1))
                    {
                        for (int i = 0; i < _lineRow.Length; i++)
                        {
                            _lineRow[i] = 1;
                        }

                        // The template's first dimension is the column and its second the row;
                        // marked cells become glass or dark, and the rest stay normal.
                        for (int i = 0; i < appending.Template.GetLength(0); i++)
                        {
                            if (appending.Template[i, appedingLineIndex] == 1)
                            {
                                if (appending.Type == BallState.Glass)
                                {
                                    _lineRow[i] = 2;
                                }

                                if (appending.Type == BallState.Dark)
                                {
                                    _lineRow[i] = 3;
                                }
                            }
                        }

                        row = _lineRow;
                    }
                }
            }
        }

        // Centres the row on x = 0: seven balls of size 64 start at -192 and six at -160, so
        // six-wide rows sit half a ball over.
        var position = (ballLine*BallSize)/-2f + BallSize/2;

	    // Every ball of the previous row is released from kinematic before any CheckKineticBalls
	    // call, so each check sees the whole row already released.
	    for (int i = 0; i < _prevLine.Length; i++)
	    {
	        if (_prevLine[i] != null)
	        {
                _prevLine[i].SetAsKinematic(false, false);
	        }
	    }

	    for (int i = 0; i < _prevLine.Length; i++)
	    {
	        if (_prevLine[i] != null)
	        {
                _prevLine[i].CheckKineticBalls();
	        }

	        _prevLine[i] = null;
	    }

		for (int i = 0; i < ballLine; i++)
		{
            // _prevLine now holds the new row, so while cell i is generated, _prevTypes has the
            // new row's types left of i and the previous row's types from i on.
            if (i > 0)
            {
                if (_prevLine[i - 1] != null)
                    _prevTypes[i - 1] = _prevLine[i - 1].TypeId;
                else
                    _prevTypes[i - 1] = 7;
            }

		    if (row == null || row[i] > 0)
		    {
                var state = BallState.Game;

		        if (row != null)
		        {
                    if (row[i] == 2)
                        state = BallState.Glass;
                    else if (row[i] == 3)
                        state = BallState.Dark;
		        }

		        // Past the row budget every cell is forced dark, whatever the row or template asks
		        // for.
		        if (LineIndex >= MaxLineCount)
		        {
		            state = BallState.Dark;
		        }

                var ball = CreateBallInContainer(new Vector3(position, _currentYPosition, 0), state, SpecState.Simple, isBegin ? _prevTypes : null, i);

                // New balls stay kinematic until the next AppendLine releases them.
                ball.SetAsKinematic(true, false);

                _prevLine[i] = ball;
		    }
		    else
		    {
		        _prevLine[i] = null;
		    }

		    position += BallSize;
		}

        // The loop records only up to column ballLine - 2, so the last column is recorded here.
        if (_prevLine[ballLine - 1] != null)
            _prevTypes[ballLine - 1] = _prevLine[ballLine -1 ].TypeId;
        else
            _prevTypes[ballLine - 1] = 7;

        _isSeven = !_isSeven;

        QueueBoard.Instanse.ForceCount = 0;

        if (!isBegin)
        {
            AudioHelper.PlaySound(SoundType.NextFloor);
        }
    }

    public Ball CreateBallInContainer(Vector3 pos, BallState state, SpecState specState, int[] types, int index)
    {
        return CreateBall(pos, _tr, state, specState, types, index);
    }

    /// <summary>
    /// isPress, dark and glass balls get fixed ids 7, 7 and 9; other states draw an id from the
    /// generator chosen by state. Colours are then taken by the TypeId of the ball that
    /// BallCollection created.
    /// </summary>
    public Ball CreateBall(Vector3 pos, Transform parent, BallState state, SpecState specState = SpecState.Simple, int[] types = null, int index = 0, bool isPress = false)
    {
	    var ballId = 0;

	    if (isPress)
	        ballId = 7;
	    else
	    {
            switch (state)
            {
                case BallState.Dark:
                {
                    ballId = 7;
                    break;
                }
                case BallState.Glass:
                {
                    ballId = 9;
                    break;
                }
                default:
                {
                    ballId = _randoms[(byte) state].NextTypeId(IsPressVisible(), types, index);
                    break;
                }
            }
	    }

        var ball = BallCollection.Create(state, pos, ballId, true);
        ball.SetPosition(parent, pos, BallSize, Colors[ball.TypeId], ShadowColors[ball.TypeId], specState);

        return ball;
    }

    private void IncrementYPosition()
    {
       // Row spacing is the height of an equilateral triangle of side BallSize, so rows nest; with
       // size 64, sqrt(4096 - 1024) is about 55.4. LineIndex is read before it is raised, so the
       // first row sits at StartY.
       _currentYPosition = (float)Math.Sqrt(Math.Pow(BallSize, 2) - Math.Pow(BallSize / 2, 2)) * LineIndex + StartY;
        LineIndex++;
    }
}
